/*
 * Lists horizontal alignments Left, Center and Right; Left is default.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public enum HorAlign
    {
        Left,
        Center,
        Right
    }
}
