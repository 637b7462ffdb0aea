/*
 * Declares one Notify call that hands a boolean to the implementer.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    internal interface ITpsNotify
    {
        void Notify(bool value);
    }
}
