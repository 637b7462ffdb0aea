/*
 * Declares the vertical axis type used by Graph.YLeftAxis, adding only constructors to Axis.
 */
using System;
using System.Drawing;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    public class YAxis : Axis
    {
        public YAxis()
        {
        }

        /// <summary>
        /// This takes the same arguments as the full XAxis constructor, without tickCenterLabels.
        /// </summary>
        public YAxis(double minValue, double maxValue, DateTime minDateValue, DateTime maxDateValue, int majorTickCount, int minorTickCount, Color minorTickColor, Color majorTickColor, Color tickLabelColor, Font tickLabelFont, int tickLabelPrecision, LabelFormat tickLabelFormat, string tickDateFormat, string label, Color labelColor, Font labelFont, AxisType axisType, bool visible)
        {
        }
    }
}
