/*
 * Holds the settings for a graph's grid lines: whether horizontal and vertical lines show, their
 * color and their thickness. Every public setter stores its value and then calls the inherited
 * OnPropertyChanged with the property's own name. ToString builds a short summary from the two
 * visibility flags only. No drawing happens in this class.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Text;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Grid determine grid of FlexGraph
	/// </summary>
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.GridConverter, IxreLin")]
	public class Grid : GraphInternal.ViComponent
	{
		/// <summary>
		/// These fields back the four public properties. The parameterless constructor sets them to
		/// both hidden, Gray and 1, which matches the DefaultValue attributes.
		/// </summary>
		private bool m_bVerticalVisible;
		private bool m_bHorizontalVisible;
		private Color m_color;
		private int m_LineThickness;
		/// <summary>
		/// Default constructor of Grid
		/// </summary>
		public Grid() : this(false, false, Color.Gray, 1)
		{
		}
		/// <summary>
		/// Other constructor of Grid
		/// </summary>
		/// <param name="horizontalVisible"></param>
		/// <param name="verticalVisible"></param>
		/// <param name="color"></param>
		/// <param name="lineThickness"></param>
		public Grid(bool horizontalVisible, bool verticalVisible, Color color, int lineThickness)
		{
			// Values are stored as given, with no range check, so a thickness of zero or a
			// negative thickness is kept unchanged.
			m_bHorizontalVisible = horizontalVisible;
			m_bVerticalVisible = verticalVisible;
			m_color = color;
			m_LineThickness = lineThickness;
		}
		/// <summary>
		/// Get/set horizontal visibility
		/// </summary>
		[Category("Data")]
		[DefaultValue(false)]
		[Description("Enable/disable grid of the horizontal")]
		public bool HorizontalVisible
		{
			get
			{
				return this.m_bHorizontalVisible;
			}
			set
			{
				this.m_bHorizontalVisible = value;
				// The string passed here is the property's name, so renaming the property needs
				// the same change in this string.
				this.OnPropertyChanged(new PropertyChangedEventArgs("HorizontalVisible"));
			}
		}
		/// <summary>
		/// Get/set vertical visibility
		/// </summary>
		[Category("Data")]
		[DefaultValue(false)]
		[Description("Enable/disable grid of the vertical")]
		public bool VerticalVisible
		{
			get
			{
				return this.m_bVerticalVisible;
			}
			set
			{
				this.m_bVerticalVisible= value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("VerticalVisible"));
			}
		}
		/// <summary>
		/// Get/set color
		/// </summary>
		[Category("Data")]
		[DefaultValue(typeof(Color), "Gray")]
		[Description("Color of the grid line")]
		public Color Color
		{
			get
			{
				return this.m_color;
			}
			set
			{
				this.m_color = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("Color"));
			}
		}
		/// <summary>
		/// Get/set linethickness
		/// </summary>
		[Category("Data")]
		[DefaultValue(1)]
		[Description("Thickness of the grid line")]
		public int LineThickness
		{
			get
			{
				return this.m_LineThickness;
			}
			set
			{
				// Any int is accepted here, including zero or a negative value.
				this.m_LineThickness = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("LineThickness"));
			}
		}
		/// <summary>
		/// Override ToString() to display Grid information in Graph
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            // Example results: both flags set gives "Vertical,Horizontal", only horizontal gives
            // "Horizontal", and neither gives an empty string.
            StringBuilder sb = new StringBuilder();
            if (this.m_bVerticalVisible)
            {
                sb.Append("Vertical");
                // The comma is added only when both parts will appear, so a single part never gets
                // a trailing comma.
                if (this.m_bHorizontalVisible)
                {
                    sb.Append(",");
                }
            }
            if (this.m_bHorizontalVisible)
            {
                sb.Append("Horizontal");
            }
            return sb.ToString();
        }
    }
}
