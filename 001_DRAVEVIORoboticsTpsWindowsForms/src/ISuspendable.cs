/*
 * Declares a paired call to suspend and later resume binding.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    internal interface ISuspendable
    {
        void SuspendBinding();
        void ResumeBinding();
    }
}
