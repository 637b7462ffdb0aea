/*
 * Holds a graph title's text, font, color and visibility, and draws it. Draw centers the text
 * horizontally at the top of the rectangle passed by ref. It then moves that rectangle's top down
 * by the text height, so later drawing starts below the title. Setters report changes through the
 * inherited OnPropertyChanged using the property name. ToString marks a hidden title.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Title of the FlexGraph (Tps Window).
	/// </summary>
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TitleConverter, IxreLin")]
	public class Title : GraphInternal.ViComponent
	{
		/// <summary>
		/// These fields back the public properties and are read directly by Draw and ToString.
		/// </summary>
		private bool m_bVisible;
		private Color m_color;
		private Font m_font;
		private string m_text;
		/// <summary>
		/// Constructor of Title
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font"></param>
		/// <param name="color"></param>
		/// <param name="visible"></param>
		public Title(string text, Font font, Color color, bool visible)
        {
            // The values are stored without checks. The font is kept by reference, and the class
            // does not dispose it.
            this.m_text = text;
            this.m_font = font;
            this.m_color = color;
            this.m_bVisible = visible;
        }
		/// <summary>
		/// Get/set text
		/// </summary>
        [Category("Data")]
		[Description("Title to display on top of the FlexGraph")]
		public string Text
		{
			get
			{
				return this.m_text;
			}
			set
			{
				this.m_text = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Text"));
			}
		}
		/// <summary>
		/// Get/set visibility
		/// </summary>
        [Category("Data")]
		[DefaultValue(false)]
		[Description("Enable/disable showing of the title bar")]
		public bool Visible
		{
			get
			{
				return this.m_bVisible;
			}
			set
			{
				this.m_bVisible = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
			}
		}
		/// <summary>
		/// Get/set color
		/// </summary>
        [Category("Data")]
		[DefaultValue(typeof(Color), "Black")]
		[Description("Color of the FlexGraph title")]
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
		/// Get/set font
		/// </summary>
        [Category("Data")]
		[DefaultValue(typeof(Font), "Arial, 15pt")]
		[Description("Font of the FlexGraph title")]
		public Font Font
		{
			get
			{
				return this.m_font;
			}
			set
			{
				this.m_font = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Font"));
			}
		}
		/// <summary>
		/// Function for drawing
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rc"></param>
		internal virtual void Draw(Graphics g, ref Rectangle rc)
        {
            // If the title is hidden or its text is empty, nothing is drawn and rc keeps its size.
            if (this.m_bVisible && this.m_text != string.Empty)
            {
                SolidBrush brush = new SolidBrush(this.m_color);
                // The size is measured through GraphicsHelper, the same path used for drawing, so
                // the font ratio is applied to both.
                SizeF sizef = GraphicsHelper.GetLabelSize(g, this.m_text, this.m_font);
                // Example: rc.X 10, width 300 and text width 100 give x = 10 + 200 / 2 = 110. Text
                // wider than rc gives x less than rc.X.
                float x = (float)rc.X + (rc.Width - sizef.Width) / 2f;
                GraphicsHelper.DrawString(g, this.m_text, this.m_font, brush, x, rc.Y);
                // A new brush is made on every call, so it is disposed here after use.
                brush.Dispose();
                // The height is truncated to int. For example, 23.6 becomes 23, so rc moves down
                // 23 pixels and shrinks by the same amount.
                rc.Y += (int)sizef.Height;
                rc.Height -= (int)sizef.Height;
            }
        }
		/// <summary>
		/// Override ToString() to display Title information in Graph
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            // A hidden title with text returns, for example, "Speed - {hidden}", where the doubled
            // braces in the format produce literal braces. Otherwise the text is returned as is.
            if (!this.m_bVisible && this.m_text != string.Empty)
            {
                return string.Format("{0} - {{hidden}}", this.m_text);
            }
            return this.m_text;
        }
    }
}
