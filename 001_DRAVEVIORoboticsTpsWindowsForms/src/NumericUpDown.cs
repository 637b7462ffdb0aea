/*
 * Combines a NumEditor with a drawn spin control at its right edge that steps the value while a
 * button is held. The nested Spin stores the range and step as doubles and is the source for
 * Minimum, Maximum and Increment. The overrides copy each bound into the NumEditor base so its
 * range checks agree, and clamp the current value into the new range. While a button is held, Spin
 * repeats through a timer, speeding up the longer it runs, and writes each result back through the
 * buddy's Value, rounded by PrecisionFormatter to the step's number of decimals. The control
 * paints its own text beside the spin square.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	public class NumericUpDown : NumEditor
	{
		/// <summary>
		/// Null while the base constructors run. ResizeSpin checks for that because setting Size in
		/// those constructors can already call OnResize.
		/// </summary>
		private Spin				_spin = null;
		// Made here, before the base constructors run: Mono paints a control on Update even
		// before it is shown, and TextBox's constructor calls Update.
		private SolidBrush			_brush = new SolidBrush(Color.White);

		public NumericUpDown() : base()
		{
			// The spin is a child of this control and steps this control's Value through Buddy.
			_spin					= new Spin();
			_spin.Parent			= this;
			_spin.Buddy				= this;

			// Copies the spin's default 0 to 100 range into the NumEditor base, which performs the
			// range checks.
			base.Maximum			= Convert.ToDecimal(_spin.Maximum, CultureInfo.InvariantCulture);
			base.Minimum			= Convert.ToDecimal(_spin.Minimum, CultureInfo.InvariantCulture);

			this.Size				= new System.Drawing.Size(160, 40);
			ResizeSpin();

			_brush.Color			= this.BackColor;
			
			Invalidate();
		}
		
		public override decimal Maximum
		{
			get	{ return (decimal)_spin.Maximum; }

			set
			{
				// The bound is stored in the spin as a double and copied back from it, so the base
				// and the spin hold the same converted value. A current Value above the new
				// maximum is clamped and marked valid. If the minimum now exceeds the maximum,
				// Minimum is set to the same value through its override: a range of 10..50 with
				// Maximum set to 5 becomes 5..5.
				if( _spin.Maximum != (double)value )
				{
					_spin.Maximum = (double)value;
					base.Maximum = Convert.ToDecimal(_spin.Maximum);
					if(this.Value > Convert.ToDecimal(_spin.Maximum))
					{
						this.Value = Convert.ToDecimal(_spin.Maximum);
						this.ValidValue = true;
					}
					bool min_changed = false;
					if (_spin.Minimum > _spin.Maximum)
					{
						this.Minimum = value;
						min_changed = true;
					}
					OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
					if (min_changed)
					{
						OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
					}
				}
			}
		}
		
		public override decimal Minimum
		{
			get { return (decimal)_spin.Minimum; }

			set
			{
				// Mirrors Maximum: a Value below the new minimum is raised to it, and a minimum
				// above the maximum pulls Maximum up to the same value.
				if( _spin.Minimum != (double)value )
				{
					_spin.Minimum = (double)value;
					base.Minimum = Convert.ToDecimal(_spin.Minimum);
					if(this.Value < Convert.ToDecimal(_spin.Minimum))
					{
						this.Value = Convert.ToDecimal(_spin.Minimum);
						this.ValidValue = true;
					}
					
					bool max_changed = false;
					if (_spin.Minimum > _spin.Maximum)
					{
						this.Maximum = value;
						max_changed = true;
					}
					OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
					if (max_changed)
					{
						OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
					}
				}
			}
		}

		public decimal Increment
		{
			get	{ return (decimal)_spin.Increment; }

			set
			{
				// Negative steps are refused only when WINAPIProcess.DesignMode is true; at run
				// time any value is passed on. Setting the spin's Increment also sets how many
				// decimals its results are rounded to.
				if (WINAPIProcess.DesignMode)
				{
					if(value < 0.0m)
					{
						throw(new ArgumentOutOfRangeException("Value", string.Format("Value '{0}' is out of range. It should be higher than 0", value)));
					}
					else
					{
						_spin.Increment = (double)value;
					}
				}
				else
				{
					_spin.Increment = (double)value;
				}
				OnPropertyChanged(new PropertyChangedEventArgs("Increment"));
			}

		}

		private bool DesignMode
		{
			// True only when the control is sited and that site reports design mode.
			get { return Site != null && Site.DesignMode; }
		}

		protected override void Dispose(bool disposing)
		{
			// Nulling each child after disposing it makes a repeated call skip it.
			if ( !IsDisposed )
			{
				if ( disposing )
				{
					if ( _spin != null )
					{
						_spin.Dispose();
						_spin = null;
					}

					if ( _brush != null )
					{
						_brush.Dispose();
						_brush = null;
					}
				}
			}
		
			base.Dispose (disposing);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			ResizeSpin ();
		}
		
		// Private functions
		
		void ResizeSpin()
		{
			if ( _spin != null )
			{
				// Keeps the spin as a Height-by-Height square on the right edge: at 160 by 40 its
				// bounds are (120, 0, 40, 40).
				_spin.Bounds = new Rectangle(Width - Height, 0, Height, Height);
			}
		}
			
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			Graphics g = e.Graphics;

			// Paints over the text area to the left of the spin with BackColor, then draws Text in
			// ForeColor.
			_brush.Color = BackColor;
			g.FillRectangle(_brush, 0, 0, Width - Height, Height);

			// Use the foreground color
			_brush.Color = ForeColor;
			
			//get the width of the string
			System.Drawing.SizeF sizeF = g.MeasureString(Text, Font);
			int width = Width - Height;
			// Centers the text vertically. The cast applies before the halving, so a
			// 16.7-pixel-high string at Height 40 gives y = 20 - 8 = 12.
			int y = Height/2 - (int) sizeF.Height/2;
			
			// Horizontal placement follows TextAlign within the width left of the spin.
			switch	( TextAlign )
			{
				case HorizontalAlignment.Center	:
					g.DrawString(Text, Font, _brush, (width-sizeF.Width)/2, y);
					break;
				case HorizontalAlignment.Left:
					g.DrawString(Text, Font, _brush, 0, y);				
					break;
				case HorizontalAlignment.Right:
					g.DrawString(Text, Font, _brush, width - sizeF.Width, y );
					break; 
				default :
					break;
			}
		}

		/// <summary>
		/// the real image type of the Spin.
		/// </summary>
		private class Spin : Control
		{
			/// <summary>
			/// Which button is held; None when no button is pressed.
			/// </summary>
			private enum STATE
			{
				Inc,
				Dec,
				None
			}
			/// <summary>
			/// Delay before the first repeat and between later repeats, in milliseconds.
			/// </summary>
			private const int 	LONGTIMEGAP 	= 500;
			private const int	SHORTTIMEGAP	= 20;
		
			private System.Windows.Forms.Timer	_timer;

			private Rectangle	_rectInc;
			private Rectangle	_rectDec;

			private Point[]		_ptInc;
			private Point[]		_ptDec;

			private double		_max			= 100.0;
			private double		_min			= 0.0;
			private double		_step			= 1.0;

			/// <summary>
			/// Control whose Value the spin reads and writes; without it, TuneNumber does nothing.
			/// </summary>
			private NumEditor	_txtBuddy		= null;

			private PrecisionFormatter _Formatter;
		
			private Pen				_pen;
			private SolidBrush		_brush;

			/// <summary>
			/// Number of steps since the button went down, used to pick the step size. It is reset
			/// on mouse up.
			/// </summary>
			private int				_nTuneCount;

			private	STATE			_state;

			public Spin
				(
				) : base()
			{
				_state			= STATE.None;
				_nTuneCount		= 0;
				Init();
			}
			public double Minimum
			{
				get { return	_min;				}
				set { _min		= value;			}
			}
			public double Maximum
			{
				get { return	_max;				}
				set { _max		= value;			}
			}
			public double Increment
			{
				get { return	_step;				}
				set { 
					_step = value;
					_Formatter.Precision = value;
				}
			}

			public NumEditor Buddy
			{
				get	{ return	_txtBuddy;			}
				set { _txtBuddy = value;			}
			}
			
			private void Init()
			{
				using( System.Windows.Forms.Button button = new System.Windows.Forms.Button() )
				{
					this.BackColor = button.BackColor;
				}
				_rectInc		= new Rectangle(0, 0, 0, 0);
				_rectDec		= new Rectangle(0, 0, 0, 0);

				_ptInc			= new Point[3];
				_ptDec			= new Point[3];

				_timer			= new System.Windows.Forms.Timer();
				_timer.Interval = LONGTIMEGAP;
				_timer.Tick		+= new EventHandler(_timer_Tick);
				_timer.Enabled	= false;

				_pen			= new Pen (Color.Black);
				_brush			= new SolidBrush(Color.Black);

				_Formatter		= new PrecisionFormatter ();

				Size			= new Size (40, 40);
			
				Invalidate();
			}

			/// <summary>
			/// After the first 500 ms tick, the timer switches to 20 ms for the rest of the hold.
			/// </summary>
			private void _timer_Tick(object sender, EventArgs e)
			{
				_timer.Interval = SHORTTIMEGAP;
				TuneNumber();
			}
		
			/// <summary>
			/// Steps once per call: reads the buddy's Value as a double, adds or subtracts the
			/// step, and clamps at the bound, where the timer stops. Steps 1 to 20 use Increment,
			/// steps 21 to 49 use ten times it, and later steps use a hundred times it. With
			/// Increment 0.5, the 21st step adds 5.
			/// </summary>
			private void TuneNumber ()
			{
				if ( _state == STATE.None )
				{
					return;
				}

				if (this._txtBuddy == null)
				{
					return;
				}

				double number;
				try
				{
					number = Convert.ToDouble( _txtBuddy.Value, CultureInfo.InvariantCulture);
				}
				catch
				{
					// Any failure reading the value ends this step without changing anything.
					return;
				}
				if(number >= _max && number <= _min)
				{
					return;
				}

				_nTuneCount++;
				double dDelata;
				if ( _nTuneCount <= 20 )
				{
					dDelata = _step;
				}
				else if ( _nTuneCount < 50 )
				{
					dDelata = _step * 10.0;
				}
				else
				{
					dDelata = _step * 100.0;
				}
				
				if ( _state == STATE.Inc )
				{			
					number += dDelata;
					if ( number > _max )
					{
						number		= _max;
						_timer.Enabled	= false;
					}
				}
			
				if ( _state == STATE.Dec )
				{
					number -= dDelata;
					if ( number < _min )
					{
						number		= _min;
						_timer.Enabled	= false;
					}
				}
				if(this._txtBuddy != null)
				{
					// Written through the buddy's Value, which revalidates the value and raises
					// PropertyChanged, with as many decimals as the Increment has.
					this._txtBuddy.Value = Convert.ToDecimal(_Formatter.ConvertToText(number));
				}
			}
		
			protected override void Dispose(bool disposing)
			{
				if ( disposing )
				{
					if ( _timer != null )
					{
						_timer.Enabled = false;
						_timer.Dispose();
						_timer = null;
					}
					if ( _pen != null )
					{
						_pen.Dispose();
						_pen = null;
					}

					if ( _brush != null )
					{
						_brush.Dispose();
						_brush = null;
					}
				}

				base.Dispose (disposing);
			}

			protected override void OnResize(EventArgs e)
			{
				base.OnResize (e);
			
				// Splits the control into an upper increase half and a lower decrease half, each
				// inset by one pixel.
				int w = Width - 2;
				int h = Height / 2 - 1;

				_rectInc.X			= 1;
				_rectInc.Y 			= 1;
				_rectInc.Width 		= w;
				_rectInc.Height 	= h;

				_rectDec.X			= 1;
				_rectDec.Y 			= Height / 2;
				_rectDec.Width 		= w;
				_rectDec.Height 	= h;

				Point ptCenter;
				int gap;
				int size;

				// Wide buttons size the arrow from the height, narrow ones from the width. At 40
				// by 40, w = 38 and h = 19, so gap = 5 and size = 9. The increase arrow spans
				// (11,15), (29,15) and (20,6), pointing up, and the decrease arrow mirrors it
				// below at (11,25), (29,25) and (20,34).
				if ( w >= h * 2 )
				{
					gap				= (int)(h * 0.3);
					size			= h - gap * 2;
				}
				else
				{
					int margin		= (int)(Math.Min(w, h) * 0.3);
					size			= (w - margin * 2) / 2;
					gap				= (h - size) / 2;
				}

				// Use Spin button graphics
				ptCenter			= new Point(_rectInc.X + _rectInc.Width /2, _rectInc.Bottom - gap);
				_ptInc[0].X			= ptCenter.X - size;
				_ptInc[0].Y			= ptCenter.Y;
				_ptInc[1].X			= ptCenter.X + size;
				_ptInc[1].Y			= ptCenter.Y;
				_ptInc[2].X			= ptCenter.X;
				_ptInc[2].Y			= ptCenter.Y - size;
			
				ptCenter			= new Point(_rectDec.X + _rectDec.Width /2, _rectDec.Top + gap);
				_ptDec[0].X			= ptCenter.X - size;
				_ptDec[0].Y			= ptCenter.Y;
				_ptDec[1].X			= ptCenter.X + size;
				_ptDec[1].Y			= ptCenter.Y;
				_ptDec[2].X			= ptCenter.X;
				_ptDec[2].Y			= ptCenter.Y + size;
			}
		
			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown (e);
			
				// A press steps once immediately, then starts the repeat timer at its 500 ms
				// interval.
				if ( _rectInc.Contains (e.X, e.Y) )
				{
					_state = STATE.Inc;
					Invalidate(_rectInc);
					TuneNumber();
					_timer.Enabled = true;
				}

				if ( _rectDec.Contains(e.X, e.Y) )
				{
					_state = STATE.Dec;
					Invalidate(_rectDec);
					TuneNumber();
					_timer.Enabled = true;
				}	
			}
		
			protected override void OnMouseUp(MouseEventArgs e)
			{
				base.OnMouseUp (e);
				
				// Stops repeating, restores the first-repeat delay and resets the step counter, so
				// the next press starts slow again.
				_timer.Enabled = false;
				_timer.Interval = LONGTIMEGAP;
				switch ( _state )
				{
					case STATE.Inc	:
						Invalidate(_rectInc);
						break;
					case STATE.Dec	:
						Invalidate(_rectDec);
						break;
					default	:
						break;
				}
				_state = STATE.None;
				_nTuneCount = 0;
			}
		
			protected override void OnPaint(PaintEventArgs e)
			{
				base.OnPaint (e);
				DrawBorder (e.Graphics);
				
				DrawInc(e.Graphics);
				DrawDec(e.Graphics);
			}

			private void DrawInc (Graphics g)
			{
				_brush.Color = BackColor;
				g.FillRectangle(_brush, _rectInc);
				// A held button is drawn sunken with its arrow in ForeColor. Otherwise it is drawn
				// raised, with the arrow dark gray while the control is disabled.
				switch ( _state )
				{
						// Pushed rect
					case STATE.Inc	:
						DrawShadowedRect(g, _rectInc.X + 1, _rectInc.Y + 1, _rectInc.Width - 2, _rectInc.Height - 2, true, 2);
						// Use en dark gray to draw the button icon
						_brush.Color = ForeColor;
						g.FillPolygon(_brush, _ptInc);
						break;
					default	:
						DrawShadowedRect(g, _rectInc.X + 1, _rectInc.Y + 1, _rectInc.Width - 2, _rectInc.Height - 2, false, 2);
						// Draw buttion
						_brush.Color = Enabled ? ForeColor : Color.DarkGray;
						g.FillPolygon(_brush, _ptInc);
						break;
				}
			}

			private void DrawDec (Graphics g)
			{
				_brush.Color = BackColor;
				g.FillRectangle(_brush, _rectDec);
				switch ( _state )
				{
						// Pushed rect
					case STATE.Dec	:
						DrawShadowedRect(g, _rectDec.X + 1, _rectDec.Y + 1, _rectDec.Width - 2, _rectDec.Height - 2, true, 2);
						// Use en dark gray to draw the button icon
						_brush.Color = ForeColor;
						g.FillPolygon(_brush, _ptDec);
						break;
					default	:
						DrawShadowedRect(g, _rectDec.X + 1, _rectDec.Y + 1, _rectDec.Width - 2, _rectDec.Height - 2, false, 2);
						// Draw buttion
						_brush.Color = Enabled ? ForeColor : Color.DarkGray;
						g.FillPolygon(_brush, _ptDec);
						break;
				}
			}
			
			private void DrawBorder (Graphics g)
			{
				// Draws a black outline plus a one-pixel sunken edge inside it.
				_pen.Color = Color.Black;
				g.DrawRectangle (_pen, 0, 0, Width - 1, Height - 1);
				DrawShadowedRect(g, 1, 1, Width - 3, Height - 3, true, 1);
			}

			private void DrawShadowedRect(Graphics g, Rectangle rect, bool pressed, int thickness)
			{
				DrawShadowedRect(g, rect.X, rect.Y, rect.Width - 1, rect.Height - 1, pressed, thickness);
			}

			/// <summary>
			/// Draws thickness nested outlines, each one pixel further in. Pressed gives black top
			/// and left edges with white bottom and right edges, so the rectangle looks sunken; not
			/// pressed swaps the colors, so it looks raised. cx and cy are the distances to the far
			/// corner, so the outline covers cx + 1 by cy + 1 pixels.
			/// </summary>
			private void DrawShadowedRect(Graphics g, int x0, int y0, int cx, int cy, bool pressed, int thickness)
			{
				int x1 = x0 + cx;
				int y1 = y0;
				int x2 = x0;
				int y2 = y0 + cy;

				int x3 = x0 + cx, y3 = y0 + cy;

				if (pressed)
				{
					for (int i=0; i<thickness; ++i)
					{
						_pen.Color = Color.Black;
						g.DrawLine (_pen, x0, y0, x1, y1);
						g.DrawLine (_pen, x0, y0, x2, y2);

						_pen.Color = Color.White;
						g.DrawLine (_pen, x3, y3, x1, y1);
						g.DrawLine (_pen, x3, y3, x2, y2);
						
						++x0;
						++y0;
						--x1; ++y1;
						++x2; --y2;
						--x3; --y3;
					}
				}
				else
				{
					for (int i=0; i<thickness; ++i)
					{
						_pen.Color = Color.White;
						g.DrawLine (_pen, x0, y0, x1, y1);
						g.DrawLine (_pen, x0, y0, x2, y2);

						_pen.Color = Color.Black;
						g.DrawLine (_pen, x3, y3, x1, y1);
						g.DrawLine (_pen, x3, y3, x2, y2);
						
						++x0;
						++y0;
						--x1; ++y1;
						++x2; --y2;
						--x3; --y3;
					}
				}
			}
		}
	
		/// <summary>
		/// Turns a step into a fixed-point format with as many decimals as the step shows, so
		/// stepped doubles are rounded back to the step's precision.
		/// </summary>
		private class PrecisionFormatter
		{
			private double	_nPrecision;
			private string	_sFormat;

			public double Precision
			{
				get { return	_nPrecision;	}
				set 
				{
					_nPrecision = value;
					int nDigits = GetDecimalDigits(_nPrecision);
					// An Increment of 0.25 prints as "0.25", giving two decimals and the format
					// {0:F2}. A whole step such as 1 has no '.' and gives {0:F0}.
					_sFormat = "{0:F" + nDigits.ToString() + '}';
				}
			}

			public PrecisionFormatter ()
			{
				_nPrecision = 1;
				// Until Precision is set, F without a count uses the current culture's default
				// number of decimals.
				_sFormat = "{0:F}";
			}

			public string ConvertToText (double d)
			{
				// Formats with the current culture, the same culture Convert.ToDecimal uses when
				// TuneNumber parses the result back.
				return String.Format (_sFormat, d);
			}

			private int GetDecimalDigits(double step)
			{
				int nPrecision = 0;
				string stepString = step.ToString(CultureInfo.InvariantCulture);
				int pos = stepString.IndexOf('.');
				int len = stepString.Length;
				if ( pos > 0 && pos < len )
				{
					nPrecision = len - 1 - pos;
				}
				else
				{
					nPrecision = 0;
				}

				return nPrecision;
			}
		}
	}
}
