/*
 * Draws a one-line title strip: an optional icon at the left, the caption shortened with "..." to
 * fit, and a bottom border line. The full caption sits in _completeTitle while base.Text holds the
 * shortened form, so the Text and Icon setters both re-run UpdateText. Pressing the mouse on a
 * caption ending in "." splits the full caption into rows, grows the panel and paints them on
 * white; releasing restores caption, height and z-order. FormAppearance switches between the
 * caption color with a white text brush and a plain white background.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [System.ComponentModel.Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin")]
    public class TpsCtrlTitlePanel : TpsControl
    {
        #region Member Variables

        /// <summary>
        /// FormAppearance compares BackColor against exactly this value, so any other back color
        /// reads as false.
        /// </summary>
        private static readonly Color FormCaptionColor = TpsControl.DRAVEVIO_BG_Head_B;
        
        /// <summary>
        /// Normal panel height and also the row height when expanded: three caption rows make the
        /// panel 72 pixels tall.
        /// </summary>
        private const int _heightOfForm = 24;
        /// <summary>
        /// Left edge of the 16 by 16 icon slot; TextOffset adds ImageSize to its base of 4 when an
        /// icon is set.
        /// </summary>
        private const int ImageOffset = 2;
        private const int ImageSize = 16;

        private Image _icon;
        private Font _font;
        /// <summary>
        /// Created on the first non-null icon with a magenta color key, so magenta icon pixels draw
        /// as transparent.
        /// </summary>
        private ImageAttributes _imageAttributes;
        private Brush _brushForeColor;
        /// <summary>
        /// Created lazily in OnPaint under FormAppearance and disposed in Dispose.
        /// </summary>
        internal Brush _brushBlack;
        /// <summary>
        /// Caption brush for FormAppearance, exposed as ForeColor; Dispose disposes whatever brush
        /// is here, including one supplied by a caller.
        /// </summary>
        private Brush _brushActCaptionTxt;
        /// <summary>
        /// Read by TpsForm to draw its own frame in the same color.
        /// </summary>
        internal Pen _borderPen;

        private TpsAlgorithms _tpsAlg;
        /// <summary>
        /// Rows of the full caption from SplitString; meaningful only while _drawExtendedTitle is
        /// true.
        /// </summary>
        private string[] _strTitleArr;
        private bool _drawExtendedTitle;
        private string _completeTitle;
        /// <summary>
        /// Copy of the full caption saved on mouse down, needed because clearing Title there also
        /// clears _completeTitle.
        /// </summary>
        private string _temporaryTitle;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Returns the shortened text actually shown, which can differ from the last value set.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The comparison is against the shortened text, so setting a long title again
                // re-truncates, but a value equal to the shown text is ignored.
                if (base.Text != value)
                {
                    _completeTitle = value; 
                    base.Text = UpdateText(_completeTitle);
                    Invalidate();
                }
            }
        }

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
        /// Replaces the base color-typed ForeColor with a brush; the new brush is used from the
        /// next paint.
        /// </summary>
        public Brush ForeColor
        {
            get
            {
                return _brushActCaptionTxt;
            }
            set
            {
                _brushActCaptionTxt = value;
            }
        }

        public Pen BorderPen
        {
            get
            {
                return _borderPen;
            }
        }

        /// <summary>
        /// Changing the icon shifts the text by 16 pixels, hence the title is truncated again
        /// against the new width.
        /// </summary>
        public Image Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                if(_icon != value)
                {
                    _icon = value;

                    if( _icon != null && _imageAttributes == null)
                    {
                        _imageAttributes = new ImageAttributes();
                        _imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);
                    }

                    base.Text = UpdateText(_completeTitle);
                    Invalidate();
                }
            }
        }

        public bool FormAppearance
        {
            get { return BackColor == FormCaptionColor; }
            set
            {
                if (value)
                {
                    BackColor = FormCaptionColor;                                      
                }
                else
                {
                    BackColor = Color.White;
                }

                Invalidate();
            }
        }

        #endregion Properties

        #region Constructor / Destructor

        /// <summary>
        /// InitializeComponent sizes the strip to 639 by 24 and hooks the mouse handlers that drive
        /// the expanded title.
        /// </summary>
        public TpsCtrlTitlePanel()
        {           
            //           
            // Required for Windows Form Designer support
            //

            InitializeComponent();
            _font = TpsFont.CaptionFont;
            // Takes the base ForeColor once; later base color changes do not reach this brush.
            _brushForeColor = new SolidBrush(base.ForeColor);
            
            _borderPen = new Pen(SystemColors.WindowFrame);
            _icon = null;
             
            _tpsAlg = new TpsAlgorithms();
        }

        /// <summary>
        /// The IsDisposed check makes a second call do nothing; the pen and brushes are released
        /// only for explicit disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(!IsDisposed)
            {
                if(disposing)
                {
                    if( _borderPen != null)
                    {
                        _borderPen.Dispose();
                        _borderPen = null;
                    }
                    if( _brushForeColor != null)
                    {
                        _brushForeColor.Dispose();
                        _brushForeColor = null;
                    }
                    if( _brushBlack != null)
                    {
                        _brushBlack.Dispose();
                        _brushBlack = null;
                    }
                    if (_brushActCaptionTxt != null)
                    {
                        _brushActCaptionTxt.Dispose();
                        _brushActCaptionTxt = null;
                    }
                }

                base.Dispose(disposing);
            }
        }

        #endregion Constructor / Destructor
        
        #region Protected Functions

        /// <summary>
        /// Painting order matters: the expanded view clears to white first, then icon, caption,
        /// bottom line and finally the caption rows.
        /// </summary>
        protected override void OnPaint( PaintEventArgs e )
        {     
            if (_drawExtendedTitle)
            {
                Height = _strTitleArr.Length * _heightOfForm;
                // Lifts the taller panel above sibling controls so the rows are not hidden.
                BringToFront();
                // The whole client area is cleared, in the control's own client coordinates.
                e.Graphics.FillRectangle(Brushes.White, 0, 0, Width, Height);
            }

            if( _icon != null)
            {
                // The slot starts one pixel from the top at x = 2.
                Rectangle targetRect = new Rectangle( ImageOffset, 1, ImageSize, ImageSize);

                // Image smaller than available space, use original size.
                //
                if( _icon.Width < targetRect.Width)
                {
                    // A smaller image is drawn at its own size and centered in the slot. For
                    // example, a 10 px wide icon gives X = 2 + (16-10)/2 = 5.
                    targetRect.X += (targetRect.Width - _icon.Width) / 2;
                    targetRect.Width = _icon.Width;
                }

                // Vertical centering works like the horizontal case: a 12 pixel high icon moves to
                // Y = 1 + (16-12)/2 = 3.
                if( _icon.Height < targetRect.Height)
                {
                    targetRect.Y += (targetRect.Height - _icon.Height) / 2;
                    targetRect.Height = _icon.Height;
                }

                e.Graphics.DrawImage(
                    _icon,
                    targetRect,
                    0,
                    0,
                    _icon.Width,
                    _icon.Height,
                    GraphicsUnit.Pixel,
                    _imageAttributes);
            }

            // Empty while expanded, since mouse down sets Title to an empty string.
            if( Text.Length > 0)
            {
                Rectangle textRect = new Rectangle( TextOffset, ClientRectangle.Y, ClientRectangle.Width - TextOffset, ClientRectangle.Height - 1);
                SizeF strSize = e.Graphics.MeasureString(Text, _font);

                // Centers the text: with a 24 pixel panel the rect is 23 high, so a 15 pixel
                // string lands at Y = (23-15)/2 = 4.
                textRect.Y = (textRect.Height - (int)strSize.Height) / 2;
                Brush WriteBrush = _brushForeColor;
                if (FormAppearance)
                {
                    if (_brushBlack == null)
                    {
                        _brushBlack = new SolidBrush(Color.Black);
                    }
                    if (_brushActCaptionTxt == null)
                    {
                        _brushActCaptionTxt = new SolidBrush(Color.White);
                    }
                    WriteBrush = _brushActCaptionTxt;
                }

                e.Graphics.DrawString(Text, _font, WriteBrush, textRect.X, textRect.Y);
            }

            // Border runs along the last pixel row of the client area.
            e.Graphics.DrawLine( _borderPen, 0, ClientRectangle.Height - 1, ClientRectangle.Width, ClientRectangle.Height - 1);

            if (_drawExtendedTitle)
            {
                int i = 0;
                foreach (string s in _strTitleArr)
                {
                    // Rows sit 20 pixels apart from y = 3, inside 24-pixel bands of the enlarged
                    // height.
                    e.Graphics.DrawString(s, TpsFont.CaptionFont, _brushForeColor, TextOffset, (i*20) + 3);
                    i++;
                }
            }

            base.OnPaint(e);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                int textOffset = TextOffset;
                _temporaryTitle = _completeTitle;
                Graphics g = CreateGraphics();
                // Only a displayed caption ending in "." expands, which includes one shortened
                // with "...".
                if(Text.EndsWith("."))
                {
                    _strTitleArr = _tpsAlg.SplitString(_temporaryTitle, TpsFont.CaptionFont, g, this.Width - textOffset);
                    _drawExtendedTitle = true;
                    // Goes through the Text setter, which also sets _completeTitle to empty.
                    Title = string.Empty;
                    Invalidate();
                }
                g.Dispose();
            }
            catch(Exception ex)
            {
                ExceptionHandler.HandleException(this, "OnMouseDown", ex);
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (_drawExtendedTitle)
                {
                    _drawExtendedTitle = false;
                    // Restoring through Title re-truncates the saved caption to the current width.
                    Title = _temporaryTitle;
                    // Returns to the single-row height and below siblings again.
                    Size = new Size(this.Width, _heightOfForm);
                    this.SendToBack();
                    Invalidate();
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler.HandleException(this, "OnMouseUp", ex);
            }
        }

        private int TextOffset
        {
            get
            {
                // 4 pixels without an icon, 20 with one.
                int textOffset = 0 + 4;
                if (Icon != null)
                    textOffset += ImageSize;

                return textOffset;
            }
        }

        private string UpdateText(string text)
        {
            string newText = text;
            // Null or empty text is returned as is without measuring.
            if (text != null && text.Length > 0)
            {
                using (Graphics g = CreateGraphics())
                {
                    // Shortens to fit the width left of the text start, e.g. 639 - 20 = 619 pixels
                    // with an icon.
                    newText = _tpsAlg.TruncateSingleString(text, "...", TpsFont.CaptionFont, g, this.Width - TextOffset);
                }
            }
            return newText;
        }

        #endregion Protected Functions

        private void InitializeComponent()
        {
            this.Size = new System.Drawing.Size(639, _heightOfForm);

            this.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(OnMouseUp);           
        }
    }
}
