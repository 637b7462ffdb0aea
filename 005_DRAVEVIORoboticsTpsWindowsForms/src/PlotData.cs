/*
 * Describes one data series for a Graph: a Plot together with X and Y value arrays. A PlotData is
 * supplied through its constructors or through write-only properties. Unlike the chart parts, it
 * does not derive from ViComponent. Instead it declares its own Disposed event, a Dispose method
 * and a DataBindings collection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.AxisScrollbarConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.PlotDataDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    [DesignTimeVisible(false)]
    public class PlotData
    {
        public PlotData()
        {
        }

        /// <summary>
        /// This overload adds an int offset to the Plot and the X and Y arrays. The overload
        /// without an offset takes the same first three arguments.
        /// </summary>
        public PlotData(Plot plot, double[] xValues, double[] yValues, int offset)
        {
        }

        public PlotData(Plot plot, double[] xValues, double[] yValues)
        {
        }

        /// <summary>
        /// Hidden serialization means the designer writes no code for the Plot, XValues or YValues
        /// properties, so they have to be set in code.
        /// </summary>
        [Category("Data")]
        [Description("Plot used to display the data")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Plot Plot
        {
            set
            {
            }
        }

        /// <summary>
        /// XValues is paired with YValues, and the two arrays describe the same points.
        /// </summary>
        [Description("An array that represents the X values of the data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Data")]
        [Browsable(true)]
        public double[] XValues
        {
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Data")]
        [Description("An array that represents the Y values of the data")]
        [Browsable(true)]
        public double[] YValues
        {
            set
            {
            }
        }

        /// <summary>
        /// As written, the getter returns default(ControlBindingsCollection), which is null, so
        /// check the result before adding bindings.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ControlBindingsCollection DataBindings
        {
            get
            {
                return default(ControlBindingsCollection);
            }
        }

        /// <summary>
        /// The add and remove accessors are explicit and empty, so handlers attached here are not
        /// kept.
        /// </summary>
        public event EventHandler Disposed
        {
            add
            {
            }
            remove
            {
            }
        }

        protected virtual void OnDisposed(EventArgs e)
        {
        }

        /// <summary>
        /// Dispose has no parameter, unlike the Dispose(bool) overrides on the controls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
