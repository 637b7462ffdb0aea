namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    /// <summary>
    /// Border or line drawing styles. None is not the default value.
    /// </summary>
    public enum LineStyle
    {
        Sink,
        Project,
        SingleLine,
        DoubleLine,
        OnlyTopLine,
        None,
        /// <summary>
        /// A sunken border in dark and light gray.
        /// </summary>
        BlackAndWhite,
    }

    #endregion Enumerations
}
