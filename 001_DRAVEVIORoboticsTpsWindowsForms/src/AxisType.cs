/*
 * Lists the three axis kinds Normal, Inverted and Log; Normal is default.
 */
using System.Windows.Forms.Design;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    public enum AxisType
    {
        Normal,
        Inverted,
        Log
    }

    #endregion Enumerations
}
