/*
 * Declares the horizontal axis type used by Graph.XAxis. It extends Axis with a TickCenterLabels
 * flag, and it offers one constructor that sets every axis setting plus that flag.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public class XAxis : Axis
    {
        public XAxis()
        {
        }

        /// <summary>
        /// The arguments follow the Axis settings in order, from the range through to visibility,
        /// and then end with tickCenterLabels.
        /// </summary>
        public XAxis(double minValue, double maxValue, DateTime minDateValue, DateTime maxDateValue, int majorTickCount, int minorTickCount, Color minorTickColor, Color majorTickColor, Color tickLabelColor, Font tickLabelFont, int tickLabelPrecision, LabelFormat tickLabelFormat, string tickDateFormat, string label, Color labelColor, Font labelFont, AxisType axisType, bool visible, bool tickCenterLabels)
        {
        }

        /// <summary>
        /// This setting is the only one XAxis adds to the base class, and it is hidden from the
        /// property grid.
        /// </summary>
        [NotifyParentProperty(true)]
        [Browsable(false)]
        [Description("If true, tick labels will be centered between major ticks rather than on major ticks. Primarily used for bar charts.")]
        public bool TickCenterLabels
        {
            set
            {
            }
        }
    }
}
