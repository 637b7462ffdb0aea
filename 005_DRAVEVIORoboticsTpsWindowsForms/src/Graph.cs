/*
 * Declares the Graph control, a TpsControl built from the chart parts declared beside it. These
 * parts are a Title, a major and a minor Grid, a Legend, an XAxis, a left YAxis and an array of
 * PlotData series, each assigned through a write-only property. Data can also be fed point by
 * point through the AddPoint overloads. Public calls handle layout suspension, activation,
 * clearing and value refresh, alongside overrides of painting, mouse and resize handling. The
 * method bodies and setters here are empty, so this code neither stores nor draws anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Names the bitmap resource that the toolbox shows for this control.
    /// </summary>
    [Microsoft.CompactFramework.Design.ToolboxBitmap("Graph.bmp")]
    [DesignTimeVisible(true)]
    [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.GraphDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    [Editor("DRAVEVIO.Robotics.Tps.IxreLin.AxisScrollbarConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", "System.ComponentModel.ComponentEditor, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=B77A5C561934E089")]
public class Graph : TpsControl
    {
        public Graph()
        {
        }

        /// <summary>
        /// The control's own Font is hidden from the property grid. The Title, Legend and axes each
        /// carry their own Font property.
        /// </summary>
        [Browsable(false)]
        public override Font Font
        {
            set
            {
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The control's title")]
        public Title Title
        {
            set
            {
            }
        }

        /// <summary>
        /// This colour fills only the plot area, which is separate from the control's BackColor
        /// (default White) that fills the rest.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(Color), "Linen")]
        [Description("The background color of the plot area")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color PlotBackgroundColor
        {
            set
            {
            }
        }

        /// <summary>
        /// Axis MinValue and MaxValue apply only when autoscale is off, so this flag has to be
        /// false for a fixed X range to matter.
        /// </summary>
        [DefaultValue(typeof(bool), "True")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("X Axis auto scaling options")]
        [Browsable(true)]
        public bool XAxisAutoScale
        {
            set
            {
            }
        }

        /// <summary>
        /// This plays the same role for the left Y axis that XAxisAutoScale plays for the X axis.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(typeof(bool), "True")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Description("Left Y Axis auto scaling options")]
        public bool YLeftAxisAutoScale
        {
            set
            {
            }
        }

        /// <summary>
        /// MajorGrid and MinorGrid are separate Grid instances, so their visibility, colour and
        /// thickness are set independently.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The control's major grid")]
        public Grid MajorGrid
        {
            set
            {
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [Description("The control's minor grid")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Grid MinorGrid
        {
            set
            {
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [Description("The control's legend")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Legend Legend
        {
            set
            {
            }
        }

        /// <summary>
        /// Hidden from the property grid; it is set from code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        [Description("Labels for X axis data series. If null, labels will be generated automatically from data")]
        [Browsable(false)]
        public string[] XLabels
        {
            set
            {
            }
        }

        /// <summary>
        /// The converter is named by string, like the other design-time types, and is resolved only
        /// when a designer needs it.
        /// </summary>
        [Description("The control's X-axis object")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [TypeConverter("AABB.Robotics.Tps.IxreLin.XAxisTypeConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
        public XAxis XAxis
        {
            set
            {
            }
        }

        [Description("The control's left Y-axis object")]
        [Category("Appearance")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [TypeConverter("AABB.Robotics.Tps.IxreLin.YAxisTypeConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
        [Browsable(true)]
        public YAxis YLeftAxis
        {
            set
            {
            }
        }

        /// <summary>
        /// Each PlotData pairs a Plot with its X and Y value arrays.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("The control's plot collection")]
        [Category("Data")]
        [Browsable(true)]
        public PlotData[] Plots
        {
            set
            {
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        [Description("The background image displayed in the control.")]
        public Image BackgroundImage
        {
            set
            {
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        [Description("The background image displayed in the plot area.")]
        public Image PlotBackgroundImage
        {
            set
            {
            }
        }

        /// <summary>
        /// With None as the DefaultValue, the designer writes BorderStyle only when it differs from
        /// None.
        /// </summary>
        [DefaultValue(typeof(BorderStyle), "None")]
        [Browsable(true)]
        public BorderStyle BorderStyle
        {
            set
            {
            }
        }

        [DefaultValue(typeof(Color), "White")]
        public virtual Color BackColor
        {
            set
            {
            }
        }

        /// <summary>
        /// This is the hook that would raise PropertyChanged. Derived classes can override it.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// The add and remove accessors are explicit and empty, so handlers attached here are not
        /// kept.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Operate takes no arguments and returns nothing.
        /// </summary>
        public void Operate()
        {
        }

        /// <summary>
        /// The four AddPoint overloads differ only in the X argument: one double, a double array,
        /// one DateTime or a DateTime array. Each overload takes a double array of Y values.
        /// </summary>
        public void AddPoint(double xValue, double[] yValues)
        {
        }

        public void AddPoint(double[] xValues, double[] yValues)
        {
        }

        public void AddPoint(DateTime xValue, double[] yValues)
        {
        }

        public void AddPoint(DateTime[] xValues, double[] yValues)
        {
        }

        /// <summary>
        /// SuspendLayout is declared here as a public non-override method. A call made through a
        /// base-class reference therefore does not reach this method.
        /// </summary>
        public void SuspendLayout()
        {
        }

        public void ResumeLayout()
        {
        }

        /// <summary>
        /// Clear takes no arguments.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Activate and Deactivate are declared as a pair.
        /// </summary>
        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// UpdateValues takes no arguments.
        /// </summary>
        public void UpdateValues()
        {
        }
    }
}
