/*
 * Lists sort choices; None is last, so the default is Ascending.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public enum SortOrder
    {
        Ascending,
        Descending,
        None
    }
}
