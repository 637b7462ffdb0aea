namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    /// <summary>
    /// Reduced set of content alignments with only two values. Middle-centered is the default,
    /// since it is value 0.
    /// </summary>
    public enum ContentAlignmentDRAVEVIO
    {
        //
        // Summary:
        //     Content is vertically centered and horizontally aligned on the middle.
        MiddleCenter,
        //
        // Summary:
        //     Content is vertically centered and horizontally aligned to the left.
        MiddleLeft,
    }

    #endregion Enumerations
}
