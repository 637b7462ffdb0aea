namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    public enum LabelFormat
    {
        Default,
        /// <summary>
        /// The numeric labels, which are the default.
        /// </summary>
        Numeric = Default,
        DateTime,
        Custom
    }

    #endregion Enumerations
}
