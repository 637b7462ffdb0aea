using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{	
	/// <summary>
	/// Plot is a class of display object.
	/// </summary>
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.PlotConverter, IxreLin")]
	public class Plot
	{
		private Color m_color;
		private int m_yIndex;
		private bool m_visible;
		private PlotType m_PlotType;
		private string m_name;
		private Symbol m_Symbol;
		private Image m_SymbolBitmap;
		private bool m_init;
		private Color m_backColor;
		private int m_lineWidth;
		private Color m_highAlarmColor;
		private Color m_lowAlarmColor;
		private bool m_highAlarmEnable;
		private bool m_lowAlarmEnable;
		private double m_highAlarmValue;
		private double m_lowAlarmValue;
		/// <summary>
		/// Constructor of plot
		/// </summary>
		public Plot()
			: this("Label", PlotType.Line, Color.Blue)
		{
		}
		/// <summary>
		/// Constructor of plot
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		/// <param name="color"></param>
		public Plot(string name, PlotType type, Color color)
            : this(name, type, color, Symbol.Square, null, 1, true, 0, 10, Color.Yellow, Color.Yellow, false, false)
		{
		}
		/// <summary>
		/// Constructor of plot
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type"></param>
		/// <param name="color"></param>
		/// <param name="symbol"></param>
		/// <param name="symbolBitmap"></param>
		/// <param name="lineWidth"></param>
		/// <param name="visible"></param>
		/// <param name="lowAlarmValue"></param>
		/// <param name="highAlarmValue"></param>
		/// <param name="lowAlarmColor"></param>
		/// <param name="highAlarmColor"></param>
		/// <param name="lowAlarmEnable"></param>
		/// <param name="highAlarmEnable"></param>
		public Plot(string name, PlotType type, Color color, Symbol symbol,
			Image symbolBitmap, int lineWidth, bool visible, double lowAlarmValue,
			double highAlarmValue, Color lowAlarmColor, Color highAlarmColor,
			bool lowAlarmEnable, bool highAlarmEnable)
		{
			m_color = color;
            m_visible = visible;
			m_PlotType = type;
			m_name = name;
			m_SymbolBitmap = symbolBitmap;
			m_Symbol = symbol;
			m_lineWidth = lineWidth;
			m_highAlarmValue = highAlarmValue;
			m_lowAlarmValue = lowAlarmValue;
			m_highAlarmColor = highAlarmColor;
			m_lowAlarmColor = lowAlarmColor;
			m_highAlarmEnable = highAlarmEnable;
			m_lowAlarmEnable = lowAlarmEnable;
			// m_init false forces SetSymbol to build the symbol bitmap on its next call.
			m_yIndex = 0;
			m_init = false;
		}
		/// <summary>
		/// Override ToString() to display Plot information in Graph
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            return string.Empty;
        }
        /// <summary>
        /// Gets/sets the color of the line.
        /// </summary>
        [Category("Appearance")]
		[DefaultValue(typeof(Color), "Blue")]
		[Description("Color of the plot")]
		public Color Color
		{
			get
			{
				return this.m_color;			
			}
			set
			{
				this.m_color = value;
			}
		}
		/// <summary>
		/// Gets/sets visibility flag
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Enable/disable visibility for this plot")]
		public bool Visible
		{
			get
			{
				return this.m_visible;
			}
			set
			{
				this.m_visible = value;
			}
		}
		/// <summary>
		/// Gets/sets the plot associated to which axis is displayed to the left or to the right.
		/// </summary>
        [Category("Behavior")]
		[DefaultValue(0)]
		[Description("Select X axis for this plot")]
		internal int YAxisIndex
		{
			get
			{
				return this.m_yIndex;
			}
			set
			{
				this.m_yIndex = value;
			}
		}
		/// <summary>
		/// Gets/sets PlotType of this plot
		/// </summary>
        [Category("Appearance")]
		[DefaultValue(PlotType.Line)]
		[Description("Select a PlotType for this plot")]
		public PlotType PlotType
		{
			get
			{
				return this.m_PlotType;
			}
			set
			{
				this.m_PlotType = value;
			}
		}
		/// <summary>
		/// Gets/sets symbol of this plot
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(Symbol.Square)]
		[Description("Select a Symbol for this plot")]
		public Symbol Symbol
		{
			get
			{
				return this.m_Symbol;			
			}
			set
			{
				// The bitmap is rebuilt only when the symbol really changes. Setting the same
				// symbol keeps the cached bitmap.
				if (m_Symbol != value)
				{
					m_Symbol = value;
					m_init = false;
				}
			}
		}
        /// <summary>
        /// Gets/sets symbolbitmap of this plot
        /// </summary>
        [Category("Appearance")]
		[Description("Select a Symbolbitmap for this plot")]
		[RefreshProperties(RefreshProperties.All)]
		public Image SymbolBitmap
        {
            get
            {
                return this.m_SymbolBitmap;
            }
            set
            {
                // A bitmap set here is replaced on the next rebuild unless the symbol is Custom.
                this.m_SymbolBitmap = value;
            }
		}
		/// <summary>
		/// Gets/sets name of this plot
		/// </summary>
		[Category("Appearance")]
		[Description("Label of this plot")]
		[RefreshProperties(RefreshProperties.All)]
		public string Name
		{
			get
			{
				return this.m_name;			
			}
			set
			{
				this.m_name = value;	
			}
		}
		/// <summary>
		/// Gets/sets line width of this plot
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(1)]
		[Description("Width of the line connecting the symbols")]
		public int LineWidth
		{
			get
			{
				return this.m_lineWidth;			
			}
			set
			{
				this.m_lineWidth = value;			
			}
		}
		/// <summary>
		/// Gets/sets low alarm color 
		/// </summary>
		[Category("Alarms")]
		[DefaultValue(typeof(Color), "Yellow")]
		[Description("ColorColor of the low alarm")]
		public Color LowAlarmColor
		{
			get
			{
				return this.m_lowAlarmColor;
			}
			set
			{
				this.m_lowAlarmColor = value;
			}
		}
		/// <summary>
		/// Gets/sets low alarm enable flag
		/// </summary>
		[Category("Alarms")]
		[DefaultValue(false)]
		[Description("Enable/disable low alarm condition")]
		public bool LowAlarmEnable
		{
			get
			{
				return this.m_lowAlarmEnable;
			}
			set
			{
				this.m_lowAlarmEnable = value;
			}
		}
		/// <summary>
		/// Gets/sets low alarm value
		/// </summary>
		[Category("Alarms")]
		[Description("Value of the low alarm")]
		[DefaultValue(0.0f)]
		public double LowAlarmValue
		{
			get
			{
				return this.m_lowAlarmValue;
			}
			set
			{
				this.m_lowAlarmValue = value;
			}
		}
		/// <summary>
		/// Gets/sets high alarm color
		/// </summary>
		[Category("Alarms")]
		[DefaultValue(typeof(Color), "Yellow")]    
		[Description("Color of the high alarm")]
		public Color HighAlarmColor
		{
			get
			{
				return this.m_highAlarmColor;
			}
			set
			{
				this.m_highAlarmColor = value;
			}
		}
		/// <summary>
		/// Gets/sets high alarm enable flag
		/// </summary>
		[Category("Alarms")]
		[DefaultValue(false)]
		[Description("Enable/disable high alarm condition")]
		public bool HighAlarmEnable
		{
			get
			{
				return this.m_highAlarmEnable;			
			}
			set
			{
				this.m_highAlarmEnable = value;
			}
		}
		/// <summary>
        /// Gets/sets high alarm value
		/// </summary>
		[Category("Alarms")]
		[Description("Value of the high alarm")]
		[DefaultValue(10.0f)]
		public double HighAlarmValue
		{
			get
			{
				return this.m_highAlarmValue;			
			}
			set
			{
				this.m_highAlarmValue = value;				
			}
		}
		/// <summary>
		/// Function to initialize symbol
		/// </summary>
		/// <param name="backColor"></param>
        internal void SetSymbol(Color backColor)
        {
			// Generated symbols are drawn on a filled background, so they are rebuilt when the
			// graph back color changes.
			if (!m_init || backColor != m_backColor) 
			{
				m_backColor = backColor;	
				// For Custom the caller's SymbolBitmap is kept unchanged and never regenerated.
				if (m_Symbol != Symbol.Custom)
				{
					m_SymbolBitmap = CreateSymbolBitmap(m_Symbol, backColor);
				}
			}
			m_init = true;
        }
		private Image CreateSymbolBitmap(Symbol symbol, Color backColor)
		{
			// The canvas is 8x8 by default, 5x5 for Square and 7x7 for Triangle. Circle, Diamond
			// and InvertedTriangle use 8x8.
			int width = 8;
			int height = 8; 
			if (symbol == Symbol.Square)
			{
				width = 5;
				height = 5;
			}
			if (symbol == Symbol.Triangle)
			{
				width = 7;
				height = 7;
			}
			Bitmap bmp = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(bmp);
			// The whole bitmap is first filled with the back color so the corners around the shape
			// blend with the graph background.
			SolidBrush brush = new SolidBrush(backColor);
			g.FillRectangle(brush, 0, 0, width, height);
			// The shape takes the plot color at the moment of creation. Changing Color later does
			// not reset m_init or rebuild the bitmap.
			brush.Color = m_color;
			switch (symbol)
			{
				case Symbol.Circle:
					g.FillEllipse(brush, 0, 0, width, height);
					break;
				case Symbol.Diamond:
					// Vertices use width - 1 and height - 1 so the shape stays inside the pixel
					// grid. Example: 8x8 gives the points (4,0), (7,4), (4,7), (0,4).
					Point[] pointsDia = new Point[]{new Point(width / 2, 0),
											  new Point(width - 1, height / 2),
											  new Point(width / 2, height - 1),
											  new Point(0, height / 2)};
					g.FillPolygon(brush, pointsDia);
					break;
				case Symbol.InvertedTriangle:	
					Point[] pointsInvTri = new Point[]{new Point(0, 0),
												 new Point(width - 1, 0),
												 new Point(width / 2, height - 1)};
					g.FillPolygon(brush, pointsInvTri);
					break;
				case Symbol.Square:
					g.FillRectangle(brush, 0, 0, width, height);
					break;
				case Symbol.Triangle:
					Point[] points = new Point[]{new Point(width / 2, 0),
											new Point(width - 1, height - 1),
											new Point(0, height - 1)};
					// Symbol values without a case here, such as None, leave only the background
					// fill.
					g.FillPolygon(brush, points);
					break;
			}
			brush.Dispose();
			g.Dispose();
			return bmp;
		}
	}
}
