/*
 * Internal choice of left or right axis side; Left is the default value.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    internal enum AxisPlacement
    {
        Left,
        Right
    }

    #endregion Enumerations
}
