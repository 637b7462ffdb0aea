/*
 * Lists vertical alignments Top, Center and Bottom; Top is default.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public enum VerAlign
    {
        Top,
        Center,
        Bottom
    }
}
