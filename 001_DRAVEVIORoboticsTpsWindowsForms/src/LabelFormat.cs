namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    public enum LabelFormat
    {
        Default,
        DateTime,
        Custom
    }

    #endregion Enumerations
}
