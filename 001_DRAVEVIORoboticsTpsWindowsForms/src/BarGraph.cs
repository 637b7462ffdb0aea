/*
 * Draws a single bar whose filled length is proportional to Value within Minimum..Maximum, with an
 * optional text label of the value placed beside, on or at the end of the bar. Every appearance
 * setter stores its field, sets m_dirty and calls Invalidate, and the bar's own properties also
 * raise PropertyChanged. OnPaint keeps a bitmap the size of the client area and calls
 * ReCreateImage to redraw it only when the size changed or m_dirty is set; otherwise the cached
 * bitmap is copied to the screen. ReCreateImage lays out the label and bar rectangles from
 * measured text, then paints background, fill, frame and label in that order.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Globalization;
	public class BarGraph : TpsControl, INotifyPropertyChanged
	{
		#region Declarations
		/// <summary>
		/// Event implementing INotifyPropertyChanged
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;


		/// <summary>
		/// Range and current value; the setters keep Minimum &lt;= Value &lt;= Maximum. The
		/// defaults give range 0..100 with Value 50.
		/// </summary>
		private decimal m_minValue;
		private decimal m_maxValue = 100;
		private decimal m_value = 50;
		private Orientation m_orientation = Orientation.Vertical;
		private Color m_barColor;
        /// <summary>
        /// Margin used when none is set; ReCreateImage adds one pixel to each side of whichever
        /// margin is current before insetting the fill.
        /// </summary>
        private readonly Size defaultBorderMargin = new Size(1,1);
		private Size m_barBorderMargin;
		/// <summary>
		/// Number of decimals shown in the label, capped at 5 by Precision.
		/// </summary>
		private int m_valuePrecision;
		private BarValuePlacement m_valuePlacement = BarValuePlacement.Top;


		/// <summary>
		/// True when the cached bitmap no longer matches the properties; starts true so the first
		/// paint draws it.
		/// </summary>
		private bool m_dirty = true;
		/// <summary>
		/// Cached rendering of the whole control, rebuilt by OnPaint when its size differs from
		/// ClientSize.
		/// </summary>
		private Bitmap m_bitmapDlbBuf;
		/// <summary>
		/// Brush and pen are reused for every draw; ReCreateImage recolours them rather than
		/// creating new ones.
		/// </summary>
		private SolidBrush m_brush;
		private Pen m_pen;
		#endregion Declarations


		/// <summary>
		/// The brush starts with the current BackColor, but ReCreateImage recolours it before each
		/// use; the default size is 20 by 150 and the default bar colour dark blue.
		/// </summary>
		public BarGraph()
		{
			// Using the internal border as default border
			m_barBorderMargin = defaultBorderMargin;
			// Create backbuffer resources
            m_brush = new SolidBrush(this.BackColor);
			m_pen = new Pen(Color.Black);

			// Default size
			this.Size = new Size(20, 150);
			m_barColor = Color.DarkBlue;
		}
		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		/// <param name="e">Arguments of the event being raised.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		#region Properties
		/// <summary>
		/// Raising Minimum above Maximum drags Maximum up to the same value, and a Value below the
		/// new Minimum is raised through the Value setter, so events fire in the order Value,
		/// Minimum, then Maximum. Example: range 0..100, Value 50, set Minimum to 120: Maximum
		/// becomes 120 and Value becomes 120.
		/// </summary>
		public decimal Minimum
		{
			get
			{
				return m_minValue;
			}
			set
			{
				if (m_minValue != value)
				{
					m_minValue = value;
					// In design mode, equal bounds throw ArgumentException; m_minValue has already
					// been stored at that point. At run time equal bounds are accepted and
					// ReCreateImage then draws a full bar.
					if ((Resources.WINAPIProcess.DesignMode && m_minValue == m_maxValue))
					{
						throw new ArgumentException("Values of Maximum and Minimum properties can not be the same.");
					}
					bool maxChanged = false;
					if (m_minValue > m_maxValue)
					{
						m_maxValue = value;
						maxChanged = true;
					}
					// A Value below the new Minimum is raised to it.
					if (m_value < m_minValue)
					{
						this.Value = m_minValue;
					}
					m_dirty = true;
					Invalidate();
					this.OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
					if (maxChanged)
					{
						this.OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
					}
				}
			}
		}
		/// <summary>
		/// Mirror of Minimum: lowering Maximum below Minimum drags Minimum down with it, and a
		/// Value above the new Maximum is lowered through the Value setter before the Maximum and
		/// Minimum events are raised.
		/// </summary>
		public decimal Maximum
		{
			get
			{
				return m_maxValue;
			}
			set
			{
				if (m_maxValue != value)
				{
					m_maxValue = value;
					if ((Resources.WINAPIProcess.DesignMode && m_minValue == m_maxValue))
					{
						throw new ArgumentException("Values of Maximum and Minimum properties can not be the same.");
					}
					bool minChanged = false;
					if (m_minValue > m_maxValue)
					{
						m_minValue = value;
						minChanged = true;
					}
					// A Value above the new Maximum is lowered to it.
					if (m_value > m_maxValue)
					{
						this.Value = m_maxValue;
					}
					m_dirty = true;
					Invalidate();
					this.OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
					if (minChanged)
					{
						this.OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
					}
				}
			}
		}
		public decimal Value
		{
			get
			{
				return m_value;
			}
			set
			{
				// Out-of-range input is clamped rather than rejected. Example: with range 0..100,
				// setting 150 stores 100 and setting -5 stores 0.
				if (m_value != value)
				{
					if (value > m_maxValue)
					{
						m_value = m_maxValue;
					}
					else if (value < m_minValue)
					{
						m_value = m_minValue;
					}
					else
					{
						m_value = value;
					}
					m_dirty = true;
					Invalidate();
					this.OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				}
			}
		}
		internal Size BorderMargin
		{
			get
			{
				return m_barBorderMargin;
			}
			set
			{
				if (m_barBorderMargin != value)
				{
					// A margin is ignored without notice unless it is smaller than half the
					// control in both directions. Example: a 20 by 150 control accepts widths up
					// to 9 and heights up to 74.
					if (value.Width >= this.Width / 2 || value.Height >= this.Height / 2)
					{
						return;
					}
					m_barBorderMargin = value;

					m_dirty = true;
					Invalidate();
					this.OnPropertyChanged(new PropertyChangedEventArgs("BorderMargin"));
				}
			}
		}
		public Orientation Orientation
		{
			get
			{
				return m_orientation;
			}
			set
			{
				if (m_orientation != value)
				{ 
					m_orientation = value;
					m_dirty = true;
					Invalidate();
					this.OnPropertyChanged(new PropertyChangedEventArgs("Orientation"));
				}
			}
		}
		public Color BarColor
		{
			get
			{
				return m_barColor;
			}
			set
			{
				if (m_barColor != value)
				{
					m_barColor = value;
					m_dirty = true;
					Invalidate();
					this.OnPropertyChanged(new PropertyChangedEventArgs("BarColor"));
				}
			}
		}
		public int Precision
		{
			get
			{
				return m_valuePrecision;
			}

			set
			{
				// Example: setting 7 stores 5; values of 5 or less are stored as given.
				int val = Math.Min(value, 5);		// We can not allow precision greater than 5
				if (m_valuePrecision != val)
				{
					m_valuePrecision = val;
			        m_dirty = true;
			        Invalidate();
			        this.OnPropertyChanged(new PropertyChangedEventArgs("Precision"));
				}
			}
		}
		public BarValuePlacement ValuePlacement
		{
			get
			{
				return m_valuePlacement;
			}
			set
			{
				if (m_valuePlacement != value)
				{
					m_valuePlacement = value;
			        m_dirty = true;
			        Invalidate();
			        this.OnPropertyChanged(new PropertyChangedEventArgs("ValuePlacement"));
				}
			}
		}
		/// <summary>
		/// Font, ForeColor and BackColor are baked into the cached bitmap, so their overrides mark
		/// it dirty; they raise no PropertyChanged event.
		/// </summary>
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				m_dirty = true;
				this.Invalidate();
			}
		}
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				m_dirty = true;
				this.Invalidate();
			}
		}
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				m_dirty = true;
				this.Invalidate();
			}
		}
		#endregion Properties

		#region Overridden methods
		protected override void Dispose(bool disposing)
		{
			// The IsDisposed check makes a second Dispose call do nothing.
			if (!IsDisposed)
			{
				if (disposing)
				{
					// Frees managed objects
					if (m_bitmapDlbBuf != null)
					{
						m_bitmapDlbBuf.Dispose();
					}
					m_bitmapDlbBuf = null;

					if (m_brush != null)
					{
						m_brush.Dispose();
					}
					m_brush = null;

					if (m_pen != null)
					{
						m_pen.Dispose();
					}
					m_pen = null;
				}
				// Calling inherited Dispose methods to frees allo
				// unmanaged object
				base.Dispose(disposing);
			}
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// Testing that we have or not a valid draw buffer
				if (m_bitmapDlbBuf == null || m_bitmapDlbBuf.Size != this.ClientSize)
				{
					if (m_bitmapDlbBuf != null)
					{
						m_bitmapDlbBuf.Dispose();
					}
					m_bitmapDlbBuf = new Bitmap(ClientSize.Width, ClientSize.Height);
					m_dirty = true;
				}
				// Bitmap is new or dirty
				// that means we need to refresh it from here
				if (m_dirty == true)
				{
                    using (Graphics g = Graphics.FromImage(m_bitmapDlbBuf))
                    {
                        // Cleared before drawing, so a property set while the bitmap is being
                        // redrawn marks it dirty again for the next paint.
                        m_dirty = false;
                        this.ReCreateImage(g, ClientRectangle);
                    }
				}
				// We got it from a valid buffer copy it to the destination surface
				e.Graphics.DrawImage(m_bitmapDlbBuf, 0, 0);

				// Calling Paint event handle of the base rendering only (minimum behaviour)
				base.OnPaint(e);
			}
			catch(Exception exc)
			{
				Resources.ExceptionHandler.GenerateException(this, "onpaint", exc);
			}
		}
		#endregion Overridden methods

		#region Privates methods, functions...
		/// <summary>
		/// This procedure will re-create a bitmap representing the whole control and will store in the bitmap buffer
		/// </summary>
		private void ReCreateImage( Graphics g, Rectangle rc)
		{
			try
			{
				m_brush.Color = this.BackColor;
				g.FillRectangle(m_brush, rc);
				// Calculate the layout based on BarGraph properties
				// using temporary valiables to avoid unwanted repaint
				// activity
				int valueWidth = 0;
				int valueHeight = 0;
				int hMargin = 0;
				int vMargin = 0;
				int maxHMargin = 0;
				int maxVMargin = 0;
				// Both texts use the current Precision; the Maximum text sizes the space reserved
				// in BarEnd placement so the label fits even at full scale.
				string strValue = GetValueDisplayText(m_value);
				string strMaxValue = GetValueDisplayText(m_maxValue);
				SizeF sf;
				SizeF ssf;
				SizeF smf;
				// Spacing derives from the size of one digit "9". Example: a digit 8 by 12 and a
				// label 24 by 12 give hMargin 2, vMargin 3, valueWidth 28 and valueHeight 18. If
				// the text is empty all sizes stay 0.
				if (strValue != String.Empty)
				{
					sf = g.MeasureString("9", this.Font);
					ssf = g.MeasureString(strValue, this.Font);
					smf = g.MeasureString(strMaxValue, this.Font);
					hMargin = (int)(sf.Width / 4);
					vMargin = (int)(sf.Height / 4);
					valueWidth = (int)(ssf.Width + sf.Width / 2);
					valueHeight = (int)(ssf.Height + sf.Height / 2);
					maxHMargin = (int)(smf.Width + sf.Width / 2);
					maxVMargin = (int)(smf.Height + sf.Height / 2);
				}
				Rectangle rcValue = new Rectangle();
				Rectangle rcBar = new Rectangle();
				Rectangle rcBarFill = new Rectangle();

				// A working copy, so the stored margin is unchanged; one extra pixel per side
				// keeps the fill clear of the one-pixel frame.
				Size barBorderMargin = m_barBorderMargin;
				barBorderMargin.Height += 1;
				barBorderMargin.Width += 1;

				// BarEnd places the label next to the end of the fill; every other placement
				// carves a fixed label box out of rc and sizes the fill inside the remaining bar.
				if (this.ValuePlacement == BarValuePlacement.BarEnd)
				{
					rcBar = rc;
					if (this.Orientation == Orientation.Vertical)
					{
						// In Vertical orientation the fill grows along the width; room for the
						// widest label, the Maximum text, is taken off the right side.
						rcBar.Width = rc.Width - maxHMargin;
						rcBarFill.X = rcBar.X + barBorderMargin.Width;
						rcBarFill.Y = (rcBar.Y + barBorderMargin.Height);
						rcBarFill.Height = (rcBar.Height - 2 * barBorderMargin.Height);
						if (m_maxValue == m_minValue)
						{
							rcBarFill.Width = (rcBar.Width - 2 * barBorderMargin.Width);
						}
						else
						{
							// Fill length is the inner length times the value's fraction of the
							// range. Example: bar width 20 with margin 1,1 (2 after the extra
							// pixel) leaves inner 16; Value 50 in 0..100 fills 16 * 50 / 100 = 8
							// pixels.
							rcBarFill.Width = (int)((rcBar.Width - 2 * barBorderMargin.Width) * (m_value - m_minValue) / (m_maxValue - m_minValue));
						}
						// The label starts where the fill ends, centred vertically, and is pulled
						// back to start at the bar's right edge if it would run past it.
						rcValue.X = rcBarFill.Right;
						rcValue.Y = (rcBar.Y + (rcBar.Height - valueHeight) / 2);
						rcValue.Width = valueWidth;
						rcValue.Height = valueHeight;
						if(rcValue.Right > rcBar.Right)
						{
							rcValue.X = rcBar.Right;
						}
						if(((m_value == m_maxValue) && (rcValue.Right > rcBar.Right)))
						{
							rcValue.X = rcBar.Right;
						}
						if(((m_value == m_minValue) && (rcValue.Left > rcBar.Left)))
						{
							rcValue.X = rcBar.Left;
						}						
					}
					else
					{
						// In Horizontal orientation the fill grows upward from the bottom, and the
						// height of the Maximum text is reserved as a strip at the top.
						rcBar.Height = rc.Height - maxVMargin;
						rcBar.Y = maxVMargin;
						rcBarFill.X = rcBar.X + barBorderMargin.Width;
						rcBarFill.Width = (rcBar.Width - 2 * barBorderMargin.Width);
						if (m_maxValue == m_minValue)
						{
							rcBarFill.Height = (rcBar.Height - 2 * barBorderMargin.Height);
						}
						else
						{
							rcBarFill.Height = (int)((rcBar.Height - 2 * barBorderMargin.Height) * (m_value - m_minValue) / (m_maxValue - m_minValue));
						}
						// Anchors the fill at the bottom: Y is the bottom inner edge minus the
						// fill height.
						rcBarFill.Y = (rcBar.Bottom - barBorderMargin.Height - rcBarFill.Height);
						rcValue.X = (rcBar.X + (rcBar.Width - valueWidth) / 2);
						// The label sits just above the fill; if that would rise above the bar it
						// moves to the top of rc, into the reserved strip.
						rcValue.Y = (rcBarFill.Y - valueHeight);
						rcValue.Width = valueWidth;
						rcValue.Height = valueHeight;
						if (rcValue.Y < rcBar.Y)
						{
							rcValue.Y = rc.Y;
						}
						if(((m_value == m_maxValue) && (rcValue.Y < rcBar.Y)))
						{
							rcValue.Y = rc.Y;
						}
						if(((m_value == m_minValue) && (rcValue.Y < rcBar.Y)))
						{
							rcValue.Y = rc.Y;
						}						
					}
				}
				else
				{
					// Each case reserves the label box on one side and gives the bar the rest;
					// None and Center give all of rc to the bar, with Center overlaying the label
					// on it.
					switch (m_valuePlacement)
					{
						case BarValuePlacement.None:
							rcBar = rc;
							break;
						case BarValuePlacement.Left:
							rcValue.X = rc.X;
							rcValue.Y = rc.Y + (rc.Height - valueHeight) / 2;
							rcValue.Width = valueWidth;
							rcValue.Height = valueHeight;
							rcBar.X = rcValue.Right;
							rcBar.Y = rc.Y;
							rcBar.Width = rc.Width - valueWidth;
							rcBar.Height = rc.Height;
							break;
						case BarValuePlacement.Right:
							rcValue.X = rc.Right - valueWidth;
							rcValue.Y = rc.Y + (rc.Height - valueHeight) / 2;
							rcValue.Width = valueWidth;
							rcValue.Height = valueHeight;
							rcBar.X = rc.X;
							rcBar.Y = rc.Y;
							rcBar.Width = rc.Width - valueWidth;
							rcBar.Height = rc.Height;
							break;
						case BarValuePlacement.Top:
							rcValue.X = rc.X + (rc.Width - valueWidth) / 2;
							rcValue.Y = rc.Y;
							rcValue.Width = valueWidth;
							rcValue.Height = valueHeight;
							rcBar.X = rc.X;
							rcBar.Y = rcValue.Bottom;
							rcBar.Width = rc.Width;
							rcBar.Height = rc.Height - valueHeight;
							break;
						case BarValuePlacement.Bottom:
							rcValue.X = rc.X + (rc.Width - valueWidth) / 2;
							rcValue.Y = rc.Bottom - valueHeight;
							rcValue.Width = valueWidth;
							rcValue.Height = valueHeight;
							rcBar.X = rc.X;
							rcBar.Y = rc.Y;
							rcBar.Width = rc.Width;
							rcBar.Height = rc.Height - valueHeight;
							break;
						case BarValuePlacement.Center:
							rcValue.X = rc.X + (rc.Width - valueWidth) / 2;
							rcValue.Y = rc.Y + (rc.Height - valueHeight) / 2;
							rcValue.Width = valueWidth;
							rcValue.Height = valueHeight;
							rcBar = rc;
							break;
					}
					
					// Same proportional fill as the BarEnd branch, without moving the label.
					if (this.Orientation == Orientation.Vertical)
					{
						rcBarFill.X = rcBar.X + barBorderMargin.Width;
						rcBarFill.Y = (rcBar.Y + barBorderMargin.Height);
						rcBarFill.Height = (rcBar.Height - 2 * barBorderMargin.Height);
						if (m_maxValue == m_minValue)
						{
							rcBarFill.Width = (rcBar.Width - 2 * barBorderMargin.Width);
						}
						else
						{
							rcBarFill.Width = (int)((rcBar.Width - 2 * barBorderMargin.Width) * (m_value - m_minValue) / (m_maxValue - m_minValue));
						}
					}
					else
					{
						rcBarFill.X = rcBar.X + barBorderMargin.Width;
						rcBarFill.Width = (rcBar.Width - 2 * barBorderMargin.Width);
						if (m_maxValue == m_minValue)
						{
							rcBarFill.Height = (rcBar.Height - 2 * barBorderMargin.Height);
						}
						else
						{
							rcBarFill.Height = (int)((rcBar.Height - 2 * barBorderMargin.Height) * (m_value - m_minValue) / (m_maxValue - m_minValue));
						}
						rcBarFill.Y = (rcBar.Bottom - barBorderMargin.Height - rcBarFill.Height);
					}
				}

				// The fill is painted before the frame so the frame lines stay visible on top.
				m_brush.Color = m_barColor;
				g.FillRectangle(m_brush, rcBarFill);

				// Drawing bar frame
				if (this.Enabled)
				{
					m_pen.Color = Color.Black;
				}
				else
				{
					m_pen.Color = Color.Gray;
				}
				m_pen.Width = 1;
				// DrawRectangle covers one pixel beyond width and height, so shrinking by one
				// keeps the frame inside the bar rectangle.
				rcBar.Width -= 1;
				rcBar.Height -= 1;
				g.DrawRectangle(m_pen, rcBar);

				// Drawing bar value
				if (this.ValuePlacement != BarValuePlacement.None)
				{
					if (this.Enabled)
					{
						m_brush.Color = this.ForeColor;
					}
					else
					{
						m_brush.Color = Color.Gray;
					}
					// The text is offset inside its box by the quarter-digit margins plus one
					// pixel.
					g.DrawString(strValue, this.Font, m_brush, rcValue.X + hMargin + 1, rcValue.Y + vMargin + 1);
				}
			}
			catch(Exception exc)
			{
				Resources.ExceptionHandler.GenerateException(this, "onpaint", exc);
			}
		}
		/// <summary>
		/// Builds a composite format such as {0:f2} from Precision and applies it with the
		/// invariant culture, so the decimal separator is always a period. Example: Precision 2 and
		/// value 50 give 50.00.
		/// </summary>
		private string GetValueDisplayText(decimal displayValue)
		{
			string format = "{" + String.Format("0:f{0}", this.m_valuePrecision) + "}";
			return String.Format(CultureInfo.InvariantCulture, format, displayValue);
		}
		#endregion Privates methods, functions...
	}
}
