/*
 * Shows a ComboBox's items as a scrollable pop-up list under or above the calling ComboBox and
 * records the item the user picks. The constructor sizes the form from the item count and the free
 * space around the caller, picks the side, works out how many rows fit on a page and scrolls so
 * the current selection is visible. RecreateImage paints the border, the scroll watermarks, a
 * scroll indicator and the visible rows, and refreshes _scrollBarState, which OnMouseDown then
 * reads to decide whether a press hits an active scroll button. A press on a row marks it in
 * _selectedIndex, and a release on that same row stores the item in _selectedItem. Unless a scroll
 * button was pressed, the release then calls OnLostFocus, which the code's own comment treats as
 * closing the menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DRAVEVIO.Robotics.Tps.Resources;
using System.Runtime.InteropServices;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    internal class ComboBoxMenuFrm : BaseFrm
    {
        #region data members
        /// <summary>
        /// Step kinds for Scroll. The page steps move by a page less one row, so one row stays
        /// visible in both the old and the new view.
        /// </summary>
        private enum ScollType
        {
            scrollUp,
            scrollDown,
            pageUp,
            pageDown
        }

        /// <summary>
        /// Which scroll watermarks are drawn and clickable. EnableScrollButtons recomputes it on
        /// every repaint.
        /// </summary>
        private enum ScrollButtonState
        {
            None,
            ScrollUp,
            ScrollDown,
            ScrollUpAndDown
        }

        /// <summary>
        /// Loaded once in the constructor and drawn as 125 x 50 pixel overlays at the top and
        /// bottom right corners.
        /// </summary>
        private Image _imgWaterMarkScrollUp;
        private Image _imgWaterMarkScrollDown;
        /// <summary>
        /// The colour key maps white to white, so white pixels of the watermark bitmaps are drawn
        /// as transparent.
        /// </summary>
        private System.Drawing.Imaging.ImageAttributes _imageAttribute;
        private Color _colorBorder;
        private Color _colorDisabled;
        private Color _colorContextMenuText;
        private Color _colorColumnHeader;
        /// <summary>
        /// These rectangles are both the drawing targets of the watermarks and the hit areas tested
        /// in OnMouseDown. OnResize rebuilds them so the down area follows the bottom edge.
        /// </summary>
        private Rectangle _destRectScrollUp;
        private Rectangle _destRectScrollDown;
        private int _paddingTop;
        private int _paddingLeft;
        private int _borderSize;
        /// <summary>
        /// Index of the first visible item. The rows drawn run from this index to
        /// _currentScrollIndex + _nofItemsInPage - 1.
        /// </summary>
        private int _currentScrollIndex;
        private int _nofItemsInPage;
        private int _itemHeight;
        /// <summary>
        /// Starts at 150, but the constructor overwrites it with the final form height.
        /// EnableScrollButtons and CalcNoOfItemsInPage compare row heights against it.
        /// </summary>
        private int _maxMenuHeight;
        /// <summary>
        /// The highlighted row. It is taken from the caller at construction, reset to -1 on every
        /// mouse press and then set to the row pressed.
        /// </summary>
        private int _selectedIndex;
        private ScrollButtonState _scrollBarState;
        private ComboBox.ObjectCollection _items;
        private TpsResourceManager _tpsRM;
        /// <summary>
        /// Starts as the caller's selected item and is replaced only when a mouse release lands on
        /// the row that was pressed.
        /// </summary>
        internal object _selectedItem;
        /// <summary>
        /// True places the menu below the caller and false above it. CalculateMenuSize sets it and
        /// CalcMenuRect reads it.
        /// </summary>
        internal bool _placeMenuUnder;
        /// <summary>
        /// Set when a press hit an active scroll button, so that the following release keeps the
        /// menu open instead of selecting.
        /// </summary>
        private bool _scrollPressed;

        // Stores the native value of the vertical offset of the menues
        private static int _offsetY;

        /// <summary>
        /// Native system metric lookup. The static constructor calls it only when the platform is
        /// not WinCE.
        /// </summary>
        [DllImport("AdaptBase.dll", EntryPoint = "AdaptGetSystemMetrics")]
        private static extern int AdaptGetSystemMetrics(int nIndex);

        #endregion

        /// <summary>
        /// Runs once for the type, so all instances share _offsetY. On WinCE the offset stays 0.
        /// Any failure is passed to ExceptionHandler.GenerateException.
        /// </summary>
        static ComboBoxMenuFrm()
        {
            try
            {
                // native offset of the menues
                // the values are aquired from adaptbase
                const int SM_CYEDGE      = 6;
                const int SM_CXBORDER    = 4;

                if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    // The sum of the two metrics is later subtracted from the space available for
                    // the menu in CalcMenuHeight.
                    _offsetY += AdaptGetSystemMetrics(SM_CYEDGE) + AdaptGetSystemMetrics(SM_CXBORDER);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException("ComboBoxMenuFrm.cs", "static ComboBoxMenuFrm", ex);
            }
        }

        /// <summary>
        /// The caller must be a ComboBox, because it is cast to one below. rowHeight becomes the
        /// height of every row.
        /// </summary>
        public ComboBoxMenuFrm(Control caller, ComboBox.ObjectCollection items, int rowHeight)
            : base(caller)
        {
            try
            {
                _colorBorder = Color.Black;
                _colorDisabled = Color.Gray;
                _colorContextMenuText = Color.Black;
                _colorColumnHeader = Color.Silver;
                _paddingTop = 1;
                _paddingLeft = 3;
                _borderSize = 1;
                _currentScrollIndex = 0;
                _nofItemsInPage = 0;
                _itemHeight = rowHeight;
                _maxMenuHeight = 150;
                _selectedIndex = -1;
                _scrollPressed = false;

                // the resource manager
                _tpsRM = new TpsResourceManager();

                // items in the collection
                _items = items;

                // images
                _imgWaterMarkScrollUp = _tpsRM.GetImage("TpsRapidEditorScrollUp.bmp");
                _imgWaterMarkScrollDown = _tpsRM.GetImage("TpsRapidEditorScrollDown.bmp");

                _imageAttribute = new System.Drawing.Imaging.ImageAttributes();
                _imageAttribute.SetColorKey(Color.White, Color.White);

                // These use the form's size before it is changed below. Setting Width and Height
                // raises OnResize, which recomputes them.
                _destRectScrollUp = new Rectangle(this.Width - 126, 1, 125, 50);
                _destRectScrollDown = new Rectangle(this.Width - 126, this.Height - 51, 125, 50);

                // If the caller is not a ComboBox, the cast throws, and the general catch at the
                // end hands the exception to GenerateException.
                _selectedItem = ((ComboBox)_caller).SelectedItem;
                _selectedIndex = ((ComboBox)_caller).SelectedIndex;

                // store where teh menu will be placed
                _placeMenuUnder = true;

                // Height needed to show every row plus the top padding. For example, 10 items of
                // 20 pixels need 1 + 200 = 201.
                int requiredHeigh = _paddingTop + _itemHeight * _items.Count;

                // Chooses the side with room and returns the caller's width and a height capped at
                // requiredHeigh.
                Size menuSize = CalculateMenuSize(requiredHeigh, ref _placeMenuUnder);

                // apply the calculated size
                this.Width = menuSize.Width;
                this.Height = menuSize.Height;

                // Screen position of the caller's top-left corner. CalcMenuRect positions the menu
                // relative to it.
                _menuStartPoint = _caller.PointToScreen(new Point(0, 0));

                int reqHeight = _items.Count * _itemHeight;

                // If all rows fit, every item is on one page. Otherwise the height is trimmed to
                // whole rows. For example, with height 150, rows of 20 and padding 1, (150 - 2) /
                // 20 = 7 rows, and the height becomes 2 + 140 = 142.
                if (reqHeight < this.Height)
                {
                    _nofItemsInPage = _items.Count;
                }
                else
                {
                    _nofItemsInPage = (this.Height - _paddingTop * 2) / _itemHeight;

                    this.Height = _paddingTop * 2 + _nofItemsInPage * _itemHeight;
                }

                if (_selectedIndex != -1)
                {
                    // make the selected item visible
                    if (_selectedIndex >= _nofItemsInPage)
                    {
                        // This scrolls so the selected item is the last visible row. For example,
                        // with 7 rows per page and selection 10, the scroll index is 4 and rows 4
                        // to 10 are shown.
                        _currentScrollIndex = _selectedIndex - _nofItemsInPage + 1;
                    }

                    // If the selection sits on the bottom visible row and is not the last item,
                    // the view moves one more row. In the example above the scroll index becomes
                    // 5, showing rows 5 to 11. With selection 6 the index stays 0 at first and is
                    // then bumped to 1.
                    if (_currentScrollIndex + _nofItemsInPage - 1 == _selectedIndex && _selectedIndex != _items.Count - 1)
                        _currentScrollIndex++;
                }

                // From here on, the trimmed form height is the limit used to decide whether
                // scrolling is needed.
                _maxMenuHeight = this.Height;

            }
            catch (GeneralException ex)
            {
                // GeneralException is rethrown through the handler. Any other exception is wrapped
                // by GenerateException.
                ExceptionHandler.ReThrowException(this, "ComboBoxMenuFrm", ex);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ComboBoxMenuFrm", ex);
            }
        }

        #region implement BaseFrm

        /// <summary>
        /// DrawRectangle
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void DrawRectangle(Graphics g, Rectangle rect)
        {
            try
            {
                // _pen and _solidBrush are shared drawing objects, so their colours are set again
                // on each call before use.
                _pen.Color = _colorBorder;
                _solidBrush.Color = this.BackColor;

                g.FillRectangle(_solidBrush, rect);

                if (_borderSize > 0)
                {
                    // A GDI+ outline of width W covers W + 1 pixels. Shrinking by one keeps the
                    // right and bottom border lines inside the form.
                    rect.Width -= 1;
                    rect.Height -= 1;

                    g.DrawRectangle(_pen, rect);
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawRectangle", ex);
            }
        }

        /// <summary>
        /// DrawText
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void DrawText(Graphics g, ref Rectangle rect)
        {
            try
            {
                int noItemsInMenu = 0;

                string str = "";
                // Centres the measured text height inside a row. For example, a row of 20 with
                // text 14 high gives an offset of 3.
                int offsetY = (_itemHeight - rect.Height) / 2;

                _solidBrush.Color = this.ForeColor;

                rect.Y += offsetY;

                // we need to calc new values if the list has been made shorter
                if (_currentScrollIndex + _nofItemsInPage > _items.Count)
                {
                    // _items is the ComboBox's own collection, so it can shrink while the menu is
                    // open. Restarting at the top and recounting the page keeps the loop index
                    // below the item count.
                    _currentScrollIndex = 0;
                    CalcNoOfItemsInPage();
                }

                for (int i = _currentScrollIndex; i < _currentScrollIndex + _nofItemsInPage; i++)
                {
                    str = _items[i].ToString();

                    // The selected row is filled with the highlight colour and its text is drawn
                    // in BackColor. The brush is then reset to ForeColor for the rows after it.
                    if (i == _selectedIndex)
                    {
                        _solidBrush.Color = TpsControl.DRAVEVIO_BG_Head_B;
                        // The fill starts at x = 1 inside the border and at the row top, which
                        // undoes the text offset. Its height of _itemHeight - 1 leaves a one-pixel
                        // gap between rows.
                        g.FillRectangle(_solidBrush, new Rectangle(1, rect.Y - offsetY, rect.Width + 1, _itemHeight - 1));
                        _solidBrush.Color = this.BackColor;
                        g.DrawString(str, this.Font, _solidBrush, rect);
                        _solidBrush.Color = this.ForeColor;
                    }
                    else
                    {
                        g.DrawString(str, this.Font, _solidBrush, rect);
                    }

                    rect.Y += _itemHeight;
                    noItemsInMenu++;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawText", ex);
            }
        }

        /// <summary>
        /// DrawWatermarks
        /// </summary>
        /// <param name="g"></param>
        /// <param name="scrollButtonState"></param>
        private void DrawWatermarks(Graphics g, ScrollButtonState scrollButtonState)
        {
            try
            {
                // Each watermark copies the 125 x 50 source area at 0,0 into its target rectangle,
                // with white made transparent by _imageAttribute.
                switch (scrollButtonState)
                {
                    case ScrollButtonState.None:
                        break;

                    case ScrollButtonState.ScrollUp:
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
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawWatermarks", ex);
            }
        }

        /// <summary>
        /// DrawScrollIndicator
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        private void DrawScrollIndicator(Graphics g, ref Rectangle rect)
        {
            try
            {
                if (_scrollBarState != ScrollButtonState.None)
                {
                    // Multiplying before dividing keeps the integer result accurate. For example,
                    // with 20 items, 7 per page, a rect height of 142 and scroll index 5, the
                    // start is 710 / 20 + 1 = 36 and the height is 994 / 20 - 1 = 48.
                    int indicatorStart = _currentScrollIndex * rect.Height / _items.Count + 1;
                    int indicatorHeight = _nofItemsInPage * rect.Height / _items.Count - 1;

                    _solidBrush.Color = Color.LightGray;
                    // A light grey track 5 pixels wide sits just inside the right border, with the
                    // blue thumb drawn over it.
                    g.FillRectangle(_solidBrush, new Rectangle(rect.Width - 6, 1, 5, rect.Height - 2));

                    _solidBrush.Color = Color.LightSkyBlue;
                    g.FillRectangle(_solidBrush, new Rectangle(rect.Width - 5, indicatorStart, 3, indicatorHeight));
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawScrollIndicator", ex);
            }
        }

        /// <summary>
        /// EnableScrollButtons
        /// </summary>
        /// <returns></returns>
        private ScrollButtonState EnableScrollButtons()
        {
            try
            {
                int menuHeight = 0;

                menuHeight = _items.Count * _itemHeight;

                // If all rows fit strictly within the final menu height, no scrolling is offered.
                // Padding is not counted here.
                if (_maxMenuHeight - menuHeight > 0)
                {
                    // no buttons needed
                    return ScrollButtonState.None;
                }
                else
                {
                    // At the top only the down button is active. When the items left from the
                    // scroll index fit in one page, only the up button is. For example, with 20
                    // items, 7 per page and index 13, 20 - 13 = 7, so only the up button is
                    // active.
                    if (_currentScrollIndex == 0)
                    {
                        // only enable the down button
                        return ScrollButtonState.ScrollDown;
                    }
                    else if (_items.Count - _currentScrollIndex <= _nofItemsInPage)
                    {
                        // only enable the up button
                        return ScrollButtonState.ScrollUp;
                    }

                    // both buttons are enabled
                    return ScrollButtonState.ScrollUpAndDown;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "EnableScrollButtons", ex);
            }

            // Reached only when the code above throws.
            return ScrollButtonState.None;
        }

        /// <summary>
        /// GetTextRect, calculate position of where to paint the text
        /// </summary>
        /// <returns></returns>
        private Rectangle GetTextRect()
        {
            // Returns the client area inset by the padding. For example, a width of 200 gives X =
            // 3 and a width of 200 - 7 = 193.
            Rectangle rect = this.ClientRectangle;

            try
            {
                rect.X = _paddingLeft;
                rect.Y = _paddingTop;

                rect.Width -= (_paddingLeft * 2) + 1;
                rect.Height -= _paddingTop * 2;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetTextRect", ex);
            }

            return rect;
        }

        /// <summary>
        /// calculates the number of items that are showed on the screen
        /// </summary>
        private void CalcNoOfItemsInPage()
        {
            try
            {
                int highthOfTable = _items.Count * _itemHeight;

                // see if all items can be displayed
                if (highthOfTable < _maxMenuHeight)
                {
                    _nofItemsInPage = _items.Count;
                }
                else
                {
                    _nofItemsInPage = (_maxMenuHeight - _paddingTop * 2) / _itemHeight;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CalcNoOfItemsInPage", ex);
            }
        }

        /// <summary>
        /// Scroll
        /// </summary>
        /// <param name="type"></param>
        private void Scroll(ScollType type)
        {
            try
            {
                switch (type)
                {
                    case ScollType.scrollUp:
                        // Single steps move by one row. The down step is bounded by the last item,
                        // not by the last page. OnMouseDown accepts a button press only while
                        // _scrollBarState shows that button.
                        if (_currentScrollIndex > 0)
                            _currentScrollIndex--;

                        break;

                    case ScollType.scrollDown:
                        if (_currentScrollIndex < _items.Count - 1)
                            _currentScrollIndex++;

                        break;


                    //
                    // page up and page down has to fix some stuff
                    // in case we are at the end or start of the page
                    //
                    case ScollType.pageUp:
                        // For example, with 7 rows per page, index 10 moves to 4, and index 5 goes
                        // to 0.
                        if (_currentScrollIndex > _nofItemsInPage)
                        {
                            _currentScrollIndex = _currentScrollIndex - _nofItemsInPage + 1;
                        }
                        else
                        {
                            _currentScrollIndex = 0;
                        }
                        break;

                    case ScollType.pageDown:
                        // For example, with 20 items and 7 per page, index 2 moves to 8. Index 8
                        // is not below 6, so it jumps to 13, the start of the last full page.
                        if (_currentScrollIndex < _items.Count - 2 * _nofItemsInPage)
                        {
                            _currentScrollIndex = _currentScrollIndex + _nofItemsInPage - 1;
                        }
                        else if (_currentScrollIndex < _items.Count - 1 && _items.Count > _nofItemsInPage)
                        {
                            _currentScrollIndex = _items.Count - _nofItemsInPage;
                        }

                        break;
                }

                // Repaints so RecreateImage draws from the new scroll index.
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "Scroll", ex);
            }
        }

        /// <summary>
        /// MatchPosAginstRectangle
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rect"></param>
        /// <returns>if the point is on the rectangle it will return true, otherwise false</returns>
        private bool MatchPosAginstRectangle(Point pos, Rectangle rect)
        {
            try
            {
                // The comparisons are strict, so points on the rectangle's edges count as outside.
                if (pos.X > rect.X && pos.X < rect.X + rect.Width
                  && pos.Y > rect.Y && pos.Y < rect.Y + rect.Height)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "MatchPosAginstRectangle", ex);
            }

            return false;
        }


        /// <summary>
        /// Calculates the required size for the menu.  Sets a flag <see cref="_placeMenuUnder"/>
        /// indicating whether the menu should be placed above or below the editor line.
        /// </summary>
        /// <param name="requiredHeigh"></param>
        /// <param name="placeMenuUnder">Indicates whether the menu should be placed above (false) or below (true) the line</param>
        /// <returns></returns>
        private Size CalculateMenuSize(int requiredHeigh, ref bool placeMenuUnder)
        {
            // the height above the location where we try to present the menu below the line
            int heightAbove = 0;

            // the height below the location where we try to present the menu below the line
            int heightBelow = 0;

            // the final size if the menu
            int height = 0;

            // The space below is tried first. The space above is measured only if the menu does
            // not fit below.
            try
            {
                // calculate height below     
                heightBelow = CalcMenuHeight(false);


                // if the menu easily fits the space below the line use that space
                // else try to fit above the line
                if (requiredHeigh < heightBelow)
                {
                    // These branches write the field directly, while the last branch writes the
                    // ref parameter. The constructor passes the field itself, so all three update
                    // the same variable.
                    _placeMenuUnder = true;
                    height = heightBelow;
                }
                else
                {
                    // calculate the heigh above the line
                    heightAbove = CalcMenuHeight(true);

                    // if the menu fits above the line use it
                    if (requiredHeigh < heightAbove)
                    {
                        _placeMenuUnder = false;
                        height = heightAbove;
                    }
                    else
                    {
                        // use the side with the most space
                        placeMenuUnder = (heightBelow > heightAbove);
                        // For example, with 201 required, 120 below and 150 above, neither side
                        // fits. The menu goes above with a height of 150.
                        height = Math.Max(heightBelow, heightAbove);
                    }
                }

                // it should not bee larger than the required hight
                height = Math.Min(height, requiredHeigh);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CalculateMenuSize", ex);
            }

            // The menu is always as wide as the caller.
            return new Size(_caller.Width, height);
        }

        /// <summary>
        /// Calculates the maximum heigh the menu may be placed if placed above or below the line.
        /// </summary>
        /// <param name="above">Flags whether the heigh above should be calculated</param>
        /// <returns>maximum heigh the menu can be</returns>
        private int CalcMenuHeight(bool above)
        {
            int menuHeigh = 0;

            try
            {
                // the client cordinates of the caller
                Point clientPoint = _caller.PointToScreen(new Point(0, 0));

                // convert client cordinates to form cordinates
                Point localParentPoint = _caller.TopLevelControl.PointToClient(clientPoint);

                // calculate the menue heigh above the rapid editor
                if (above)
                {
                    menuHeigh = localParentPoint.Y;
                }
                else // menu will be placed below the rapid editor
                {
                    // the caller point below the rapid editor
                    // including it's heigh and it's boder
                    menuHeigh = _caller.TopLevelControl.Bounds.Height - localParentPoint.Y - _caller.Bounds.Height;

                    // This clamps the space to the primary screen. For example, on a 480-pixel
                    // screen with the caller at y 300, 30 high and 200 free below, 530 exceeds
                    // 480, so the space becomes 150.
                    int screenHeight = Screen.PrimaryScreen.Bounds.Height;

                    if (clientPoint.Y + _caller.Bounds.Height + menuHeigh > screenHeight)
                    {
                        menuHeigh = screenHeight - (clientPoint.Y + _caller.Bounds.Height);
                    }
                }

                // subtract the native offset of the menu
                menuHeigh -= _offsetY;

            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CalculateMenuSize", ex);
            }

            return menuHeigh;
        }

        #endregion

        #region overriden functions

        /// <summary>
        /// OnResize
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                // Keeps the scroll areas anchored to the right edge, with the down area 51 pixels
                // above the bottom.
                _destRectScrollUp = new Rectangle(this.Width - 126, 1, 125, 50);
                _destRectScrollDown = new Rectangle(this.Width - 126, this.Height - 51, 125, 50);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnResize", ex);
            }
        }

        /// <summary>
        /// RecreateImage
        /// </summary>
        /// <param name="g"></param>
        protected override void RecreateImage(Graphics g)
        {
            try
            {
                // The paint order is background and border, then watermarks and indicator, then
                // text on top.
                SizeF textSize = new SizeF(0, 0);
                Rectangle clientRect = this.ClientRectangle;

                DrawRectangle(g, clientRect);

                if (_items.Count > 0)
                {
                    // The first item's measured height is used as the text box height for every
                    // row. With no items, the row height is used instead.
                    textSize = g.MeasureString(_items[0].ToString(), this.Font);
                }
                else
                {
                    textSize.Height = _itemHeight;
                }

                // Refreshed on every repaint. OnMouseDown relies on this value to accept scroll
                // presses.
                _scrollBarState = EnableScrollButtons();

                DrawWatermarks(g, _scrollBarState);
                DrawScrollIndicator(g, ref clientRect);

                // The text box starts inside the padding, and DrawText moves it down row by row.
                clientRect.X = _paddingLeft;
                clientRect.Y = _paddingTop;
                clientRect.Height = (int)textSize.Height;
                clientRect.Width -= _paddingLeft;

                DrawText(g, ref clientRect);

                _solidBrush.Color = this.ForeColor;
                clientRect = GetTextRect();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "RecreateImage", ex);
            }
        }

        /// <summary>
        /// CalcMenuRect
        /// </summary>
        /// <param name="g"></param>
        /// <returns></returns>
        protected override Rectangle CalcMenuRect(Graphics g)
        {
            int posY;

            // Below, the menu's top meets the caller's bottom edge. Above, the menu's bottom meets
            // the caller's top edge.
            if (_placeMenuUnder)
            {
                posY = _menuStartPoint.Y + _caller.Height;
            }
            else
            {
                posY = _menuStartPoint.Y - this.Height;
            }

            return new Rectangle(_menuStartPoint.X, posY, this.Bounds.Width, this.Bounds.Height);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                // Every press clears the old selection before the hit tests, so a press on an
                // inactive scroll area falls through to row selection.
                _selectedIndex = -1;
                Point p = new Point(e.X, e.Y);
                _scrollPressed = false;

                if (_items.Count > 0)
                {
                    // A press in a scroll area counts only when that button is active. Otherwise
                    // the press is treated as a row press.
                    if (MatchPosAginstRectangle(p, _destRectScrollUp))
                    {
                        if (_scrollBarState == ScrollButtonState.ScrollUp || _scrollBarState == ScrollButtonState.ScrollUpAndDown)
                        {
                            Scroll(ScollType.scrollUp);
                            _scrollPressed = true;
                            return;
                        }
                    }

                    if (MatchPosAginstRectangle(p, _destRectScrollDown))
                    {
                        if (_scrollBarState == ScrollButtonState.ScrollDown || _scrollBarState == ScrollButtonState.ScrollUpAndDown)
                        {
                            Scroll(ScollType.scrollDown);
                            _scrollPressed = true;
                            return;
                        }
                    }

                    // This maps the press to an item. For example, y 45 with padding 1, rows of 20
                    // and scroll index 5 gives 5 + 44 / 20 = 7. No upper bound is checked here;
                    // OnMouseUp checks the count.
                    int indexNo = _currentScrollIndex + ((e.Y - _paddingTop) / _itemHeight);

                    if (indexNo > -1)
                    {
                        _selectedIndex = indexNo;
                        this.Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                // Mouse handlers use HandleException, while the drawing and layout methods use
                // GenerateException.
                ExceptionHandler.HandleException(this, "OnMouseDown", ex);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                base.OnMouseUp(e);

                Point p = new Point(e.X, e.Y);

                if (_items.Count > 0)
                {
                    // a selection has been done
                    if (e.X > 0 && e.X < this.Width)
                    {
                        int indexNo = _currentScrollIndex + ((e.Y - _paddingTop) / _itemHeight);

                        // The item is taken only if the release is on the row that was pressed, so
                        // dragging to another row commits nothing.
                        if (indexNo > -1 && indexNo == _selectedIndex)
                        {
                            // Guards against a press below the last item, since the pressed index
                            // was not range-checked.
                            if (_items.Count > indexNo)
                                _selectedItem = _items[indexNo];
                        }
                    }
                }

                // we are not using the scroll buttons, close the menu
                if (!_scrollPressed)
                {
                    // Any release that did not start on a scroll button ends the menu, whether or
                    // not an item was chosen.
                    OnLostFocus(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, "OnMouseUp", ex);
            }

        }

        #endregion
    }
}
