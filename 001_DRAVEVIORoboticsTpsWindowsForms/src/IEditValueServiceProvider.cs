/*
 * Declares what a value-editing host must offer controls: a message, a numeric pad for a decimal
 * with optional decimal-point entry, a property-driven editor and the resulting Value, on top of
 * the ITpsForm show and close lifecycle.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

// The pendant shell's assembly implements this interface (DataEditor loads it by name).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DRAVEVIO.Robotics.GTPU")]

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    internal interface IEditValueServiceProvider : ITpsForm, IDisposable
    {
        void ShowMessage(Control childControl, string message);
        void EditNumPad(Control childControl, decimal value);
        void EditNumPad(Control childControl, decimal value, bool showDecimal);
        void EditValue(Control childControl                                            , PropertyDescriptor propertyDescriptor);
        object Value { get; }
    }
}
