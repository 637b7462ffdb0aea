/*
 * Lists legend positions Bottom, Right and Left; Bottom is default.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    public enum LegendPlacement
    {
        Bottom,
        Right,
        Left
    }

    #endregion Enumerations
}
