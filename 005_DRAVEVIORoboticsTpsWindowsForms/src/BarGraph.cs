/*
 * Declares a bar graph control, built on TpsControl, that is configured through designer-facing
 * properties. Minimum, Maximum and Value are grouped under Data. Orientation, BarColor, Precision,
 * ValuePlacement and the colour and font overrides are grouped under Appearance. The attributes
 * give each property the default that the Windows Forms designer compares against when deciding
 * whether to write it into generated code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.CompactFramework.Design;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Displays a numeric value in a bar graph.
	/// </summary>
	[DesktopCompatible(true)]
	[Description("Displays a numeric value in a bar graph.")]
	[DesignTimeVisible(true)]
	[Microsoft.CompactFramework.Design.ToolboxBitmap("BarGraph.bmp")]
	public class BarGraph : TpsControl
	{
        public BarGraph() { }


        /// <summary>
        /// Together with Maximum (default 100) and Value (default 50), this default of 0 makes a
        /// newly placed graph start at the midpoint of its range.
        /// </summary>
        [Browsable(true)]
        [Category("Data")]
        [Description("The minimum limit of the value range")]
        [DefaultValue(typeof(decimal), "0")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public decimal Minimum { set { } }


        [Browsable(true)]
        [Category("Data")]
        [Description("The maximum limit of the value range")]
        [DefaultValue(typeof(decimal), "100")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public decimal Maximum { set { } }


        [Browsable(true)]
        [Category("Data")]
        [Description("The current value of the bar graph")]
        [DefaultValue(typeof(decimal), "50")]
        public decimal Value { set { } }


        [Browsable(true)]
        [Category("Appearance")]
        [Description("The orientation of bar graph")]
        [DefaultValue(typeof(System.Enum), "System.Windows.Forms.Orientation.Vertical")]
        public Orientation Orientation { set { } }


        [Browsable(true)]
        [Category("Appearance")]
        [Description("The color of the bar")]
        [DefaultValue(typeof(Color), "DarkBlue")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BarColor { set { } }


        /// <summary>
        /// The default of 0 decimal places means the displayed value has no fractional digits
        /// unless this is raised.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Number of decimal places when displaying bar graph value")]
        [DefaultValue(typeof(int), "0")]
        public int Precision { set { } }


        [Browsable(true)]
        [Category("Appearance")]
        [Description("Determines location to display bar graph value")]
        [DefaultValue(typeof(System.Enum), "DRAVEVIO.Robotics.Tps.Windows.Forms.BarGraph.BarValuePlacement.Top")]
        public BarValuePlacement ValuePlacement { set { } }
		
		

		public override Font Font { set { } }

		
		public override Color ForeColor { set { } }

		
		/// <summary>
		/// This default of White is the same as the one TpsControl declares, so the designer treats
		/// White as unchanged here too.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		public override Color BackColor { set { } }

		
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs a) { }


		/// <summary>
		/// The standard PropertyChangedEventHandler signature lets binding code written against
		/// System.ComponentModel subscribe to it. OnPropertyChanged is the protected virtual raiser
		/// that subclasses can override.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;


        protected override void Dispose(bool a) { }


		protected override void OnPaint(PaintEventArgs a) { }
	}
}
