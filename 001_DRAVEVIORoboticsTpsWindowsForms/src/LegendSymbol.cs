/*
 * Lists the two legend marker shapes, Circle and Square.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    #region Enumerations

    public enum LegendSymbol
    {
        Circle,
        Square
    }

    #endregion Enumerations
}
