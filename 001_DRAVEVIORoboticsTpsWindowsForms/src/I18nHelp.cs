/*
 * Defines a Control subclass that holds one TpsControl and runs that control's InternalMethod
 * through Control.Invoke, with static counters of created and completed calls. It also defines a
 * small holder pairing an EventHandler with an argument array.
 */
using System;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    class InvokerClass : Control
    {
        /// <summary>
        /// Only records the number; unlike the three-argument constructor, it leaves Count
        /// unchanged.
        /// </summary>
        public InvokerClass(int thread)
        {
            _thread = thread;
        }
        private TpsControl _TpsControl;
        public int _thread;
        public EventHandler _delegat;
        public object _sender;
        public EventArgs _arg;
        /// <summary>
        /// Count is raised atomically by the three-argument constructor, and PendingCount is read
        /// as Count minus Completed.
        /// </summary>
        public static long Count = 0;
        public static long Completed = 0;

        /// <summary>
        /// The wrapper that TpsControl's Invoke and BeginInvoke build around a call; its
        /// InternalMethod runs _delegat with _sender and _arg.
        /// </summary>
        public InvokerClass(EventHandler delegat, object sender, EventArgs arg)
        {
            _delegat = delegat;
            _sender = sender;
            _arg = arg;
            System.Threading.Interlocked.Increment(ref InvokerClass.Count);
        }

        public static long PendingCount
        {
            get { return InvokerClass.Count - InvokerClass.Completed; }
        }

        public void InternalMethod(object sender, EventArgs e)
        {
            // Any exception from the forwarded call is discarded, so Invoke returns normally even
            // when the TpsControl's method throws.
            try
            {
                if (_TpsControl != null)
                    _TpsControl.InternalMethod(sender, e);
            }
            catch
            {
            }
        }

        public object DoInvoke(TpsControl tpsCtrl)
        {
            // The lock keeps a second DoInvoke on the same instance from replacing _TpsControl
            // until the current Invoke returns.
            lock (this)
            {
                this._TpsControl = tpsCtrl;
                return Invoke(new System.EventHandler(InternalMethod));
            }
        }
    }
    /// <summary>
    /// Stores the handler and its arguments as given; neither is checked or copied.
    /// </summary>
    class BeginInvokeArgs
    {
        EventHandler _eHandler;
        object[] _args;
        internal BeginInvokeArgs(EventHandler eh, params object[] args)
        {
            _eHandler = eh;
            _args = args;
        }

        public object[] Args
        {
            get { return _args; }
        }

        public EventHandler EventHandler
        {
            get { return _eHandler; }
        }
    }
}
