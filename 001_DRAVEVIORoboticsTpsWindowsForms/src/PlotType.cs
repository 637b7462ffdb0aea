/*
 * Lists five plot styles; Line is the default, Area the last.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    public enum PlotType
    {
        Line,
        Bar,
        Symbols,
        LineAndSymbols,
        Area
    }

    #endregion Enumerations
}
