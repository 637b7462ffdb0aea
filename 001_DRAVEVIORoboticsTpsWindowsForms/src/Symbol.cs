namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    /// <summary>
    /// Marker shapes for plotted points. Custom is assumed to be supplied elsewhere.
    /// </summary>
    public enum Symbol
    {
        /// <summary>
        /// A circle symbol.
        /// </summary>
        Circle,
        /// <summary>
        /// A square symbol.
        /// </summary>
        Square,
        Diamond,
        Triangle,
        InvertedTriangle,
        Custom,
        /// <summary>
        /// No symbol at the points.
        /// </summary>
        None
    }

    #endregion Enumerations
}
