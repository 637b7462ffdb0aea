using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary> Used to display a menu in a window.</summary>
  internal class MenuFrm : BaseFrm {

    #region Private Fields
    #region Menu Item Image constants
    private const int IMAGE_MAX_WIDTH = 64;
    private const int IMAGE_MAX_HEIGHT = 64;
    #endregion
    #region Menu Item Size and alignment constants
    // Size of the border around the menu bar, in pixels.
    private int _borderSize;
    // Height of a menu bar item, in pixels.
    private int _menuHeight;
    // Regular padding for spacing between menu elements
    private int _menuItemPadding;
    private int _minWidth;
    // Menu item text alignment
    private int _menuXoffset;
    private int _menuTextYOffset;
    #endregion
    #region Menu Item color constants
    // Color for border around the menu bar.
    private Color _cmdBarBorderColor;
    // Color for the menu bar background.
    private Color _cmdBarBgColor;
    // Highlight color for the "focused" menu.
    private Color _cmdBarPressedColor;
    // Highlight color for a "mouse-over" menu.
    private Color _cmdBarSelectedColor;
    #endregion
    #region Private Menu fields
    private Menu _menu;
    private int _selectedIndex;
    private bool _commandBar;
    private Image _checkMark = null;
    private ImageAttributes _imageAttribute;
    #endregion
    #region Private image watermark/scrolling fields

    private TpsResourceManager _tpsRM;
    private Image _imgWaterMarkScrollUp;
    private Image _imgWaterMarkScrollDown;
    private SizeF _imageSize = new SizeF();
    private Rectangle _destRectScrollUp;
    private Rectangle _destRectScrollDown;
    private enum ScrollButtonState {
      None,
      ScrollUp,
      ScrollDown,
      ScrollUpAndDown
    }
    private ScrollButtonState _scrollBarState;
    private enum ScrollType {
      ScrollUp,
      ScrollDown,
      None
    }
    ScrollType scrollAct = ScrollType.ScrollUp;
    // Index of the menu items where scrolling starts
    private int _currentScrollIndex;
    // Index of the currently highlighted menu item
    private int _currentIndex;
    #endregion
    #endregion // Private Fields
    #region Public Methods
    /// <summary>Constructor for MenuForm object.
    /// Opens a menu in a form window.</summary>
    /// <param name="caller"> Window that directly owns the form.</param>
    /// <param name="menu"> Menu Choice.</param>
    /// <param name="menuStartPoint"> Upper-left corner of the menu, in the Caller window.</param>
    /// <param name="commandBar"> Command Bar flag.</param>
    /// <param name="minWidth">Menu's minimum width.</param>
    public MenuFrm(Control caller, Menu menu, Point menuStartPoint, bool commandBar, int minWidth)
      : base(caller) {
      try {
        _solidBrush = new SolidBrush(Color.Black);
        _pen = new Pen(Color.Black);
        _borderSize = 1;
        _menuHeight = 14;
        _menuItemPadding = 10;
        _menuXoffset = 15;
        _menuTextYOffset = 0;
        _cmdBarBorderColor = Color.Black;
        _cmdBarBgColor = Color.Silver;
        _cmdBarPressedColor = Color.White;
        _cmdBarSelectedColor = TpsControl.DRAVEVIO_BG_Head_B;
        _selectedIndex = -1;
        // Get the menu choice and point with it
        _menu = menu;
        _commandBar = commandBar;
        _minWidth = minWidth;
        _menuStartPoint = menuStartPoint;
        // Set the background to black
        BackColor = Color.Black;
        _checkMark = null;
        _imageAttribute = new ImageAttributes();
        InitScrollBarDetails();
        // Repaint
        Invalidate();
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "MenuFrm", e);
      }
    }
    /// <summary> Draws the menu in the given graphics context.</summary>
    /// <param name="g"> Graphics context (i.e. form window to draw in.)</param>
    protected override void RecreateImage(Graphics g) {
      Rectangle newRectangle;
      try {
        CalcRowHeigh_Scrolls();
        // Draw the outer border
        newRectangle = new Rectangle(
            ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
        _pen.Color = _cmdBarBorderColor;
        g.DrawLine(_pen, newRectangle.X, newRectangle.Y, newRectangle.X + newRectangle.Width, newRectangle.Y);
        g.DrawLine(_pen, newRectangle.X + newRectangle.Width, newRectangle.Y, newRectangle.X + newRectangle.Width, newRectangle.Y + newRectangle.Height);
        g.DrawLine(_pen, newRectangle.X + newRectangle.Width, newRectangle.Y + newRectangle.Height, newRectangle.X, newRectangle.Y + newRectangle.Height);
        g.DrawLine(_pen, newRectangle.X, newRectangle.Y + newRectangle.Height, newRectangle.X, newRectangle.Y);
        // Carve out the menu within the border, and fill it in
        newRectangle = new Rectangle(
            ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height);
        // The fill stops one border width short at the bottom. Only non-command-bar menus subtract
        // the second border width.
        newRectangle.X += _borderSize;
        newRectangle.Y += _borderSize;
        newRectangle.Width -= _borderSize * 2;
        newRectangle.Height -= _borderSize;
        if (!_commandBar) {
          newRectangle.Height -= _borderSize;
        }
        _solidBrush.Color = _cmdBarPressedColor;
        g.FillRectangle(_solidBrush, newRectangle);

        // With more than 13 items only 13 rows fit (see CalcMenuRect), so the scroll arrows are
        // drawn over the items to page through the rest.
        if (_menu.MenuItems.Count > 13) {
          DrawWatermarks(g);
        }
        // Now draw the menu items: name, image, and border
        DrawMenuItems(g);
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "RecreateImage", e);
      }
    }
    /// <summary> Calculates the size of a menu, given its contents
    /// (the menu items) and the font in that window.</summary>
    /// <param name="g"> The Graphics context.</param>
    /// <returns> Screen coordinates of the menu's rectangle.</returns>
    protected override Rectangle CalcMenuRect(Graphics g) {
      Rectangle newRect = new Rectangle(_menuStartPoint.X, _menuStartPoint.Y, 0, 0);
      try {
        SizeF textSize = new SizeF();
        textSize = new SizeF();
        // totalBreak is the number of menu breaks. A break is when a line
        // is put between two menu items. This influences the height of the menu.
        int totalBreak = 0;
        for (int i = 0; i < _menu.MenuItems.Count; i++) {
          textSize = g.MeasureString(_menu.MenuItems[i].Text, Font);
          // Desktop text measurement is scaled down by 10% in height and 6% in width; on Windows
          // CE the measured size is used as is.
          if (Environment.OSVersion.Platform != PlatformID.WinCE) {
            textSize.Height = 0.90f * textSize.Height;
            textSize.Width = 0.94f * textSize.Width;
          }
          if ((int)textSize.Width > newRect.Width) {
            newRect.Width = (int)textSize.Width;
          }
          if (textSize.Height > newRect.Height) {
            newRect.Height = (int)textSize.Height;
          }
          // Increment the total number of menu breaks.
          if (_menu.MenuItems[i]._break) {
            totalBreak++;
          }
        }
        _imageSize.Width = 0;
        _imageSize.Height = 0;
        for (int i = 0; i < _menu.MenuItems.Count; i++) {
          // Break items are skipped so that any image on a separator does not widen the image
          // column.
          if (!_menu.MenuItems[i]._break) {
            if (_menu.MenuItems[i].Image != null) {
              _imageSize.Width = (_imageSize.Width < _menu.MenuItems[i].Image.Width) ? _menu.MenuItems[i].Image.Width : _imageSize.Width;
              _imageSize.Height = (_imageSize.Height < _menu.MenuItems[i].Image.Height) ? _menu.MenuItems[i].Image.Height : _imageSize.Height;
            }
            if (_menu.MenuItems[i].ImageSelected != null) {
              _imageSize.Width = (_imageSize.Width < _menu.MenuItems[i].ImageSelected.Width) ? _menu.MenuItems[i].ImageSelected.Width : _imageSize.Width;
              _imageSize.Height = (_imageSize.Height < _menu.MenuItems[i].ImageSelected.Height) ? _menu.MenuItems[i].ImageSelected.Height : _imageSize.Height;
            }
          }
        }
        // Image slots are capped at 64 x 64, so a larger image is cropped to this slot when drawn,
        // not scaled.
        _imageSize.Width = (_imageSize.Width > IMAGE_MAX_WIDTH) ? IMAGE_MAX_WIDTH : _imageSize.Width;
        _imageSize.Height = (_imageSize.Height > IMAGE_MAX_HEIGHT) ? IMAGE_MAX_HEIGHT : _imageSize.Height;
        newRect.Width += (int)_imageSize.Width;
        newRect.Height = (newRect.Height < _imageSize.Height) ? (int)_imageSize.Height : newRect.Height;
        // Adding padding on both sides of the text
        _menuTextYOffset = (newRect.Height / 2) - (_menuItemPadding / 2);
        newRect.Height += _menuItemPadding;
        _menuHeight = newRect.Height;
        // Total height is one row per non-break item plus the padding per break, capped at 13
        // rows. Example: 15 items with a row height of 24 gives 24 * 13 = 312 pixels, whatever the
        // breaks.
        newRect.Height = newRect.Height * ((_menu.MenuItems.Count <= 13) ? (_menu.MenuItems.Count - totalBreak) : 13) + _menuItemPadding * totalBreak;
        newRect.Width += _menuXoffset * 2;
        if (newRect.Width < _minWidth) {
          newRect.Width = _minWidth;
        }
        // Keeps the menu inside the caller's width. A menu wider than the caller starts at its left
        // edge, so X never goes negative.
        if (newRect.Width > _caller.Width) {
          newRect.X = 0;
        } else if (newRect.X + newRect.Width > _caller.Width) {
          newRect.X = _caller.Width - newRect.Width;
        }
        // Adjust the Y coord of newRect
        if (_commandBar) {
          newRect.Y = newRect.Y - newRect.Height;
        } else if (newRect.Height > _caller.Height) {
          newRect.Y = 0;
        } else if ((newRect.Y + newRect.Height) > _caller.Height) {
          newRect.Y = _caller.Height - newRect.Height;
        }
        // The rectangle is built in caller coordinates, so it must be converted last, after all
        // clamping against _caller.Width and Height.
        newRect = _caller.RectangleToScreen(newRect);
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "CalcMenuRect", e);
      }
      return newRect;
    }
    /// <summary> Finds the screen index of the mouse event.</summary>
    /// <param name="e"> Mouse Event Arguments.</param>
    /// <returns> Index of mouse.</returns>
    private int GetClickIndex(MouseEventArgs e) {
      int rowTop;
      int rowHeight;
      try {
        rowTop = 0;
        foreach (MenuItem i in _menu.MenuItems) {
          // Break rows take only _menuItemPadding pixels, matching how DrawMenuItems stacks them.
          // Row i shows the item at i + _currentScrollIndex; rows past the last item are full height.
          rowHeight = _menuHeight;
          if (i.Index + _currentScrollIndex < _menu.MenuItems.Count && _menu.MenuItems[i.Index + _currentScrollIndex]._break) {
            rowHeight = _menuItemPadding;
          }
          if (e.Y <= rowTop + rowHeight) {
            return i.Index;
          }
          rowTop += rowHeight;
        }
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "GetClickIndex", ex);
      }
      // Send back a default of -1 to show clicked on nothing.
      return -1;
    }
    /// <summary> Mouse down event.</summary>
    /// <param name="e"> Mouse Event Arguments.</param>
    protected override void OnMouseDown(MouseEventArgs e) {
      try {
        bool scrollRegionClicked;
        // When GetClickIndex returns -1, adding the scroll index can give a non-negative index.
        // The range check below only catches values past the end.
        int indexTop = GetClickIndex(e);
        if (_menu.MenuItems.Count > 0) {
          scrollAct = GetScrollPressed(e, out scrollRegionClicked);
          // A press on an active arrow scrolls the list and does not select an item, so
          // _selectedIndex stays as it was.
          if (scrollAct != ScrollType.None) {
            Scroll(scrollAct);
            _currentIndex = indexTop + _currentScrollIndex;
          }
          else {
            // Set the selected index to the top item, when we click the mouse.
            _currentIndex = indexTop + _currentScrollIndex;
            if (_currentIndex != -1 && _currentIndex <= _menu.MenuItems.Count - 1) {
              if (_menu.MenuItems[_currentIndex].Enabled) {
                _selectedIndex = _currentIndex;
                Invalidate();
              } // Otherwise do nothing.
            }
          }
        }
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "OnMouseDown", ex);
      }
    }
    /// <summary> Mouse up event.</summary>
    /// <param name="e"> Mouse Event Arguments.</param>
    protected override void OnMouseUp(MouseEventArgs e) {
      try {
        if (_menu.MenuItems.Count > 0 && e.X > 0 && e.X < Width && _currentIndex != -1 && _currentIndex <= _menu.MenuItems.Count - 1) {
          MenuItem menuItem = _menu.MenuItems[_currentIndex];
          
          // Next check if the menuItem is enabled or disabled.
          if (!menuItem.Enabled) {
            return; // Do nothing.
          }
          
          // Only go down if the mouse button was released on the same menu choice.
          if (_currentIndex == _selectedIndex) {
            if (menuItem._break) {
              return;
            }
            menuItem.PerformClick();
          }
        } // Otherwise, do nothing.
                           // Nothing is selected now.
        _selectedIndex = -1;
                           // Close all menus if we clicked outside the boundaries.
        if (scrollAct == ScrollType.None)
          OnLostFocus(EventArgs.Empty);
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "OnMouseUp", ex);
      }
    }
    /// <summary> Cleans up the resources when the menu form is destroyed.</summary>
    protected override void Dispose(bool disposing) {
      try {
        if (disposing) {
          if (_tpsRM != null) {
            _tpsRM = null;
          }
          if (_checkMark != null) {
            _checkMark.Dispose();
            _checkMark = null;
          }
          if (_imageAttribute != null) {
            _imageAttribute.Dispose();
            _imageAttribute = null;
          }
        }
        base.Dispose(disposing);
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "Dispose", e);
      }
    }
    #endregion
    #region Private Methods
    /// <summary>
    /// Loads the scroll bar image watermarks from the resource manager.
    /// </summary>
    private void InitScrollBarDetails() {
      try {
        _tpsRM = new TpsResourceManager();
        _imgWaterMarkScrollUp = _tpsRM.GetImage("TpsRapidEditorScrollUp.bmp");
        _imgWaterMarkScrollDown = _tpsRM.GetImage("TpsRapidEditorScrollDown.bmp");
      } catch (Exception e) {
        ExceptionHandler.HandleException(this, "InitScrollBarDetails", e);
      }
    }
    /// <summary>
    /// Calculates the scroll button rectangles.
    /// </summary>
    private void CalcRowHeigh_Scrolls() {
      try {
        // Arrow buttons are fixed 40 x 37 areas at the top and bottom right. They are recomputed
        // on each redraw so they follow resizing.
        _destRectScrollUp = new Rectangle(Width - 46, 1, 40, 37);
        _destRectScrollDown = new Rectangle(Width - 46, Height - 38, 40, 37);
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "CalcRowHeigh_Scrolls", e);
      }
    }
    /// <summary>
    /// Decides on if up/down/both arrows should be enabled.
    /// </summary>
    /// <returns>current scroll button state.</returns>
    private ScrollButtonState EnableScrollButtons() {
      try {
        if (_currentScrollIndex == 0) {
          return ScrollButtonState.ScrollDown;
        } else if ((_currentScrollIndex > 0) && (_currentIndex < _menu.MenuItems.Count - 1)) {
          return ScrollButtonState.ScrollUpAndDown;
        } else {
          return ScrollButtonState.ScrollUp;
        }
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "EnableScrollButtons", e);
      }
      return ScrollButtonState.None;
    }
    /// <summary>
    /// Draws the scroll bar watermark.
    /// </summary>
    /// <param name="g">Graphics region.</param>
    private void DrawWatermarks(Graphics g) {
      try {
        _scrollBarState = EnableScrollButtons();
        // Pure white pixels in the arrow bitmaps are treated as transparent.
        _imageAttribute.SetColorKey(Color.White, Color.White);
        switch (_scrollBarState) {
          case ScrollButtonState.ScrollUp:
            // Copies a fixed 125 x 50 source area of the bitmap into the 40 x 37 button, scaling
            // it down.
            g.DrawImage(_imgWaterMarkScrollUp, _destRectScrollUp, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
            break;
          case ScrollButtonState.ScrollDown:
            g.DrawImage(_imgWaterMarkScrollDown, _destRectScrollDown, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
            break;
          case ScrollButtonState.ScrollUpAndDown:
            g.DrawImage(_imgWaterMarkScrollUp, _destRectScrollUp, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
            g.DrawImage(_imgWaterMarkScrollDown, _destRectScrollDown, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
            break;
        }
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "DrawWatermarks", ex);
      }
    }
    /// <summary>
    /// Returns the Enum depending on which scroll button is pressed.
    /// </summary>
    /// <param name="e">Mouse event co-ordinates</param>
    /// <returns>The type of scroll button pressed.</returns>
    private ScrollType GetScrollPressed(MouseEventArgs e, out bool scrollRegionClicked) {
      try {
        // scrollRegionClicked reports a hit on either arrow area even when that arrow is inactive.
        // The return value is then None.
        if ((scrollRegionClicked = _destRectScrollDown.Contains(e.X, e.Y)) == true) {
          if (_scrollBarState == ScrollButtonState.ScrollDown || _scrollBarState == ScrollButtonState.ScrollUpAndDown) {
            {
              return ScrollType.ScrollDown;
            }
          }
        } else if ((scrollRegionClicked = _destRectScrollUp.Contains(e.X, e.Y)) == true) {
          if (_scrollBarState == ScrollButtonState.ScrollUp || _scrollBarState == ScrollButtonState.ScrollUpAndDown) {
            {
              return ScrollType.ScrollUp;
            }
          }
        }
        return ScrollType.None;
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "GetScrollPressed", ex);
      }
      scrollRegionClicked = false;
      return ScrollType.None;
    }
    /// <summary>
    /// Method to perform MenuItem scrolling.
    /// </summary>
    /// <param name="type">The enum type of the scroll pressed.</param>
    private void Scroll(ScrollType type) {
      try {
        switch (type) {
          case ScrollType.ScrollUp:
            if (_currentScrollIndex > 0) {
              _currentScrollIndex--;
            }
            break;
          case ScrollType.ScrollDown:
            // Moving down advances the scroll index with no upper limit other than this check on
            // _currentIndex.
            if ((_currentIndex <= _menu.MenuItems.Count - 1)) {
              _currentScrollIndex++;
            }
            break;
        }
        Invalidate();
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "Scroll", e);
      }
    }

    /// <summary>
    /// Method to handle drawing the menu items based on what is selected.
    /// </summary>
    /// <param name="g">Graphics Region.</param>
    private void DrawMenuItems(Graphics g) {
      Rectangle txtRect;
      Rectangle imgRect;
      Rectangle regionRect;
      Rectangle imgRectSelected;   // The rectangle for the image when it is selected
      int rowTop, currentIndex = 0;
      SizeF stringSize = new SizeF();

      try {
        rowTop = 0;
        regionRect = new Rectangle(_menuXoffset, 0, ClientRectangle.Width - (2 * _menuXoffset), _menuHeight);
        // Drawing starts at the first scrolled item. _top and _height are stored so each item
        // knows its on-screen row.
        for (currentIndex = _currentScrollIndex; currentIndex < _menu.MenuItems.Count; currentIndex++) {
          _menu.MenuItems[currentIndex]._top = rowTop;
          _menu.MenuItems[currentIndex]._height = _menuHeight;
          regionRect.Y = rowTop;
          // The selected row is filled with the highlight colour, and its text is then drawn in
          // _cmdBarPressedColor. Other rows get ForeColor, or gray when disabled.
          if (_menu.MenuItems[currentIndex].Index == _selectedIndex) {
            if (!_menu.MenuItems[currentIndex]._break) {
              _solidBrush.Color = _cmdBarSelectedColor;
              g.FillRectangle(_solidBrush, new Rectangle(0, regionRect.Y, Width, regionRect.Height));
              _solidBrush.Color = _cmdBarPressedColor;
            }
          } else {
            // Check the item's enabled status and set the text color appropriately.
            if (_menu.MenuItems[currentIndex].Enabled) {
              _solidBrush.Color = ForeColor;
            } else {
              _solidBrush.Color = Color.Gray;
            }
          }
          if (_menu.MenuItems[currentIndex]._break) {
            _pen.Color = _cmdBarBorderColor;
            // Separator line is drawn across the middle of a padding-high gap, and only that much
            // height is consumed.
            g.DrawLine(_pen, regionRect.X, regionRect.Y + _menuItemPadding / 2, regionRect.Width + _menuXoffset * 2, regionRect.Y + _menuItemPadding / 2);
            rowTop += _menuItemPadding;
          } else {
            if (_menu.MenuItems[currentIndex].Checked) {
              // The check mark bitmap is loaded on first use, kept, and disposed with the form.
              if (_checkMark == null) {
                TpsResourceManager man = new TpsResourceManager();
                _checkMark = new Bitmap(man.GetImage("checkmark.png"));
                _imageAttribute.SetColorKey(Color.White, Color.White);
              }
              if (_checkMark != null) {
                Rectangle checkRect = new Rectangle();
                // The mark sits in the left margin, 3 pixels left of where the image or text
                // column starts.
                checkRect.X = _menuXoffset - _checkMark.Width -3;
                checkRect.Y = regionRect.Y + (_menuHeight - _checkMark.Height)/2;
                checkRect.Width = regionRect.Width;
                checkRect.Height = regionRect.Height;
                g.DrawImage(_checkMark, checkRect, 0, 0, checkRect.Width, checkRect.Height,
                    GraphicsUnit.Pixel, _imageAttribute);
              }
            }
            // Depending on if the Menu item is selected or not we need to draw images accordingly.
            if (!_menu.MenuItems[currentIndex].Pressed) {
              if (_menu.MenuItems[currentIndex].Image != null) {
                imgRect = new Rectangle();
                imgRect.X = _menuXoffset;
                imgRect.Y = regionRect.Y + (_menuHeight - _menu.MenuItems[currentIndex].Image.Height) / 2;
                imgRect.Width = (int)_imageSize.Width;
                imgRect.Height = (int)_imageSize.Height;
                // Magenta is the transparency key for item images, while white is used for the
                // check mark and arrows. The shared ImageAttributes is reset before each draw.
                _imageAttribute.SetColorKey(Color.Magenta, Color.Magenta);
                g.DrawImage(_menu.MenuItems[currentIndex].Image, imgRect,
                    0, 0,
                    imgRect.Width, imgRect.Height,
                    GraphicsUnit.Pixel, _imageAttribute);
              }
            } else {
              if (_menu.MenuItems[currentIndex].ImageSelected != null) {
                imgRectSelected = new Rectangle();
                imgRectSelected.X = _menuXoffset;
                imgRectSelected.Y = regionRect.Y + (_menuHeight - _menu.MenuItems[currentIndex].ImageSelected.Height) / 2;
                imgRectSelected.Width = (int)_imageSize.Width;
                imgRectSelected.Height = (int)_imageSize.Height;
                _imageAttribute.SetColorKey(Color.Magenta, Color.Magenta);
                g.DrawImage(_menu.MenuItems[currentIndex].ImageSelected, imgRectSelected,
                    0, 0,
                    imgRectSelected.Width, imgRectSelected.Height,
                    GraphicsUnit.Pixel, _imageAttribute);
              }
            }
            // Draw text string
            if (_imageSize.Width == 0) {
              g.DrawString(_menu.MenuItems[currentIndex].Text, Font, _solidBrush, regionRect.X, regionRect.Y + _menuItemPadding / 2);
            } else {
              txtRect = new Rectangle();
              txtRect.X = _menuXoffset + (int)_imageSize.Width;
              txtRect.Y = regionRect.Y;
              txtRect.Width = regionRect.Width - (int)_imageSize.Width;
              txtRect.Height = regionRect.Height;
              stringSize = new SizeF();
              stringSize = g.MeasureString(_menu.MenuItems[currentIndex].Text, Font);
              g.DrawString(_menu.MenuItems[currentIndex].Text, Font, _solidBrush, txtRect.X + (txtRect.Width - stringSize.Width) / 2f, txtRect.Y + (txtRect.Height - stringSize.Height) / 2f);
            }
            rowTop += _menuHeight;
          }
        }
      } catch (Exception e) {
        ExceptionHandler.GenerateException(this, "DrawMenuItems", e);
      }
    }
    #endregion
  }
}
