using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// A container panel for frequently grouped controls consisting of a line, border and a title.
	/// </summary>
	[System.ComponentModel.Designer("DRAVEVIO.Robotics.Tps.IxreLin.DRAVEVIOContainerDesigner, IxreLin")]
	public class GroupBox : Panel
	{
		/// <summary>
		/// Defaults apply to the parameterless and three-argument constructors; the full
		/// constructor overwrites all four style fields.
		/// </summary>
		private VerAlign _vAlign = VerAlign.Center;
		private HorAlign _hAlign;
		private LineStyle _lineStyle = LineStyle.SingleLine;
		/// <summary>
		/// Points 0-3 are the outer border corners clockwise from top-left; points 4-7 are the same
		/// corners moved inward by the margin.
		/// </summary>
		private System.Drawing.Point[] _ptArray = new Point[8];
		private string _text = "GroupBox";
		private Font _font;
		private DesignerFont _designerFont;

		/// <summary>
		/// The grouping line style.
		/// </summary>
		public LineStyle LineStyle
		{
			get
			{
				return _lineStyle;
			}
			set
			{
				_lineStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The horizontal alignment of the title.
		/// </summary>
		public HorAlign HorizontalAlign
		{
			get
			{
				return _hAlign;
			}
			set
			{
				_hAlign = value;
				Invalidate();
			}
		}
        
		/// <summary>
		/// The vertical alignment of the title.
		/// </summary>
		public VerAlign VerticalAlign
		{
			get
			{
				return _vAlign;
			}
			set
			{
				_vAlign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The displayed title of the <see cref="GroupBox"/>.
		/// </summary>
		public string Title
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The font of the displayed title.
		/// </summary>
		public override Font Font
		{
			get
			{
				return _font;
			}
			set
			{
				// The wrapper is rebuilt only once the obsolete FontName has created one, so it
				// stays in step with the new font.
				if (_designerFont != null) 
				{
					_designerFont = new DesignerFont(value);
				}
				_font = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Obsolete call to the title font.
		/// </summary>
		[Obsolete("Use the property Font instead", false)]
		public DesignerFont FontName 
		{
			// Built lazily from the current font on the first read and kept after that.
			get 
			{
				if (_designerFont == null) 
				{
					return _designerFont = new DesignerFont(Font);
				}

				return _designerFont; 
			}
			set 
			{
                
				// A null value throws when its Font is read.
				_designerFont = value;
				_font = _designerFont.Font;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Instantiate a new <see cref="GroupBox"/>.
		/// </summary>
		public GroupBox()
		{
			//set back ground color to white.
			_font = TpsFont.Font10b;
			BackColor = Color.White;
		}

		/// <summary>
		/// Create a new <see cref="GroupBox"/> with the given parent containter, bound and title text.
		/// </summary>
		/// <param name="parent">The parent container where the box is to be placed.</param>
		/// <param name="bound">The drawable area of the box.</param>
		/// <param name="text">The title text to be displayed.</param>
		public GroupBox(Control parent, Rectangle bound, string text):this()
		{
			// Setting Parent first adds the box to the container before it is sized.
			Parent=parent;			
			Bounds=bound;
			// Written to the field directly, so no extra Invalidate is raised during construction.
			_text=text;
		}

		/// <summary>
		/// Create a new <see cref="GroupBox"/>> with the given parent container, bounds, text, font, linestyle and alignments.
		/// </summary>
		/// <param name="parent">The parent container where the box is to be placed.</param>
		/// <param name="bound">The drawable area of the box.</param>
		/// <param name="text">The title text to be displayed.</param>
		/// <param name="font">The title <see cref="Font"/></param>
		/// <param name="style">The grouping line style of the group box.</param>
		/// <param name="halign">The horizontal alignment of the title text.</param>
		/// <param name="valign">The upper alignment of the title text.</param>
		public GroupBox(Control parent, Rectangle bound, string text, Font font, LineStyle style, HorAlign halign, VerAlign valign):this(parent, bound, text)
		{
			_font = font;
			_lineStyle = style;
			_vAlign = valign;
			_hAlign = halign;
		}
		
		/// <summary>
		/// Invalidates the <see cref="GroupBox"/> whenever its title has been changed.
		/// </summary>
		/// <param name="e">Parameters for the on text changed event.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			Invalidate();
			base.OnTextChanged(e); 
		}

		/// <summary>
		/// Paints the <see cref="GroupBox"/> with the current settings given.
		/// </summary>
		/// <param name="e">Parameters for drawing component.</param>
		protected override void OnPaint(PaintEventArgs e)
		{                        
			// Nothing is drawn while the box has no parent, because the title colour is taken from
			// Parent.ForeColor below.
			if(Parent == null)
				return;

			base.OnPaint(e);

			Graphics graph = e.Graphics;
			SizeF titleSize = new SizeF();
			Pen bluePen; 
			titleSize = graph.MeasureString(_text, this._font); 
			int titleHei= 0;
         
			// titleHei puts the top border line a fraction of the way down the title text. For a
			// 20 px title: Top 4, Center 10, Bottom 16.
			switch(_vAlign) 
			{ 
				case VerAlign.Top : titleHei = ((int)(titleSize.Height))/5; break; //diff between height of string and height of line.
				case VerAlign.Center: titleHei = ((int)(titleSize.Height))/2; break; 
				case VerAlign.Bottom :titleHei = ((int)(titleSize.Height)*4/5); break; 
			} 

			_ptArray[0].X=0;
			_ptArray[0].Y=titleHei;	
			_ptArray[1].X=this.Width-1;
			_ptArray[1].Y=titleHei;	
			_ptArray[2].X=this.Width-1;
			_ptArray[2].Y=this.Height-1;
			_ptArray[3].X=0;
			_ptArray[3].Y=this.Height-1;
            
			// The inner frame sits 2 px inside for DoubleLine and 1 px inside for every other
			// style.
			int margin = 0;
			if(_lineStyle==LineStyle.DoubleLine) 
				margin = 2; 
			else 
				margin = 1; 
        
			_ptArray[4].X=_ptArray[0].X+margin;
			_ptArray[4].Y=_ptArray[0].Y+margin;
			_ptArray[5].X=_ptArray[1].X-margin;
			_ptArray[5].Y=_ptArray[1].Y+margin;
			_ptArray[6].X=_ptArray[2].X-margin;
			_ptArray[6].Y=_ptArray[2].Y-margin;
			_ptArray[7].X=_ptArray[3].X+margin;
			_ptArray[7].Y=_ptArray[3].Y-margin;

			// The dark top and left lines and light inner bottom and right lines give a sunken
			// border; Project swaps the two colours to give a raised one.
			if (_lineStyle == LineStyle.BlackAndWhite) 
			{             
				Pen whitePen = new Pen(Color.LightGray); 
				Pen blackPen = new Pen(Color.DarkGray); 
				graph.DrawLine(blackPen, _ptArray[0].X, _ptArray[0].Y, _ptArray[1].X, _ptArray[1].Y); // top 
				graph.DrawLine(blackPen, _ptArray[3].X, _ptArray[3].Y, _ptArray[0].X, _ptArray[0].Y); // left 
				graph.DrawLine(blackPen, _ptArray[5].X, _ptArray[5].Y, _ptArray[6].X, _ptArray[6].Y); // bottomInside 
				graph.DrawLine(blackPen, _ptArray[6].X, _ptArray[6].Y, _ptArray[7].X, _ptArray[7].Y); // rigthInside 
				graph.DrawLine(whitePen, _ptArray[1].X, _ptArray[1].Y, _ptArray[2].X, _ptArray[2].Y); // rigth
				graph.DrawLine(whitePen, _ptArray[2].X, _ptArray[2].Y, _ptArray[3].X, _ptArray[3].Y); // bottom 
				graph.DrawLine(whitePen, _ptArray[4].X, _ptArray[4].Y, _ptArray[5].X, _ptArray[5].Y); // TopInside 
				graph.DrawLine(whitePen, _ptArray[7].X, _ptArray[7].Y, _ptArray[4].X, _ptArray[4].Y); // leftInside 
				whitePen.Dispose(); 
				blackPen.Dispose(); 
			}

			else if (_lineStyle == LineStyle.Project)
			{             
				Pen whitePen = new Pen(Color.LightGray); 
				Pen blackPen = new Pen(Color.DarkGray); 
				graph.DrawLine(whitePen, _ptArray[0].X, _ptArray[0].Y, _ptArray[1].X, _ptArray[1].Y); // top 
				graph.DrawLine(whitePen, _ptArray[3].X, _ptArray[3].Y, _ptArray[0].X, _ptArray[0].Y); // left 
				graph.DrawLine(whitePen, _ptArray[5].X, _ptArray[5].Y, _ptArray[6].X, _ptArray[6].Y); // bottomInside 
				graph.DrawLine(whitePen, _ptArray[6].X, _ptArray[6].Y, _ptArray[7].X, _ptArray[7].Y); // rigthInside 
				graph.DrawLine(blackPen, _ptArray[1].X, _ptArray[1].Y, _ptArray[2].X, _ptArray[2].Y); // rigth
				graph.DrawLine(blackPen, _ptArray[2].X, _ptArray[2].Y, _ptArray[3].X, _ptArray[3].Y); // bottom 
				graph.DrawLine(blackPen, _ptArray[4].X, _ptArray[4].Y, _ptArray[5].X, _ptArray[5].Y); // TopInside 
				graph.DrawLine(blackPen, _ptArray[7].X, _ptArray[7].Y, _ptArray[4].X, _ptArray[4].Y); // leftInside 
				whitePen.Dispose(); 
				blackPen.Dispose(); 
			}

			else if (_lineStyle == LineStyle.SingleLine)
			{
				bluePen = new Pen(TpsControl.DRAVEVIO_BG_Head_B);
				graph.DrawLine(bluePen, _ptArray[0].X, _ptArray[0].Y, _ptArray[1].X, _ptArray[1].Y); // top
				graph.DrawLine(bluePen, _ptArray[1].X, _ptArray[1].Y, _ptArray[2].X, _ptArray[2].Y); // right
				graph.DrawLine(bluePen, _ptArray[2].X, _ptArray[2].Y, _ptArray[3].X, _ptArray[3].Y); // bottom
				graph.DrawLine(bluePen, _ptArray[3].X, _ptArray[3].Y, _ptArray[0].X, _ptArray[0].Y); // left
				bluePen.Dispose();
			}

			else if (_lineStyle == LineStyle.OnlyTopLine )
			{
				bluePen = new Pen(TpsControl.DRAVEVIO_BG_Head_B);
				graph.DrawLine(bluePen, _ptArray[0].X, _ptArray[0].Y, _ptArray[1].X, _ptArray[1].Y); // top
				bluePen.Dispose();
			}
			
			else if (_lineStyle == LineStyle.DoubleLine)
			{
				bluePen = new Pen(TpsControl.DRAVEVIO_BG_Head_B);
				graph.DrawLine(bluePen, _ptArray[0].X, _ptArray[0].Y, _ptArray[1].X, _ptArray[1].Y);
				graph.DrawLine(bluePen, _ptArray[1].X, _ptArray[1].Y, _ptArray[2].X, _ptArray[2].Y);
				graph.DrawLine(bluePen, _ptArray[2].X, _ptArray[2].Y, _ptArray[3].X, _ptArray[3].Y);
				graph.DrawLine(bluePen, _ptArray[3].X, _ptArray[3].Y, _ptArray[0].X, _ptArray[0].Y);

				graph.DrawLine(bluePen, _ptArray[4].X, _ptArray[4].Y, _ptArray[5].X, _ptArray[5].Y);
				graph.DrawLine(bluePen, _ptArray[5].X, _ptArray[5].Y, _ptArray[6].X, _ptArray[6].Y);
				graph.DrawLine(bluePen, _ptArray[6].X, _ptArray[6].Y, _ptArray[7].X, _ptArray[7].Y);
				graph.DrawLine(bluePen, _ptArray[7].X, _ptArray[7].Y, _ptArray[4].X, _ptArray[4].Y);
				bluePen.Dispose();
			}
									
			// The title is painted after the border so its background rectangle hides the line
			// behind the text.
			if(_text != null && _text.Length != 0) 
			{ 	
				const float TEXT_LEFT_RIGHT_BDR = 2.0F;//Used to cover line a bit to left and right of text
				const float LEFT_BDR = 10F; 
				float titleLeft=LEFT_BDR;			
				// Example for a 200 px wide box with a 60 px title: Left gives 10, Center gives
				// 68, Right gives 126.
				switch(_hAlign) 
				{ 
					case HorAlign.Left: titleLeft=LEFT_BDR; break; 
					case HorAlign.Center: titleLeft=(this.Width-titleSize.Width)/2-TEXT_LEFT_RIGHT_BDR;  break; 
					case HorAlign.Right: titleLeft=(this.Width-titleSize.Width)-LEFT_BDR- 2*TEXT_LEFT_RIGHT_BDR;  break; 
				} 
				SolidBrush brushBGColor = new SolidBrush(BackColor); 
				SolidBrush brushForeColor = new SolidBrush(Parent.ForeColor); 
				// The fill is 2 px wider than the text on each side, so the border line stops
				// short of both ends of the title.
				graph.FillRectangle(brushBGColor, (int)titleLeft, 0, (int)(titleSize.Width+2*TEXT_LEFT_RIGHT_BDR), (int)titleSize.Height); 
				// The text is drawn 2 px right of the fill's left edge, centred inside the padded
				// rectangle.
				graph.DrawString(_text, _font, brushForeColor, titleLeft + TEXT_LEFT_RIGHT_BDR, 0); 
				brushBGColor.Dispose(); 
				brushForeColor.Dispose(); 
			} 
		}
	}
}
