/*
 * Lays out and draws a legend of colored markers with text for a set of series. Other code fills
 * the internal parallel arrays Labels, LabelsVisible and SeriesColors. Draw takes the available
 * rectangle by ref and cuts the legend area from its bottom, left or right side. It stores that
 * area in LegendRectangle and leaves the shrunken rc for whatever the caller draws next, so Draw
 * has to run before the remaining content is laid out in rc. Pixel sizes are multiplied by
 * AutoScaleRatio, and text goes through GraphicsHelper so its font ratio applies.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Legend represents the legend of the graph.
	/// </summary>
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.LegendConverter, IxreLin")]
	public class Legend : GraphInternal.ViComponent
	{
		/// <summary>
		/// The constructor always overwrites this initial value.
		/// </summary>
		private LegendPlacement m_Location = LegendPlacement.Bottom;
		/// <summary>
		/// Draw indexes m_LabelsVisible and m_SeriesColors with the label index, so both must be at
		/// least as long as m_Labels whenever any label is visible.
		/// </summary>
		private string[] m_Labels;
		private Color[] m_SeriesColors;
		private Font m_Font;
		private Color m_ForeColor;
		private bool m_Visible;
		private bool[] m_LabelsVisible;
		/// <summary>
		/// This stays Empty until Draw completes a layout. If Draw returns early, it keeps the
		/// value from the last layout.
		/// </summary>
		private Rectangle m_legendRectangle;
		private LegendSymbol m_LegendSymbol;

		internal Rectangle LegendRectangle
		{
			get { return m_legendRectangle; }
		}
		/// <summary>
		/// Constructor of Legend
		/// </summary>
		/// <param name="symbol"></param>
		/// <param name="location"></param>
		/// <param name="font"></param>
		/// <param name="foreColor"></param>
		/// <param name="visible"></param>
		public Legend(LegendSymbol symbol, LegendPlacement location, 
			Font font, Color foreColor, bool visible)
		{
            m_Visible = visible;
			m_Font = font;
            m_ForeColor = foreColor;			
			m_Location = location;
			m_LegendSymbol = symbol;
			m_Labels = null;
			m_SeriesColors = null;
			m_LabelsVisible = null;
			m_legendRectangle = Rectangle.Empty;
		}
		/// <summary>
		/// Get/set visibility
		/// </summary>
		[Category("Data")]
		[DefaultValue(false)]
		[Description("Enable/disable legend")]
		public bool Visible
		{
			get
			{
				return this.m_Visible;
			}
			set
			{
				this.m_Visible = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
			}
		}
		/// <summary>
		/// Gets/sets the placement of the legend
		/// </summary>
        [Category("Data")]
		[DefaultValue(LegendPlacement.Bottom)]
		[Description("Select a placement for the legend")]
		public LegendPlacement Location
		{
			get
			{
				return this.m_Location;	
			}
			set
			{
				this.m_Location = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Location"));
			}
		}
		/// <summary>
		/// The setter stores the caller's array reference without copying it.
		/// </summary>
		internal string[] Labels
		{
			get
			{
				return m_Labels;
			}
			set
			{
				m_Labels = value;
			}
		}
		internal bool[] LabelsVisible
		{
			get
			{
				return m_LabelsVisible;
			}
			set
			{
				m_LabelsVisible = value;
			}
		}
		internal Color[] SeriesColors
		{
			get
			{
				return m_SeriesColors;
			}
			set
			{
				m_SeriesColors = value;
			}
		}
		/// <summary>
		/// Get/set font of legend
		/// </summary>
		[Category("Data")]
		[DefaultValue(typeof(Font), "Arial, 9pt")]
		[Description("Font of the legend text")]
		public Font Font
		{
			get
			{
				return this.m_Font;
			}
			set
			{
				this.m_Font = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Font"));
			}
		}
		/// <summary>
		/// Get/set fore color of legend
		/// </summary>
		[Category("Data")]
		[DefaultValue(typeof(Color), "Black")]
		[Description("ForeColor of the legend text")]
		public Color ForeColor
        {
            get
			{
				return this.m_ForeColor;
			}
			set
			{
				this.m_ForeColor = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ForeColor"));
			}
		}
		/// <summary>
		/// Get/set the symbol of legend
		/// </summary>
		[Category("Data")]
		[DefaultValue(LegendSymbol.Square)]
		[Description("Symbol used in the legend")]
		public LegendSymbol LegendSymbol
        {
			get
			{
				return this.m_LegendSymbol;
			}
			set
			{
				this.m_LegendSymbol = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("LegendSymbol"));
			}
		}
		
		/// <summary>
		/// Draw legend
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rc"></param>
		/// <param name="AutoScaleRatio"></param>
		internal void Draw(Graphics g, ref Rectangle rc, double AutoScaleRatio) {
			// A hidden legend returns before any layout, so rc is left unchanged.
			if (!m_Visible) {
				return;
			}
			// Counts the labels that are both non-empty and flagged visible. If either array is
			// null, the count stays zero and the next check returns.
			int visibleCount = 0;
			int i;
			if (m_Labels != null && m_LabelsVisible != null) {
				for (i = 0; i < m_Labels.Length; i++) {
					if (m_Labels[i] != "" && m_LabelsVisible[i]) {
						visibleCount++;
					}
				}
			}
			if (visibleCount == 0) {
				return;
			}
			int labelMaxWidth = 0;
			// Measures the widest visible label with the scaled font, so column width follows the
			// current font ratio.
			for (i = 0; i < m_Labels.Length; i++) {
				if (m_Labels[i] != "" && m_LabelsVisible[i]) {
					labelMaxWidth = Math.Max(labelMaxWidth, (int)GraphicsHelper.GetLabelSize(g, m_Labels[i], m_Font).Width);
				}
			}
			// Adds 20 scaled pixels for the symbol and the gap before the next column. For
			// example, a widest label of 60 at ratio 1 gives a column width of 80.
			labelMaxWidth += (int)(20.0 * AutoScaleRatio);
			int columns = 1;
			int rows = 0;
			// For Bottom, as many columns fit as the width allows, with at least 1. For example,
			// width 300 and column width 80 give 3 columns, and 7 labels then need ceil(7/3) = 3
			// rows. Left and Right use one column with one row per label.
			if (m_Location == LegendPlacement.Bottom) {
				columns = Math.Max(1, rc.Width / labelMaxWidth);
				rows = (int)Math.Ceiling((double)visibleCount / columns);
			} else
				rows = visibleCount;
			int flHeight = (int)GraphicsHelper.GetLabelSize(g, "0", m_Font).Height;
			// Each row is 4 scaled pixels of padding plus the larger of the 8-pixel symbol and the
			// text height. For example, ratio 1 and text height 15 give 19.
			int rowHeight = (int)(4.0 * AutoScaleRatio + Math.Max(8.0 * AutoScaleRatio, flHeight));
			switch (m_Location) {
				case LegendPlacement.Bottom:
					// Example: rc at Y 0 with height 200, 3 rows of 19. rc.Height becomes 200 - 61
					// = 139, and the legend starts at Y 143 with height 59.
					rc.Height -= (rows * rowHeight + (int)(4.0 * AutoScaleRatio));
					m_legendRectangle = new Rectangle(rc.X, rc.Y + (rc.Height + (int)(4.0 * AutoScaleRatio)), rc.Width, rows * rowHeight + (int)(2.0 * AutoScaleRatio));
					break;
				case LegendPlacement.Left:
					// The legend takes a column-width strip on the left, and rc moves right by the
					// same amount.
					m_legendRectangle = new Rectangle(rc.X, rc.Y, labelMaxWidth, rc.Height);
					rc.Width -= labelMaxWidth;
					rc.X += labelMaxWidth;
					break;
				case LegendPlacement.Right:
					// The legend sits against the right edge, shifted 4 scaled pixels. rc loses
					// the column width plus 8 scaled pixels of margin.
					m_legendRectangle = new Rectangle(rc.X + (rc.Width - labelMaxWidth + (int)(4.0 * AutoScaleRatio)), rc.Y, labelMaxWidth, rc.Height);
					rc.Width -= (labelMaxWidth + (int)(8.0 * AutoScaleRatio));
					break;
			}
			int x = m_legendRectangle.X + (int)(4.0 * AutoScaleRatio);
			// The first row is placed so the block of rows ends at the legend rectangle's bottom,
			// offset down by 4 scaled pixels.
			int y = m_legendRectangle.Bottom - rowHeight * rows + (int)(4.0 * AutoScaleRatio);
			// This offset lines the text up against the 8-pixel symbol. It is negative when the
			// text is taller, which raises the text. For example, (8 - 15) / 2 becomes -3 because
			// integer division truncates toward zero.
			int flineOffs = ((int)(8.0 * AutoScaleRatio - flHeight)) / 2;
			InternalPen.Color = Color.Black;

			int actRow = 0;
			for (i = 0; i < m_Labels.Length; i++) {
				if (m_LabelsVisible[i] && m_Labels[i] != "") {
					// The symbol takes the series color at the same index as its label.
					InternalBrush.Color = m_SeriesColors[i];
					int size = (int)(8.0 * AutoScaleRatio);
					if (m_LegendSymbol == LegendSymbol.Square)
					{
						g.FillRectangle(InternalBrush, x, y, size, size);
						g.DrawRectangle(InternalPen, x, y, size, size);
					} else {
						g.FillEllipse(InternalBrush, x, y, size, size);
						g.DrawEllipse(InternalPen, x, y, size, size);
					}
					InternalBrush.Color = ForeColor;
					// The text starts 12 scaled pixels right of the symbol's left edge.
					GraphicsHelper.DrawString(g, m_Labels[i], m_Font, InternalBrush, x + ((int)(12.0 * AutoScaleRatio)), y + flineOffs);
					y += rowHeight;
					actRow++;
					// Items fill downward, column by column. After `rows` items, x moves one
					// column right and y returns to the top row.
					if (actRow >= rows) {
						actRow = 0;
						x += labelMaxWidth;
						y = m_legendRectangle.Bottom - rowHeight * rows + (int)(4.0 * AutoScaleRatio);
					}					
				}
			}
		}
		/// <summary>
		/// Override ToString() to display Legend information in Graph
		/// </summary>
		/// <returns></returns>
        public override string ToString()
		{
            // Returns an empty string, so the legend shows no summary text.
            return string.Empty;
		}
	}
}
