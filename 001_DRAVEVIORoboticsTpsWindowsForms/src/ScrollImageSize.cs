/*
 * Lists three scroll image sizes; Small is the default value.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public enum ScrollImageSize
    {
        Small,
        Medium,
        Large
    }
}
