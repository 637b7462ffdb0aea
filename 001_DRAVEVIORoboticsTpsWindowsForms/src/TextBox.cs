/*
 * Draws a text box entirely on an off-screen bitmap and maps mouse input to scrolling, caret
 * placement and selection. Each change to the text, wrap, scroll or alignment settings runs
 * TpsCtrlTextBox_TextChanged. That method resets scrolling and re-measures the text into
 * _textBuffer, one item per displayed row, and stores the total pixel height in _textHeight.
 * OnPaint then draws the background, border, scroll button images, scroll indicator, selection
 * highlight and rows into the bitmap, copies it to the screen and repositions the caret. A
 * position is held either as a (column, row) point into _textBuffer or as a flat character index
 * over the joined rows; GetIndexByTextPos and GetTextPosByTextIndex convert between the two. Pixel
 * widths come from MeasureDisplayStringWidth, which renders text into a scratch bitmap and scans
 * it for ink.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DRAVEVIO.Robotics.Tps.Resources;
namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  //------------------------------------------------------------------------
  /// <summary>DRAVEVIO Flexpendant text box</summary>
  public class TextBox : TpsControl, INotifyPropertyChanged {
    /// <summary>
    /// Raised through OnScopeChanged whenever Scroll moves the visible row window; a scroll up
    /// while already on the top row does not raise it.
    /// </summary>
    public event EventHandler ScopeChanged;    
    /// <summary>
    /// Lets the user select multiple lines of text and have the text-entry control 
    /// respond to the ENTER key by creating a new line as opposed to activating the 
    /// default button on the form.
    /// </summary>
    public bool Multiline {
      get {
        return _multiline;
      }
      set {
        _multiline = value;
      }
    }

    /// <summary>
    /// WordWrap this TextBox control.
    /// </summary>
    public bool WordWrap {
      get {
        return _wordWrap;
      }
      // Re-measuring right away rebuilds _textBuffer for the new wrap mode and puts the view back
      // on the top row; any failure goes to ExceptionHandler.GenerateException.
      set {
        try {
          _wordWrap = value;
          TpsCtrlTextBox_TextChanged(this, EventArgs.Empty);
          this.Invalidate();
        }
        catch (Exception e) {
          ExceptionHandler.GenerateException(this, "WordWrap", e);
        }
      }
    }

    /// <summary>
    /// Represents which type of ScrollBars to use at runtime 
    /// </summary>
    public ScrollBars ScrollBars {
      get {
        return _scrollbars;
      }
      // In design mode only Vertical or None is accepted: Horizontal or Both throws, the catch
      // passes the error on and _scrollbars keeps its old value. At run time any value is stored,
      // and None makes EnableScrollButtons report no buttons.
      set {
        try {
          if (WINAPIProcess.DesignMode) {
            if (value == ScrollBars.Horizontal ||
                value == ScrollBars.Both) {
              throw new ArgumentException("Selected Scroll type is not valid. Select the Vertical or None scroll type.");
            }
            _scrollbars = value;
            TpsCtrlTextBox_TextChanged(this, EventArgs.Empty);
            this.Invalidate();
          }
          else {
            _scrollbars = value;
            TpsCtrlTextBox_TextChanged(this, EventArgs.Empty);
            this.Invalidate();
          }
        }
        catch (Exception e) {
          ExceptionHandler.GenerateException(this, "ScrollBars", e);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value representing the horizontal alignment of a control.
    /// </summary>
    public HorizontalAlignment TextAlign {
      get {
        return _alignment;
      }
      // Alignment only changes where DrawText starts each row, but the re-measure still resets
      // scrolling to the top row.
      set {
        try {
          _alignment = value;
          TpsCtrlTextBox_TextChanged(this, EventArgs.Empty);
          this.Invalidate();
        }
        catch (Exception e) {
          ExceptionHandler.GenerateException(this, "TextAlign", e);
        }
      }
    }   

    //------------------------------------------------------------------------
    /// <summary>Forecolor property</summary>
    public override Color ForeColor {
      get {
        return base.ForeColor;
      }
      // _colorText is kept in step here, although OnPaint sets it again from GetForeColor(Enabled)
      // on every paint.
      set {
        base.ForeColor = value;
        this._colorText = base.ForeColor;
      }
    }
   //------------------------------------------------------------------------
    /// <summary>Triggers the ScopeChanged event</summary>
    protected void OnScopeChanged() {
      try {
        if (ScopeChanged != null) {
          ScopeChanged(this, EventArgs.Empty);
        }
      }
      catch (Exception e) {
        ExceptionHandler.HandleException(this, "OnScopeChanged", e);
      }
    }

    /// <summary>
    /// Repainting lets OnPaint pick the enabled or disabled text colour through GetForeColor.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged(e);
      this.Invalidate();
    }

    /// <summary>
    /// Colour of the one-pixel border that OnPaint draws with _pen.
    /// </summary>
    private Color _colorBorder = DRAVEVIO_BG_Head_B;
    private Color _colorDisabled = Color.Gray;
    private Color _colorText = Color.Black;
    private Color _colorContextMenuText = Color.Black;
    private Color _colorColumnHeader = Color.Silver;

    /// <summary>
    /// One brush and one pen are shared by all drawing code; each user sets the colour right before
    /// drawing, so no step may rely on a colour left by an earlier step. Both are released in
    /// Dispose.
    /// </summary>
    private SolidBrush _solidBrush = new SolidBrush(Color.Black);
    private Pen _pen = new Pen(Color.Black);
    /// <summary>
    /// Insets used by GetTextRect: the left value applies on both sides and the top value at top
    /// and bottom.
    /// </summary>
    private int _paddingTop = 1;
    private int _paddingLeft = 3;
    private int _borderSize = 1;

    /// <summary>
    /// Pixel height of one row. OnPaint replaces it with the measured height of "A", so 12 only
    /// holds until the first paint.
    /// </summary>
    private int _rowHeight = 12;
    private bool _multiline = true;
    private bool _wordWrap = true;
    /// <summary>
    /// Holds MeasureStringItem objects, one per displayed row, in display order. Joining their text
    /// gives the character space that every selection index refers to.
    /// </summary>
    private ArrayList _textBuffer = new ArrayList();  
  
    /// <summary>
    /// ScrollUpAndDown equals ScrollUp plus ScrollDown. EnableScrollButtons recomputes the state on
    /// each paint, and OnMouseDown uses it to decide which button presses take effect.
    /// </summary>
    private enum ScrollButtonState {
      None = 0,
      ScrollUp = 1,
      ScrollDown = 2,
      ScrollUpAndDown = 3
    }
    private ScrollButtonState _scrollBarState;

    /// <summary>
    /// Button images, loaded once from resources in InitImages and drawn by DrawWatermarks.
    /// </summary>
    private Image _imgWaterMarkScrollUp;
    private Image _imgWaterMarkScrollDown;
    private Image _imgWaterMarkScrollLeft;
    private Image _imgWaterMarkScrollRight;
    private Image _imgWaterMarkPageUp;
    private Image _imgWaterMarkPageDown;

    /// <summary>
    /// Gets a white colour key in InitImages, so white pixels of the button images are left out
    /// when they are drawn.
    /// </summary>
    private ImageAttributes _imageAttribute;
    /// <summary>
    /// All painting goes into this bitmap through _gxOffScreen, and OnPaint copies it to the screen
    /// in one DrawImage call. OnResize recreates both at the client size.
    /// </summary>
    private Bitmap _bmpOffscreen;
    private Graphics _gxOffScreen;
    /// <summary>
    /// Hit areas of the four buttons, set in OnResize and tested in OnMouseDown.
    /// </summary>
    private Rectangle _destRectScrollUp;
    private Rectangle _destRectScrollDown;
    private Rectangle _destRectPageUp;
    private Rectangle _destRectPageDown;

    /// <summary>
    /// Size of each scroll button in pixels, set to 80 by 50 in the constructor.
    /// </summary>
    private int _scrollHeight;
    private int _scrollWidth;
    /// <summary>
    /// Index of the first visible row in _textBuffer; every re-measure sets it back to 0.
    /// </summary>
    private int _currentScrollIndex;
    /// <summary>
    /// Number of rows that fit in the text area, recomputed in OnPaint.
    /// </summary>
    private int _nofItemsInPage;
    /// <summary>
    /// Total pixel height of the measured text; 0 for empty text.
    /// </summary>
    private int _textHeight;

    private ScrollBars _scrollbars;
    private HorizontalAlignment _alignment;
    private TpsResourceManager _tpsRM;
    /// <summary>
    /// Size of "A" measured in OnPaint. Drawing, hit testing and caret sizing all use its height as
    /// the row height, and it stays zero until the first paint.
    /// </summary>
    private SizeF _sizeOfOneChar;

    private enum ScrollType {
      Up = 0,
      Down = 1,
      PageUp = 2,
      PageDown = 3
    };
    
    /// <summary>Contructor</summary>
    public TextBox() {
      try {
        this._scrollHeight = 50;
        this._scrollWidth = 80;
        this._tpsRM = new TpsResourceManager();        
        this.InitImages();        
        if ((this.ClientSize.Width == 0) || (this.ClientSize.Height == 0)) {
          //estimated size... :)
          _bmpOffscreen = new Bitmap(1,1);
        } else {
          _bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
        }
        _gxOffScreen = Graphics.FromImage(_bmpOffscreen);            
        this.TextChanged += new EventHandler(this.TpsCtrlTextBox_TextChanged);
        this._nofItemsInPage = (this.ClientRectangle.Height - this._paddingTop * 2) / this._rowHeight;
        this._caret = new Caret(this);
        if (this._widthOfBar <= 0) {
          this.UpdateWidthOfBar();
        }        
      }
      catch (GeneralException ex) {
        ExceptionHandler.ReThrowException(this, "TextBox", ex);
      }
      catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "TextBox", ex);
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Declared for INotifyPropertyChanged; in the code here only OnPropertyChanged raises it.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
      if (this.PropertyChanged != null) {
        this.PropertyChanged(this, e);
      }
    }

    #endregion

    /// <summary>
    /// Re-measures the text before the base Update, so _textBuffer and _textHeight match the
    /// current size and font; this also scrolls back to the top row.
    /// </summary>
    public void Update() {
      try {
        TpsCtrlTextBox_TextChanged(this, EventArgs.Empty);
        base.Update();
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "Update", e);
      }
    }

    /// <summary>
    /// Selects the whole Text with a forward direction. Text.Length counts '\n' characters, which
    /// the row buffer does not hold.
    /// </summary>
    public void SelectAll() {
      this._selectionStart = 0;
      this._selectionLength = this.TextLength;
      this._selectionDirection = 1;
      this.Invalidate();
    }

    /// <summary>
    /// Out-of-range arguments are ignored silently and leave the selection as it was. Start and
    /// length are each checked against TextLength on their own, not as a sum.
    /// </summary>
    public void Select(int start, int length) {
      if (start < 0 || start > this.TextLength) {
        return;
      }
      if (length < 0 || length > this.TextLength) {
        return;
      } 
      this._selectionStart = start;
      this._selectionLength = length;
      this._selectionDirection = 1;
      this.Invalidate();
    }



    /// <summary>
    /// Desktop GDI entry points; the matching coredll imports below serve Windows CE.
    /// MeasureDisplayStringWidth picks between them from OSVersion.Platform.
    /// </summary>
    [DllImport("gdi32.dll", ExactSpelling=true)]
    private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);
    [DllImport("gdi32.dll", ExactSpelling=true)]
    private static extern int DeleteObject(IntPtr hobj);

    [DllImport("coredll.dll", EntryPoint = "CreateCompatibleBitmap", ExactSpelling = true)]
    private static extern IntPtr CreateCompatibleBitmapCE(IntPtr hdc, int width, int height);
    [DllImport("coredll.dll", EntryPoint = "DeleteObject", ExactSpelling = true)]
    private static extern int DeleteObjectCE(IntPtr hobj);

    /// <summary>
    /// Runs only for a control that is not yet disposed and only on an explicit dispose. It
    /// releases the off-screen Graphics, the brush and the pen, and sets each to null so the null
    /// checks skip them on a second call.
    /// </summary>
    protected override void Dispose(bool disposing) {
      try {        
        if (!this.IsDisposed) {
          if (disposing) {
            if (_gxOffScreen != null) {
              _gxOffScreen.Dispose();
              _gxOffScreen = null;
            }
            if (_solidBrush != null) {
              _solidBrush.Dispose();
              _solidBrush = null;
            }
            if (_pen != null) {
              _pen.Dispose();
              _pen = null;
            }
            base.Dispose(disposing);
          }
        }
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "Dispose", e);
      }
    }

    /// <summary>
    /// Recreates the off-screen bitmap at the new client size, or at 640x390 when the size is zero.
    /// Scroll buttons sit at the right edge and page buttons one button width to their left; the up
    /// buttons are at the top and the down buttons at the bottom. Example: a 400x300 control with
    /// 80x50 buttons gives ScrollUp (319,1), PageUp (239,1), ScrollDown (319,249), PageDown
    /// (239,249).
    /// </summary>
    protected override void OnResize(EventArgs e) {
      try {
        int buttonHeight = 0;//move buttons cos of height of scrollIndicator...
        if (_bmpOffscreen != null) {
          _bmpOffscreen.Dispose();
          _bmpOffscreen = null;
        }

        if (_gxOffScreen != null) {
          _gxOffScreen.Dispose();
          _gxOffScreen = null;
        }

        if ((this.ClientSize.Width == 0) || (this.ClientSize.Height == 0)) {
          //estimated size... :)
          _bmpOffscreen = new Bitmap(640, 390);
        }
        else {
          _bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
        }
        _gxOffScreen = Graphics.FromImage(_bmpOffscreen);

        _destRectScrollUp = new Rectangle(Width - (this._scrollWidth + 1), 1 + buttonHeight, this._scrollWidth, this._scrollHeight);

        _destRectScrollDown = new Rectangle(Width - (this._scrollWidth + 1), Height - (this._scrollHeight + 1), this._scrollWidth, this._scrollHeight);

        _destRectPageUp = new Rectangle(Width - this._scrollWidth * 2 - 1, 1 + buttonHeight, this._scrollWidth, this._scrollHeight);

        _destRectPageDown = new Rectangle(Width - this._scrollWidth * 2 - 1, Height - (this._scrollHeight + 1), this._scrollWidth, this._scrollHeight);

        // (Height - 2*paddingTop) / rowHeight; for example (100 - 2) / 13 = 7 rows. OnPaint
        // recomputes this with the measured row height.
        this._nofItemsInPage = (this.ClientRectangle.Height - this._paddingTop * 2) / this._rowHeight;
        // Update re-measures the text for the new width, so wrapped rows change and scrolling
        // returns to the top.
        this.Update();      
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "OnResize", ex);
      }
    }

    /// <summary>
    /// A GeneralException is rethrown through ExceptionHandler.ReThrowException; any other
    /// exception goes to GenerateException.
    /// </summary>
    private void InitImages() {
      try {
        _imgWaterMarkScrollUp = _tpsRM.GetImage("TpsRapidEditorScrollUp.bmp");
        _imgWaterMarkScrollDown = _tpsRM.GetImage("TpsRapidEditorScrollDown.bmp");
        _imgWaterMarkScrollLeft = _tpsRM.GetImage("TpsRapidEditorScrollLeft.bmp");
        _imgWaterMarkScrollRight = _tpsRM.GetImage("TpsRapidEditorScrollRight.bmp");
        _imgWaterMarkPageUp = _tpsRM.GetImage("TpsRapidEditorPageUp.bmp");
        _imgWaterMarkPageDown = _tpsRM.GetImage("TpsRapidEditorPageDown.bmp");
        _imageAttribute = new ImageAttributes();
        _imageAttribute.SetColorKey(Color.White, Color.White);
      }
      catch (GeneralException ex) {
        ExceptionHandler.ReThrowException(this, "InitImages", ex);
      }
      catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "InitImages", ex);
      }
    }

    /// <summary>
    /// Nothing is painted here because OnPaint fills the whole off-screen bitmap with BackColor
    /// before copying it to the screen.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e) {
      // suppress event
    }

    /// <summary>
    /// Steps run in drawing order: background and border first, then buttons, scroll indicator,
    /// selection and text, then the copy to screen, and last the caret. The caret goes last because
    /// its position depends on the row height and page size computed during this call.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      try {        
        base.OnPaint(e);
        Rectangle rect = this.ClientRectangle;
        this._pen.Color = this._colorBorder;
        this._solidBrush.Color = this.BackColor;
        this._gxOffScreen.FillRectangle(_solidBrush, this.ClientRectangle);
        if (this.BorderStyle != System.Windows.Forms.BorderStyle.None && this._borderSize > 0) {
          this._gxOffScreen.DrawLine(_pen, 0, 0, rect.Width - 1, 0);
          this._gxOffScreen.DrawLine(_pen, rect.Width - 1, 0, rect.Width - 1, rect.Height - 1);
          this._gxOffScreen.DrawLine(_pen, rect.Width - 1, rect.Height - 1, 0, rect.Height - 1);
          this._gxOffScreen.DrawLine(_pen, 0, rect.Height - 1, 0, 0);
        }
        if (this._textHeight < 0) {
          return;
        }
        //height of the text.
        SizeF sizeOfText =  _gxOffScreen.MeasureString(this.Text,this.Font);
        //pixels per column and row in editor.
        this._rowHeight = (int)sizeOfText.Height;
        this._sizeOfOneChar = _gxOffScreen.MeasureString("A", this.Font);
        this._rowHeight = (int)_sizeOfOneChar.Height;
        // A page size is only computed when rows are used (word wrap or text with newlines).
        // Otherwise it is 0, and in row mode it is at least 1 even when a row is taller than the
        // text area.
        if (_rowHeight > 0
            && (_wordWrap || _multiLineText)) {
          _nofItemsInPage = (this.ClientRectangle.Height - this._paddingTop * 2) / this._rowHeight;
          if (this._nofItemsInPage == 0) {
            _nofItemsInPage = 1;
          }
        }
        else {
          _nofItemsInPage = 0;
        }
        // The state is stored in _scrollBarState, where DrawScrollIndicator and OnMouseDown read
        // it.
        _scrollBarState = EnableScrollButtons();
        DrawWatermarks(_scrollBarState);        
        //draw scroll indicator.
        DrawScrollIndicator(ref _gxOffScreen, rect);
        
        //text color.
        _colorText = this.GetForeColor(this.Enabled);
        this._solidBrush.Color = this._colorText; 
        //draw the text.
        rect = this.GetTextRect();
        DrawText(ref _gxOffScreen, rect);                
        e.Graphics.DrawImage(_bmpOffscreen, 0, 0);        
        UpdateCaret();
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "OnPaint", ex);
      }
    }

    /// <summary>
    /// Each row is drawn one _sizeOfOneChar.Height below the last, starting at the top minus the
    /// rows scrolled past. Example: top 1, row height 13, scroll index 3 puts the first row at 1 -
    /// 39 = -38, outside the visible area.
    /// </summary>
    private void DrawText(ref Graphics gx, Rectangle rect) { 
      try {
        float X = rect.X, Y = rect.Y - (float)(this._currentScrollIndex * this._rowHeight), drawX=0;
        MeasureStringItem item;
        int selectionB = 0, selectionE = 0;

        // selectionB and selectionE form a half-open character range. With direction 1 the start
        // is its low end; with -1 the start is its high end and the range reaches back by the
        // length.
        if (this._selectionLength > 0) {
          if (_selectionDirection == 1) {
            selectionB = this._selectionStart;
            selectionE = this._selectionStart + this._selectionLength;
          }
          else {
            selectionE = this._selectionStart;
            selectionB = this._selectionStart - this._selectionLength;
          }
        }      
        if (this._wordWrap || this._multiLineText) {
          bool isNotXSet = true;
          int indexText = 0;
          for (int i = 0; i < this._textBuffer.Count; i++) {            
            item = (MeasureStringItem)this._textBuffer[i];            
            // For Left alignment the x position is computed once and shared by all rows. Center
            // and Right keep the flag set, so each row is placed using its own measured width.
            if (isNotXSet) {
              switch (this._alignment) {
                case HorizontalAlignment.Left:
                  drawX = X;
                  isNotXSet = false;
                  break;
                case HorizontalAlignment.Center:
                  drawX = ((rect.Width - gx.MeasureString(item.text, this.Font).Width) / 2) + X;
                  isNotXSet = true;
                  break;
                case HorizontalAlignment.Right:
                  drawX = (rect.Width - gx.MeasureString(item.text, this.Font).Width) + X;
                  isNotXSet = true;
                  break;
              }
            }

            //selection.
            if (this._selectionLength > 0 && this._showSelection) {
              // The highlight is drawn when the range begins in this row, ends in it, or covers it
              // completely.
              if (selectionB >= indexText && selectionB <= (indexText + item.text.Length) ||
                  selectionE >= indexText && selectionE <= (indexText + item.text.Length) ||
                  selectionB < indexText && selectionE >= (indexText + item.text.Length)) {
                // When the selection begins at or before this row, the highlight starts at the
                // row's left edge and runs to the selection end, cut off at the row end.
                if (selectionB <= indexText) {
                  System.Drawing.Rectangle rct = new Rectangle((int)drawX, (int)Y, 0, 0);
                  rct.Height = (int)this._sizeOfOneChar.Height;
                  int sE = selectionE - indexText;
                  if (sE > item.text.Length) {
                    sE = item.text.Length;
                  }
                  rct.Width = (int)this.MeasureDisplayStringWidth(item.text.Substring(0, sE), this.Font);                  
                  this._solidBrush.Color = this.SelectionColor;
                  gx.FillRectangle(this._solidBrush, rct);                 
                }
                else {//selectionStart is inside this row somewhere...
                  // When the selection begins inside this row, the highlight starts after the
                  // unselected prefix. Its width is width(prefix + selected) minus width(prefix).
                  // Example: rows "hello " and "world", start 4, length 4: row 0 highlights "o "
                  // and row 1 highlights "wo" via the branch above.
                  Rectangle rct = new Rectangle((int)(drawX+ gx.MeasureString(item.text.Substring(0,selectionB- indexText),this.Font).Width), (int)Y, 0, 0);
                  int rctLength = this._selectionLength;
                  if (rctLength > (item.text.Length + indexText - selectionB)) {
                    rctLength = (item.text.Length + indexText - selectionB);
                  }
                  float measureStart = MeasureDisplayStringWidth(item.text.Substring(0, selectionB - indexText), this.Font);
                  float measureEnd = MeasureDisplayStringWidth(item.text.Substring(0, rctLength + selectionB  - indexText), this.Font);
                  rct.Width = (int)(measureEnd - measureStart);
                  rct.Height = (int)this._sizeOfOneChar.Height;
                  this._solidBrush.Color = this.SelectionColor;
                  gx.FillRectangle(this._solidBrush, rct);                  
                }                                                
              }
            }            
            // indexText is the flat index of the next row's first character; it must advance
            // before the next row's overlap test.
            indexText += item.text.Length;            
            this._solidBrush.Color = this._colorText;
            gx.DrawString(item.text, this.Font, this._solidBrush, drawX, Y);
            Y = Y + this._sizeOfOneChar.Height;
          }
        }
        else {
          // Single-line mode with no rows: the highlight width is the width up to the selection
          // end minus the width up to its start, and the whole Text is drawn in one call.
          if (this._selectionLength > 0 && this._showSelection) {
            System.Drawing.Rectangle rct = new Rectangle((int)(drawX+ gx.MeasureString(this.Text.Substring(0, selectionB),this.Font).Width), (int)Y, 0, 0);
            rct.Height = (int)this._sizeOfOneChar.Height;
            float measureStart = MeasureDisplayStringWidth(this.Text.Substring(0, selectionB), this.Font);
            float measureEnd = MeasureDisplayStringWidth(this.Text.Substring(0, selectionE), this.Font);
            rct.Width = (int)(measureEnd - measureStart);            
            this._solidBrush.Color = this.SelectionColor;
            gx.FillRectangle(this._solidBrush, rct);            
          }
          this._solidBrush.Color = this._colorText;
          gx.DrawString(Text, this.Font, _solidBrush, X, Y);
        }
      }
      catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "DrawText", ex);
      }
    }

    /// <summary>
    /// Only the buttons for directions that can still scroll are drawn. Each image is scaled from a
    /// 125x50 source area into its 80x50 target rectangle, with white keyed out.
    /// </summary>
    private void DrawWatermarks(ScrollButtonState scrollButtonState) {
      try {
        switch(scrollButtonState) {
          case ScrollButtonState.ScrollUp:
_gxOffScreen.DrawImage(this._imgWaterMarkPageUp, this._destRectPageUp, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
_gxOffScreen.DrawImage(this._imgWaterMarkScrollUp, this._destRectScrollUp, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
          break;
        case ScrollButtonState.ScrollDown:
_gxOffScreen.DrawImage(this._imgWaterMarkPageDown, this._destRectPageDown, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
_gxOffScreen.DrawImage(this._imgWaterMarkScrollDown, this._destRectScrollDown, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
          break;
        case ScrollButtonState.ScrollUpAndDown:
_gxOffScreen.DrawImage(this._imgWaterMarkPageUp, this._destRectPageUp, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
_gxOffScreen.DrawImage(this._imgWaterMarkScrollUp, this._destRectScrollUp, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
_gxOffScreen.DrawImage(this._imgWaterMarkPageDown, this._destRectPageDown, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
_gxOffScreen.DrawImage(this._imgWaterMarkScrollDown, this._destRectScrollDown, 0, 0, 125, 50, GraphicsUnit.Pixel, this._imageAttribute);
          break;          
        }
      }
      catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "DrawWatermarks", ex);
      }
    }

    /// <summary>
    /// The thumb is scaled from the text height to the text area. Example: control height 300, area
    /// height 300, text height 900, row height 15, scroll index 20 gives thumb height 300*300/900 =
    /// 100 at y = 20*15*300/900 = 100. It is drawn 3 px wide inside a 5 px light-grey track on the
    /// right edge.
    /// </summary>
    private void DrawScrollIndicator(ref Graphics gx, Rectangle rect) {
      try {
        if (this._scrollBarState != ScrollButtonState.None) {
          //break; line in screen indicator.
          int height = ((this.Height * rect.Height) / _textHeight);
          int y = ((this._currentScrollIndex * this._rowHeight * rect.Height) / _textHeight);  

          //lightgray background
          this._solidBrush.Color = Color.LightGray;
          gx.FillRectangle(this._solidBrush, new Rectangle(rect.Width - 6, 1, 5, rect.Height - 2));
          this._solidBrush.Color = Color.LightSkyBlue;
          gx.FillRectangle(this._solidBrush, new Rectangle(rect.Width - 5, (y + 1), 3, (height - 4)));          
        }
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "DrawScrollIndicator", e);
      }
    }

    /// <summary>
    /// The first test reads as (text fits and view at top) or no scroll bars, which gives None. The
    /// other states need word wrap: at the top only Down is shown; when the text left below the
    /// view fits in Height only Up is shown; otherwise both. Example: text height 900, row 15,
    /// Height 300: index 40 leaves 300, so Up; index 30 leaves 450, so Up and Down.
    /// </summary>
    private ScrollButtonState EnableScrollButtons() {
      ScrollButtonState scrollButtonState = ScrollButtonState.None;
      try {
        if ((this.ClientRectangle.Height - this._textHeight) > 0 &&
            this._currentScrollIndex == 0 ||
            this._scrollbars == ScrollBars.None) {
          scrollButtonState = ScrollButtonState.None;
        }
        else if (this._currentScrollIndex == 0 && this._wordWrap) {
          scrollButtonState = ScrollButtonState.ScrollDown;
        }
        else if (((this._textHeight - (this._currentScrollIndex * this._rowHeight)) <= this.Height) && this._wordWrap) {
          scrollButtonState = ScrollButtonState.ScrollUp;
        }
        else if (this._wordWrap) {
          scrollButtonState = ScrollButtonState.ScrollUpAndDown;
        }
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "EnableScrollButtons", e);
      }
      return scrollButtonState;
    }

    /// <summary>
    /// The font is cached in _font; the first read before any set takes base.Font.
    /// </summary>
    public override Font Font {
      get {
        if (this._font == null) {
          _font = base.Font;
        }
        return this._font;
      }
      set {
        this._font = value;        
        base.Font = value;        
      }
    }
    Font _font;

    /// <summary>
    /// Get text size and height
    /// </summary>
    private void TpsCtrlTextBox_TextChanged(object sender, EventArgs e) {
      // Every re-measure starts from an empty state and the top row, so callers lose any scroll
      // position.
      try {        
        this._currentScrollIndex = 0;
        this._textBuffer.Clear();
        this._textHeight = 0;
        this._multiLineText = false;
        //string measurement stuff
        if (this.Text.Length > 0) {
          Graphics gx = this.CreateGraphics();
          try {            
            TpsAlgorithms tpsAlgorithmLib = new TpsAlgorithms();            
            // Text without '\n' is measured as one block: TpsMeasureString receives the text
            // rectangle and _textBuffer by reference, and its returned height becomes _textHeight.
            if (this.Text.IndexOf("\n") < 0) {
              SizeF sizeOfText = tpsAlgorithmLib.TpsMeasureString(this.Text, this.Font, this.GetTextRect(), gx, ref this._textBuffer);              
              this._textHeight = (int)sizeOfText.Height;
              this._multiLineText = false;
            }
            else {
              this._multiLineText = true;
              // Each line is measured on its own and its row items are appended in order. The '\n'
              // characters are dropped by Split, so buffer indices do not count them. A line
              // measured at zero height still adds the height of one "A".
              string[] arr=this.Text.Split('\n');              
              float tempHeight = 0;
              for (int i = 0; i < arr.Length; i++) {
                ArrayList temp = new ArrayList();
                SizeF itemSize = tpsAlgorithmLib.TpsMeasureString(arr[i], this.Font, this.GetTextRect(), gx, ref temp);                
                if (itemSize.Height <= 0) {
                  tempHeight += gx.MeasureString("A", this.Font).Height;
                }
                else {
                  tempHeight += itemSize.Height;
                }                
                foreach (MeasureStringItem item in temp) {
                  this._textBuffer.Add(item);
                }
                temp.Clear();
              }
              this._textHeight = (int)tempHeight;
            }
          }
          finally {
            // The Graphics from CreateGraphics is disposed here even if measuring throws.
            if(gx!= null){
              gx.Dispose();
            }
          }
        } 
        //end of it
        this.Invalidate();
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "TpsCtrlTextBox_TextChanged", ex);
      }
    }

    /// <summary>Returns the inner area of the text control as a rectangle</summary>
    /// <returns>Inner area of the control</returns>
    private Rectangle GetTextRect() {
      // The client area inset by the paddings, with one extra pixel off the width. Example: a
      // 200x100 client area gives (3, 1, 193, 98).
      Rectangle ctrlRect = Rectangle.Empty;
      try {
        ctrlRect = this.ClientRectangle;
        ctrlRect.X = this._paddingLeft;
        ctrlRect.Y = this._paddingTop;
        ctrlRect.Width = ctrlRect.Width - (this._paddingLeft * 2) - 1;
        ctrlRect.Height = ctrlRect.Height - (this._paddingTop * 2);
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "GetTextRect", e);
      }
      return ctrlRect;
    }

    /// <summary>
    /// Button hits are tested first; a press inside a button that the current state does not allow
    /// falls through to caret placement. A handled button press returns before base.OnMouseDown.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e) {      
      try {        
        this.Capture = true;
        Point pnt = new Point(e.X, e.Y);        
        if (this._textBuffer.Count > 0) {
          if (this.MatchPosAginstRectangle(pnt, this._destRectScrollUp)) {
            if (this._scrollBarState == ScrollButtonState.ScrollUp || this._scrollBarState == ScrollButtonState.ScrollUpAndDown) {
              this.Scroll(ScrollType.Up);
              return;
            }
          }
          if (this.MatchPosAginstRectangle(pnt, this._destRectScrollDown)) {
            if (this._scrollBarState == ScrollButtonState.ScrollDown || this._scrollBarState == ScrollButtonState.ScrollUpAndDown) {
              this.Scroll(ScrollType.Down);
              return;
            }
          }
          if (this.MatchPosAginstRectangle(pnt, this._destRectPageUp)) {
            if (this._scrollBarState == ScrollButtonState.ScrollUp || this._scrollBarState == ScrollButtonState.ScrollUpAndDown) {
              this.Scroll(ScrollType.PageUp);
              return;
            }
          }
          if (this.MatchPosAginstRectangle(pnt, this._destRectPageDown)) {
            if (this._scrollBarState == ScrollButtonState.ScrollDown || this._scrollBarState == ScrollButtonState.ScrollUpAndDown) {
              this.Scroll(ScrollType.PageDown);
              return;
            }
          }
          // The pressed character becomes the selection anchor in both point and index form, and
          // any existing selection length is cleared.
          if (_showCaret) {
            this._caret.Size = new Size(1, (int)this._sizeOfOneChar.Height);
            this.Focus();
            this._caretPos = this.TextPosOfCharAt(e.X, e.Y);
            this._selStartPos = this._caretPos;
            this._mousePressed = true;
            this._selectionStart = GetIndexByTextPos(this._selStartPos);
            if (this._selectionLength > 0) {
              this._selectionLength = 0;
            }            
            this.Invalidate();
          }
        }
        else {
          // With no rows, the caret and anchor go to the origin whether or not the caret is
          // enabled; UpdateCaret hides it when it is disabled.
          this._caret.Size = new Size(1, (int)this._sizeOfOneChar.Height);
          this.Focus();
          this._caretPos = new Point(0,0);
          this._selStartPos = this._caretPos;
          this._mousePressed = true;
          this._selectionStart = 0;
          this._selectionLength = 0;
          UpdateCaret();
        }
        base.OnMouseDown(e);
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "OnMouseDown", ex);
      }
    }

    /// <summary>
    /// Both steps depend on the font: Update re-measures the rows and UpdateWidthOfBar measures the
    /// new width of "U".
    /// </summary>
    protected override void OnFontChanged(EventArgs e) {
      try {
        this.Update();
        this.UpdateWidthOfBar();
        base.OnFontChanged(e);
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "OnFontChanged", ex);
      }
    }

    /// <summary>
    /// Down moves one row while the next row's offset stays below Height; otherwise it jumps to
    /// (textHeight - Height) / rowHeight + 1, for example (900 - 300) / 15 + 1 = 41. PageDown adds
    /// Height / rowHeight rows (300 / 15 = 20) while more than two control heights remain. PageUp
    /// goes back by _nofItemsInPage - 1 rows, or to row 0 once the offset is within one control
    /// height.
    /// </summary>
    private void Scroll(ScrollType type) {
      try {        
        switch(type) {
          case ScrollType.Up: 
          if (this._currentScrollIndex > 0) {
            this._currentScrollIndex--;
            this.OnScopeChanged();
          }
          break;
        case ScrollType.Down:          
          if (((this._currentScrollIndex + 1) * this._rowHeight) < this.Height) {
            this._currentScrollIndex++;
            this.OnScopeChanged();
          }
          else {
            this._currentScrollIndex = (this._textHeight - this.Height) / this._rowHeight+1;
            this.OnScopeChanged();
          }
          break;
        case ScrollType.PageDown:
          if (((this._currentScrollIndex) * this._rowHeight) < (this._textHeight - (this.Height *2))) {
            this._currentScrollIndex += (this.Height / this._rowHeight);
          }
          else if (((this._currentScrollIndex) * this._rowHeight) < (this._textHeight) && this._textHeight > this.Height) {
            this._currentScrollIndex = ((this._textHeight - this.Height) / this._rowHeight + 1);
          }
          this.OnScopeChanged();        
          break;
        case ScrollType.PageUp:
          if (((this._currentScrollIndex) * this._rowHeight) > this.Height) {
            this._currentScrollIndex = this._currentScrollIndex - this._nofItemsInPage + 1;
          }
          else {
            this._currentScrollIndex = 0;
          }
          this.OnScopeChanged();
          break;
        }            
        this.Invalidate();
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "Scroll", e);
      }
    }

    /// <summary>
    /// The comparisons are strict, so points on the edge of the rectangle miss. Example: for (319,
    /// 1, 80, 50), x from 320 to 398 and y from 2 to 50 hit.
    /// </summary>
    private bool MatchPosAginstRectangle(Point pos, Rectangle rect) {
      bool result = false;
      try {
        if ((pos.X > rect.X && pos.X < rect.X + rect.Width) && (pos.Y > rect.Y && pos.Y < rect.Y + rect.Height)) {
          result = true;
        }
      }
      catch (Exception e) {
        ExceptionHandler.GenerateException(this, "MatchPosAginstRectangle", e);
      }
      return result;
    }

    //*************************Selection***************************
    private int _selectionStart;
    /// <summary>
    /// Selection length in characters, counted in the same space as _selectionStart.
    /// </summary>
    private int _selectionLength;
    /// <summary>
    /// 1 means the range runs forward from _selectionStart; -1 means it runs back from it.
    /// </summary>
    private int _selectionDirection = 1;
    public int SelectionStart {
      get {
        return _selectionStart;
      }   
      // Values outside 0 to the total length of the buffer rows are ignored. The caret moves to
      // the row and column of the new index; the control repaints when a selection is showing,
      // otherwise only the caret moves. The length is not changed.
      set {
        if (this._selectionStart != value) {
          int textLength = 0;
          foreach (MeasureStringItem item in this._textBuffer) {
            textLength += item.text.Length;
          }
          if (value < 0 || value > textLength) {
            return;
          }
          this._selectionStart = value;
          this._caretPos = this.GetTextPosByTextIndex(this._selectionStart);
          if (_selectionLength > 0) {
            this.Invalidate();
          }
          else {
            this.UpdateCaret();
          }        
        } 
      }
    }

    public int SelectionLength {
      get {
        return this._selectionLength;
      }
      // No range check is done here; DrawText clamps the highlight per row.
      set {
        if (this._selectionLength != value) {
          this._selectionLength = value;
          this.Invalidate();
        }
      }
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // TextBox
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Name = "TextBox";
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Counts the whole Text, including any '\n' characters that the row buffer leaves out.
    /// </summary>
    public int TextLength {
      get {
        return this.Text.Length;
      }
    }

    /// <summary>
    /// With word wrap a fixed 100000; without it, the number of "A" widths that fit in the text
    /// area. Example: width 193 and a char width of 8 give 24.
    /// </summary>
    public int MaxLength {
      get {
        if (this.WordWrap) {
          return 100000;
        }
        else {
          return (int)(GetTextRect().Width / this._sizeOfOneChar.Width);
        }
      }
    }
    /// <summary>
    /// _caretPos and _selStartPos are (column, row) positions in _textBuffer; _mousePressed is true
    /// from a press until the button is released.
    /// </summary>
    private Point _caretPos;
    private bool _mousePressed;
    private Point _selStartPos;
    //*************************Selection***************************
    protected override void OnMouseMove(MouseEventArgs e) {
      base.OnMouseMove(e);
      // While dragging, the caret follows the pointer and the length is the character count
      // between caret and anchor. A drag before the anchor (earlier row, or same row with a
      // smaller column) is turned into a forward range ending at the anchor. Example: anchor index
      // 10 dragged back 4 characters gives start 6 and length 4.
      if (this._mousePressed) { 
        this._caretPos = this.TextPosOfCharAt(e.X, e.Y);
        _selectionLength = this.GetLengthByTextPos(this._caretPos, this._selStartPos);
        if (_selectionLength > 0) {
          if (this._caretPos.Y < this._selStartPos.Y) {
            _selectionDirection = -1;
          }
          else if (this._caretPos.Y == this._selStartPos.Y && this._caretPos.X < this._selStartPos.X) {
            _selectionDirection = -1;
          }
          else {
            _selectionDirection = 1;
          }
        }
        if (_selectionDirection == -1) {
          _selectionStart = GetIndexByTextPos(this._selStartPos) - _selectionLength;
          _selectionDirection = 1;
        }
        else {
          // A forward drag starts at the anchor, also after an earlier backward one.
          _selectionStart = GetIndexByTextPos(this._selStartPos);
        }
        this.Invalidate();
      }
    }

    /// <summary>
    /// Ends the drag but keeps the current selection.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      this._mousePressed = false;
    }
    /// <summary>
    /// Clears the selection length but keeps its start.
    /// </summary>
    protected override void OnLostFocus(EventArgs e) {
      base.OnLostFocus(e);
      _selectionLength = 0;
      this.Invalidate();
    }
    /// <summary>
    /// The row is (y - text top) / row height plus the scroll index, limited to the last row. The
    /// column counts the prefixes whose measured width plus the left inset does not exceed x.
    /// Example: left 3, x 20, widths 7, 14, 18 for "h", "he", "hel" give 10, 17, 21, so the column
    /// is 2. Empty text gives (0, 0).
    /// </summary>
    private Point TextPosOfCharAt(int x, int y) {
      Point result = Point.Empty;
      try {
        if (this.Text.Length <= 0) {
          return result;
        }

        Rectangle textRect = GetTextRect();
        int line = (int)((y - textRect.Top) / _sizeOfOneChar.Height);
        result.Y = line + _currentScrollIndex;
        if (result.Y >= this._textBuffer.Count) {
          result.Y = this._textBuffer.Count - 1;
        }
        string str = this.Text;
        // Without rows, the whole Text acts as a single row.
        if (_wordWrap || this._multiLineText) {
          MeasureStringItem item = (MeasureStringItem)this._textBuffer[result.Y];
          str = item.text;
        }
        Size textSize = Size.Empty;
        textSize.Width = (int)MeasureDisplayStringWidth(str, this.Font);
        //found x offset along the textRect.
        if (x - textRect.Left >= textSize.Width) {
          result.X = str.Length;
        }
        else if (x <= textRect.Left) {
          result.X = 0;
        }
        else {
          for (int i = 1; i <= str.Length; i++) {
            string textStr = str.Substring(0, i);
            textSize.Width = (int)MeasureDisplayStringWidth(textStr, this.Font);
            if (textSize.Width + textRect.Left > x) {
              break;
            }
            result.X += 1;
          }
        }
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "TextPosOfCharAt", ex);
      }
      return result;
    }

    /// <summary>
    /// Rows above the first visible one, or more than _nofItemsInPage below it, give (-1, -1).
    /// Otherwise x is the left inset plus the width of the row prefix, and y is text top + (row -
    /// scroll index) * row height; for example row 5, scroll 3, height 13, top 1 gives 27.
    /// </summary>
    private Point GetCaretCoordinateByTextPos(Point textPos) {
      Point result = Point.Empty;
      try {
        Rectangle textRect = this.GetTextRect();
        SizeF textSize = SizeF.Empty;

        if (_wordWrap || this._multiLineText) {
          if (textPos.Y < _currentScrollIndex || textPos.Y > _currentScrollIndex + _nofItemsInPage) {
            result.X = -1;
            result.Y = -1;
            return result;
          }

          if (this._textBuffer.Count > textPos.Y) {
            MeasureStringItem item= (MeasureStringItem)this._textBuffer[textPos.Y];
            textSize.Width = this.MeasureDisplayStringWidth(item.text.Substring(0, textPos.X), this.Font);
          }
          result.X = textRect.Left + (int)textSize.Width;
          result.Y = textRect.Top + (int)((textPos.Y - _currentScrollIndex) * this._sizeOfOneChar.Height);
        }
        else {
          textSize.Width = this.MeasureDisplayStringWidth(this.Text.Substring(0, textPos.X), this.Font);
          result.X = textRect.Left + (int)textSize.Width;
          result.Y = textRect.Top;
        }
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "GetCaretCoordinateByTextPos", ex);
      }
      return result;
    }

    /// <summary>
    /// Walks the rows adding up their lengths and stops at the first row whose running total
    /// reaches the index. So an index on a row boundary maps to the end of the earlier row: with
    /// rows of 6 and 5 characters, index 6 gives (6, 0) and index 7 gives (1, 1). An index past the
    /// end gives (0, 0).
    /// </summary>
    private Point GetTextPosByTextIndex(int index) {
      Point result = new Point(0, 0);
      try {
        if (this._wordWrap || this._multiLineText) {
          int len = 0;
          for (int i = 0; i < _textBuffer.Count; i++) {
            MeasureStringItem item = (MeasureStringItem)_textBuffer[i];
            len += item.text.Length;
            if (index <= len) {
              result.X = index - len + item.text.Length;
              result.Y = i;
              break;
            }
          }
        }
        else {
          result.X = index;          
        }
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "GetTextPosByTextIndex", ex);
      }
      return result;
    }

    /// <summary>
    /// The caret is hidden whenever it is disabled, but only positioned while the control has
    /// focus. A result of (0, 0) neither shows nor hides it.
    /// </summary>
    private void UpdateCaret() {
      try {
        if (!this._showCaret) {
          this._caret.Hide();
          return;
        }
        if (this.Focused) {
          this._caret.Size = new Size(1, (int)this._sizeOfOneChar.Height);
          this._caret.Position = this.GetCaretCoordinateByTextPos(this._caretPos);
          // (-1,-1) marks a caret row scrolled out of the visible window.
          if (this._caret.Position.X == -1) {
            this._caret.Hide();
          }
          else if (this._caret.Position != Point.Empty) {            
            this._caret.Show();
          }          
        }         
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "UpdateCaret", ex);
      }
    }

    /// <summary>
    /// Adds the lengths of all rows above pt.Y to the column; this reverses GetTextPosByTextIndex.
    /// Example: rows of 6 and 5, point (1, 1) gives 7. Without rows the column is the index.
    /// </summary>
    private int GetIndexByTextPos(Point pt) {
      int result = 0;
      if (this._wordWrap || this._multiLineText) {
        for (int i = 0; i < pt.Y; i++) {
          MeasureStringItem item = (MeasureStringItem)this._textBuffer[i];
          result += item.text.Length;
        }
      }
      result += pt.X;
      return result;
    }

    /// <summary>
    /// The two points are ordered by row. On one row the result is the column difference. Across
    /// rows it is the rest of the first row, plus every full row between, plus the column on the
    /// last row. Example: rows of 6, 5 and 8, from (4, 0) to (3, 2): 2 + 5 + 3 = 10.
    /// </summary>
    private int GetLengthByTextPos(Point pt1, Point pt2) {
      int result = 0;
      try {
        if (this._textBuffer.Count <= 0) {
          return 0;
        }
        if (this._wordWrap || this._multiLineText) {
          int smallIndex, bigIndex, smallX, bigX;
          if (pt1.Y <= pt2.Y) {
            smallIndex = pt1.Y;
            bigIndex = pt2.Y;
            smallX = pt1.X;
            bigX = pt2.X;
          }
          else {
            bigIndex = pt1.Y;
            smallIndex = pt2.Y;
            bigX = pt1.X;
            smallX = pt2.X;
          }
          for (int i = smallIndex; i <= bigIndex; i++) {
            MeasureStringItem item = (MeasureStringItem)this._textBuffer[i];
            if (smallIndex == bigIndex) {
              result = bigX - smallX;
              if (result < 0) {
                result *= -1;
              }
            }
            else if (i == smallIndex) {
              result = result + item.text.Length - smallX;
            }
            else if (i == bigIndex) {
              result += bigX;
            }
            else {
              result += item.text.Length;
            }
          }          
        }
        else {
          result = pt2.X - pt1.X;
          if (result < 0) {
            result *= -1;
          }
        }
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "GetLengthByTextPos", ex);
      }
      return result;
    }

    /// <summary>
    /// Shown, hidden, sized and placed only through UpdateCaret and OnMouseDown.
    /// </summary>
    private Caret _caret;
    /// <summary>
    /// Measure the width of a displayed string on the screen.
    /// </summary>
    private float MeasureDisplayStringWidth(string text, Font font) {
      Graphics gx = null, bgx = null;
      Bitmap bmp = null;
      try {
        float caretWidth = 0;
        // An empty string measures 0 without creating any GDI objects.
        if (text == string.Empty) {
          return 0;
        }        
        // A trailing space gets one more "U" so that the space is followed by ink; caretWidth then
        // subtracts that extra "U" from the result.
        if (text.EndsWith(" ")) {
          text += "U";
          //caret always "grows" when adding space.
          caretWidth = this._widthOfBar;
        }
        gx = this.CreateGraphics();        
        SizeF sizeOfMeasuredText = gx.MeasureString(text,font);        
        // Leaves room for one more character plus 2 pixels beyond the measured text, so the
        // appended "U" fits in the bitmap.
        int bitmapWidth = (int)(sizeOfMeasuredText.Width + this._sizeOfOneChar.Width) + 2;
        //Create bitmap DC with same height as text
        IntPtr hbmp = IntPtr.Zero; 
        IntPtr hdc = gx.GetHdc();
        // Windows CE uses the coredll imports; other platforms use gdi32.
        if (System.Environment.OSVersion.Platform == PlatformID.WinCE) {
          hbmp = CreateCompatibleBitmapCE(hdc, bitmapWidth, (int)sizeOfMeasuredText.Height);
        }
        else{
          hbmp = CreateCompatibleBitmap(hdc, bitmapWidth, (int)sizeOfMeasuredText.Height);
        }
        // The device context is given back before gx is used or disposed again.
        gx.ReleaseHdc(hdc);
        // FromHbitmap makes a GDI+ copy, so the GDI bitmap handle is deleted right after.
        bmp = Bitmap.FromHbitmap(hbmp);
        bgx = Graphics.FromImage(bmp);
        if (System.Environment.OSVersion.Platform == PlatformID.WinCE) {
          DeleteObjectCE(hbmp);
        }
        else {
          DeleteObject(hbmp);
        }
        
        //set total result
        float result = bitmapWidth - this._widthOfBar;
        //Draw text on temp Graphics object/Bitmap
        if (bgx != null) {
          bgx.Clear(Color.White);
          this._solidBrush.Color = Color.Black;
          RectangleF rctF = new RectangleF(0, 0, sizeOfMeasuredText.Width + this._sizeOfOneChar.Width, sizeOfMeasuredText.Height);
          // Text and "U" are drawn in black on white, so any red channel below 255 counts as ink.
          bgx.DrawString(text + "U", font, this._solidBrush, rctF);
          //Walk backwards along x until pixelcolor has non-white color, then break...
          for (int xx = bitmapWidth - 1; xx >= 00; xx--) {
            result -= 1;
            if (bmp.GetPixel(xx, ((int)sizeOfMeasuredText.Height) / 2).R != 255) {
              break;
            }
          }
        }
        return (result + 1 - caretWidth);
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "MeasureDisplayStringWidth", ex);
      }
      finally {
        if (bgx != null) {
          bgx.Dispose();
        }
        if (bmp != null) {
          bmp.Dispose();
        }
        if (gx != null) {
          gx.Dispose();
        }
      }
      return 0;
    }

    private const string BAR = "U";
    private float _widthOfBar;
    /// <summary>
    /// Measures "U" and "UU" and keeps the difference, which is the advance of one "U". Both calls
    /// subtract the same old _widthOfBar, so the difference does not depend on it.
    /// </summary>
    private void UpdateWidthOfBar() {
      try {
        float w = MeasureDisplayStringWidth("U", this.Font);
        float w1 = MeasureDisplayStringWidth("UU", this.Font);
        this._widthOfBar = w1 - w;
      }
      catch (Exception ex) {
        ExceptionHandler.HandleException(this, "UpdateWidthOfBar", ex);
      }
    }

    private bool _showCaret;
    private bool _showSelection;
    /// <summary>
    /// True when Text contains '\n'; it switches the same row-based paths that word wrap uses, even
    /// when word wrap is off.
    /// </summary>
    private bool _multiLineText;
    public bool CaretVisible {
      get {
        return this._showCaret;
      }
      // UpdateCaret shows or hides the caret at once; setting the current value again does
      // nothing.
      set {
        if (value != this._showCaret) {
          _showCaret = value;
          this.UpdateCaret();
        }        
      } 
    }
    
    public bool SelectionVisible {
      get {
        return this._showSelection;
      }
      // A repaint is needed because DrawText reads this flag to decide whether to draw the
      // highlight.
      set {
        if (value != this._showSelection) {
          _showSelection = value;
          this.Invalidate();
        }
      }
    }
  }
}
