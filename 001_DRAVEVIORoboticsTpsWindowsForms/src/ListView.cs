/*
 * Owner-drawn list control for touch screens. Each paint renders the rows, column headers, scroll,
 * page and zoom buttons, a scroll indicator and an item counter into an off-screen bitmap, then
 * copies it to the screen. Painting also computes the row height, page size, button rectangles and
 * scroll-button state, which the mouse hit tests read afterwards, so a press is judged against the
 * layout of the last paint. OnMouseDown sorts a press into a header click, scroll, zoom, item
 * selection or the start of a tap-and-hold timer, and OnMouseUp finishes activation, check
 * toggling and selection restore. The nested collections report inserts, removals and clears back
 * to the owner so the selected index keeps pointing at the same item.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// The designer type is named by a string, so this assembly needs no compile-time reference to
    /// it; renaming that type or its assembly must be mirrored in this text.
    /// </summary>
    [Designer("DRAVEVIO.Robotics.Tps.IxreLin.ListViewDesigner, IxreLin")]
    public class ListView : TpsControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised from OnMouseUp when the finger is released on the same item that the press
        /// selected and no tooltip appeared during the press.
        /// </summary>
        public event System.EventHandler ItemActivate;
        /// <summary>
        /// Raised when the first visible row changes through Scroll, TopItemIndex or ScrollDown.
        /// Listeners can use it to follow the visible window.
        /// </summary>
        public event System.EventHandler ScopeChange;
        /// <summary>
        /// Raised by the tap-and-hold timer just before the context menu is shown, once the press
        /// has lasted more than 10 ticks of 40 ms, and only when a context menu is set.
        /// </summary>
        public event System.EventHandler TapAndHold;
        /// <summary>
        /// Raised by the SelectedIndex setter only when the stored index actually differs from the
        /// new value, after the list has been invalidated.
        /// </summary>
        public event System.EventHandler SelectedIndexChanged;
        /// <summary>
        /// Raised from OnMouseUp together with ItemActivate on a release over the pressed item. It
        /// fires even when CheckBoxes is off, and then always reports Unchecked to Checked.
        /// </summary>
        public event ItemCheckEventHandler ItemCheck;
        /// <summary>
        /// Raised only after a click on a clickable header whose column has a sorter and a sort
        /// order other than None, and only after the items have been re-sorted.
        /// </summary>
        public event ColumnClickEventHandler ColumnClick;

        /// <summary>
        /// Bounds _zoomStep to the range -3..+3. Each step changes the font by _nFontStep points
        /// and the row height by 2 pixels, and the zoom buttons hide at the limits.
        /// </summary>
        private const int ZOOM_MAXSTEPS = 3;
        /// <summary>
        /// Raster operation code handed to both StretchBlt imports in StretchImage.
        /// </summary>
        private const uint SRCCOPY = 0x00CC0020;
        /// <summary>
        /// Supplies the localized texts for the item counter and every bitmap loaded in InitImages,
        /// so it must exist before either of them is used.
        /// </summary>
        TpsResourceManager _tpsRM;


        #region[Tps.Windows.Forms.ListView: constructors]

        public ListView()
		{
			try
			{
				// Created first because InitImages and the counter format string below both read
				// resources through it.
				_tpsRM = new TpsResourceManager();

                this.Font = TpsFont.Font12b;
                // Copies the starting font size into _fontSize. Zooming adds or subtracts
                // _nFontStep from this value and builds a new Font from it.
                this.ListViewItemFont = this.Font.Size;
                _fontColumnHeader = TpsFont.Font10b;

				_view = System.Windows.Forms.View.LargeIcon;
				_colorBorder = Color.Black;
                _colorDisabled = Color.Gray;
                _colorText = Color.Black;
				_colorColumnHeader = Color.Silver;
                _colorInfo = Color.BlueViolet;
				_solidBrush = new SolidBrush(Color.Black);
				_pen = new Pen(Color.Black);

				// Presses whose X is at or beyond this width select nothing in OnMouseDown. At 640
				// a list narrower than that accepts taps across its whole width.
				_selectionWidth = 640;
				_paddingTop = 1;
				_paddingLeft = 3;
				_imageSpace = 0;
				_borderSize = 1;
				_columnSpace = 5;
				// Only a starting value. CalcRowHeigh_Scrolls recomputes the row height at the
				// start of every paint.
				_rowHeight = 32;
                // -1 means automatic. The row height then comes from the check box image or the
                // image list in use, with a minimum of 32 pixels.
                _itemHeight = -1;
				_colHeaderHeight = 25;
				// -1 means no selection. ItemAdded, ItemRemoved and ItemsClear keep this index
				// aligned with the item it referred to.
				_selectedIndex = -1;
				_previousSelectedIndex = -1;
				_currentScrollIndex = 0;
				_tapAndHoldCounter = 0;
				// Extra top space that GetYOffset reserves for the item counter when no header
				// band is shown.
				_paddingNumberItems = 10;
				_zoomStep = 0;
                _showNofItems = false;
                _scrollable = true;
                _selectionEnabledOverScrollButtons = false;
                _mouseUpEnabled = false;
                _columnMouseUpEnabled = false;
                _suspendLayOut = false;
                _sorting = false;
                _alwaysShowLatestAddedItem = false;
                _showSelection = false;
                _tapAndHoldActivated = false;
                _menuFormClosing = false;
                _multiSelect = false;
                _checkBoxes = false;
                _zoomable = false;
                _sortColumn = null;
                _sortOrder = SortOrder.Ascending;

				this.Size = new Size(200, 100);

				// Both collections receive this control as owner so their insert, remove and clear
				// hooks can call back into it.
				_columnHeaders = new ColumnHeaderCollection(this);
				_items = new ListViewItemCollection(this);

                // Loads button, check box and header images. It depends on _tpsRM created above.
                InitImages();
                              
                // Builds a composite format with {0} for the first visible item, {1} for the last
                // visible item and {2} for the total, with the two localized resource words in
                // between. DrawItemCounter fills the placeholders with 1-based numbers.
                StringBuilder sb = new StringBuilder();
                sb.Append("{0} ");
                sb.Append(_tpsRM.GetString("COMMON_TXT_LISTCOUNTTO"));
                sb.Append(" {1} ");
                sb.Append(_tpsRM.GetString("COMMON_TXT_LISTCOUNTOF"));
                sb.Append(" {2}");
                _listCounterFrm = sb.ToString();

                // Cleared here and set by the tap-and-hold timer when the menu opens.
                // DrawListItems keeps the pressed item highlighted while it is set.
                _contextMenuOpen = false;

				// Clickable lets ColumnHeaderClicked sort. None hides the header band through
				// ColumnHeaderEnabled. Any other style shows headers without sorting.
				_columnHeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;

			}
			catch (GeneralException ge)
			{
				// A GeneralException goes through ReThrowException and any other exception through
				// GenerateException in the next handler. The same routing through ExceptionHandler
				// guards nearly every method below.
				ExceptionHandler.ReThrowException(this, "ListView", ge);
			}
			catch (Exception ex)
			{
				ExceptionHandler.GenerateException(this, "ListView", ex);
			}
		}


        #endregion

        #region [Tps.Windows.Forms.ListView: destructors]

        /// <summary>
        /// Releases the GDI brush and pen, the tap-and-hold timer and the tooltip form and text
        /// box. The tooltip objects are static and shared by every ListView, so disposing one list
        /// also disposes the tooltip the others use. DrawToolTip recreates it on demand because it
        /// tests the field for null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!this.IsDisposed)
                {
                    if (disposing)
                    {
                        if (_solidBrush != null)
                        {
                            _solidBrush.Dispose();
                            _solidBrush = null;
                        }

                        if (_pen != null)
                        {
                            _pen.Dispose();
                            _pen = null;
                        }

                        // The timer is disabled before disposal so that no further Tick reaches
                        // TapAndHoldTimer on a control being torn down.
                        if (_timer != null)
                        {
                            _timer.Enabled = false;
                            _timer.Dispose();
                            _timer = null;
                        }


                        // The LostFocus handler is detached before disposal. Setting the field to
                        // null is what makes DrawToolTip build a fresh form on its next call.
                        if (_toolTipForm != null)
                        {
                            _toolTipForm.LostFocus -= new EventHandler(_toolTipForm_LostFocus);
                            _toolTipForm.Dispose();
                            _toolTipForm = null;
                        }

                        if (_toolTipTextBox != null)
                        {
                            _toolTipTextBox.Dispose();
                            _toolTipTextBox = null;
                        }

                        base.Dispose(disposing);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "Dispose", ex);
            }
        }

        #endregion

        #region[Tps.Windows.Forms.ListView: methods]

        /// <summary>
        /// Decides which scroll buttons are shown from the first visible index and the page size.
        /// With 20 items and 8 per page: index 0 gives ScrollDown, index 5 gives ScrollUpAndDown
        /// because 15 items remain, and index 12 gives ScrollUp because the remaining 8 fit. The
        /// result is stored by DrawWatermarks and drives both drawing and GetScrollPressed.
        /// </summary>
        private ScrollButtonState EnableScrollButtons()
        {
            try
            {
                // A non-scrollable list shows no buttons, so GetScrollPressed finds none of them
                // active either.
                if (!this.Scrollable)
                {
                    return ScrollButtonState.None;
                }

                // Everything would fit on one page. If the list is still scrolled down, only the
                // up buttons appear so the user can return to the top.
                if (_nofItemsInPage >= _items.Count)
                {
                    if (_currentScrollIndex > 0)
                    {
                        return ScrollButtonState.ScrollUp;
                    }
                    return ScrollButtonState.None;
                }

                if (_currentScrollIndex == 0)
                {
                    return ScrollButtonState.ScrollDown;
                }
                // The rest of the list from the current index fits on the page, so only the up
                // buttons are offered.
                if ((_items.Count - _currentScrollIndex) <= _nofItemsInPage)
                {
                    return ScrollButtonState.ScrollUp;
                }

                return ScrollButtonState.ScrollUpAndDown;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "EnableScrollButtons", ex);
            }
            return ScrollButtonState.None;
        }


        private void InitImages()
        {
            try
            {
                // The scroll, page and zoom button bitmaps are drawn with _imageAttribute, which
                // makes their white pixels transparent.
                _imgWaterMarkScrollUp = _tpsRM.GetImage("TpsRapidEditorScrollUp.bmp");
                _imgWaterMarkScrollDown = _tpsRM.GetImage("TpsRapidEditorScrollDown.bmp");
                _imgWaterMarkPageUp = _tpsRM.GetImage("TpsRapidEditorPageUp.bmp");
                _imgWaterMarkPageDown = _tpsRM.GetImage("TpsRapidEditorPageDown.bmp");
                _imgWaterMarkZoomIn = _tpsRM.GetImage("TpsRapidEditorZoomIn.bmp");
                _imgWaterMarkZoomOut = _tpsRM.GetImage("TpsRapidEditorZoomOut.bmp");
                // Check box images are drawn with the magenta-keyed attributes and also decide the
                // row height in check box mode.
                _imgCheckBoxChecked = _tpsRM.GetImage("TpsCheckBoxChecked.png");
                _imgCheckBoxUnChecked = _tpsRM.GetImage("TpsCheckBoxUnChecked.png");




                // Two colour keys are used: white becomes transparent for the button bitmaps,
                // magenta for check boxes, item images and sort arrows.
                _imageAttribute = new ImageAttributes();
                _imageAttributeTransparent = new ImageAttributes();
                _imageAttribute.SetColorKey(Color.White, Color.White);
                _imageAttributeTransparent.SetColorKey(Color.Magenta, Color.Magenta);

                // Left cap, stretchable middle and right cap of a header button, plus the sort
                // arrows. DrawColumnHeaderButton combines them.
                _imgLVHLeft = _tpsRM.GetImage("TpsLVHLeft.gif");
                _imgLVHMid = _tpsRM.GetImage("TpsLVHMid.gif");
                _imgLVHRight = _tpsRM.GetImage("TpsLVHRight.gif");
                _imgLVHSortUp = _tpsRM.GetImage("TpsLVHSortUp.gif");
                _imgLVHSortDown = _tpsRM.GetImage("TpsLVHSortDown.gif");

                // Pressed variants, used while ColumnHeader.Pressed is set between a header press
                // and the release.
                _imgLVHLeftPressed = _tpsRM.GetImage("TpsLVHLeftPressed.gif");
                _imgLVHMidPressed = _tpsRM.GetImage("TpsLVHMidPressed.gif");
                _imgLVHRightPressed = _tpsRM.GetImage("TpsLVHRightPressed.gif");
                _imgLVHSortUpPressed = _tpsRM.GetImage("TpsLVHSortUpPressed.gif");
                _imgLVHSortDownPressed = _tpsRM.GetImage("TpsLVHSortDownPressed.gif");


            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "InitImages", ex);
            }
        }

        /// <summary>
        /// Draws the counter at the top right when ShowNumberOfItems is on. Example with 20 items
        /// and 8 per page: at index 4, 20-8=12 is at least 4, so the last item is 12 and the values
        /// are 5, 12 and 20. At index 15, 12 is below 15, so the last item is clamped to 20 and the
        /// values are 16, 20 and 20.
        /// </summary>
        private void DrawItemCounter(Graphics g)
        {
            try
            {
                if (_showNofItems)
                {
                    int max = 0;
                    if ((_items.Count - _nofItemsInPage) >= _currentScrollIndex)
                    {
                        max = _currentScrollIndex + _nofItemsInPage;
                    }
                    else
                    {
                        max = _items.Count;
                    }

                    // No counter is drawn for an empty list, which avoids showing a first number
                    // of 1 with a total of 0.
                    if (_items.Count > 0)
                    {
                        _listCounter = string.Format(_listCounterFrm, _currentScrollIndex + 1, max, _items.Count);
                        // Measured in the same small font it is drawn with, so the right alignment
                        // below is exact.
                        SizeF stringSize = g.MeasureString(_listCounter, TpsFont.Font8);

                        // Drawn only when it fits between the borders, and right-aligned against
                        // the right border.
                        if ((this.ClientRectangle.Width) > (stringSize.Width + 2 * _borderSize))
                        {
                            int startY = 0;
                            if (ColumnHeaderEnabled == true)
                            {
                                // Vertically centred in the header band. Without headers it sits
                                // at the top, where GetYOffset leaves _paddingNumberItems pixels
                                // free above the rows.
                                startY = (_colHeaderHeight - (int)stringSize.Height) / 2;
                            }
                            _solidBrush.Color = _colorInfo;
                            g.DrawString(_listCounter, TpsFont.Font8, _solidBrush,
                                         this.ClientRectangle.Width - stringSize.Width - (2 * _borderSize),
                                         startY);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawItemCounter", ex);
            }
        }

        /// <summary>
        /// This fill is the only background painting, because OnPaintBackground is overridden to do
        /// nothing.
        /// </summary>
        private void DrawListBackground(Graphics g)
        {
            try
            {
                _solidBrush.Color = this.BackColor;

                g.FillRectangle(_solidBrush, this.ClientRectangle);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawListBackground", ex);
            }
        }

        /// <summary>
        /// Draws a one-pixel rectangle on the edges of rect with the default pen width. _borderSize
        /// only switches it on when above zero; elsewhere it serves as an inset.
        /// </summary>
        private void DrawListViewBorder(Graphics g, Rectangle rect)
        {
            try
            {
                _pen.Color = _colorBorder;

                if (_borderSize > 0)
                {
                    g.DrawLine(_pen, 0, 0, rect.Width - 1, 0);
                    g.DrawLine(_pen, rect.Width - 1, 0, rect.Width - 1, rect.Height - 1);
                    g.DrawLine(_pen, rect.Width - 1, rect.Height - 1, 0, rect.Height - 1);
                    g.DrawLine(_pen, 0, rect.Height - 1, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawListViewBorder", ex);
            }
        }

        /// <summary>
        /// Stores the button state in _scrollBarState before drawing. DrawScrollIndicator and
        /// GetScrollPressed read that value, so a press is judged against the buttons of the last
        /// paint. A 125x50 region of each scroll bitmap and a 55x50 region of each zoom bitmap are
        /// scaled into the rectangles from CalcRowHeigh_Scrolls.
        /// </summary>
        private void DrawWatermarks(Graphics g)
        {
            try
            {
                _scrollBarState = EnableScrollButtons();
                switch (_scrollBarState)
                {
                    case ScrollButtonState.ScrollUp:
                        g.DrawImage(_imgWaterMarkPageUp, _destRectPageUp, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        g.DrawImage(_imgWaterMarkScrollUp, _destRectScrollUp, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        break;
                    case ScrollButtonState.ScrollDown:
                        g.DrawImage(_imgWaterMarkPageDown, _destRectPageDown, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        g.DrawImage(_imgWaterMarkScrollDown, _destRectScrollDown, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        break;
                    case ScrollButtonState.ScrollUpAndDown:
                        g.DrawImage(_imgWaterMarkPageUp, _destRectPageUp, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        g.DrawImage(_imgWaterMarkScrollUp, _destRectScrollUp, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);

                        g.DrawImage(_imgWaterMarkPageDown, _destRectPageDown, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        g.DrawImage(_imgWaterMarkScrollDown, _destRectScrollDown, 0, 0, 125, 50, GraphicsUnit.Pixel, _imageAttribute);
                        break;
                }

                // The zoom buttons hide at the limits, zoom in once _zoomStep reaches -3 and zoom
                // out at +3. GetZoomPressed uses the same bounds so a hidden button cannot react.
                if (_zoomable)
                {
                    if (_zoomStep > -ZOOM_MAXSTEPS)
                    {
                        g.DrawImage(_imgWaterMarkZoomIn, _destRectZoomIn, 0, 0, 55, 50, GraphicsUnit.Pixel, _imageAttribute);
                    }

                    if (_zoomStep < ZOOM_MAXSTEPS)
                    {
                        g.DrawImage(_imgWaterMarkZoomOut, _destRectZoomOut, 0, 0, 55, 50, GraphicsUnit.Pixel, _imageAttribute);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawWatermarks", ex);
            }
        }

        /// <summary>
        /// rect is a struct copy, so moving it below the header does not affect the caller.
        /// Example: client height 225, header 25, 40 items, 8 per page, index 10. The height
        /// becomes 200, barY is 10*200/40+1 = 51 and barHeight is 8*200/40-1 = 39. The thumb is
        /// drawn 3 pixels wide at y 76 inside a 5-pixel track on the right edge.
        /// </summary>
        private void DrawScrollIndicator(Graphics g, Rectangle rect)
        {
            try
            {
                int barHeight = 0;
                if (ColumnHeaderEnabled == true)
                {
                    rect.Y = _colHeaderHeight;
                    rect.Height -= _colHeaderHeight;
                }
                if (_scrollBarState != ScrollButtonState.None)
                {
                    int totalitems = _items.Count;
                    // Both conditions together guarantee totalitems is above zero, so the
                    // divisions cannot divide by zero. A list that fits on one page gets no
                    // indicator.
                    if (_nofItemsInPage > 0 && totalitems > _nofItemsInPage)
                    {
                        int barY = _currentScrollIndex * rect.Height / totalitems;
                        barY += 1;
                        barHeight = _nofItemsInPage * rect.Height / totalitems;
                        barHeight -= 1;

                        _solidBrush.Color = Color.LightGray;
                        g.FillRectangle(_solidBrush, new Rectangle(rect.Width - 6, 1 + rect.Y, 5, rect.Height - 2));

                        _solidBrush.Color = _colorInfo;
                        g.FillRectangle(_solidBrush, new Rectangle(rect.Width - 5, rect.Y + barY, 3, barHeight));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawScrollIndicator", ex);
            }
        }



        /// <summary>
        /// Draws only the rows in the visible window and records each drawn item's _bounds. Details
        /// shows one row per item with one cell per column. SmallIcon places one item per column
        /// slot, several items per row. List and LargeIcon show one text per row. Per row it fills
        /// the selection, draws a check box or image, then draws and truncates each cell's text
        /// with alignment and colour rules.
        /// </summary>
        private void DrawListItems(Graphics g)
        {
            try
            {
                int xpos = 0;
                int ypos = 0;

                int nSubItems = 0;
                SizeF textSize = new SizeF(0.0F, 0.0F);
                RectangleF rectText = new RectangleF(0.0F, 0.0F, 0.0F, 0.0F);
                Rectangle rectImage = new Rectangle(0, 0, 0, 0);

                // In Details, nSubItems is the number of cells per row. In SmallIcon the same
                // count means items per row. Other views draw only the item's main text.
                if ((_view == System.Windows.Forms.View.Details) || (_view == System.Windows.Forms.View.SmallIcon))
                {
                    nSubItems = _columnHeaders.Count;
                }
                else
                {
                    nSubItems = 1;
                }

                // Headers are drawn first. Rows start below them at the offset GetYOffset returns.
                DrawColumnHeaders(g);

                if (_items.Count > 0)
                {
                    ypos = GetYOffset();

                    ListViewItem item;
                    // Seeds textSize so vertical centring has a height even when a cell's text is
                    // null and FitTextIntoColumn is skipped. Later null cells reuse the last
                    // measured size.
                    textSize = g.MeasureString(_items[0].Text, this.Font);
                    // Clears bounds on every item so that, after this paint, only the rows
                    // actually on screen carry non-empty bounds.
                    foreach (ListViewItem lv in this.Items)
                    {
                        lv._bounds = Rectangle.Empty;
                    }

                    #region[for loop]

                    Image subImage;
                    
                    // Runs from the first visible index for one page of items, stopping early at
                    // the end of the list.
                    for (int index = _currentScrollIndex; ((index < (_currentScrollIndex + _nofItemsInPage)) && (index < _items.Count)); index++)
                    {
                        item = _items[index];

                        xpos = _paddingLeft;
                        int imagesize = 0;

                        // A row is highlighted only when the item is Selected and ShowSelection is
                        // on, a press is in progress, or the context menu is open for this very
                        // item and not closing. Without ShowSelection the highlight therefore
                        // shows only while the finger is down or the menu is up.
                        bool isItemSelected = item.Selected && (_showSelection || _mouseUpEnabled || (_contextMenuOpen && !_menuFormClosing && item.Index == _selectedIndex));

                        if ((_view == System.Windows.Forms.View.SmallIcon) && (_columnHeaders.Count > 0))
                        {
                            // In SmallIcon the slot is the item's position in the window modulo
                            // the column count, and xpos sums the widths of the columns before it.
                            // With widths 100, 80 and 120 and index 5 at scroll 0, the slot is 2,
                            // so xpos is 3+100+80 = 183.
                            int i = 0;
                            for (; i < ((index - _currentScrollIndex) % nSubItems); i++)
                            {
                                // determine which sub-items are to be written
                                xpos += _columnHeaders[i].Width;
                            }
                            item._bounds = new Rectangle(xpos, ypos, _columnHeaders[i].Width, _rowHeight);
                            if (isItemSelected)
                            {
                                _solidBrush.Color = SelectionColor;
                                g.FillRectangle(_solidBrush, xpos, ypos, _columnHeaders[(index - _currentScrollIndex) % nSubItems].Width, _rowHeight);
                            }
                        }
                        else
                        {
                            // In check box mode the row background is not filled for the
                            // selection. Only the black, offset text marks the pressed row.
                            if (isItemSelected && !_checkBoxes)
                            {
                                _solidBrush.Color = SelectionColor;
                                g.FillRectangle(_solidBrush, 0, ypos, this.ClientRectangle.Width, _rowHeight);
                            }
                            // Bounds span the client width minus the left padding on both sides.
                            // They are the area that later code reads as the item's rectangle.
                            item._bounds = new Rectangle(xpos, ypos, this.ClientRectangle.Width - (_paddingLeft * 2), _rowHeight);
                        }

                        if (_checkBoxes == true)
                        {
                            // The check box is a square one row high at the start of the row.
                            rectImage.X = xpos;
                            rectImage.Y = ypos;
                            rectImage.Width = _rowHeight;
                            rectImage.Height = _rowHeight;

                            if (item.Checked)
                            {
                                subImage = _imgCheckBoxChecked;
                            }
                            else
                            {
                                subImage = _imgCheckBoxUnChecked;
                            }

                            // Hiding the check box per item skips only the drawing. The space is
                            // still reserved below so the texts of all rows stay aligned.
                            if (item.CheckBoxVisible == true)
                            {
                                g.DrawImage(subImage, rectImage, 0, 0,
                                            subImage.Width, subImage.Height, GraphicsUnit.Pixel, _imageAttributeTransparent);
                            }
                            imagesize = _rowHeight + _imageSpace;
                        }
                        else
                        {
                            if ((_view == System.Windows.Forms.View.SmallIcon) ||
                                (_view == System.Windows.Forms.View.Details) ||
                                (_view == System.Windows.Forms.View.List))
                            {
                                // The small image list serves SmallIcon, Details and List. Once
                                // such a list exists, a row's width is reserved for the image even
                                // when the item has no valid index, keeping text aligned.
                                if (_smallImageList != null)
                                {
                                    if (item.ImageIndex != -1 && item.ImageIndex < _smallImageList.Images.Count)
                                    {
                                        rectImage.X = xpos;
                                        rectImage.Width = _rowHeight;
                                        rectImage.Height = _rowHeight;
                                        subImage = _smallImageList.Images[item.ImageIndex];
                                        // The destination is limited to the image's own size, so
                                        // small images are not stretched beyond their size. With a
                                        // 32-pixel row and a 24x24 image the rectangle is 24x24 at
                                        // ypos+4, centred vertically.
                                        if (rectImage.Width > subImage.Width)
                                        {
                                            rectImage.Width = subImage.Width;
                                        }
                                        if (rectImage.Height > subImage.Height)
                                        {
                                            rectImage.Height = subImage.Height;
                                        }
                                        // The image fetched for measuring is disposed and fetched
                                        // again for drawing. Every image taken from an image list
                                        // in this method is disposed once drawn.
                                        subImage.Dispose();
                                        subImage = null;
                                        rectImage.Y = ypos + ((_rowHeight - rectImage.Height) / 2);
                                        subImage = _smallImageList.Images[item.ImageIndex];
                                        if (subImage != null)
                                        {
                                            g.DrawImage(subImage, rectImage, 0, 0,
                                            subImage.Width, subImage.Height, GraphicsUnit.Pixel, _imageAttributeTransparent);
                                            subImage.Dispose();
                                            subImage = null;
                                        }
                                    }

                                    imagesize = _rowHeight + _imageSpace;
                                }
                            }

                            // Unlike the small list, LargeIcon reserves image space only for items
                            // whose ImageIndex is set. Items without an image start their text at
                            // the left padding.
                            if ((_view == System.Windows.Forms.View.LargeIcon) &&
                                (_largeImageList != null) &&
                                (item.ImageIndex != -1))
                            {
                                if (item.ImageIndex < _largeImageList.Images.Count)
                                {
                                    rectImage.X = xpos;
                                    rectImage.Width = _rowHeight;
                                    rectImage.Height = _rowHeight;
                                    subImage = _largeImageList.Images[item.ImageIndex];
                                    if (rectImage.Width > subImage.Width)
                                    {
                                        rectImage.Width = subImage.Width;
                                    }
                                    if (rectImage.Height > subImage.Height)
                                    {
                                        rectImage.Height = subImage.Height;
                                    }
                                    rectImage.Y = ypos + ((_rowHeight - rectImage.Height) / 2);
                                    if (subImage != null)
                                    {
                                        g.DrawImage(subImage, rectImage, 0, 0,
                                        subImage.Width, subImage.Height, GraphicsUnit.Pixel, _imageAttributeTransparent);
                                        subImage.Dispose();
                                        subImage = null;
                                    }
                                }
                                imagesize = _rowHeight + _imageSpace;
                            }
                        }

                        // In SmallIcon this loop ends after the first cell, because each slot
                        // shows only one item's main text.
                        for (int i = 0; i < nSubItems; i++)
                        {
                            if (item.SubItems.Count > i)
                            {
                                string itemText = item.SubItems[i].Text;
                                if (itemText != null)
                                {
                                    int cellWidth;
                                    // In Details and SmallIcon a cell is as wide as its column,
                                    // with the first cell losing the check box or image space. A
                                    // 200-pixel column with a 32-pixel row and no extra image
                                    // space leaves 168 pixels for text.
                                    if ((_view == System.Windows.Forms.View.SmallIcon) || (_view == System.Windows.Forms.View.Details))
                                    {
                                        cellWidth = _columnHeaders[i].Width;
                                        if (i == 0)
                                        {
                                            cellWidth -= imagesize;
                                        }
                                    }
                                    else
                                    {
                                        // In List and LargeIcon the text may run to the right
                                        // edge, less one row height when the view's image list
                                        // exists.
                                        cellWidth = this.Width - xpos - _borderSize;
                                        if ((_view == System.Windows.Forms.View.LargeIcon) && (_largeImageList != null))
                                        {
                                            cellWidth -= _rowHeight;
                                        }
                                        else if ((_view == System.Windows.Forms.View.List) && (_smallImageList != null))
                                        {
                                            cellWidth -= _rowHeight;
                                        }
                                    }

                                    // A sub-item image comes from SubItemsImageList at the cell's
                                    // left, clamped and centred like the item images. Only in
                                    // Details does it take a row height from the text width.
                                    if (item.SubItems[i].ImageIndex != -1 &&
                                        _subItemsImageList != null &&
                                        item.SubItems[i].ImageIndex < _subItemsImageList.Images.Count)
                                    {
                                        rectImage.X = xpos;
                                        rectImage.Width = _rowHeight;
                                        rectImage.Height = _rowHeight;
                                        subImage = _subItemsImageList.Images[item.SubItems[i].ImageIndex];
                                        if (rectImage.Width > subImage.Width)
                                        {
                                            rectImage.Width = subImage.Width;
                                        }
                                        if (rectImage.Height > subImage.Height)
                                        {
                                            rectImage.Height = subImage.Height;
                                        }
                                        if (_view == System.Windows.Forms.View.Details)
                                        {
                                            cellWidth -= _rowHeight; /* width of image in detail view mode */
                                        }
                                        rectImage.Y = ypos + ((_rowHeight - rectImage.Height) / 2);
                                        if (subImage != null)
                                        {
                                            g.DrawImage(subImage, rectImage, 0, 0,
                                            subImage.Width, subImage.Height, GraphicsUnit.Pixel, _imageAttributeTransparent);
                                            subImage.Dispose();
                                            subImage = null;
                                        }

                                    }

                                    // Text wider than the cell is cut and ends with an ellipsis.
                                    // Once any cell has been shortened, _isTruncated enables the
                                    // press-and-wait tooltip in OnMouseDown.
                                    string sText = FitTextIntoColumn(itemText, cellWidth, g, out textSize);
                                    if (sText != itemText)
                                    {
                                        _isTruncated = true;
                                    }
                                    itemText = sText;
                                }
                                else
                                {
                                    itemText = string.Empty;
                                }

                                // for position of text 
                                rectText.X = xpos;
                                // A cell whose sub-item has an image index is shifted right by the
                                // row's reserved image width, and its measured width shrinks by
                                // the same amount.
                                if (item.SubItems[i].ImageIndex > -1)
                                {
                                    rectText.X += imagesize;
                                    textSize.Width = textSize.Width - imagesize;
                                }

                                rectText.Y = ypos + ((_rowHeight - (int)textSize.Height) / 2);
                                rectText.Height = _rowHeight;
                                
                                float columnXPos = rectText.X;
                                // The first cell's text always starts after the row's check box or
                                // item image.
                                if (i == 0)
                                {
                                    columnXPos += imagesize;
                                }
                                // Apply text alignment to the displayed column
                                if (_view == System.Windows.Forms.View.Details && i < _columnHeaders.Count && textSize.Width < _columnHeaders[i].Width)
                                {
                                    switch (_columnHeaders[i].TextAlign)
                                    {
                                        case HorizontalAlignment.Center:
                                            columnXPos = xpos + ((_columnHeaders[i].Width - (int)textSize.Width) / 2);
                                            if (i == 0)
                                            {
                                                columnXPos += (imagesize / 2);
                                            }

                                            break;
                                        case HorizontalAlignment.Right:
                                            columnXPos = xpos + (_columnHeaders[i].Width - (int)textSize.Width);
                                            break;
                                    }
                                }

                                // Colour precedence: a highlighted row draws black text offset one
                                // pixel to look pressed, then disabled items, then a sub-item's
                                // own colour when it has one, and otherwise the list's text
                                // colour.
                                if (isItemSelected)
                                {
                                    _solidBrush.Color = Color.Black;                                    
                                    g.DrawString(itemText, this.Font, _solidBrush, columnXPos + 1.0F, rectText.Y + 1.0F);                                
                                }
                                else if (item.Enabled == false)
                                {
                                    _solidBrush.Color = _colorDisabled;
                                    g.DrawString(itemText, this.Font, _solidBrush, columnXPos, rectText.Y);                               
                                }
                                else if (item.SubItems[i]._defaultColor == false)
                                {
                                    _solidBrush.Color = item.SubItems[i].ForeColor;
                                    g.DrawString(itemText, this.Font, _solidBrush, columnXPos, rectText.Y);                               
                                }
                                else
                                {
                                    _solidBrush.Color = _colorText;
                                    g.DrawString(itemText, this.Font, _solidBrush, columnXPos, rectText.Y);                           
                                }
                            }

                            #region Horizontal position care
                            // Advances to the next cell by the spacing plus the column width. This
                            // is the same stepping DrawColumnHeaders uses, so cells stay under
                            // their headers.
                            xpos += _columnSpace;

                            if (_columnHeaders.Count > 0)
                            {
                                xpos += _columnHeaders[i].Width;
                            }

                            if (_view == System.Windows.Forms.View.SmallIcon)
                            {
                                // Forces the loop to end after one cell in SmallIcon.
                                i = nSubItems;
                            }
                            #endregion
                        }

                        #region Vertical position care
                        // SmallIcon moves down only after the last slot of a row. With 3 columns,
                        // items 0, 1 and 2 share a row and ypos advances after index 2. This uses
                        // the absolute index, which matches the slot only when the first visible
                        // index starts a row, as TopItemIndex and Scroll keep it.
                        if (_view == System.Windows.Forms.View.SmallIcon && _columnHeaders.Count > 0)
                        {
                            if (((index + 1) % (nSubItems))==0)
                            {
                                ypos += _rowHeight;
                            }
                        }
                        else
                        {
                            ypos += _rowHeight;
                        }
                        #endregion
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawListItems", ex);
            }
        }





        /// <summary>
        /// Fills the header band, then walks the columns. rectColumn.X tracks each column's text
        /// start, stepped by width plus spacing as in DrawListItems. rectField is the button area,
        /// which also covers the spacing and borders and is handed to DrawColumnHeaderButton with
        /// the aligned text position.
        /// </summary>
        private void DrawColumnHeaders(Graphics g)
        {
            try
            {
                if (ColumnHeaderEnabled)
                {
                    int nrOfColumns = _columnHeaders.Count;
                    Rectangle rectColumn = new Rectangle(0, 0, 0, 0);
                    Rectangle rectField = new Rectangle(0, 0, 0, 0);

                    rectColumn.Width = this.ClientRectangle.Width;
                    rectColumn.Height = _colHeaderHeight;
                    rectField.Y = _borderSize;
                    rectField.Height = _colHeaderHeight;

                    _solidBrush.Color = _colorColumnHeader;
                    // The band is inset by the border on the left, right and top and extended one
                    // pixel downwards.
                    g.FillRectangle(_solidBrush, _borderSize, _borderSize, rectColumn.Width - (2 * _borderSize), rectColumn.Height - (2 * _borderSize) + 1);

                    rectColumn.X = _paddingLeft;

                    int xpos;
                    for (int i = 0; i < nrOfColumns; i++)
                    {
                        ColumnHeader col = _columnHeaders[i];

                        // determine size of field
                        if (i == 0)
                        {
                            // The first field starts at the border and also covers the left
                            // padding. The last field ends one border short, and middle fields
                            // span width plus spacing. With padding 3, border 1, spacing 5 and
                            // widths 100 and 80, the first field is X 1, width 107, and the second
                            // starts at X 108.
                            rectField.X = _borderSize;
                            rectField.Width = rectColumn.X + col.Width + _columnSpace - _borderSize;
                        }
                        else if (i == nrOfColumns - 1)
                        {
                            rectField.X = rectColumn.X;
                            rectField.Width = col.Width + _columnSpace - _borderSize;
                        }
                        else
                        {
                            rectField.X = rectColumn.X;
                            rectField.Width = col.Width + _columnSpace;
                        }

                        // A field reaching the right edge is clipped to the control width. A
                        // column that starts beyond the edge still gets a field _columnSpace wide.
                        if (rectField.X + rectField.Width + _borderSize >= this.Width)
                        {
                            // last column!!
                            rectField.Width = this.Width - _borderSize - rectField.X;
                            if (rectField.Width <= 0)
                            {
                                rectField.Width = _columnSpace;
                            }
                        }

                        // determine size of text
                        rectColumn.Width = col.Width;
                        SizeF sizeString = g.MeasureString(col.Text, _fontColumnHeader);

                        _solidBrush.Color = Color.Black;

                        // Vertically centres the text within the header height.
                        int yOffset = (rectColumn.Height - (int)sizeString.Height) / 2;

                        // Left or other alignment indents by _columnSpace. Centre and right are
                        // measured against the column width. A 100-pixel column with 40-pixel text
                        // centres at X+30.
                        switch (col.TextAlign)
                        {
                            case HorizontalAlignment.Center:
                                xpos = rectColumn.X + ((col.Width - (int)sizeString.Width) / 2);
                                break;
                            case HorizontalAlignment.Right:
                                xpos = rectColumn.X + (col.Width - (int)sizeString.Width);
                                break;
                            default:
                                xpos = rectColumn.X + _columnSpace;
                                break;
                        }

                        DrawColumnHeaderButton(g, rectField, col.Text, xpos, yOffset, (int)sizeString.Width, col);

                        // The next column's text area starts after this column's width and
                        // spacing.
                        rectColumn.X = rectColumn.X + col.Width + _columnSpace;
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawColumnHeaders", ex);
            }
        }

        /// <summary>
        /// The desktop import lives in gdi32 and the Windows CE one in coredll. StretchImage picks
        /// one by OSVersion.Platform. P/Invoke binds an entry point only on its first call, so the
        /// import for the other platform is never loaded.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "StretchBlt")]
        private static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest,
                            int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXOriginSrc,
                            int nYOriginSrc, int nWidthSrc, int nHeightSrc, uint dwRop);
        [DllImport("coredll.dll", EntryPoint = "StretchBlt")]
        private static extern bool StretchBltCE(IntPtr hdcDest,
                                                int nXOriginDest,
                                                int nYOriginDest,
                                                int nWidthDest,
                                                int nHeightDest,
                                                IntPtr hdcSrc,
                                                int nXOriginSrc,
                                                int nYOriginSrc,
                                                int nWidthSrc,
                                                int nHeightSrc,
                                                uint dwRop);
        /// <summary>
        /// Only the desktop branch of StretchImage uses these helpers, to put a GDI bitmap into a
        /// memory device context.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", SetLastError = true)]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll", EntryPoint = "DeleteDC", SetLastError = true)]
        private static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll", EntryPoint = "SelectObject", SetLastError = true)]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Stretches the whole image onto rect through GDI, which DrawColumnHeaderButton uses for
        /// the header middle bitmap. On Windows CE it copies straight from the image's own device
        /// context. On the desktop the image must be a Bitmap: a GDI bitmap handle is made from it,
        /// selected into a compatible memory context, blitted and released.
        /// </summary>
        private void StretchImage(Graphics g, Image image, Rectangle rect)
        {
            using (Graphics imageGraphics = Graphics.FromImage(image))
            {
                IntPtr pGraphics = g.GetHdc();
                IntPtr pImageGraphics = imageGraphics.GetHdc();

                try
                {
                    if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        StretchBltCE(pGraphics, rect.X, rect.Y, rect.Width, rect.Height, pImageGraphics,
                                     0, 0, image.Width, image.Height, SRCCOPY);
                    }
                    else
                    {
                        Bitmap bmp = (Bitmap)image;
                        IntPtr hBitmap = bmp.GetHbitmap();
                        IntPtr sourceDC = CreateCompatibleDC(pImageGraphics);
                        IntPtr hOld = SelectObject(sourceDC, hBitmap);

                        StretchBlt(pGraphics, rect.X, rect.Y, rect.Width, rect.Height, sourceDC,
                                   0, 0, image.Width, image.Height, SRCCOPY);

                        // Putting the original object back returns the bitmap created by
                        // GetHbitmap, which is then deleted, followed by the memory context.
                        // Without this every header paint would leave a GDI bitmap and context
                        // behind.
                        IntPtr hOldBitmap = SelectObject(sourceDC, hOld);
                        DeleteObject(hOldBitmap);
                        DeleteDC(sourceDC);
                    }
                }
                finally
                {
                    // Both device contexts are released in finally, because neither Graphics can
                    // be used again while its HDC is held, even after a failed blit.
                    imageGraphics.ReleaseHdc(pImageGraphics);
                    g.ReleaseHdc(pGraphics);
                }
            }
        }

        /// <summary>
        /// Composes one header button: the middle bitmap is stretched across the field, and the
        /// left and right caps are drawn unscaled at its edges. Pressed variants are used while the
        /// column is pressed. A sort arrow follows the text only on the current sort column, and
        /// the text is drawn with the colour the caller left in _solidBrush.
        /// </summary>
        private void DrawColumnHeaderButton(Graphics g, Rectangle colHeaderButtonRect, string text, int x, int y, int textWidth, ColumnHeader col)
        {
            try
            {
                Image imageTo = null;
                Image imageLeft = null;
                Image imageRight = null;

                if (col.Pressed)
                {
                    imageTo = _imgLVHMidPressed;
                    imageLeft = _imgLVHLeftPressed;
                    imageRight = _imgLVHRightPressed;
                }
                else
                {
                    imageTo = _imgLVHMid;
                    imageLeft = _imgLVHLeft;
                    imageRight = _imgLVHRight;
                }

                if (imageTo != null)
                {
                    StretchImage(g, imageTo, colHeaderButtonRect);
                }

                if (imageLeft != null)
                {
                    g.DrawImage(imageLeft, colHeaderButtonRect.X, colHeaderButtonRect.Y);
                }

                if (imageRight != null)
                {
                    g.DrawImage(imageRight, colHeaderButtonRect.X + colHeaderButtonRect.Width - imageRight.Width, colHeaderButtonRect.Y);
                }

                Image imageSort = null;

                // The arrow follows the column's own Sorting value: down for Descending, up for
                // Ascending, none otherwise.
                if (col == _sortColumn && col.HeaderSorter != null)
                {
                    switch (col.Sorting)
                    {
                        case SortOrder.Descending:
                            if (col.Pressed)
                            {
                                imageSort = _imgLVHSortDownPressed;
                            }
                            else
                            {
                                imageSort = _imgLVHSortDown;
                            }

                            break;
                        case SortOrder.Ascending:
                            if (col.Pressed)
                            {
                                imageSort = _imgLVHSortUpPressed;
                            }
                            else
                            {
                                imageSort = _imgLVHSortUp;
                            }

                            break;
                    }
                }

                // Moves text and arrow one pixel right and down while pressed, so the button looks
                // pushed in.
                if (col.Pressed)
                {
                    x++;
                    y++;
                }

                if (imageSort != null)
                {
                    // The arrow sits _columnSpace pixels right of the text's end, at a fixed Y of
                    // 2 within the header.
                    Rectangle imageRect = new Rectangle(_columnSpace + x + textWidth, 2, imageSort.Width, imageSort.Height);
                    g.DrawImage(imageSort, imageRect, 0, 0,
                                   imageSort.Width, imageSort.Height, GraphicsUnit.Pixel, _imageAttributeTransparent);
                }

                g.DrawString(text, _fontColumnHeader, _solidBrush, x, y);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawColumnHeaderButton", ex);
            }
        }

        /// <summary>
        /// Returns the text unchanged when it fits or when columnWidth is not positive. Otherwise
        /// it grows a prefix one character at a time while prefix plus ellipsis stays narrower than
        /// the column. Example: column 100, ellipsis 15, text 160 wide: characters are added until
        /// the width reaches 85 or more, and if that overshoots 100 the last one is dropped.
        /// textSize always reports the returned string.
        /// </summary>
        private string FitTextIntoColumn(string text, int columnWidth, Graphics graphics, out SizeF textSize)
        {
            textSize = new SizeF(0.0F, 0.0F);
            try
            {

                int width = 0;
                int dotWidth = 0;

                string dot = "...";

                // The ellipsis width is needed for every growth test below. textSize is then
                // overwritten with the full text's size.
                textSize = graphics.MeasureString(dot, this.Font);
                dotWidth = (int)textSize.Width;

                textSize = graphics.MeasureString(text, this.Font);
                width = (int)textSize.Width;

                // check if string does not fit into column
                if (width > columnWidth && columnWidth > 0)
                {
                    // remove characters until sting fits
                    int index = 1;
                    StringBuilder newText = new StringBuilder(text[0].ToString());

                    textSize = graphics.MeasureString(newText.ToString(), this.Font);
                    width = (int)textSize.Width;

                    while (((width + dotWidth) < columnWidth) && (index < text.Length))
                    {
                        newText.Append(text[index++].ToString());
                        textSize = graphics.MeasureString(newText.ToString(), this.Font);
                        width = (int)textSize.Width;
                    }
                    // The character that made it overflow is dropped again.
                    if (((width + dotWidth) > columnWidth) && (newText.Length > 1))
                    {
                        newText.Length--;
                    }

                    text = newText.ToString() + dot;

                    textSize = graphics.MeasureString(text, this.Font);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "FitTextIntoColumn", ex);
            }

            return text;
        }

        /// <summary>
        /// Finds the clicked column by summing widths from the left padding, and treats any click
        /// past the last column as that column. Columns passed on the way are unpressed. Sorting
        /// needs a sorter, a column sort order other than None and the Clickable style. The list's
        /// Sorting restarts at Ascending for a new column and flips on repeated clicks. Then the
        /// column sorts and ColumnClick reports its index.
        /// </summary>
        private void ColumnHeaderClicked(MouseEventArgs e)
        {
            try
            {
                 if (_columnHeaders.Count > 0)
                {
                    ColumnHeader column;
                    int xpos = _paddingLeft;

                    for (int i = 0; i < _columnHeaders.Count; i++)
                    {
                        column = _columnHeaders[i];
                        xpos += column.Width;
                        if (xpos > e.X || i == _columnHeaders.Count - 1)
                        {
                            // column clicked
                            if ((column.HeaderSorter == null) ||
                                (column.Sorting == SortOrder.None) ||
                                (this.HeaderStyle != ColumnHeaderStyle.Clickable))
                            {
                                break;
                            }
                            else
                            {
                                if (column != _sortColumn)
                                {
                                    _sortColumn = column;
                                    this.Sorting = SortOrder.Ascending;
                                }
                                else if (this.Sorting == SortOrder.Ascending)
                                {
                                    this.Sorting = SortOrder.Descending;
                                }
                                else
                                {
                                    this.Sorting = SortOrder.Ascending;
                                }

                                // The pressed look lasts until OnMouseUp, which clears Pressed on
                                // every column when _columnMouseUpEnabled is set.
                                column.Pressed = true;
                                _columnMouseUpEnabled = true;

                                if (column.HeaderSorter != null)
                                {
                                    column.Sort();

                                    this.OnColumnClick(new ColumnClickEventArgs(i));
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                        }
                        else
                        {
                            column.Pressed = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ColumnHeaderClicked", ex);
            }
        }

        /// <summary>
        /// Moves the first visible index. List views step one row or about a page with one row of
        /// overlap. SmallIcon steps by whole rows of _columnHeaders.Count items. PageUp and
        /// PageDown raise ScopeChange even when the index ends where it was, and every call
        /// invalidates the whole control.
        /// </summary>
        private void Scroll(ScrollType type)
        {
            try
            {
                switch (type)
                {
                    case ScrollType.ScrollUp:
                        if (_currentScrollIndex > 0)
                        {
                            if (_view == System.Windows.Forms.View.SmallIcon)
                            {
                                // One row up in SmallIcon, stopping at 0. A list scrolled to index
                                // 2 with 3 columns returns to 0.
                                if (_currentScrollIndex - _columnHeaders.Count > 0)
                                {
                                    _currentScrollIndex -= _columnHeaders.Count;
                                }
                                else
                                {
                                    _currentScrollIndex = 0;
                                }
                            }
                            else
                            {
                                _currentScrollIndex--;
                            }
                            this.OnScopeChange(EventArgs.Empty);
                        }
                        break;
                    case ScrollType.ScrollDown:
                        // Scrolling down is allowed until the last item would be the top row,
                        // independent of the page size.
                        if (_currentScrollIndex < (_items.Count - 1))
                        {
                            if (_view == System.Windows.Forms.View.SmallIcon)
                            {
                                _currentScrollIndex += _columnHeaders.Count;
                            }
                            else
                            {
                                _currentScrollIndex++;
                            }
                            this.OnScopeChange(EventArgs.Empty);
                        }
                        break;
                    case ScrollType.PageUp:
                        if (_currentScrollIndex > _nofItemsInPage)
                        {
                            if (_view == System.Windows.Forms.View.SmallIcon)
                            {
                                // Example for List view with 20 items, 8 per page, index 10: 10
                                // exceeds 8, so the index becomes 10-8+1 = 3, keeping one row of
                                // overlap. From index 5 it goes straight to 0.
                                _currentScrollIndex = _currentScrollIndex - _nofItemsInPage + _columnHeaders.Count;
                            }
                            else
                            {
                                _currentScrollIndex = _currentScrollIndex - _nofItemsInPage + 1;
                            }
                        }
                        else
                        {
                            _currentScrollIndex = 0;
                        }
                        this.OnScopeChange(EventArgs.Empty);
                        break;
                    case ScrollType.PageDown:
                        // A full page step is taken only when at least two pages remain. With 20
                        // items and 8 per page, index 3 becomes 3+8-1 = 10.
                        if (_currentScrollIndex < (_items.Count - (2 * _nofItemsInPage)))
                        {
                            if (_view == System.Windows.Forms.View.SmallIcon)
                            {
                                _currentScrollIndex = _currentScrollIndex + _nofItemsInPage - _columnHeaders.Count;
                            }
                            else
                            {
                                _currentScrollIndex = _currentScrollIndex + _nofItemsInPage - 1;
                            }
                        }
                        else if ((_currentScrollIndex < (_items.Count - 1)) && (_items.Count > _nofItemsInPage))
                        {
                            _currentScrollIndex = _items.Count - _nofItemsInPage;
                            if (_view == System.Windows.Forms.View.SmallIcon && (_currentScrollIndex % _columnHeaders.Count > 0))
                            {
                                _currentScrollIndex = _currentScrollIndex + _columnHeaders.Count - _currentScrollIndex % (_columnHeaders.Count);
                            }
                        }
                        this.OnScopeChange(EventArgs.Empty);
                        break;
                }
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "Scroll", ex);
            }
        }


        /// <summary>
        /// Inserting at or before the selected index shifts the stored index so the same item stays
        /// selected. With selection 4, an insert at 2 makes it 5. Without a selection, -1 never
        /// moves because any index is at least 0. The field is written directly so no change event
        /// fires.
        /// </summary>
        internal void ItemAdded(int index)
        {
            try
            {
                if (index <= this.SelectedIndex)
                {
                    _selectedIndex++;
                }
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ItemAdded", ex);
            }
        }

        /// <summary>
        /// Removing the selected item clears the selection through the setter, which raises
        /// SelectedIndexChanged. Removing an earlier item silently shifts the index: selection 5
        /// with index 1 removed becomes 4.
        /// </summary>
        internal void ItemRemoved(int index)
        {
            try
            {
                if (index == this.SelectedIndex)
                {
                    this.SelectedIndex = -1;
                }
                else if (index < SelectedIndex)
                {
                    _selectedIndex--;
                }
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ItemRemoved", ex);
            }
        }

        /// <summary>
        /// After a clear the list returns to the top with no selection. The field is reset
        /// directly, so no change event is raised.
        /// </summary>
        internal void ItemsClear()
        {
            try
            {
                _currentScrollIndex = 0;
                _selectedIndex = -1;
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ItemsClear", ex);
            }
        }

        /// <summary>
        /// Repaints only the row strip of one visible item and ignores items off screen. With
        /// header 25, row 32, scroll 10 and index 13, the strip starts at Y 25+32*3 = 121 and spans
        /// the full width.
        /// </summary>
        internal void Invalidate(int Index)
        {
            try
            {
                if (Index >= _currentScrollIndex && Index < (_currentScrollIndex + _nofItemsInPage))
                {
                    int YPos = 0;

                    if (this.ColumnHeaderEnabled == true)
                    {
                        YPos = _colHeaderHeight + (_rowHeight * (Index - _currentScrollIndex));
                    }
                    else
                    {
                        YPos = _rowHeight * (Index - _currentScrollIndex);
                    }

                    Rectangle rect = new Rectangle(0, YPos, this.Width, _rowHeight);

                    this.Invalidate(rect);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "Invalidate", ex);
            }
        }

        #region[Tooltip]
        /// <summary>
        /// Static, so one tooltip form and text box are shared by all ListView instances and
        /// created lazily by DrawToolTip.
        /// </summary>
        private static Form _toolTipForm;
        private static TextBox _toolTipTextBox;
        /// <summary>
        /// Set on the first tick of the tooltip timer. While set, a release over the item does not
        /// raise ItemActivate or ItemCheck. LostFocus and OnMouseUp clear it.
        /// </summary>
        private bool _toolTipActive = false;
        private System.Windows.Forms.Timer _toolTipTimer;
        private ListViewItem _toolTipItem;
        private Point _toolTipPoint;

        /// <summary>
        /// Creates the 500 ms timer once and re-enables it on every press, so the tooltip appears
        /// only after the finger has rested half a second.
        /// </summary>
        private void StartToolTipTimer()
        {
            try
            {
                if (_toolTipTimer == null)
                {
                    _toolTipTimer = new System.Windows.Forms.Timer();

                    _toolTipTimer.Interval = 500;
                    _toolTipTimer.Tick += new EventHandler(ToolTipTimer);
                }
                _toolTipTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "StartToolTipTimer", ex);
            }
        }

        private void StopToolTipTimer()
        {
            try
            {
                if (_toolTipTimer != null)
                {
                    _toolTipTimer.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "StopToolTipTimer", ex);
            }
        }

        /// <summary>
        /// On the first tick the tooltip is drawn and the timer is stopped, so it appears once per
        /// press. Setting _toolTipActive afterwards marks the press as a tooltip press for
        /// OnMouseUp.
        /// </summary>
        private void ToolTipTimer(object sender, EventArgs e)
        {
            if (!_toolTipActive)
            {
                // Draw tool tip;
                DrawToolTip(_toolTipItem, _toolTipPoint.X, _toolTipPoint.Y);
                this.StopToolTipTimer();
            }

            _toolTipActive = true;
        }

        /// <summary>
        /// Hides the shared form instead of disposing it so it can be reused. The press counts as a
        /// normal press again.
        /// </summary>
        void _toolTipForm_LostFocus(object o, EventArgs e)
        {
            _toolTipForm.Hide();
            _toolTipActive = false;
        }

        #endregion

        #region [TapAndHoldAnimation]

        /// <summary>
        /// Ticks every 40 ms from a counter reset to zero. TapAndHoldTimer animates from tick 3 and
        /// opens the menu after tick 10.
        /// </summary>
        private void StartTapAndHoldTimer()
        {
            try
            {
                if (_timer == null)
                {
                    _timer = new System.Windows.Forms.Timer();
                    _timer.Interval = 40;
                    _timer.Tick += new System.EventHandler(TapAndHoldTimer);
                }
                _timer.Enabled = true;
                _tapAndHoldCounter = 0;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "StartTapAndHoldTimer", ex);
            }
        }

        /// <summary>
        /// Clears the animation flag and counter only when the timer exists, which is the case once
        /// any tap-and-hold has started.
        /// </summary>
        private void StopTapAndHoldTimer()
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Enabled = false;
                    _tapAndHoldActivated = false;
                    _tapAndHoldCounter = 0;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "StopTapAndHoldTimer", ex);
            }
        }

        /// <summary>
        /// Each tick advances the counter. From tick 3, while the press lasts, one animation dot is
        /// computed and only its area is invalidated, so OnPaint redraws just that spot. After tick
        /// 10, about 440 ms, with a context menu set, the menu opens at the press point.
        /// </summary>
        private void TapAndHoldTimer(object sender, System.EventArgs e)
        {
            try
            {
                _tapAndHoldCounter++;
                if (_tapAndHoldCounter > 10 && this.ContextMenu != null)
                {
                    // _contextMenuOpen is set before the menu is shown, so DrawListItems keeps the
                    // pressed item highlighted while the menu is up.
                    _tapAndHoldActivated = false;
                    _contextMenuOpen = true;
                    this.StopTapAndHoldTimer();
                    OnTapAndHold(EventArgs.Empty);
                    _menuFormClosing = false;
                    this.ContextMenu.LostFocus += new System.EventHandler(this.ContextMenu_MenuLostFocus);
                    this.ContextMenu.Show(this, _tapAndHoldPoint);

                }
                else if (_tapAndHoldActivated == true && _tapAndHoldCounter > 2)
                {
                    _tapAndHoldRect = CalcTapAndHoldRect(_tapAndHoldCounter);
                    this.Invalidate(_tapAndHoldRect);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "TapAndHoldTimer", ex);
            }
        }


        /// <summary>
        /// Places a 13x13 dot on a circle of radius 40 around the press point. The angle is
        /// (5-counter)*45 degrees, and Y is subtracted, so the dot moves clockwise on screen. Tick
        /// 3 gives 90 degrees, at the press X-4 and Y-44. Tick 5 gives 0 degrees, at X+36 and Y-4.
        /// Beyond tick 11 the rectangle grows to a 90x90 box covering the whole circle.
        /// </summary>
        private Rectangle CalcTapAndHoldRect(int counter)
        {
            double rad = ((5 - counter) * 45) * Math.PI / 180;
            double size = 40;
            double temp = 0;
            Rectangle rect = new Rectangle(0, 0, ((int)size / 5) + 5, ((int)size / 5) + 5);

            try
            {
                temp = _tapAndHoldPoint.X + (size * Math.Cos(rad)) - (size / 10);
                rect.X = (int)temp;
                temp = _tapAndHoldPoint.Y - ((int)size * Math.Sin(rad)) - ((int)size / 10);
                rect.Y = (int)temp;

                if (counter > 11)
                {
                    rect.X = _tapAndHoldPoint.X - (int)size - 5;
                    rect.Y = _tapAndHoldPoint.Y - (int)size - 5;
                    rect.Width = ((int)size * 2) + 10;
                    rect.Height = ((int)size * 2) + 10;
                }

                return rect;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CalcTapAndHoldRect", ex);
            }
            return rect;
        }

        #endregion

        /// <summary>
        /// The order matters. Row height and button rectangles come first, because page size and
        /// hit areas depend on them. DrawWatermarks stores _scrollBarState before
        /// DrawScrollIndicator reads it. Items are drawn after background and buttons, so text
        /// overlays the button bitmaps.
        /// </summary>
        private void ReCreateImage(Graphics g)
        {
            try
            {
                CalcRowHeigh_Scrolls();
                CalcItemsPerPage();
                DrawListBackground(g);
                DrawListViewBorder(g, this.ClientRectangle);
                DrawWatermarks(g);
                DrawListItems(g);
                DrawScrollIndicator(g, this.ClientRectangle);
                DrawItemCounter(g);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ReCreateImage", ex);
            }
        }

        /// <summary>
        /// Unmarks the selected item when ShowSelection is off, because the highlight existed only
        /// while the menu was open. _menuFormClosing is read by OnMouseDown and DrawListItems and
        /// cleared at the start of each OnPaint.
        /// </summary>
        private void ContextMenu_MenuLostFocus(object sender, System.EventArgs e)
        {
            try
            {
                if (!this._showSelection && this._selectedIndex != -1)
                {
                    this._items[this._selectedIndex].Selected = false;
                }

                this._menuFormClosing = true;
                this._contextMenuOpen = false;
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ContextMenu_MenuLostFocus", ex);
            }
        }

        /// <summary>
        /// Chooses the row height: an explicit ItemHeigth wins; otherwise the check box image
        /// height, the active image list's height, or 32, raised to at least 32. The zoom offset is
        /// applied last, even to an explicit height: step -3 adds 6 pixels and step +3 removes 6.
        /// The same call lays out the button rectangles against the current size.
        /// </summary>
        private void CalcRowHeigh_Scrolls()
        {
            try
            {
                // row height
                if (_itemHeight != -1)
                {
                    _rowHeight = _itemHeight;
                }
                else
                {
                    if (_checkBoxes == true)
                    {
                        _rowHeight = _imgCheckBoxChecked.Height;
                    }
                    else if (((_view == System.Windows.Forms.View.SmallIcon) ||
                              (_view == System.Windows.Forms.View.Details) ||
                              (_view == System.Windows.Forms.View.List)) &&
                             (_smallImageList != null))
                    {
                        _rowHeight = _smallImageList.ImageSize.Height;
                    }
                    else if ((_view == System.Windows.Forms.View.LargeIcon) && (_largeImageList != null))
                    {
                        _rowHeight = _largeImageList.ImageSize.Height;
                    }
                    else
                    {
                        _rowHeight = 32;
                    }

                    if (_rowHeight < 32)
                    {
                        _rowHeight = 32;
                    }
                }



                // The up buttons start just below the header or counter space, and the down
                // buttons sit against the bottom edge.
                int yOffset = GetYOffset();

                switch (_waterMarkSize)
                {
                    // Small buttons are 30x27. Page buttons sit 28 pixels left of the scroll
                    // buttons, and zoom buttons 34 pixels further left.
                    case ScrollImageSize.Small:
                        _destRectScrollUp = new Rectangle(this.Width - 36, 1 + yOffset, 30, 27);
                        _destRectScrollDown = new Rectangle(this.Width - 36, this.Height - 28, 30, 27);

                        _destRectPageUp = new Rectangle(this.Width - 64, 1 + yOffset, 30, 27);
                        _destRectPageDown = new Rectangle(this.Width - 64, this.Height - 28, 30, 27);

                        _destRectZoomIn = new Rectangle(this.Width - 98, 1 + yOffset, 30, 27);
                        _destRectZoomOut = new Rectangle(this.Width - 98, this.Height - 28, 30, 27);
                        break;
                    case ScrollImageSize.Medium:
                        _destRectScrollUp = new Rectangle(this.Width - 46, 1 + yOffset, 40, 37);
                        _destRectScrollDown = new Rectangle(this.Width - 46, this.Height - 38, 40, 37);

                        _destRectPageUp = new Rectangle(this.Width - 84, 1 + yOffset, 40, 37);
                        _destRectPageDown = new Rectangle(this.Width - 84, this.Height - 38, 40, 37);

                        _destRectZoomIn = new Rectangle(this.Width - 128, 1 + yOffset, 40, 37);
                        _destRectZoomOut = new Rectangle(this.Width - 128, this.Height - 38, 40, 37);
                        break;
                    case ScrollImageSize.Large:
                    // Large is the default for any other value. The 55x50 buttons are placed 60,
                    // 114 and 173 pixels from the right edge for scroll, page and zoom.
                    default:

                        _destRectScrollUp = new Rectangle(this.Width - 60, 1 + yOffset, 55, 50);
                        _destRectScrollDown = new Rectangle(this.Width - 60, this.Height - 51, 55, 50);

                        _destRectPageUp = new Rectangle(this.Width - 114, 1 + yOffset, 55, 50);
                        _destRectPageDown = new Rectangle(this.Width - 114, this.Height - 51, 55, 50);

                        _destRectZoomIn = new Rectangle(this.Width - 173, 1 + yOffset, 55, 50);
                        _destRectZoomOut = new Rectangle(this.Width - 173, this.Height - 51, 55, 50);
                        break;
                }

                _rowHeight += _zoomStep * -1 * 2;

            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CalcRowHeigh_Scrolls", ex);
            }
        }

        /// <summary>
        /// The header branch only applies in Details, because ColumnHeaderEnabled requires that
        /// view. Example: client 225, header 25, row 32 gives 200/32 = 6 rows. SmallIcon without
        /// headers multiplies rows by columns, so 3 columns give 18 items. With no columns the
        /// previous value is kept.
        /// </summary>
        private void CalcItemsPerPage()
        {
            try
            {
                if (this.ColumnHeaderEnabled == true)
                {
                    _nofItemsInPage = (this.ClientRectangle.Height - _colHeaderHeight) / _rowHeight;
                }
                else if (_view == System.Windows.Forms.View.SmallIcon)
                {
                    if (_columnHeaders.Count > 0)
                    {
                        _nofItemsInPage = (this.ClientRectangle.Height / _rowHeight) * _columnHeaders.Count;
                    }
                }
                else
                {
                    _nofItemsInPage = this.ClientRectangle.Height / _rowHeight;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CalcItemsPerPage", ex);
            }
        }

        /// <summary>
        /// Top of the first row: header plus padding when headers show (25+1 = 26 by default),
        /// padding plus counter space when only the counter shows, and padding alone otherwise.
        /// </summary>
        private int GetYOffset()
        {
            int yOffset = 0;
            try
            {
                if (this.ColumnHeaderEnabled == true)
                {
                    yOffset = _colHeaderHeight + _paddingTop;
                }
                else if (_showNofItems)
                {
                    yOffset = _paddingTop + _paddingNumberItems;
                }
                else
                {
                    yOffset = _paddingTop;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetYOffset", ex);
            }
            return yOffset;
        }

        /// <summary>
        /// Returns the column whose span from the left padding contains X, with leftOffset set to
        /// that column's left edge. With widths 100 and 80: X 50 gives 0 with offset 3, X 150 gives
        /// 1 with offset 103, and X 200 gives -1.
        /// </summary>
        private int GetColumnPressed(MouseEventArgs e, out int leftOffset)
        {
            int totalWidth = _paddingLeft;
            leftOffset = _paddingLeft;
            try
            {
                for (int i = 0; i < _columnHeaders.Count; i++)
                {
                    totalWidth += _columnHeaders[i].Width;

                    if (e.X < totalWidth)
                    {
                        return i;
                    }
                    else
                    {
                        leftOffset = leftOffset + _columnHeaders[i].Width;
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetColumnPressed", ex);
            }
            return -1;
        }

        /// <summary>
        /// Maps a press to an item index using the row height and offsets of the last paint.
        /// Example: offset 26, row 32, scroll 10, Y 100: (100-26)/32 = 2, so index 12. Presses
        /// outside the width, on or above the offset, or past the last item return -1.
        /// </summary>
        private int GetIndexPressed(MouseEventArgs e)
        {
            try
            {
                int yOffset = this.GetYOffset();

                Size size = this.Size;

                if (e.X < 0)
                {
                    return -1;
                }
                if (e.X > size.Width)
                {
                    return -1;
                }
                if (e.Y <= yOffset)
                {
                    return -1;
                }

                int index = _currentScrollIndex + ((e.Y - yOffset) / _rowHeight);
                int leftOffset;
                if (this._view == System.Windows.Forms.View.SmallIcon)
                {
                    // In SmallIcon the row number becomes a multiple of the column count, then the
                    // column slot is added. With scroll 9, row 2, 3 columns and column 1 the index
                    // is 9+6+1 = 16.
                    index = _currentScrollIndex + (index - _currentScrollIndex) * _columnHeaders.Count;
                    // A press right of the last column hits no item.
                    int column = GetColumnPressed(e, out leftOffset);
                    if (column == -1)
                    {
                        return -1;
                    }
                    index += column;
                }

                if (index >= _items.Count)
                {
                    return -1;
                }
                return index;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetIndexPressed", ex);
            }
            return -1;
        }

        /// <summary>
        /// Tests the PageDown, ScrollDown, PageUp and ScrollUp rectangles in that order.
        /// scrollRegionClicked reports any hit on a button area, even one currently hidden, so
        /// OnMouseDown does not select an item under a button unless
        /// SelectionEnabledOverScrollbuttons is on. A ScrollType is returned only when the state
        /// says that button is shown.
        /// </summary>
        private ScrollType GetScrollPressed(MouseEventArgs e, out bool scrollRegionClicked)
        {
            try
            {
                scrollRegionClicked = _destRectPageDown.Contains(e.X, e.Y);
                if (scrollRegionClicked)
                {
                    if (_scrollBarState == ScrollButtonState.ScrollDown || _scrollBarState == ScrollButtonState.ScrollUpAndDown)
                    {
                        return ScrollType.PageDown;
                    }
                }
                if (!scrollRegionClicked && _destRectScrollDown.Contains(e.X, e.Y))
                {
                    scrollRegionClicked = true;
                    if (((this._scrollBarState == ScrollButtonState.ScrollDown) || (this._scrollBarState == ScrollButtonState.ScrollUpAndDown)))
                    {
                        return ScrollType.ScrollDown;
                    }
                }
                if (!scrollRegionClicked && this._destRectPageUp.Contains(e.X, e.Y))
                {
                    scrollRegionClicked = true;
                    if (((this._scrollBarState == ScrollButtonState.ScrollUp) || (this._scrollBarState == ScrollButtonState.ScrollUpAndDown)))
                    {
                        return ScrollType.PageUp;
                    }
                }
                if (!scrollRegionClicked && _destRectScrollUp.Contains(e.X, e.Y))
                {
                    scrollRegionClicked = true;
                    if (_scrollBarState == ScrollButtonState.ScrollUp || _scrollBarState == ScrollButtonState.ScrollUpAndDown)
                    {
                        return ScrollType.ScrollUp;
                    }
                }
                return ScrollType.None;

            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetScrollPressed", ex);
            }
            scrollRegionClicked = false;
            return ScrollType.None;
        }

        /// <summary>
        /// Returns 1 for zoom out, -1 for zoom in and 0 otherwise. A button at its limit is hidden
        /// and does not count as hit, so a tap there falls through to item selection. The flag is
        /// touched only when the list is zoomable.
        /// </summary>
        private int GetZoomPressed(MouseEventArgs e, ref bool zoomRegionClicked)
        {
            try
            {
                if (_zoomable)
                {
                    zoomRegionClicked = this._destRectZoomOut.Contains(e.X, e.Y) && this._zoomStep < ZOOM_MAXSTEPS;
                    if (zoomRegionClicked)
                    {
                        return 1;
                    }
                    zoomRegionClicked = _destRectZoomIn.Contains(e.X, e.Y) && _zoomStep > -ZOOM_MAXSTEPS;
                    if (zoomRegionClicked)
                    {
                        return -1;
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetZoomPressed", ex);
            }
            return 0;
        }


        /// <summary>
        /// Zooming in lowers _zoomStep, which adds 2 pixels per step to the row height on the next
        /// paint, and raises the font by _nFontStep. Starting at 12 points, two steps give 16
        /// points and 4 extra pixels per row.
        /// </summary>
        private void ZoomIn()
        {
            if (_zoomStep > -ZOOM_MAXSTEPS)
            {
                _zoomStep--;
                increaseFont();

            }
        }
        private void increaseFont()
        {
            try
            {
                // Builds a new Font on every step. The size only ever moves by _nFontStep from the
                // value set through ListViewItemFont.
                _fontSize += _nFontStep;
                Font = new Font("TpsFont.Font10b", _fontSize, FontStyle.Bold);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "increaseFont", ex);
            }

        }

        /// <summary>
        /// Opposite of ZoomIn: raises _zoomStep, shrinking rows by 2 pixels and the font by
        /// _nFontStep per step, up to ZOOM_MAXSTEPS.
        /// </summary>
        private void ZoomOut()
        {
            if (_zoomStep < ZOOM_MAXSTEPS)
            {
                _zoomStep++;
                decreaseFont();

            }
        }
        private void decreaseFont()
        {
            try
            {
                _fontSize -= _nFontStep;
                Font = new Font("TpsFont.Font10b", _fontSize, FontStyle.Bold);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "decreaseFont", ex);
            }
        }

        /// <summary>
        /// Shows the wait cursor while handlers run. finally restores the default cursor even when
        /// a handler throws.
        /// </summary>
        protected virtual void OnItemCheck(ItemCheckEventArgs e)
        {
            if (this.ItemCheck != null)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.ItemCheck(this, e);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnItemCheck", ex);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }
        /// <summary>
        /// Same cursor handling as OnItemCheck, because activation handlers may take time.
        /// </summary>
        protected virtual void OnItemActivate(EventArgs e)
        {
            if (this.ItemActivate != null)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this.ItemActivate(this, e);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnItemActivate", ex);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        protected void OnScopeChange(EventArgs e)
        {
            try
            {
                if (this.ScopeChange != null)
                {
                    this.ScopeChange(this, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnScopeChange", ex);
            }
        }

        /// <summary>
        /// Exceptions from ColumnClick handlers go to HandleException, unlike the GenerateException
        /// used by the other raisers.
        /// </summary>
        protected void OnColumnClick(ColumnClickEventArgs args)
        {
            try
            {
                if (ColumnClick != null)
                {
                    ColumnClick(this, args);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, "OnColumnClick", ex);
            }
        }

        protected void OnTapAndHold(EventArgs e)
        {
            try
            {
                if (this.TapAndHold != null)
                {
                    this.TapAndHold(this, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnTapAndHold", ex);
            }
        }

        /// <summary>
        /// Recomputes the page size with the row height of the last paint and invalidates
        /// everything. Button rectangles follow on the next paint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                int heightLeft = 0;
                if (ColumnHeaderEnabled)
                {
                    heightLeft += this._colHeaderHeight;
                }

                CalcItemsPerPage();
                base.OnResize(e);
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnResize", ex);
            }
        }

        /// <summary>
        /// Skipping the base erase means the screen is not cleared before the buffered bitmap is
        /// copied over it, which would otherwise flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // the background is drawn in OnPaint
        }

        /// <summary>
        /// Double-buffers every paint: the list is drawn into a bitmap of client size, or 1x1 when
        /// a dimension is zero because a Bitmap needs positive sizes, and then copied to the
        /// screen. During tap-and-hold only a red dot is drawn on the empty bitmap. The timer
        /// invalidated just the dot's area, so only that clip reaches the screen and the rest keeps
        /// its earlier pixels.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap doubleBitmap = null;
            Graphics doubleGraphics = null;

            try
            {
                // Cleared on each paint, so the closing state from ContextMenu_MenuLostFocus lasts
                // at most until the next repaint.
                _menuFormClosing = false;

                if (!_suspendLayOut)
                {
                    if (this.ClientSize.Width == 0 || this.ClientSize.Height == 0)
                    {
                        doubleBitmap = new Bitmap(1, 1);
                    }
                    else
                    {
                        doubleBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                    }

                    doubleGraphics = Graphics.FromImage(doubleBitmap);

                    if (this._tapAndHoldActivated)
                    {
                        _solidBrush.Color = Color.Red;
                        doubleGraphics.FillEllipse(_solidBrush, _tapAndHoldRect);
                        // Advances the stored rectangle after drawing, so the next invalidated
                        // area is the following animation position.
                        _tapAndHoldRect = CalcTapAndHoldRect(_tapAndHoldCounter);
                    }
                    else
                    {
                        ReCreateImage(doubleGraphics);
                    }

                    e.Graphics.DrawImage(doubleBitmap, 0, 0);

                }

                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnPaint", ex);
            }
            finally
            {
                // Bitmap and Graphics are disposed in finally so a failing draw does not leak
                // either object.
                if (doubleBitmap != null)
                {
                    doubleBitmap.Dispose();
                    doubleBitmap = null;
                }
                if (doubleGraphics != null)
                {
                    doubleGraphics.Dispose();
                    doubleGraphics = null;
                }
            }
        }
        /// <summary>
        /// Unlike the other raisers it has no local try. A throwing handler ends in the catch of
        /// the SelectedIndex setter.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (this.SelectedIndexChanged != null)
            {
                this.SelectedIndexChanged(this, e);
            }

        }

        /// <summary>
        /// Shows the text of the column under x in a borderless form above the touch point. Nothing
        /// is shown when the top-level form's type is named TpsDRAVEVIOMenu, or when no text on the
        /// list was shortened.
        /// </summary>
        private void DrawToolTip(ListViewItem item, int x, int y)
        {
            try
            {
                if (this.TopLevelControl.GetType().Name != "TpsDRAVEVIOMenu" && _isTruncated)
                {
                    string txt = string.Empty;
                    int width = 0;
                    int height = 19;
                    Graphics graph = this.CreateGraphics();

                    bool multiLine = false;
                    bool toBig = false;
                    // The item's main text is the fallback when x lies beyond all columns.
                    txt = item.Text.TrimStart(' ');
                    int topItemWidth = 0;

                    // Finds the column under x by summing widths from 0. width is the caption-font
                    // text width plus 5. multiLine is set when the list-font text exceeds the
                    // column minus a row height. toBig is set when the tooltip would be wider than
                    // the list.
                    for (int i = 0; i < _columnHeaders.Count; i++)
                    {
                        if (topItemWidth + _columnHeaders[i].Width > x)
                        {
                            txt = item.SubItems[i].Text;
                            width = (int)graph.MeasureString(txt, TpsFont.CaptionFont).Width + 5;
                            if (graph.MeasureString(txt, this.Font).Width > _columnHeaders[i].Width - _rowHeight)
                            {
                                multiLine = true;
                            }

                            if (width <= this.Width)
                            {
                                break;
                            }
                            else
                            {
                                toBig = true;
                                break;
                            }
                        }
                        else
                        {
                            topItemWidth += _columnHeaders[i].Width;
                        }
                    }
                    // The shared form is built once. Its text box is disabled, so the tooltip
                    // cannot take input.
                    if (_toolTipForm == null)
                    {
                        _toolTipForm = new Form();
                        _toolTipForm.FormBorderStyle = FormBorderStyle.None;
                        _toolTipForm.LostFocus += new System.EventHandler(this._toolTipForm_LostFocus);

                        _toolTipTextBox = new TextBox();
                        _toolTipTextBox.Location = new Point(-1, -1);
                        _toolTipTextBox.BorderStyle = BorderStyle.FixedSingle;
                        _toolTipTextBox.Font = TpsFont.CaptionFont;
                        _toolTipTextBox.Multiline = false;
                        _toolTipTextBox.WordWrap = false;
                        _toolTipTextBox.BackColor = Color.FromArgb(255, 255, 216);
                        _toolTipTextBox.Enabled = false;

                        _toolTipForm.Controls.Add(_toolTipTextBox);
                    }

                    Point showHere = new Point();
                    // A fitting tooltip is centred on x and placed 39 pixels above the press
                    // (height 19 plus 20), in screen coordinates. It is then clamped to a 10-pixel
                    // margin within the top-level control's width. Example: x 100 and width 80
                    // give a local X of 60.
                    if (!toBig)
                    {
                        _toolTipTextBox.Multiline = false;
                        _toolTipTextBox.WordWrap = false;

                        showHere = new Point(x - (width / 2), y - height - 20);
                        showHere = this.PointToScreen(showHere);

                        if (showHere.X + width + 10 > this.TopLevelControl.Width)
                        {
                            showHere.X = this.TopLevelControl.Width - width - 10;
                        }
                        else if (showHere.X < 10)
                        {
                            showHere.X = 10;
                        }
                        _toolTipTextBox.Size = new Size(width + 2, height + 2);
                    }
                    else
                    {
                        // An oversized tooltip wraps across the list width minus 10, starting at x
                        // 5. The height is multiplied by an estimated line count: width 700 on a
                        // 300-pixel list gives 700/300+1 = 3 lines, so 57 pixels.
                        _toolTipTextBox.Multiline = true;
                        _toolTipTextBox.WordWrap = true;

                        showHere = new Point(5, y - height - 40);
                        showHere = this.PointToScreen(showHere);

                        // fake an roughly number of text lines to be displayed
                        height *= (width / this.Width) + 1;
                        width = this.Width - 10;

                        _toolTipTextBox.Size = new Size(width + 2, height + 2);
                    }

                    _toolTipTextBox.Text = txt.Replace("\"", "");

                    // ShowInTaskbar is reached by reflection and set only when the property
                    // exists, so the same code also runs on Windows CE.
                    if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    {
                        System.Reflection.PropertyInfo ShowInTaskbar = _toolTipForm.GetType().GetProperty("ShowInTaskbar");
                        if (ShowInTaskbar != null)
                        {
                            ShowInTaskbar.SetValue(_toolTipForm, false, null);
                        }
                    }

                    // The form is shown only when the text overflows its column. Size and location
                    // are assigned after that.
                    if (multiLine)
                    {
                        _toolTipForm.Show();
                    }

                    _toolTipForm.Size = new Size(width, height);
                    _toolTipForm.Location = showHere;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, "DrawToolTip", ex);
            }
        }

        /// <summary>
        /// A press right after the context menu closed is consumed, so the tap that dismissed the
        /// menu changes nothing. Otherwise the mouse is captured so the release arrives here even
        /// off the control. The press is tested against the header band, scroll buttons, zoom
        /// buttons and finally items, in that order. Only the item branch selects and may start
        /// tap-and-hold.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                if (_menuFormClosing)
                {
                    _menuFormClosing = false;
                    _mouseUpEnabled = false;
                }
                else
                {
                    _touchLocationY = e.Y;
                    _touchScrollingEnabled = true;

                    ListViewItem item = null;

                    this.Capture = true;

                    Point tapAndHoldPoint = new Point(e.X, e.Y);

                    int yOffset = GetYOffset();
                    int index = -1;

                    if (_items.Count > 0)
                    {
                        index = GetIndexPressed(e);
                        // Presses in the header band go to sorting only when headers are shown.
                        // Otherwise the same area belongs to rows and buttons.
                        if (e.Y < _colHeaderHeight && ColumnHeaderEnabled)
                        {
                            ColumnHeaderClicked(e);
                        }
                        else
                        {
                            bool scrollRegionClicked;
                            ScrollType scrollType = GetScrollPressed(e, out scrollRegionClicked);
                            if (scrollType != ScrollType.None)
                            {
                                this.Scroll(scrollType);
                            }
                            else
                            {
                                int zoomDirection = 0;
                                if (!scrollRegionClicked)
                                {
                                    zoomDirection = GetZoomPressed(e, ref scrollRegionClicked);
                                }
                                if (zoomDirection != 0)
                                {
                                    if (zoomDirection > 0)
                                        ZoomOut();
                                    else
                                        ZoomIn();

                                }
                                else
                                {
                                    // A press on a button area, shown or hidden, selects nothing
                                    // unless SelectionEnabledOverScrollbuttons is on.
                                    if (this._selectionEnabledOverScrollButtons || !scrollRegionClicked)
                                    {
                                        // Taps right of _selectionWidth or off any item select
                                        // nothing.
                                        if (e.X < _selectionWidth && index >= 0 && index <= _items.Count - 1)
                                        {
                                            item = _items[index];
                                            if (item.Enabled)
                                            {
                                                _mouseUpEnabled = true;
                                                // The previous index is kept so OnMouseUp can
                                                // restore the selection when the finger is released
                                                // elsewhere.
                                                _previousSelectedIndex = SelectedIndex;
                                                SelectedIndex = index;
                                            }
                                            _solidBrush.Color = SelectionColor;
                                            // Refresh paints synchronously, so the highlight
                                            // appears before the long-press timer starts. In
                                            // multi-select the setter already toggled Selected, so
                                            // the flag is left as it is.
                                            if (item != null && item.Enabled && !_multiSelect)
                                            {
                                                bool selected = item.Selected;
                                                item.Selected = true;
                                                // The following refresh is required to show the 
                                                // black text while the row is highlighted.
                                                this.Refresh();
                                                item.Selected = selected;
                                            }
                                            else
                                            {
                                                this.Refresh();
                                            }

                                            // Tap-and-hold starts only for an enabled item when a
                                            // context menu is set. The press point becomes the
                                            // animation centre and menu position.
                                            if (this.ContextMenu != null && item != null && item.Enabled)
                                            {
                                                _tapAndHoldPoint = tapAndHoldPoint;
                                                _tapAndHoldActivated = true;
                                                this.StartTapAndHoldTimer();
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }


                }
                // Once any text has been shortened, every press starts the tooltip timer for the
                // current selected item at the press point.
                if (this._isTruncated)
                {
                    this._toolTipPoint = new Point(e.X, e.Y);
                    this._toolTipItem = this.SelectedItem;
                    this.StartToolTipTimer();
                }

                // The base MouseDown event is raised only for the left button.
                if (e.Button == MouseButtons.Left)
                {
                    base.OnMouseDown(e);
                }


            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnMouseDown", ex);
            }
        }

        /// <summary>
        /// Not calling the base also means MouseMove subscribers get no events from this control.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // we want our own scroll mechanism for that purpose we killed the control scroller
        }

        /// <summary>
        /// Ends a press. Any tap-and-hold animation is cancelled and cleared from the screen. If
        /// the press selected an item, a release on that same item toggles its check box and raises
        /// ItemActivate and ItemCheck unless a tooltip appeared. A release elsewhere restores the
        /// earlier selection. A header press only releases the pressed headers. Any tooltip is
        /// hidden, and a synchronous refresh shows the final state.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            _touchScrollingEnabled = false;

            try
            {
                this.Capture = false;

                CheckState newCheckedState = CheckState.Unchecked;

                if (_tapAndHoldActivated == true)
                {
                    _tapAndHoldActivated = false;
                    this.StopTapAndHoldTimer();
                    this.Invalidate();
                }

                if (_mouseUpEnabled == true)
                {
                    int yOffset = GetYOffset();
                    int index = -1;

                    if (_items.Count > 0)
                    {

                        index = GetIndexPressed(e);

                        // Without ShowSelection and with no menu open, the pressed item's
                        // highlight ends here, while its index stays stored as SelectedIndex.
                        if ( !_showSelection && !_contextMenuOpen && this._selectedIndex != -1)
                        {
                            this.SelectedItem.Selected = false;
                        }

                        if (index >= 0 && index <= _items.Count - 1)
                        {
                            if (index == _selectedIndex)
                            {
                                // A checked item becomes unchecked. An unchecked item becomes
                                // checked, and in single-select mode all others are cleared first,
                                // so at most one item is checked.
                                if (_checkBoxes == true)
                                {
                                    ListViewItem item = _items[index];
                                    if (item.Checked)
                                    {
                                        item.Checked = false;
                                        newCheckedState = CheckState.Checked;
                                    }
                                    else
                                    {
                                        if (_multiSelect == false)
                                        {
                                            foreach (ListViewItem lv in this.Items)
                                            {
                                                lv.Checked = false;
                                            }
                                        }
                                        item.Checked = true;
                                    }
                                }

                                if (!_toolTipActive)
                                {
                                    this.OnItemActivate(EventArgs.Empty);

                                    // newCheckedState holds the state before the toggle and is
                                    // passed as the current value, with state as its opposite new
                                    // value. Unchecking reports Checked to Unchecked, and anything
                                    // else reports Unchecked to Checked.
                                    CheckState state = (newCheckedState == CheckState.Checked) ? CheckState.Unchecked : CheckState.Checked;
                                    ItemCheckEventArgs ieArgs = new ItemCheckEventArgs(index, state, newCheckedState);
                                    this.OnItemCheck(ieArgs);
                                }
                            }

                            _toolTipActive = false;
                        }
                        else
                        {
                            if (this.SelectedIndex >= 0 && this.SelectedIndex <= _items.Count - 1)
                            {
                                _items[this.SelectedIndex].Selected = false;
                            }

                            // Going back to the earlier index through the setter raises
                            // SelectedIndexChanged again. The restored item is then marked only
                            // when ShowSelection is on.
                            this.SelectedIndex = _previousSelectedIndex;

                            if (!_contextMenuOpen && this._selectedIndex != -1)
                            {
                                _items[this.SelectedIndex].Selected = _showSelection;
                            }
                        }
                    }
                    else
                    {
                        if (this.SelectedIndex >= 0 && this.SelectedIndex <= _items.Count - 1)
                        {
                            _items[this.SelectedIndex].Selected = false;
                        }

                        this.SelectedIndex = _previousSelectedIndex;

                        if (!_contextMenuOpen && this._selectedIndex != -1)
                        {
                            _items[this.SelectedIndex].Selected = _showSelection;
                        }
                    }
                    _mouseUpEnabled = false;
                }
                else if (this._columnMouseUpEnabled == true)
                {
                    // Clears the pressed look on every column after a header press.
                    foreach (ColumnHeader col in _columnHeaders)
                    {
                        col.Pressed = false;
                        this._columnMouseUpEnabled = false;
                    }
                }

                // The tooltip lives only while the finger is down. Releasing hides it and resets
                // the flag that blocked activation.
                if (this._isTruncated)
                {
                    if (_toolTipForm != null)
                    {
                        _toolTipForm.Hide();
                    }
                    this.StopToolTipTimer();
                    this._toolTipActive = false;
                }

                base.OnMouseUp(e);

                // Refresh instead of Invalidate so the unpressed state is painted before control
                // returns to the caller.
                this.Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnMouseUp", ex);
            }
        }

        #endregion

        #region [Tps.Windows.Forms.ListView: inner classes]
        /// <summary>
        /// Item list backed by CollectionBase. Each item receives a back-reference to the owner on
        /// insert and loses it on removal or clear. Each change is reported so the owner can shift
        /// the selected index and repaint. Sort and Reverse work on InnerList, which bypasses those
        /// hooks, so reordering raises no per-item callbacks.
        /// </summary>
        public class ListViewItemCollection : CollectionBase
        {
            private ListView _owner;
            private ListViewItem[] _oldItems;

            public ListViewItem this[int index]
            {
                set
                {
                    try
                    {
                        ListViewItem item = (ListViewItem)List[index];
                        // Replacing an item is a removal followed by an insert, so the owner sees
                        // ItemRemoved then ItemAdded. Assigning null only removes. If the replaced
                        // item was selected, the selection ends up cleared.
                        if (item != value)
                        {
                            List.RemoveAt(index);

                            if (value != null)
                            {
                                List.Insert(index, value);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GenerateException(this, "set this[int index]", ex);
                    }
                }
                get
                {
                    return ((ListViewItem)List[index]);
                }
            }

            #region[ListViewItemCollection methods]
            internal ListViewItemCollection(ListView owner)
            {
                this._owner = owner;
                this._oldItems = null;
            }
            protected override void OnInsertComplete(int index, object value)
            {
                try
                {
                    ((ListViewItem)value)._listView = this._owner;
                    base.OnInsertComplete(index, value);
                    _owner.ItemAdded(index);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnInsertComplete", ex);
                }
            }
            protected override void OnRemoveComplete(int index, object value)
            {
                try
                {
                    ((ListViewItem)value)._listView = null;
                    base.OnRemoveComplete(index, value);
                    _owner.ItemRemoved(index);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnRemoveComplete", ex);
                }
            }
            /// <summary>
            /// CollectionBase does not report each item on Clear, so the items are copied aside
            /// here to be detached in OnClearComplete.
            /// </summary>
            protected override void OnClear()
            {
                try
                {
                    this._oldItems = new ListViewItem[List.Count];
                    List.CopyTo(_oldItems, 0);
                    base.OnClear();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnClear", ex);
                }
            }

            protected override void OnClearComplete()
            {
                try
                {
                    if (this._oldItems != null)
                    {
                        foreach (ListViewItem item in this._oldItems)
                        {
                            item._listView = null;
                        }
                    }
                    this._oldItems = null;
                    base.OnClearComplete();
                    this._owner.ItemsClear();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnClearComplete", ex);
                }
            }
            /// <summary>
            /// Sorts with the given comparer, then gives items the comparer finds equal a defined
            /// order by the first column, ascending with that column's HeaderSorter. This step is
            /// skipped when the first column is the sort column. Runs of equal items are contiguous
            /// after the first sort, and each run of two or more is sorted in place.
            /// </summary>
            internal void Sort(System.Collections.IComparer comparer)
            {
                int start;
                int end;

                try
                {
                    InnerList.Sort(comparer);

                    // now apply for multi column header
                    if ((this._owner._columnHeaders != null) &&
                        (this._owner._columnHeaders.Count > 0) &&
                        (this._owner._sortColumn != this._owner._columnHeaders[0]))
                    {
                        IComparer firstColumnComparer = new ColumnHeaderComparer(0, _owner._columnHeaders[0].HeaderSorter, SortOrder.Ascending);
                        for (start = 0; start < InnerList.Count; start = end)
                        {
                            // Select out the elements that were equal
                            for (end = start + 1; end < InnerList.Count && comparer.Compare(InnerList[start], InnerList[end]) == 0; ++end) ;
                            // Select from start of equal elements up to just before 
                            // the first element of previous group
                            if (start + 1 != end)
                            {
                                InnerList.Sort(start, end - start, firstColumnComparer);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Sort", ex);
                }
            }

            /// <summary>
            /// Reverses InnerList in place without per-item callbacks. The selected index is not
            /// adjusted here.
            /// </summary>
            internal void Reverse()
            {
                try
                {
                    InnerList.Reverse();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Reverse", ex);
                }
            }

            public virtual bool Contains(ListViewItem item)
            {
                try
                {
                    return List.Contains(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Contains", ex);
                }
                return false;
            }
            public virtual int IndexOf(ListViewItem item)
            {
                try
                {
                    return List.IndexOf(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "IndexOf", ex);
                }
                return -1;
            }
            /// <summary>
            /// Returns the new position. OnInsertComplete has already attached the item and told
            /// the owner by then. -1 reports a failure routed through the handler.
            /// </summary>
            public virtual int Add(ListViewItem item)
            {
                try
                {
                    return List.Add(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Add", ex);
                }
                return -1;
            }
            public virtual void Remove(ListViewItem item)
            {
                try
                {
                    // CollectionBase throws when asked to remove an item it does not hold, so the
                    // check makes removing an absent item a silent no-op.
                    if (List.Contains(item))
                    {
                        List.Remove(item);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Remove", ex);
                }
            }
            /// <summary>
            /// Returns the inserted item for chaining, or null when the insert failed.
            /// </summary>
            public virtual ListViewItem Insert(int index, ListViewItem item)
            {
                try
                {
                    List.Insert(index, item);
                    return item;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Insert", ex);
                }
                return null;
            }

            #endregion
        }

        /// <summary>
        /// Column list with the same back-reference handling as the item list. Its changes only
        /// repaint the owner, since column count and widths are read again during each paint.
        /// </summary>
        public class ColumnHeaderCollection : CollectionBase
        {
            private ListView _owner;
            private ColumnHeader[] _oldItems;

            public ColumnHeader this[int index]
            {
                set
                {
                    try
                    {
                        ColumnHeader item = (ColumnHeader)List[index];
                        if (item != value)
                        {
                            List.RemoveAt(index);

                            if (value != null)
                            {
                                List.Insert(index, value);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GenerateException(this, "set this[int index]", ex);
                    }
                }
                get
                {
                    return ((ColumnHeader)List[index]);
                }
            }

            #region [ColumnHeaderCollection methods]
            internal ColumnHeaderCollection(ListView owner)
            {
                this._owner = owner;
                this._oldItems = null;
            }

            protected override void OnInsertComplete(int index, object value)
            {
                try
                {
                    ((ColumnHeader)value)._listView = this._owner;
                    base.OnInsertComplete(index, value);
                    _owner.Invalidate();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnInsertComplete", ex);
                }
            }
            protected override void OnRemoveComplete(int index, object value)
            {
                try
                {
                    ((ColumnHeader)value)._listView = null;
                    base.OnRemoveComplete(index, value);
                    _owner.Invalidate();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnRemoveComplete", ex);
                }
            }
            protected override void OnClear()
            {
                try
                {
                    this._oldItems = new ColumnHeader[List.Count];
                    List.CopyTo(_oldItems, 0);
                    base.OnClear();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnClear", ex);
                }
            }

            protected override void OnClearComplete()
            {
                try
                {
                    if (this._oldItems != null)
                    {
                        foreach (ColumnHeader col in this._oldItems)
                        {
                            col._listView = null;
                        }
                    }
                    this._oldItems = null;
                    base.OnClearComplete();
                    this._owner.Invalidate();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnClearComplete", ex);
                }
            }

            public virtual bool Contains(ColumnHeader item)
            {
                try
                {
                    return List.Contains(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Contains", ex);
                }
                return false;
            }
            public virtual int IndexOf(ColumnHeader item)
            {
                try
                {
                    return List.IndexOf(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "IndexOf", ex);
                }
                return -1;
            }
            public virtual int Add(ColumnHeader item)
            {
                try
                {
                    return List.Add(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Add", ex);
                }
                return -1;
            }
            /// <summary>
            /// Creates, configures and appends a column in one call. The returned header can be
            /// adjusted further.
            /// </summary>
            public virtual ColumnHeader Add(string str, int width, HorizontalAlignment textAlign)
            {
                try
                {
                    ColumnHeader colHeader = new ColumnHeader();
                    colHeader.Text = str;
                    colHeader.Width = width;
                    colHeader.TextAlign = textAlign;

                    List.Add(colHeader);

                    return colHeader;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Add", ex);
                }
                return null;
            }
            public virtual void Remove(ColumnHeader item)
            {
                try
                {
                    if (List.Contains(item))
                    {
                        List.Remove(item);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Remove", ex);
                }
            }
            public virtual ColumnHeader Insert(int index, ColumnHeader item)
            {
                try
                {
                    List.Insert(index, item);
                    return item;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Insert", ex);
                }
                return null;
            }
            #endregion

        }
        #endregion

        #region[Private: inner enums]

        /// <summary>
        /// None is what GetScrollPressed returns when no shown button was hit.
        /// </summary>
        private enum ScrollType
        {
            ScrollUp,
            ScrollDown,
            PageUp,
            PageDown,
            None
        }

        /// <summary>
        /// Which button pairs are shown. It is set by EnableScrollButtons during paint and reused
        /// for hit tests.
        /// </summary>
        private enum ScrollButtonState
        {
            None,
            ScrollUp,
            ScrollDown,
            ScrollUpAndDown
        }
        #endregion

        #region [Public: properties]
        public ListViewItemCollection Items
        {
            get
            {
                return _items;
            }
        }
        /// <summary>
        /// With check boxes on, rows take the check box image height unless ItemHeigth is set, and
        /// the selection is no longer filled.
        /// </summary>
        public bool CheckBoxes
        {
            set
            {
                try
                {
                    if (value != this.CheckBoxes)
                    {
                        _checkBoxes = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set CheckBoxes", ex);
                }
            }
            get
            {
                return _checkBoxes;
            }
        }
        public ColumnHeaderCollection Columns
        {
            get
            {
                return _columnHeaders;
            }
        }
        /// <summary>
        /// Changing the view brings item 0 back into view, which scrolls to the top when the list
        /// is currently longer than a page, and repaints with the new layout.
        /// </summary>
        public View View
        {
            set
            {
                try
                {
                    if (_view != value)
                    {
                        _view = value;
                        if (_items.Count > 0)
                        {
                            EnsureVisible(0);
                        }
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set View", ex);
                }
            }
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Setting a comparer sorts immediately and keeps the selection on the same item. A null
        /// value is only stored, since Sort ignores a null comparer.
        /// </summary>
        public IComparer ListViewItemSorter
        {
            set
            {
                try
                {
                    _listViewItemSorter = value;
                    this.Sort(_listViewItemSorter);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set ListViewItemSorter", ex);
                }
            }
            get
            {
                return _listViewItemSorter;
            }
        }

        /// <summary>
        /// Only stores the order. Nothing is re-sorted until Sort or a header click uses it.
        /// </summary>
        public SortOrder Sorting
        {
            set
            {
                try
                {
                    _sortOrder = value;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set Sorting", ex);
                }
            }
            get
            {
                return this._sortOrder;
            }
        }
        /// <summary>
        /// In LargeIcon this list's image height becomes the row height on the next paint, unless
        /// ItemHeigth or check boxes take priority.
        /// </summary>
        public ImageList LargeImageList
        {
            set
            {
                try
                {
                    if (this._largeImageList != value)
                    {
                        _largeImageList = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set LargeImageList", ex);
                }
            }
            get
            {
                return _largeImageList;
            }
        }
        /// <summary>
        /// Used by SmallIcon, Details and List for item images and automatic row height.
        /// </summary>
        public ImageList SmallImageList
        {
            set
            {
                try
                {
                    if (this._smallImageList != value)
                    {
                        _smallImageList = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set SmallImageList", ex);
                }
            }
            get
            {
                return this._smallImageList;
            }
        }
        /// <summary>
        /// Source of the per-cell images drawn at the left of each sub-item that has an image
        /// index.
        /// </summary>
        public ImageList SubItemsImageList
        {
            set
            {
                try
                {
                    if (this._subItemsImageList != value)
                    {
                        _subItemsImageList = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set SubItemsImageList", ex);
                }
            }
            get
            {
                return _subItemsImageList;
            }
        }
        
        public bool ShowNumberOfItems
        {
            set
            {
                try
                {
                    if (_showNofItems != value)
                    {
                        _showNofItems = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set ShowNumberOfItems", ex);
                }
            }
            get
            {
                return _showNofItems;
            }
        }


        public int listviewLoactionWidth
        {
            get
            {
                return this._listviewLocationWidth;
            }
            set
            {
                this._listviewLocationWidth = value;
            }
        }
        
        /// <summary>
        /// When false, EnableScrollButtons reports no buttons, so none are drawn and no scroll is
        /// triggered.
        /// </summary>
        public bool Scrollable
        {
            set
            {
                try
                {
                    if (this._scrollable != value)
                    {
                        _scrollable = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set Scrollable", ex);
                }
            }
            get
            {
                return this._scrollable;
            }
        }
        
        
        /// <summary>
        /// Turning multi-select off clears every item's Checked and Selected flags. The selected
        /// item is then re-marked according to ShowSelection. Turning it on keeps the existing
        /// flags.
        /// </summary>
        public bool MultiSelect
        {
            set
            {
                try
                {
                    if (this._multiSelect != value)
                    {
                        _multiSelect = value;
                        if (!_multiSelect)
                        {
                            foreach (ListViewItem item in _items)
                            {
                                item.Checked = false;
                                item.Selected = false;
                            }
                            if (_selectedIndex > -1 && _selectedIndex < _items.Count)
                            {
                                _items[_selectedIndex].Selected = _showSelection;
                            }
                        }
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set MultiSelect", ex);
                }
            }
            get
            {
                return this._multiSelect;
            }
        }

        /// <summary>
        /// Returns null both for no selection and for an index beyond the list.
        /// </summary>
        public ListViewItem SelectedItem
        {
            get
            {
                if (_selectedIndex != -1 && _selectedIndex < _items.Count)
                {
                    return _items[_selectedIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// In single-select mode a new value clears every Selected flag, then marks the new item.
        /// In multi-select the chosen item's flag toggles and the control repaints even when the
        /// index is unchanged. A disabled or out-of-range value stores -1. The change event fires
        /// only when the stored index moved, e.g. from 2 to 5.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                try
                {
                    bool raiseChangeEvent = _selectedIndex != value;
                    bool invalidate = raiseChangeEvent;

                    int currentScollIndex = _currentScrollIndex;

                    if (raiseChangeEvent && !_multiSelect)
                    {
                        // clear old selection
                        foreach (ListViewItem item in _items)
                        {
                            item.Selected = false;
                        }
                    }

                    if (value < _items.Count && value >= 0 && _items[value].Enabled)
                    {
                        _selectedIndex = value;
                        if (_multiSelect)
                        {
                            invalidate = true;
                            _items[_selectedIndex].Selected = !_items[_selectedIndex].Selected;
                        }
                        else
                        {
                            _items[_selectedIndex].Selected = true;
                        }
                    }
                    else
                    {
                        _selectedIndex = -1;
                    }

                    if (currentScollIndex != this._currentScrollIndex)
                    {
                        OnScopeChange(EventArgs.Empty);
                    }
                    if (invalidate)
                    {
                        this.Invalidate();
                    }
                    if (raiseChangeEvent)
                    {
                        this.OnSelectedIndexChanged(EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set SelectedIndex", ex);
                }
            }
        }
        /// <summary>
        /// Read-only view of the first visible index. Use TopItemIndex or EnsureVisible to move it.
        /// </summary>
        public int CurrentScrollIndex
        {
            get
            {
                return _currentScrollIndex;
            }
        }

        /// <summary>
        /// Clears every item's Selected flag, then marks the selected item only if selections are
        /// now shown. With ShowSelection off the index stays while no row is marked.
        /// </summary>
        public bool ShowSelection
        {
            set
            {
                try
                {
                    if (_showSelection != value)
                    {
                        _showSelection = value;
                        foreach (ListViewItem item in _items)
                        {
                            item.Selected = false;
                        }

                        if (_selectedIndex > -1 && _selectedIndex < _items.Count)
                        {
                            _items[_selectedIndex].Selected = _showSelection;
                        }

                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set ShowSelection", ex);
                }
            }
            get
            {
                return _showSelection;
            }
        }

        /// <summary>
        /// The item in the first visible row, or null for an empty list. An index left beyond the
        /// list ends in the catch and also returns null.
        /// </summary>
        public ListViewItem TopItem
        {
            get
            {
                try
                {
                    if (_items.Count > 0)
                    {
                        return _items[_currentScrollIndex];
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "get TopItem", ex);
                }
                return null;
            }
        }
        public bool SelectionEnabledOverScrollbuttons
        {
            set
            {
                this._selectionEnabledOverScrollButtons = value;
            }
            get
            {
                return this._selectionEnabledOverScrollButtons;
            }
        }

        /// <summary>
        /// Backed by TextColor, the colour of unselected enabled item text, not the base ForeColor.
        /// </summary>
        public override Color ForeColor
        {
            set
            {
                try
                {
                    if (this.TextColor != value)
                    {
                        this.TextColor = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set ForeColor", ex);
                }
            }
            get
            {
                return this.TextColor;
            }
        }
        /// <summary>
        /// None hides the header band. Any style other than Clickable shows headers but disables
        /// sorting on click. Changing it does not repaint.
        /// </summary>
        public ColumnHeaderStyle HeaderStyle
        {
            set
            {
                _columnHeaderStyle = value;
            }
            get
            {
                return _columnHeaderStyle;
            }
        }
        public bool Zoomable
        {
            set
            {
                if (_zoomable != value)
                {
                    _zoomable = value;
                    this.Invalidate();
                }
            }
            get
            {
                return _zoomable;
            }
        }
        /// <summary>
        /// Sets only the base size that zoom steps adjust. Font itself changes only on the next
        /// zoom step.
        /// </summary>
        public float ListViewItemFont
        {
            set
            {
                _fontSize = value;
            }
            get
            {
                return _fontSize;
            }
        }
        /// <summary>
        /// Chooses one of the three button rectangle sets in CalcRowHeigh_Scrolls on the next
        /// paint.
        /// </summary>
        public ScrollImageSize ScrollButtonSize
        {
            set
            {
                _waterMarkSize = value;
            }
            get
            {
                return _waterMarkSize;
            }
        }
        #endregion


        #region[Private: properties]

        private string ListCounter
        {
            get
            {
                return _listCounter;
            }
        }
        private Color BorderColor
        {
            set
            {
                _colorBorder = value;
            }
            get
            {
                return _colorBorder;
            }
        }
        

        private Color DisabledColor
        {
            set
            {
                _colorDisabled = value;
            }
            get
            {
                return _colorDisabled;
            }
        }

        private Color TextColor
        {
            set
            {
                _colorText = value;
            }
            get
            {
                return _colorText;
            }
        }
        private Color ColumnHeaderColor
        {
            set
            {
                _colorColumnHeader = value;
            }
            get
            {
                return _colorColumnHeader;
            }
        }

        private Color InfoColor
        {
            set
            {
                _colorInfo = value;
            }
            get
            {
                return _colorInfo;
            }
        }
        private int PaddingTop
        {
            set
            {
                _paddingTop = value;
            }
            get
            {
                return _paddingTop;
            }
        }
        private int PaddingLeft
        {
            set
            {
                _paddingLeft = value;
            }
            get
            {
                return _paddingLeft;
            }
        }
        private int ImagesSpace
        {
            set
            {
                _imageSpace = value;
            }
            get
            {
                return _imageSpace;
            }
        }

        /// <summary>
        /// Used as an inset for the header fill, counter and cell widths. The drawn border line
        /// stays one pixel wide, and zero hides it.
        /// </summary>
        public int BorderSize
        {
            set
            {
                _borderSize = value;
            }
            get
            {
                return _borderSize;
            }
        }

        /// <summary>
        /// -1 restores automatic row height. Values below -1 are ignored. Any other value fixes the
        /// row height, to which the zoom offset is still added.
        /// </summary>
        public int ItemHeigth
        {
            set
            {
                try
                {
                    if ((value != this._itemHeight) && (value > -2))
                    {
                        this._itemHeight = value;
                        this.Invalidate();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set ItemHeigth", ex);
                }
            }
            get
            {
                return _itemHeight;
            }
        }
        private int ColumnHeaderHeigth
        {
            set
            {
                _colHeaderHeight = value;
            }
            get
            {
                return _colHeaderHeight;
            }
        }
        private int ColumnSpace
        {
            set
            {
                _columnSpace = value;
            }
            get
            {
                return _columnSpace;
            }
        }

        /// <summary>
        /// Headers appear only in Details view, with at least one column and a header style other
        /// than None. This gates header drawing, the row offset, the page size and header hit
        /// testing.
        /// </summary>
        private bool ColumnHeaderEnabled
        {
            get
            {
                try
                {
                    return (this.View == System.Windows.Forms.View.Details &&
                            _columnHeaders.Count > 0 &&
                            !(this._columnHeaderStyle == ColumnHeaderStyle.None));
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "get ColumnHeaderEnabled", ex);
                }
                return false;
            }
        }
        private bool AlwaysShowLatestAddedItem
        {
            set
            {
                _alwaysShowLatestAddedItem = value;
            }
            get
            {
                return _alwaysShowLatestAddedItem;
            }
        }
        private bool SortingEnabled
        {
            set
            {
                _sorting = value;
            }
            get
            {
                return _sorting;
            }
        }

        private Font FontColumnHeader
        {
            set
            {
                _fontColumnHeader = value;
            }
            get
            {
                return _fontColumnHeader;
            }
        }

        /// <summary>
        /// Ignored when the value is outside the list or when the whole list fits on the page
        /// computed last. In SmallIcon with more than one column the value is rounded down to a row
        /// start, so 10 with 3 columns becomes 9. A valid value repaints and raises ScopeChange.
        /// </summary>
        public int TopItemIndex
        {
            set
            {
                try
                {
                    if (value < _items.Count && value >= 0 && _items.Count > this._nofItemsInPage)
                    {
                        this._currentScrollIndex = value;

                        if (_view == System.Windows.Forms.View.SmallIcon && _columnHeaders.Count > 1)
                        {
                            int offsetInRow = _currentScrollIndex % _columnHeaders.Count;

                            if (_currentScrollIndex >= offsetInRow)
                            {
                                _currentScrollIndex -= offsetInRow;
                            }
                        }
                        this.Invalidate();
                        this.OnScopeChange(EventArgs.Empty);

                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set _currentScrollIndex", ex);
                }
            }
            get
            {
                return _currentScrollIndex;
            }
        }

        private int SelectionWidth
        {
            get
            {
                return _selectionWidth;
            }
            set
            {
                // Non-positive widths are ignored, so some part of the list always stays
                // selectable.
                if (value > 0)
                {
                    _selectionWidth = value;
                }
            }
        }

        #endregion

        #region[Private: member variables]
        public event PropertyChangedEventHandler PropertyChanged;


        private bool _scrollable = true;
        private string _listCounter = string.Empty;

        private ListViewItemCollection _items;
        private ColumnHeaderCollection _columnHeaders;
        private View _view;

        private Image _imgWaterMarkScrollUp, _imgWaterMarkScrollDown;
        private Image _imgWaterMarkPageUp, _imgWaterMarkPageDown;
        private Image _imgWaterMarkZoomIn, _imgWaterMarkZoomOut;
        private Image _imgCheckBoxChecked, _imgCheckBoxUnChecked;
        private Image _imgLVHLeft, _imgLVHMid, _imgLVHRight, _imgLVHSortUp, _imgLVHSortDown;
        private Image _imgLVHLeftPressed, _imgLVHMidPressed, _imgLVHRightPressed, _imgLVHSortUpPressed, _imgLVHSortDownPressed;
        private ImageList _smallImageList, _largeImageList, _subItemsImageList;


        private System.Drawing.Imaging.ImageAttributes _imageAttribute, _imageAttributeTransparent;

        /// <summary>
        /// Large unless ScrollButtonSize is set. It also serves as the fallback in the layout
        /// switch.
        /// </summary>
        private ScrollImageSize _waterMarkSize = ScrollImageSize.Large;
        /// <summary>
        /// Written by DrawWatermarks, read by DrawScrollIndicator and GetScrollPressed.
        /// </summary>
        private ScrollButtonState _scrollBarState;

        private Color _colorBorder, _colorDisabled, _colorText, _colorColumnHeader, _colorInfo;
        private SolidBrush _solidBrush;
        private Pen _pen;
        private Font _fontColumnHeader;

        /// <summary>
        /// Recomputed on every paint from the current size and button size. Hit tests use the
        /// values from the last paint.
        /// </summary>
        private Rectangle _destRectScrollUp, _destRectScrollDown;
        private Rectangle _destRectPageUp, _destRectPageDown;
        private Rectangle _destRectZoomIn, _destRectZoomOut;
        /// <summary>
        /// Area of the current tap-and-hold dot. It is both invalidated and filled by OnPaint.
        /// </summary>
        private Rectangle _tapAndHoldRect;
        private Point _tapAndHoldPoint;

        /// <summary>
        /// Points added or removed per zoom step.
        /// </summary>
        private int _nFontStep = 2;
        private int _selectionWidth;
        private int _paddingTop, _paddingLeft;
        private int _imageSpace;
        private int _borderSize;
        private int _columnSpace;
        /// <summary>
        /// Effective row height, including the zoom offset. _itemHeight holds the requested height,
        /// -1 for automatic.
        /// </summary>
        private int _rowHeight;
        private int _itemHeight;
        private int _colHeaderHeight;

        private int _selectedIndex;
        /// <summary>
        /// Ranges over -3..+3. Negative values mean zoomed in, with larger font and taller rows.
        /// </summary>
        private int _zoomStep;
        private int _previousSelectedIndex;
        private int _currentScrollIndex;
        /// <summary>
        /// Items that fit on one page. In SmallIcon this counts all slots, rows times columns.
        /// </summary>
        private int _nofItemsInPage;
        private int _tapAndHoldCounter;
        private int _paddingNumberItems;

        
        

        private bool _showNofItems;
        
        private bool _selectionEnabledOverScrollButtons;
        /// <summary>
        /// Set when a press selected an enabled item, so OnMouseUp knows to finish activation or
        /// restore the selection.
        /// </summary>
        private bool _mouseUpEnabled;
        private bool _columnMouseUpEnabled;
        private bool _suspendLayOut;
        private bool _sorting;
        private bool _alwaysShowLatestAddedItem;
        private bool _showSelection;
        /// <summary>
        /// True from an item press with a context menu until the release or the menu. It switches
        /// OnPaint to drawing only the animation dot.
        /// </summary>
        private bool _tapAndHoldActivated;
        /// <summary>
        /// Set when the context menu loses focus. The next press is consumed and the pressed
        /// highlight ends.
        /// </summary>
        private bool _menuFormClosing;
        private bool _multiSelect;
        private bool _checkBoxes;
        private bool _zoomable;

        private System.Windows.Forms.Timer _timer;

        private string _listCounterFrm;

        private System.Collections.IComparer _listViewItemSorter;
        private SortOrder _sortOrder;
        private ColumnHeader _sortColumn;

        /// <summary>
        /// True while the context menu opened by tap-and-hold is showing. It keeps that item
        /// highlighted and stops release handling from unmarking it.
        /// </summary>
        private bool _contextMenuOpen;

        private ColumnHeaderStyle _columnHeaderStyle;

        private int _listviewLocationWidth;

        /// <summary>
        /// Set by DrawListItems once any cell text was shortened. It enables the tooltip timer on
        /// presses.
        /// </summary>
        private bool _isTruncated;

        /// <summary>
        /// Font size that zoom steps modify. It is initialised from the constructor's font.
        /// </summary>
        private float _fontSize;

        private Int32 _touchLocationY = 0;
        private Boolean _touchScrollingEnabled;

        #endregion


        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Moves the selection to the item's current position after a reorder. A null item or the
        /// one already at SelectedIndex is skipped. The setter clears and re-marks the flags and
        /// raises SelectedIndexChanged because the index changed.
        /// </summary>
        internal void UpdateSelectedItem(ListViewItem item)
        {
            if (item != null && item != this.SelectedItem)
            {
                this.SelectedIndex = this.Items.IndexOf(item);
            }
        }

        /// <summary>
        /// Remembers the selected item before sorting so the selection follows that item to its new
        /// position. A null comparer leaves the list untouched.
        /// </summary>
        internal void Sort(System.Collections.IComparer comparer)
        {
            try
            {
                if (comparer != null)
                {
                    ListViewItem selectedItem = this.SelectedItem;
                    _items.Sort(comparer);
                    UpdateSelectedItem(selectedItem);
                    this.Invalidate();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "Sort", ex);
            }
        }

        /// <summary>
        /// For Ascending or Descending, the first column becomes the sort column and gets a
        /// case-insensitive sorter if it has none, then sorts itself. Without columns the items are
        /// sorted on index 0 with a case-insensitive comparer and the list's order. None leaves the
        /// order as is.
        /// </summary>
        public void Sort()
        {
            try
            {
                switch (this.Sorting)
                {
                    case SortOrder.Ascending:
                    case SortOrder.Descending:
                        if ((this._columnHeaders != null) && (this._columnHeaders.Count > 0))
                        {
                            ColumnHeader column = _columnHeaders[0];
                            _sortColumn = column;
                            if (column.HeaderSorter == null)
                            {
                                column.HeaderSorter = new System.Collections.CaseInsensitiveComparer();
                            }
                            column.Sort();
                        }
                        else
                        {
                            this.Sort(new ColumnHeaderComparer(0, new System.Collections.CaseInsensitiveComparer(), Sorting));
                        }
                        break;
                    case SortOrder.None:
                        // no sorting
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "Sort", ex);
            }
        }

        /// <summary>
        /// Recomputes the page size first, since it may predate the latest resize. Example for List
        /// view, 8 per page, top 0, index 12: the top becomes 12-8+1 = 5, making item 12 the last
        /// visible row. In SmallIcon with 3 columns and 12 per page, index 14 gives 14-12+1+3 = 6,
        /// already a row start.
        /// </summary>
        public void EnsureVisible(int index)
        {
            try
            {

                // to recalculate number of items per page
                this.CalcItemsPerPage();
                if ((index >= 0) && (index < _items.Count))
                {
                    if (index < TopItemIndex)
                    {
                        this.TopItemIndex = index;
                    }
                    else if (index >= (this.TopItemIndex + this._nofItemsInPage))
                    {
                        if (_view == System.Windows.Forms.View.SmallIcon && _columnHeaders.Count > 1)
                        {
                            this.TopItemIndex = index - _nofItemsInPage + 1 + _columnHeaders.Count;
                        }
                        else
                        {
                            this.TopItemIndex = index - _nofItemsInPage + 1;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "EnsureVisible", ex);
            }
        }
        /// <summary>
        /// Moves the first visible index without repainting, so the caller must invalidate. In
        /// SmallIcon it moves one row of _columnHeaders.Count items whatever steps says. Scrolling
        /// stops once the last item is the top row.
        /// </summary>
        public void ScrollDown(int steps)
        {
            try
            {
                if (_currentScrollIndex < (_items.Count - 1))
                {
                    if (_view == System.Windows.Forms.View.SmallIcon)
                    {
                        _currentScrollIndex += _columnHeaders.Count;
                    }
                    else
                    {
                        _currentScrollIndex += steps;
                    }
                    this.OnScopeChange(EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ScrollDown", ex);
            }
        }
    }
}
