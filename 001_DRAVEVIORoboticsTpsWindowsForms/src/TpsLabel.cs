using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
#region TpsLabel Class
	/// <summary>
    /// <para>
    /// Represents a standard Windows label that is extended for a standardized DRAVEVIO look and feel.
    /// </para>
    /// <para>
    /// It also provides standard tpsLabel visibility appearance when text is truncated 
    /// <list type="bullet">
    /// <item><description>
    /// In the design mode, it gets truncated based on the width of the label ,at runtime ,display will take care of displaying the remaining text since TpsLabel takes height as whole text can be displayed within width of the label
    /// </description></item>
    /// </list>
    /// </para>
	/// </summary>
    [ToolboxBitmap(typeof(TpsLabel), "icons.TpsLabel.ico")]
    public class TpsLabel : TpsControl, IStatesSupport, INotifyPropertyChanged
	{

		/// <summary>
		/// The three dot strings are the fallbacks that OnPaint tries from widest to narrowest when
		/// not even one character plus "..." fits in Width.
		/// </summary>
		private const string _THREE_POINTS = "...";
		private const string _TWO_POINTS = "..";
		private const string _ONE_POINT = ".";		private string _fontName = "Tahoma"; 
		private bool _multiline = true;
		
		#region Variables
		
		private TpsAlgorithms _tpsAlg;
		/// <summary>
		/// Static, so all labels share one pop-up form and text box. _toolTipOwner records which
		/// label is showing it at the moment.
		/// </summary>
		private static TextBox _toolTipTextBox;
		private static Form _toolTipForm;
		private bool _isTruncated;
		// Current truncated string. This is calculated in OnPaint function.
		private string _truncatedText;
		/// <summary>
		/// Set on touch-down and cleared on release or when the label is hidden. OnPaint refreshes
		/// the pop-up text only while this label is the owner, so another label's repaint cannot
		/// overwrite it.
		/// </summary>
		private TpsLabel _toolTipOwner;		private Pen _pen;		private SolidBrush _brush;		private BorderStyle _borderStyle;		private ContentAlignment _textAlignment = ContentAlignment.TopLeft;		private bool _wordWrap;		private int _baseValue;		private StateObjectsManager _stateManager;
		
		#endregion
		
		#region Constructors & Destructor


        /// <summary>
        /// Initializes a new instance of the <see cref="TpsLabel"/> class.
        /// </summary>
		public TpsLabel()
		{
			_tpsAlg = new TpsAlgorithms();
			Font = TpsFont.Font12b;
			_pen = new Pen(Color.Black);
			_brush = new SolidBrush(ForeColor);
			_wordWrap = false;
			_baseValue = 0;
			_stateManager = new StateObjectsManager(this);
			Size = new Size(100, 24);
		}

		/// <summary>
		/// Called when [dispose].
		/// </summary>
		/// <param name="disposing">if set to <c>true</c> [disposing].</param>
		override protected void Dispose(bool disposing)
		{
			try
			{
				// Do not re-create Dispose clean-up code here.
				if (!IsDisposed)
				{
					if (disposing) // Release managed resources
					{
						// Disposing a label also disposes the shared pop-up. Because _toolTipForm
						// becomes null, the next touch on any truncated label builds a new one.
						if (_toolTipTextBox != null)
						{
							_toolTipTextBox.Dispose();
							_toolTipTextBox = null;
						}

                        if(_pen != null)
                        {
                            _pen.Dispose();                            
                            _pen = null;                        
                        }
                        if (_brush != null)
                        {
                            _brush.Dispose();
                            _brush = null;
                        }                        if(_toolTipForm != null)                        {                            _toolTipForm.Dispose();                            _toolTipForm = null;                        }                        _toolTipOwner = null;
					}
					
					// Runs only on the first call, so a repeated Dispose does nothing.
					base.Dispose(disposing); // Call Dispose() on base member.
				}
			}
			catch(GeneralException gEx)
			{
				ExceptionHandler.ReThrowException(this, "Dispose", gEx);
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "Dispose", ex);
			}
		}

		#endregion
		
		#region Properties

		public StateObject UndefinedState
		{
			get
			{
				return _stateManager.UndefinedState;
			}
			set
			{
				_stateManager.UndefinedState = value;
			}
		}		public StateObjectsCollection States
		{
			get
			{
				return _stateManager.States;
			}
		}
				/// <summary>
				/// The public index is offset by BaseValue. With BaseValue 1, manager index 0 reads
				/// as 1, and setting 3 stores 2. No selection reads as -1.
				/// </summary>
				public int SelectedStateIndex
		{
			get
			{
				return _stateManager.SelectedStateIndex < 0 ? -1 : _stateManager.SelectedStateIndex + BaseValue;
			}
			set
			{
				_stateManager.SelectedStateIndex = value - BaseValue;
			}
		}		public object SelectedStateValue
		{
			get
			{
				return _stateManager.SelectedStateValue;
			}
			set
			{
				_stateManager.SelectedStateValue = value;
			}
		}		public bool AllowMultipleStates		{
			get
			{
				return _stateManager.AllowMultipleStates;
			}
			set
			{
				_stateManager.AllowMultipleStates = value;
			}
		}
		/// <summary>
		/// <para>
		/// Gets or sets the text associated with this control.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>Windows.</para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The text associated with this control.
		/// </para>
		/// </value>
		[Browsable(true), Description("The text associated with this control.")]
		override public string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				try
				{
					base.Text = value;
					
					Invalidate();
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set_Text", ex);
				}
			}
		}


		/// <summary>
        /// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		[Browsable(true), Category("Appearance"), Description("")]
		public string Title
		{
			get
			{
				return Text;
			}

			set
			{
				Text = value;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the border style.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>TpSDK.</para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The border style.
		/// </para>
		/// </value>
		[Browsable(true), Category("Border"), Description("The border style.")]
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				_borderStyle = value;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the foreground color of the control.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>Windows.</para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The color of the foreground.
		/// </para>
		/// </value>
		[Browsable(false), Description("Gets or sets the foreground color of the control.")]
		new public Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				try
				{
					// The brush is rebuilt only on a real change. In single-line painting its
					// colour is overwritten anyway with GetForeColor(Enabled) on every paint.
					if(base.ForeColor != value)
					{
						if(_brush != null)
						{
							_brush.Dispose();
							_brush = null;
						}
						
						_brush = new SolidBrush(value);
						base.ForeColor = value;
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set_ForeColor", ex);
				}
			}
		}		public int BaseValue		{
			get
			{
				return _baseValue;
			}
			set
			{
				_baseValue = value;
			}
		}
		/// <summary>
        /// Gets or sets the font of the text displayed by the control.
		/// </summary>
		/// <value>The font to apply to the text displayed by the control.</value>
		/// <remarks>The font to apply to the text displayed by the control. The default is the value of the Control::DefaultFont property.</remarks>
		[Browsable(true), Category("Appearance"), Description("")]
		new public Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				_fontName = value.Name;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the text alignment.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>TpSDK.</para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The text alignment.
		/// </para>
		/// </value>
		[Browsable(true), Category("Data"), Description("The text alignment.")]
		public ContentAlignment TextAlignment
		{
			get
			{
				return _textAlignment;
			}
			set
			{
				_textAlignment = value;
				Invalidate();
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets a value indicating whether the label text wraps within 
		/// the container on word boundaries.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>TpSDK.</para>
		/// </summary>
        /// <value>
		/// 	<c>true</c> if word wrap; otherwise, <c>false</c>.
		/// </value>
		[Browsable(true), Category("Data"), Description("Specifies whether the label text is to be wrapped within the label borders or to be truncated if it does not fit.")]
		public bool WordWrap
		{
			get
			{
				return _wordWrap;
			}
			set
			{
				_wordWrap = value;
				Invalidate();
			}
		}
		public bool Multiline		{
			get
			{
				return _multiline;
			}
			set
			{
				_multiline = value;
			}
		}
			
		public new bool Visible		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Hiding a truncated label also hides the shared pop-up, so the pop-up does not
				// remain on screen without a visible label under it.
				if (!value && _isTruncated && _toolTipForm != null)
				{
					_toolTipForm.Hide();
					_toolTipOwner = null;
				}
				
				base.Visible = value;
			}
		}
		#endregion
		#region Events

		/// <summary>
		/// Draws the border, then either one truncated line (WordWrap false) or several lines split
		/// at spaces (WordWrap true).
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			try
			{
				Graphics g = pe.Graphics;
				
				// Select TpsLabel border.
				if (BorderStyle == BorderStyle.FixedSingle)
					g.DrawRectangle(_pen, 0, 0, Width - 1, Height - 1);
				else if (BorderStyle == BorderStyle.Fixed3D)
					g.DrawRectangle(_pen, ClientRectangle);
				
				// measure the string
				SizeF strSize = g.MeasureString(Text, Font);
				string truncateString;
				float desiredX;
				// Check if the label should wrap (break up in multiple lines).
				if(!WordWrap)
				{
				    // Calculate what part of the string can be shown.
                    // Now only one string is supported. CE-210.
					_truncatedText = _tpsAlg.TruncateSingleString(Text, _THREE_POINTS, Font, g, Width);
					
					// Measure the truncated text.
					if(g.MeasureString(_truncatedText, Font).Width > Width)
					{
						// TruncateSingleString may still return text wider than the label. In that
						// case characters are stripped one at a time until the text plus "..."
						// fits.
						truncateString = _reduceTextLength(_truncatedText, g);
						
						// Empty means even one character plus "..." is too wide. The label then
						// shows "...", "..", "." or nothing, whichever is the widest that fits.
						if (truncateString == string.Empty)
						{
							if (g.MeasureString(_THREE_POINTS, Font).Width <= Width)
								_truncatedText = _THREE_POINTS;
							else if (g.MeasureString(_THREE_POINTS, Font).Width > Width && Width >= g.MeasureString(_TWO_POINTS, Font).Width)
								_truncatedText = _TWO_POINTS;
							else if (g.MeasureString(_TWO_POINTS, Font).Width > Width && Width >= g.MeasureString(_ONE_POINT, Font).Width)
								_truncatedText = _ONE_POINT;
							else
								_truncatedText = string.Empty;
						}
						else
						    _truncatedText = truncateString + _THREE_POINTS;
					}
					// Check if the text is truncated.
					_isTruncated = Text != _truncatedText;
					
					// Update the tool tip text.
					if (_toolTipTextBox != null && _toolTipOwner == this)
						_toolTipTextBox.Text = Text;
					
					// The colour is taken from the Enabled state on each paint, so the Invalidate
					// in OnEnabledChanged is enough to redraw in the disabled colour.
					_brush.Color = GetForeColor(this.Enabled);
					
					desiredX = 0;
					
					switch (_textAlignment)
					{
						case ContentAlignment.TopCenter:
							
							// The offset comes from the width of the untruncated Text and is
							// clamped at 0. With Width 100 and text width 60, x is 20; with text
							// width 160, x is 0. The vertical offset centres one line: Height 24
							// and text height 19 give y 2.5.
							desiredX = ((Width - strSize.Width) / 2) > 0 ? ((Width - strSize.Width) / 2) : 0;
							g.DrawString(_truncatedText, this.Font, _brush, desiredX, (Height- strSize.Height)/2);
							
							break;
							
						case ContentAlignment.TopLeft:
							
							g.DrawString(_truncatedText, this.Font, _brush, 0, (Height- strSize.Height)/2);
							
							break;
							
						case ContentAlignment.TopRight:
							
							// Right alignment leaves a 2 px margin. Width 100 and text width 60
							// give x 38.
							desiredX = (((Width - strSize.Width)-2)  > 0 ? (Width - strSize.Width -2): 0);
							g.DrawString(_truncatedText, Font, _brush, desiredX, (Height- strSize.Height)/2);
							
							break;
						// Middle and Bottom alignments draw no text in single-line mode.
						default:
							break;
					}
				}
				else
				{
					// Wrapped text is not truncated.
					_isTruncated = false;
					// One slot per space-separated word. This is an upper bound on the line count,
					// because each line keeps at least one word.
					string[] _testStrArr = Text.Split(' ');
					int testArrLen = _testStrArr.Length;
					
					string tmpString;
					
					// String array for word wrapped text storage.
					string[] strArr;
					
					int indx;
					int lastIndx;
					int startY;								
					
					tmpString = Text;
					
					strArr = new string[testArrLen];

					if (strSize.Width < Width)
						strArr[0] = tmpString;
					
					// Calculate what part of the string can be shown on each line.
					for(indx = 0; indx < testArrLen; indx++)
					{
						strArr[indx] = tmpString;
						tmpString = string.Empty;
					
						lastIndx = 0;
					
						while (g.MeasureString(strArr[indx], Font).Width > Width)
						{
							lastIndx = strArr[indx].LastIndexOf(' ');
							// No space left after the first character: a single word wider than
							// the label stays on its line unbroken and is drawn past the edge.
							if (lastIndx <= 0)
								break;
							
							tmpString = strArr[indx].Substring(lastIndx) + tmpString;
							strArr[indx] = strArr[indx].Substring(0, lastIndx);
						}
					}
				
					startY = 0;
					desiredX = 0;
					for(int i = 0; i < testArrLen; i++)
					{
						// Trim removes the leading space that travels with moved words. Slots
						// after the last used line are empty strings and draw nothing.
						strArr[i] = strArr[i].Trim();
						if(strArr[i] != null)
						{
							switch (_textAlignment)
							{
								case ContentAlignment.TopCenter:
							
									desiredX = (Width - g.MeasureString(strArr[i], Font).Width) / 2;
									// Lines are spaced at 91 % of the line height, starting at the
									// top. A height of 20 puts the lines at y 0, 18.2 and 36.4.
									// startY stays 0.
									g.DrawString(strArr[i], Font, _brush, desiredX, startY + i * (strSize.Height - (strSize.Height * 0.09f) ) );
							
									break;
							
								case ContentAlignment.TopLeft:

									desiredX = 0;
									g.DrawString(strArr[i], Font, _brush, desiredX, startY + i * (strSize.Height - (strSize.Height * 0.09f)));
							
									break;
							
								case ContentAlignment.TopRight:
							
									// Unlike single-line mode, the wrapped right alignment is
									// flush with the edge, with no 2 px margin.
									desiredX = Width - g.MeasureString(strArr[i], Font).Width;
									g.DrawString(strArr[i], Font, _brush, desiredX, startY + i * (strSize.Height - (strSize.Height * 0.09f)));
							
									break;
								default:
									break;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "OnPaint", ex);
			}
		}
		
		/// <summary>
		/// The pop-up appears only for truncated text. It is shown while the finger is down and
		/// hidden in OnMouseUp.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)		{			try			{
				if (_isTruncated)
				{
					if (_toolTipForm == null)
					{
						_toolTipForm = new Form();
						_toolTipForm.FormBorderStyle = FormBorderStyle.None;
						_toolTipTextBox = new TextBox();
						// The text box sits at -1,-1 and is made 2 px wider and taller than the
						// form, so one pixel of it lies outside the form on every side.
						_toolTipTextBox.Location = new Point(-1, -1);
						_toolTipTextBox.BorderStyle = BorderStyle.FixedSingle;
						_toolTipTextBox.WordWrap = false;
						_toolTipTextBox.Font = TpsFont.CaptionFont;
						_toolTipTextBox.BackColor = Color.FromArgb(255, 255, 216);
						_toolTipForm.Controls.Add(_toolTipTextBox);	
					}
					
					int width;
					using(Graphics gr = this.CreateGraphics())
					{
						// Width is measured in the pop-up's caption font, not the label font, plus
						// 5 px padding.
						width = (int)gr.MeasureString(Text, _toolTipTextBox.Font).Width + 5;
					}
                    {
                        // Anchored 10 px right of and 25 px above the label's top-left corner, so
                        // the finger does not cover it.
                        Point pt = new Point(10, -25);
                        pt = this.PointToScreen(pt);

                        // Pulls the pop-up left so its right edge stays 10 px inside the top-level
                        // control's width.
                        if (pt.X + width + 10 > this.TopLevelControl.Width)
                            pt.X = this.TopLevelControl.Width - width - 10;

                        PropertyInfo propInfo;
                        // Set through reflection so the same code also runs on Windows CE, which
                        // lacks ShowInTaskbar. It keeps the pop-up form out of the taskbar on
                        // desktop Windows.
                        if (Environment.OSVersion.Platform != PlatformID.WinCE)
                        {
                            // Set Property ShowInTaskbar - not supported in Compact Framework.
                            propInfo = _toolTipForm.GetType().GetProperty("ShowInTaskbar");
                            if (propInfo != null)
                                propInfo.SetValue(_toolTipForm, false, null);
                        }

                        _toolTipTextBox.Size = new Size(width + 2, 22);
                        _toolTipTextBox.Text = Text;
                        _toolTipForm.Location = pt;
                        _toolTipForm.Size = new Size(width, 20);

                        _toolTipTextBox.WordWrap = false;
                        _toolTipTextBox.Multiline = false;

                        // Text too long for one line switches to a 620 px wide wrapped box
                        // starting at x 10. It gets 20 px per row, with rows = width / 620 + 1 in
                        // integer division. For width 1300 that is 3 rows, 60 px high.
                        if (width > this.TopLevelControl.Width - 20)
                        {
                            _toolTipForm.Left = 10;
                            _toolTipForm.Size = new Size(620, 20 * (width / 620 + 1));
                            _toolTipTextBox.Size = new Size(622, 20 * (width / 620 + 1) + 2);

                            _toolTipTextBox.WordWrap = true;
                            _toolTipTextBox.Multiline = true;
                        }
                        _toolTipForm.Show();


                        propInfo = null;
                    }                }				_toolTipOwner = this;
				
				// The private labelDown handlers run before base.OnMouseDown raises the public
				// MouseDown event.
				if (labelDown != null)				{					labelDown(this, e);				}				
				base.OnMouseDown( e );			}			catch(Exception ex)			{				ExceptionHandler.HandleException(this, "OnMouseDown", ex);			}		}

		/// <summary>
		/// Releasing the touch always hides the pop-up and gives up ownership, even when the finger
		/// has moved off the label.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			try
			{
				// The text may have come to fit while pressed, so the pop-up is hidden either way.
				if (_toolTipForm != null)
					_toolTipForm.Hide();

				_toolTipOwner = null;

				if (labelUp != null)
				{
					labelUp(this, e);
				}

				base.OnMouseUp(e);
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "TpsLabel_MouseUp", ex);
			}
		}

		/// <summary>
		/// Truncation and wrapping depend on Width, so any size change forces a repaint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}
		
		private event MouseEventHandler labelDown;
		private event MouseEventHandler labelUp;

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}
		
		#endregion
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			Invalidate();
		}
				
		#region Internal Methods
		
		// Calculate what part of the string can be shown.
		string _reduceTextLength(string lblText, Graphics gr)
		{
			// Removes one trailing character per call and recurses until the text plus "..." fits,
			// so recursion depth equals the number of characters removed. It returns an empty
			// string when nothing fits. "Temperature" in room for "Temp..." returns "Temp".
			try
			{
				if (lblText.Length > 0)
				{
					lblText = lblText.Substring(0, lblText.Length - 1);
					if(gr.MeasureString(lblText  + _THREE_POINTS, Font).Width > Width)
						lblText = _reduceTextLength(lblText, gr);
				}
				else 
				{
					lblText = string.Empty;				
				}
				
				return lblText;
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "_reduceTextLength", ex);
				
				return lblText;
			}
		}
		
		#endregion
		
	}
	#endregion
	
	#region Led Class
	/// <summary>
    /// Represents the LED control which has associated images.
    /// </summary>
	[ToolboxBitmap(typeof(Led), "icons.TpsLed.ico")]
	public class Led : CheckBox
	{
		#region m_Value
		
		private object m_onValue;
		private object m_offValue;
		private object m_value;
		#endregion
		
		#region State Images
		
		private static System.Drawing.Image _defaultOnImage;
		private static System.Drawing.Image _defaultOffImage;
		private static System.Drawing.Image _defaultIndeterminateImage;
		
		private System.Drawing.Image _onImage;
		private System.Drawing.Image _offImage;
		private System.Drawing.Image _indeterminateImage;
		#endregion
		#region Constructors

		// Constructor
		static Led()
		{
		    // Default images are loaded once and shared by all LEDs. The image setters fall back
		    // to them when given null.
		    TpsResourceManager rm = new TpsResourceManager();
			_defaultOnImage = rm.GetImage("digital_1.png");
			_defaultOffImage = rm.GetImage("digital_0.png");
			_defaultIndeterminateImage = rm.GetImage("TpsCheckBoxUnChecked.png");
		}




		/// <summary>
        /// Initializes a new instance of the <see cref="T:Led"/> class.
		/// </summary>
		public Led()
		{
			// Three states allow Indeterminate. With AutoCheck off, a touch does not toggle the
			// LED, and the check state follows Value.
			ThreeState = true;
			AutoCheck = false;

			_onImage = null;
			_offImage = null;
			_indeterminateImage = null;

			CheckedImage = _defaultOnImage;
			UncheckedImage = _defaultOffImage;
			base.IndeterminateImage = _defaultIndeterminateImage;
			// By default, value 1 means on and 0 means off, and the LED starts at 0.
			m_onValue = 1;
			m_offValue = 0;
			m_value = 0;
		}

		#endregion
		#region Events


		/// <summary>
        /// Occurs when value has been changed.
		/// </summary>
		public event EventHandler ValueChanged;
		#endregion
		#region Properties

		/// <summary>
        /// Gets or sets the image that is displayed when the check state is in a checked or on state (OnValue).
		/// </summary>
        /// <value> A <see cref="T:Image"></see>
		/// 	to be shown when the <see cref="Checked"></see> property is set to true.
		/// </value>
		[Category("Appearance"), Browsable(true)]
		[Description("Specifies the image that is displayed when the check state is in one of two states.")]
		public Image OnImage
		{
			get
			{
				return _onImage;
			}
			set
			{
				// A null image is kept in _onImage while the default is displayed, so the getter
				// returns null rather than the default image. The same holds for the off and
				// indeterminate images.
				if (_onImage != value)
				{
					_onImage = value;
					if (_onImage == null) CheckedImage = _defaultOnImage;
					else CheckedImage = value;

					InvalidateDirty();
				}
			}
		}

		/// <summary>
        /// Gets or sets the image that is displayed when the check state is in a unchecked ot off state (OffValue).
		/// </summary>
		/// <value>An <see cref="T:Image"></see> to be shown when the <see cref="Checked"></see> property is set to false.
		/// </value>
		[Category("Appearance"), Browsable(true)]
		[Description("Specifies the image that is displayed when the check state is in one of two states.")]
		public Image OffImage
		{
			get
			{
				return _offImage;
			}
			set
			{
				if (_offImage != value)
				{
					_offImage = value;
					if (_offImage == null) UncheckedImage = _defaultOffImage;
					else UncheckedImage = value;

					InvalidateDirty();
				}
			}
		}

		/// <summary>
        /// Gets or sets the image that is displayed when the check state is in a indeterminated or in nor on and not off state.
		/// </summary>
		/// <value>An <see cref="T:Image"></see> to be shown when the <see cref="Checked"></see> property is neither set to states on nor off.
		/// </value>
		[Category("Appearance"), Browsable(true)]
		[Description("Specifies the image that is displayed when the check state is in indeterminate state.")]
		public Image IndeterminateImage
		{
			get
			{
				return _indeterminateImage;
			}
			set
			{
				if (_indeterminateImage != value)
				{
					_indeterminateImage = value;
					if (_indeterminateImage == null) base.IndeterminateImage = _defaultIndeterminateImage;
					else base.IndeterminateImage = value;
					InvalidateDirty();
				}
			}
		}


		#region Implementation of VALUE property
		/// <summary>
        /// Gets or sets the object that represents the value when the control AND is checked (Checked property is true).
		/// </summary>
        /// <value> 
		/// 	Represents the value when the control AND is checked (Checked property is true).
		/// </value>
		/// <remarks>Final value is set when CheckState is not Indeterminate.</remarks>
		[Category("Data"), Browsable(true)]
		[Description("Represents the value when the control AND is checked (Checked property is true).")]
		public object OnValue
		{
			get
			{
				return m_onValue;
			}
			set
			{
				// Full check
				if (m_onValue != value)
				{
					m_onValue = value;
					OnPropertyChanged(new PropertyChangedEventArgs("OnValue"));
				}
			}
		}

		/// <summary>
        /// Gets or sets the object that represents the value when the control is unchecked (Checked property is false) AND the control is not in an indeterminate state.
		/// </summary>
		/// <value>
        /// Represents the value when the control is unchecked (Checked property is false) AND the control is not in an indeterminate state.
		/// 	</value>
		/// <remarks> Final value is set when CheckState is not Indeterminate.</remarks>
		[Category("Data"), Browsable(true)]
		[Description("Represents the value when the control is unchecked (Checked property is false)  AND the control is not in an indeterminate state.")]
		public object OffValue
		{
			get
			{
				return m_offValue;
			}
			set
			{
				// Full check
				if (m_offValue != value)
				{
					m_offValue = value;
					OnPropertyChanged(new PropertyChangedEventArgs("OffValue"));
				}
			}
		}
		
		
	        /// <summary>
		/// <para>
		/// Gets or sets the current value of this state indicator.
		/// </para>
		/// </summary>
		/// <remarks>
		/// This property is used in the "data-binding" between the control and the associated RAB object. The value can be an arbitrary object e.g. a string.
		/// </remarks>
        /// <value>
		/// 	<para>
		/// The current value.
		/// </para>
		/// </value>
		[Browsable(true), Description("The current value.")]
		public object Value
		{
			get
			{
				return m_value;
			}
			set
			{
				// Full check
				
 				string valueStr = HelperConverter.ConvertStringFromRAB(value);
                string m_valueStr = HelperConverter.GetStringValue(m_value);
				
			    // Values are compared in string form, so a new value with the same text as the
			    // current one changes nothing and raises no events.
			    if (valueStr != m_valueStr)
				{
					string onValueStr = HelperConverter.ConvertStringFromRAB(m_onValue);
					string offValueStr = HelperConverter.ConvertStringFromRAB(m_offValue);
					
					// On is tested before off, so if OnValue and OffValue have the same string
					// form, the LED switches on. A value matching neither leaves the check state
					// as it was, but is still stored.
					if(valueStr == onValueStr || HelperConverter.CheckForBoolean(valueStr, onValueStr, m_onValue))
					{
						Checked = true;
						CheckState = CheckState.Checked;
					}
					else if (valueStr == offValueStr || HelperConverter.CheckForBoolean(valueStr, offValueStr, m_offValue))
					{
						Checked = false;
						CheckState = CheckState.Unchecked;
					}
					
					// Stores the value and raises ValueChanged and PropertyChanged("Value"). This
					// is reached only when the string form changed.
					SetValueInternal(value);
					InvalidateDirty();
				}
			}
		}

		#endregion

		/// <summary>
		/// Called when [value changed].
		/// </summary>
		/// <param name="e">The <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(this, EventArgs.Empty);
			}
		}


		/// <summary>
		/// Sets the internal property without throwing events.
		/// </summary>
		/// <param name="value">Value.</param>
		protected internal void SetValueInternal(object value)
		{
			// No comparison and no check-state update are done here. Callers get the events even
			// when the value is unchanged.
			m_value = value;
			OnValueChanged(EventArgs.Empty);
			
			// DataBinding
			OnPropertyChanged(new PropertyChangedEventArgs("Value"));
		}
		#endregion
	}
	#endregion

	#region ListViewItem and ListViewItem.ListViewSubItem Class
	/// <summary>
	/// Represents an item in a <see cref="T:Table"></see> control.
	/// </summary>
    /// <example>
    /// <b>ListViewItem</b> class is used by the <see cref="Table">Table</see> class to represent a single row.
    /// </example>
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.ListViewItemDesigner, IxreLin")]
	public class ListViewItem : Component
	{
		#region Variables

		private string _name = "LVItem";
		private bool _checked;
		private bool _checkBoxVisible;
		private bool _enabled;
		private object _tag;
		private bool _selected;
		
		private int _imageIndex;
		internal ListView _listView;
		
		private ListViewSubItemCollection _subItems;
		
		internal Rectangle _bounds;

		#endregion

		#region Constructor


		/// <summary>
		/// Initializes a new instance of the <see cref="T:ListViewItem"></see> class with default properties.
		/// </summary>
		public ListViewItem()
		{
			try
			{
				_checked = false;
				_checkBoxVisible = true;
				_enabled = true;
				_tag = null;
				_selected = false;
				// -1 means no image.
				_imageIndex = -1;
			
				_bounds = Rectangle.Empty;
				_subItems = new ListViewSubItemCollection(this);
				// Sub item 0 holds the item's own text, which Text reads and writes. Any
				// collection assigned to SubItems must contain at least one element, or Text
				// throws.
				_subItems.Add("");
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "ListViewItem", ex);
			}
		}

                /// <summary>
		/// Initializes a new instance of the <see cref="T:ListViewItem"></see> class with default properties
		/// adding the text passed as parameter.
		/// </summary>
		/// <param name="text">Text.</param>
		public ListViewItem(string text) : this()
		{			Text = text;
		}

		
		#endregion
		
		#region Properties

		public string Text
		{
			get
			{
				return _subItems[0].Text;
			}
			set
			{
				_subItems[0].Text = value;
			}
		}

		/// <summary>
        /// Gets or sets the name of the item.
		/// </summary>
		/// <value>The name of the item.</value>
		/// <remarks> By default, the name is set to default name - LVItem. This can be customized by user.</remarks>
		public string ItemName
		{
			get
			{
				return _name;
			}
			set
			{
			    _name = value;
			}
			
		}

		 /// <summary>
		/// <para>
		/// Gets or sets a value indicating whether the check box of this item is visible.
		/// </para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The is enable check box status.
		/// </para>
		/// </value>
		public bool CheckBoxVisible
		{
			get
			{
				return _checkBoxVisible;
			}
			set
			{
				_checkBoxVisible = value;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets a value indicating whether this <see cref="ListViewItem">ListViewItem</see> is enabled.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>TpSDK.</para>
		/// </summary>
        /// <value>
		/// 	<c>true</c> if enabled; otherwise, <c>false</c>.
		/// </value>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				_enabled = value;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets a value indicating whether this <see cref="ListViewItem">ListViewItem</see> is checked.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>TpSDK.</para>
		/// </summary>
        /// <value>
		/// 	<c>true</c> if checked; otherwise, <c>false</c>.
		/// </value>
		public bool Checked
		{
			get
			{
				return _checked;
			}
			set
			{
				_checked = value;
			}
		}
		
		/// <summary>
		/// <para>
		/// Gets or sets a Tag value associated with this <see cref="T:ListViewItem">ListViewItem</see>. 
		/// Used for user data attaching to this <see cref="ListViewItem">ListViewItem</see>.
		/// </para>
		/// <para>
		/// <b>Source</b></para><para>TpSDK.</para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The tag.
		/// </para>
		/// </value>
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		/// <summary>
		/// Returns -1 while the item is not attached to a ListView.
		/// </summary>
		public int Index
		{
			get
			{
				try
				{
				    if (_listView != null)
				        return _listView.Items.IndexOf(this);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "get Index", ex);
				}
				
			    return -1;
			}
		}

		public int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
			set
			{
				_imageIndex = value;
			}
		}
		
		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
			}
		}
		
		/// <summary>
		/// Only LargeIcon and SmallIcon views supply an image list; every other view, and an
		/// unattached item, gives null.
		/// </summary>
		public ImageList ImageList
		{
			get
			{
				if (ListView != null)
				{
					switch (ListView.View)
					{
						case View.LargeIcon:
							return ListView.LargeImageList;
							
						case View.SmallIcon:
							return ListView.SmallImageList;
							
						default:
							return null;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the ListView that is associated with this <see cref="ListViewItem">ListViewItem</see>.
		/// </para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The table.
		/// </para>
		/// </value>
		public ListView ListView
		{
			get
			{
				return _listView;
			}
			set
			{
				_listView = value;
			}
		}		/// <summary>
		/// <para>
		/// Gets or sets the collection of sub items of this item.
		/// </para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The sub items.
		/// </para>
		/// </value>
		public ListViewSubItemCollection SubItems
		{
			get
			{
				return _subItems;
			}
			set
			{
				_subItems = value;
			}
		}

		/// <summary>
		/// Read-only from outside; filled in through _bounds and Empty until then.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return _bounds;
			}
		}
		#endregion
		
		/// <summary>
		/// A nested alias kept so code that refers to ListViewItem.ListViewSubItem still compiles.
		/// </summary>
		[Obsolete ("This class is obsolete. Use DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewSubItem instead.")]
		public class ListViewSubItem : DRAVEVIO.Robotics.Tps.Windows.Forms.ListViewSubItem
		{
		}
	}
	#endregion
	#region ListViewSubItem Class
	/// <summary>
	/// Represents an item in a ListView control.
	/// </summary>
    /// <example>
    /// <b>ListViewSubItem</b> class is used by the <see cref="ListView">ListView</see> control to represent a single cell.
    /// </example>
	public class ListViewSubItem : Component
	{
		#region Variables

		private string _text;		private System.Drawing.Color _foreColor;
		internal bool _defaultColor;

		private int _imageIndex;

		internal ListViewItem _listViewItem;

		#endregion
		#region Constructor


        /// <summary>
        /// Initializes a new instance of the <see cref="T:ListViewSubItem"/> class.
        /// </summary>
		public ListViewSubItem()
		{
			_foreColor = Color.Black;
			_defaultColor = true;
			
			_text = string.Empty;

			_imageIndex = -1;
		}
		#endregion
		#region Properties

		/// <summary>
		/// <para>
		/// Gets or sets the text that will be displayed on the ListViewItem.
		/// </para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The text.
		/// </para>
		/// </value>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				try
				{
					if(_text != value)
					{
						_text = value;
						
						// A change repaints the whole ListView, and only once the sub item is
						// attached to an item that is in a ListView.
						if(_listViewItem != null && _listViewItem.ListView != null)
						{
							_listViewItem.ListView.Invalidate();
						}
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set Text", ex);
				}
			}
		}

		/// <summary>
		/// <para>
		/// Gets or sets the foreground color.
		/// </para>
		/// </summary>
        /// <value>
		/// 	<para>
		/// The color of the foreground.
		/// </para>
		/// </value>
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				try
				{
					if(_foreColor != value)
					{
						_foreColor = value;
						
						if(_listViewItem != null && _listViewItem.ListView != null)
						{
							_listViewItem.ListView.Invalidate();
						}
					}
					
					// Any assignment, even of the same colour, marks the colour as explicitly set.
					_defaultColor = false;
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set ForeColor", ex);
				}
			}
		}

		/// <summary>
		/// Returns/Sets the image index, present on the subitem.
		/// </summary>
		public int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
			set
			{
				_imageIndex = value;
			}
		}

		/// <summary>
		/// Returns ListViewItem.ListVeiw.SubItemsImagelist, if the ListView is not null.
		/// </summary>
		public ImageList ImageList
		{
			get
			{
				if(_listViewItem != null && _listViewItem.ListView != null)
					return _listViewItem.ListView.SubItemsImageList;
				else
					return null;
			}
		}
		#endregion
	}
	#endregion

	#region ListBoxItem Class
	/// <summary>
    /// Provides a class that encapsulates an item in one of the controls derived from the <see cref="ComboBox"/>, <see cref="ListBox"/> or <see cref="ListView"/>.
	/// </summary>
	public class ListBoxItem : ListViewItem, ICloneable
	{
		private object m_Value;
		private string _valueStr;
		
		#region Constructors
		
		/// <summary>
        /// Initializes a new instance of the <see cref="T:ListBoxItem"/> class.
		/// </summary>
		public ListBoxItem() : this(string.Empty, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ListBoxItem"/> class.
		/// </summary>
		/// <param name="text">The text that is shown in the drop down list.</param>
		public ListBoxItem(string text) : this(text, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:ListBoxItem"/> class.
		/// </summary>
		/// <param name="text">The text that is shown in the drop down list and can be retrieved by accessing the Text property.</param>
		/// <param name="value">The value associated with the display text and can be retrieved by accessing the Value property.</param>
		public ListBoxItem(string text, object value)
		{
			// The base constructor has already created sub item 0, so Text can be set here.
			Text  = text;
			Value = value;
		}
		#endregion


		#region Value property

		/// <summary>
		/// Gets or sets the value associated with this item.
		/// </summary>
		[Category("Data"), Browsable(true)]
		[Description("The value assiociated with this item.")]
		public object Value
		{
			get
			{
				return m_Value;
			}
			set
			{
				m_Value = value;
				// The string form is cached when Value is set. ValueStr stays in step only through
				// this setter.
				_valueStr = HelperConverter.GetStringValue(m_Value);
			}
		}

		internal string ValueStr
		{
			get
			{
				return _valueStr;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// See base class documentation.
		/// </summary>
		/// <returns>See base class documentation.</returns>
		public override string ToString()
		{
			if (Text == null || Text == string.Empty)
			{
				// With empty text, the value is shown in braces: value 5 gives "{5}", and null
				// gives "{no value}". The doubled braces are format escapes.
				return string.Format("{{{0}}}", m_Value == null ? "no value" : m_Value);
			}
			else
			{
				return Text;
			}
		}
		
		#endregion
		#region ICloneable Members

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A copy of this item.</returns>
		object ICloneable.Clone()
		{
			// Only Text and Value are copied, and Value is shared by reference. Other settings
			// such as Checked and Tag start at their defaults.
			return new ListBoxItem(Text, m_Value);
		}

		#endregion

	}
	#endregion
}
