/*
 * Declares the form lifecycle TpsForm implements: ShowMe attaches to a parent, CloseMe detaches,
 * with Load, Closing, Closed and a DialogResult.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    internal interface ITpsForm : IDisposable
    {
        DialogResult DialogResult { get; set; }
        event System.ComponentModel.CancelEventHandler Closing;
        event EventHandler Closed;
        event EventHandler Load;

        void ShowMe(System.Windows.Forms.Control newParent);
        void CloseMe();
    }
}
