/*
 * Implements a self-drawn drop-down list control that keeps a collection of items, a selected
 * index and a pop-up menu form, and paints its own box, selected text and arrow. The nested
 * ObjectCollection calls back into the owning control after each insert, remove and clear, so the
 * control can keep _selectedIndex on the same item, re-sort when Sorted is on, and repaint.
 * Selection changes made through Text, SelectedItem, SelectedValue, Sorted and the menu all go
 * through the SelectedIndex setter, which closes the menu, refreshes the cached SelectedValue and
 * raises PropertyChanged and SelectedIndexChanged. A mouse press toggles the menu, and when the
 * menu loses focus, the item chosen in it becomes the selection. Most methods wrap their work in
 * try blocks that pass failures to ExceptionHandler.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using DRAVEVIO.Robotics.Tps.Resources;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    [Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin")]
    public class ComboBox : TpsControl, INotifyPropertyChanged
    {
        internal enum ComboBoxMenuPlacement
        {
            Automatic,
            Above,
            Under
        }

        /// <summary>
        /// Item list for one ComboBox; the insert, remove and clear hooks report each change to the
        /// owner so its selection index stays consistent, while Sort and Reverse work on InnerList
        /// and report nothing.
        /// </summary>
        public class ObjectCollection : CollectionBase
        {
            /// <summary>
            /// The control that receives ItemAdded, ItemRemoved and ItemsClear after changes made
            /// through List.
            /// </summary>
            ComboBox                            _owner;
            /// <summary>
            /// Holds a copy of the items only between OnClear and OnClearComplete; it is null at
            /// all other times.
            /// </summary>
            object[]                            _oldItems;

            public object this[int index]
            {
                get { return List[index]; }
                // Replacing an item is a remove followed by an insert, so the owner sees
                // ItemRemoved and then ItemAdded. If the replaced item was selected, ItemRemoved
                // sets the selection to -1 and the insert does not restore it. Assigning null only
                // removes, so the list gets one item shorter.
                set
                {
                    try
                    {
                        object oldValue = List[index];
                        // This is a reference comparison on object, so an equal but separate
                        // instance still counts as a change.
                        if (oldValue != value)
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
            }

            internal ObjectCollection(ComboBox owner)
            {
                _owner    = owner;
                _oldItems = null;
            }


            /// <summary>
            /// Runs after List.Add or List.Insert has stored the value, so the owner can read the
            /// new item at index when it recomputes the selection.
            /// </summary>
            protected override void OnInsertComplete(int index, object value)
            {
                try
                {
                    base.OnInsertComplete(index, value);
                    _owner.ItemAdded(index);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnInsertComplete", ex);
                }
            }

            /// <summary>
            /// Runs after the item is gone, so the owner shifts or clears its selected index to
            /// match the shorter list.
            /// </summary>
            protected override void OnRemoveComplete(int index, object value)
            {
                try
                {
                    base.OnRemoveComplete(index, value);
                    _owner.ItemRemoved(index);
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
                    // Takes the snapshot before base.OnClear, while List still holds every item.
                    _oldItems = new object[List.Count];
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
                    _oldItems = null;
                    base.OnClearComplete();
                    // The owner is told only after the list is empty, and it resets the selection
                    // to none.
                    _owner.ItemsClear();
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "OnClearComplete", ex);
                }
            }

            /// <summary>
            /// Sorts InnerList directly, which skips the change hooks, so the owner's selected
            /// index is not adjusted here; each caller handles the selection itself.
            /// </summary>
            internal void Sort(IComparer comparer)
            {
                try
                {
                    InnerList.Sort(comparer);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Sort", ex);
                }
            }

            /// <summary>
            /// Reverses InnerList without the change hooks, so any selected index now points at a
            /// different item.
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

            public virtual bool Contains(object item)
            {
                bool result = false;
                try
                {
                    result = List.Contains(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Contains", ex);
                }
                return result;
            }

            /// <summary>
            /// Returns -1 when the item is absent, and also when the lookup failed and the handler
            /// returned.
            /// </summary>
            public virtual int IndexOf(object item)
            {
                int result = -1;
                try
                {
                    result = List.IndexOf(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Contains", ex);
                }
                return result;
            }

            /// <summary>
            /// Returns the index that List.Add assigns; with Sorted on, ItemAdded re-sorts straight
            /// afterwards, so the item may no longer be at that index.
            /// </summary>
            public virtual int Add(object item)
            {
                int result = -1;
                try
                {
                    result = List.Add(item);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "Add", ex);
                }
                return result;
            }

            public virtual void Remove(object item)
            {
                try
                {
                    // The Contains check means a missing item is ignored and no remove hook runs.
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
            /// Returns the item that was inserted; the null after the catch is reached only when
            /// the insert failed and the handler returned.
            /// </summary>
            public virtual object Insert(int index, object item)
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


        }


        /// <summary>
        /// Raised by OnSelectedIndexChanged after both PropertyChanged notifications; index shifts
        /// caused by item changes do not raise it.
        /// </summary>
        public event EventHandler   SelectedIndexChanged;

        Color           _colorBorder;
        Color           _colorDisabled;
        Color           _colorContextMenuText;
        Color           _colorColumnHeader;
        /// <summary>
        /// Brush and pen are shared by all drawing methods, and each method sets the colour it
        /// needs before use.
        /// </summary>
        SolidBrush      _solidBrush;
        Pen             _pen;

        int             _paddingTop;
        int             _paddingLeft;
        /// <summary>
        /// Half the width of the arrow triangle in pixels; the triangle's height is this value
        /// rounded down to even, e.g. 10 gives a 20 by 10 arrow.
        /// </summary>
        int             _menuIndicatorSize;
        /// <summary>
        /// -1 means the menu rows follow the control's client height; see ItemHeight.
        /// </summary>
        int             _itemHeight;
        
        ObjectCollection _items;
        /// <summary>
        /// Non-null only while the drop-down form is open, which is what DroppedDown reports.
        /// </summary>
        ComboBoxMenuFrm _menu;
        /// <summary>
        /// -1 means nothing is selected; otherwise it is a valid index into _items.
        /// </summary>
        int             _selectedIndex;
        /// <summary>
        /// Set when the menu closed because it lost focus; the next OnMouseDown consumes it so that
        /// the same click does not reopen the menu. OnPaint also clears it.
        /// </summary>
        bool            _menuFormClosing;
        bool            _sorted;
        /// <summary>
        /// Cached value of the selected ComboBoxItem, refreshed only in OnSelectedIndexChanged.
        /// </summary>
        object          _selectedValue;
        DataSourceHelper    
                        _sourceHelper;
        


        public override string Text
        {
            // With an item selected, the text is that item's ToString; otherwise it falls back to
            // the stored base text.
            get
            {
                try
                {
                if ((_selectedIndex != -1) &&
                    (_items != null))
                {   
                    return _items[_selectedIndex].ToString();
                }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "get Text", ex);
                }
                return base.Text;
            }
            // Selects the first item whose ToString equals the value exactly, e.g. items "A","B"
            // and Text "B" select index 1. No match selects -1, and the value is stored in
            // base.Text either way.
            set
            {
                try
                {
                int newIndex = -1;

                if (_items != null)
                {
                    for (int idx = 0; idx < _items.Count; idx++)
                    {
                        if (_items[idx].ToString() == value)
                        {
                            newIndex = idx;
                            break;
                        }
                    }
                    SelectedIndex = newIndex;
                }
                base.Text = value;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set Text", ex);
                }
            }
        }

        public ObjectCollection Items
        {
            get { return _items; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            // Any out-of-range value, e.g. 5 with three items, becomes -1. The menu is closed and
            // the change is announced only when the resulting index differs from the current one.
            set 
            {
            try
            {
                if (_selectedIndex != value)
                {
                    if ((value < _items.Count) && (value >= 0))
                    {
                        _selectedIndex = value;
                    }
                    else
                    {
                        _selectedIndex = -1;
                    }
                    // The menu closes before listeners run, so a handler that reads DroppedDown
                    // sees it closed.
                    CloseMenu();
                    OnSelectedIndexChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "set SelectedIndex", ex);
            }
            }
        }

        public object SelectedItem
        {
            get
            {
                if (_selectedIndex == -1)
                {
                    return null;
                }
                return _items[_selectedIndex];
            }
            // Looks the item up with IndexOf; an item not in the list leaves the selection
            // unchanged but still closes the menu and repaints.
            set
            {
                try
                {
                if (SelectedItem != value)
                {
                    int index = _items.IndexOf(value);
                    if (index != -1)
                    {
                            SelectedIndex = index;
                    }
                    CloseMenu();
                    Invalidate();
                }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set SelectedItem", ex);
                }
            }
        }

        public bool Sorted
        {
            get { return _sorted; }
            // Turning sorting on re-sorts the list case-insensitively and clears the selection,
            // because the sort does not track the selected item. Turning it off keeps the current
            // order.
            set
            {
                try
                {
                _sorted = value;
                if (_sorted)
                {
                        _items.Sort(CaseInsensitiveComparer.DefaultInvariant);
                        SelectedIndex = -1;
                }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set Sorted", ex);
                }
            }
        }

        int ItemHeight
        {
            // The -1 default is resolved at read time, so the menu rows follow the current control
            // height.
            get 
            {
                if (_itemHeight == -1)
                {
                    return ClientSize.Height;
                }
                return _itemHeight; 
            }
            set 
            {
                try
                {
                    // Zero and negative heights are rejected; the only way back to the automatic
                    // -1 is the field's initial value.
                    if (value <= 0)
                    {
                        throw new ArgumentException("The item height value is less than zero.");
                    }
                    _itemHeight = value;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set ItemHeight", ex);
                }
            }
        }

        public bool DroppedDown
        {
            // True exactly while a menu form exists.
            get { return _menu != null; }
            set
            {
                try
                {
                    if (value)
                    {
                        if (_menu == null)
                        {
                            OpenMenu();
                        }
                    }
                    else
                    {
                        CloseMenu();
                    }
                }
                catch (GeneralException gex)
                {
                    ExceptionHandler.ReThrowException(this, "set DroppedDown", gex);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GenerateException(this, "set DroppedDown", ex);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the selected item, as given by the
        /// <see cref="DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox.ValueMember"/>
        /// property.
        /// </summary>
        public object SelectedValue
        {
          get
          {
              return _selectedValue;               
          }
          // Matching is done on strings: the new value is converted with ConvertStringFromRAB and
          // compared with each ComboBoxItem's ValueStr, or through CheckForBoolean. Items that are
          // not ComboBoxItem are skipped. _selectedValue is not written here; it is updated
          // through SelectedIndex and OnSelectedIndexChanged.
          set
          {
              string current = HelperConverter.ConvertStringFromRAB(value);
              string old = HelperConverter.GetStringValue(_selectedValue);

              // When the value's string equals the current one nothing happens, not even clearing
              // an unmatched selection.
              if (current != old)
              {
                  for (int idx = 0; idx < Items.Count; idx++)
                  {
                      ComboBoxItem item = Items[idx] as ComboBoxItem;
                      
                      if( item != null)
                      {
                          if ((current == item.ValueStr) ||
                              (HelperConverter.CheckForBoolean(current, item.ValueStr, item.Value)))
                          {
                              // A match at the index that is already selected returns without
                              // raising any event.
                              if( SelectedIndex != idx)
                              {
                                  SelectedIndex = idx;                     
                              }
                              return;
                          }
                      }
                  }
                  // No item matched, so the selection is cleared.
                  SelectedIndex = -1;
              }
          }
        }

        /// <summary>
        /// Gets or sets the data source for this ComboBox control.
        /// </summary>
        public object DataSource
        {
            // DataSource, DisplayMember and ValueMember are stored by DataSourceHelper, which is
            // created with this control as its owner.
            get {return _sourceHelper.DataSource;}
            set {_sourceHelper.DataSource = value;}
        }
        
        /// <summary>
        /// Gets or sets the member to display, see <see cref="DRAVEVIO.Robotics.Tps.Windows.Forms.DataSourceHelper"/>.
        /// </summary>
        public string DisplayMember
        {
            get {return _sourceHelper.DisplayMember;}
            set {_sourceHelper.DisplayMember = value;}
        }
        /// <summary>
        /// Gets or sets the <see cref="DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox"/> field that is 
        /// to be used for the <see cref="DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox.SelectedValue"/> property 
        /// for the <see cref="DRAVEVIO.Robotics.Tps.Windows.Forms.ComboBox"/>. 
        /// </summary> 
        public string ValueMember
        {
            get {return _sourceHelper.ValueMember;}
            set {_sourceHelper.ValueMember = value;}                
        }

        int PaddingTop
        {
            get { return _paddingTop; }
            set { _paddingTop = value; }
        }

        int PaddingLeft
        {
            get { return _paddingLeft; }
            set { _paddingLeft = value; }
        }

        #region CONSTRUCTOR
        public ComboBox()
        {
            try
            {
            // Color setup
            _colorBorder = Color.Black;
            _colorDisabled = Color.Gray;
            _colorContextMenuText = Color.Black;
            _colorColumnHeader = Color.Silver;

            // Create objects
            _solidBrush = new SolidBrush(Color.Black);
            _pen = new Pen(Color.Black);

            // Text is inset 3 pixels from the left and 1 from the top, and the -1 values mean
            // automatic item height and no selection.
            _paddingTop          = 1;
            _paddingLeft         = 3;
            _menuIndicatorSize   = 10;
            _itemHeight          = -1;
            _selectedIndex       = -1;
            _menuFormClosing     = false;
            _sorted              = false;

            Font                 = TpsFont.Font12b;

            // The helper and the item collection are created before Size is set, so later members
            // can rely on both existing.
            _sourceHelper        = new DataSourceHelper(this);
            _items               = new ObjectCollection(this);                      

            Size = new Size(150, 30);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ComboBox", ex);
            }
        }
        #endregion

        #region MENU
        /// <summary>
        /// Closes any open menu first so only one form exists at a time, then opens a new one over
        /// the current items using the resolved ItemHeight.
        /// </summary>
        void OpenMenu()
        {
            try
            {
            CloseMenu();

            _menu = new ComboBoxMenuFrm(this, _items, ItemHeight);
            _menu.Font = Font;
            _menu.Show();

            // The handler is attached after Show, and it is the only path by which a choice made
            // in the menu reaches the control.
            _menu.LostFocus += new EventHandler(MenuLostFocus);

            // Repaints so the arrow is drawn pressed and points according to the menu's placement.
            Invalidate();
            }
            catch (GeneralException gex)
            {
                ExceptionHandler.ReThrowException(this, "OpenMenu", gex);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OpenMenu", ex);
            }
        }

        /// <summary>
        /// Detaches the focus handler before closing so focus changes during Close do not call back
        /// into MenuLostFocus. Setting _menu to null is what makes DroppedDown false.
        /// </summary>
        void CloseMenu()
        {
            try
            {
            if (_menu != null)
            {
                _menu.LostFocus -= new EventHandler(MenuLostFocus);
                _menu.Close();
                _menu.Dispose();
                _menu = null;
            }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "CloseMenu", ex);
            }
        }

        /// <summary>
        /// Reads the menu's chosen item before CloseMenu disposes the form and nulls _menu. If
        /// nothing was chosen, or the item is not in the list, the selection stays as it was.
        /// </summary>
        void MenuLostFocus(object sender, EventArgs e)
        {
            try
            {
                object tempItem = _menu._selectedItem;
                CloseMenu();
                // The flag makes the next OnMouseDown do nothing, so a click on the control that
                // took focus from the menu closes it without reopening it.
                _menuFormClosing = true;
                SelectedItem = tempItem;
                Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "MenuLostFocus", ex);
            }
        }
        #endregion


        #region DRAW
        /// <summary>
        /// Fills the whole client area (light grey when disabled), then draws a bevelled frame.
        /// Gray lines run along the outer top and left, black along the inner top and left, and
        /// light grey along the bottom and right.
        /// </summary>
        void DrawRectangle(ref Graphics gx, Rectangle rect)
        {
            try
            {
                _pen.Color = _colorBorder;
                _solidBrush.Color = BackColor;



                if (!this.Enabled)
                {
                    _solidBrush.Color = Color.LightGray;
                    _pen.Color = _colorDisabled;
                }

                gx.FillRectangle(_solidBrush, ClientRectangle);
                _pen.Color=Color.Gray;
                gx.DrawLine(_pen, 0, 0, rect.Width - 1, 0);
                gx.DrawLine(_pen, 0, 0, 0, rect.Height - 1);

                gx.DrawLine(_pen, 0, 0, 0, rect.Height - 1);
                _pen.Color=Color.Black;
                gx.DrawLine(_pen, 1, 1, rect.Width - 2, 1);
                gx.DrawLine(_pen, 1, 1, 1, rect.Height - 2);
                // Black right edge at Width-3 and a bottom line ending at Width-33; on a 150 by 30
                // control these run from x 117 to 147 at y 27, framing the arrow box that OnPaint
                // places at x 117.
                gx.DrawLine(_pen, rect.Width - 3, rect.Height - 3, rect.Width - 3, 2);
                gx.DrawLine(_pen, rect.Width - 3, rect.Height - 3, rect.Width - 33, rect.Height - 3);
                _pen.Color = Color.LightGray;
                gx.DrawLine(_pen, rect.Width - 2, rect.Height - 2, 1, rect.Height - 2);
                gx.DrawLine(_pen, rect.Width - 2, rect.Height - 2,  rect.Width - 2, 1);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawRectangle", ex);
            }
        }

        /// <summary>
        /// Draws only when something is selected; otherwise the box stays empty.
        /// </summary>
        void DrawText(ref Graphics gx, Rectangle rect)
        {
            try
            {
                string Txt = string.Empty;
                if (_selectedIndex > -1)
                {
                   // Second guard against an index beyond the current item count, in which case an
                   // empty string is measured and drawn.
                   if ((SelectedIndex != -1) && (_items.Count > SelectedIndex))
                   {
                       Txt = _items[SelectedIndex].ToString();                                              
                   }
                   SizeF size = gx.MeasureString(Txt, Font);
                   // Centres the text vertically, e.g. a 30-pixel rectangle and 18-pixel text move
                   // Y down by 6.
                   rect.Y += (rect.Height - (int)size.Height) / 2;
                   _solidBrush.Color = this.ForeColor;
                   if (!this.Enabled)
                   {
                       _solidBrush.Color = _colorDisabled;
                   }
                        gx.DrawString(Txt, Font, _solidBrush, rect);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawText", ex);
            }
        }

        /// <summary>
        /// Draws the arrow box. pressed inverts the colours, and together with menuWillAppearUnder
        /// it decides which way the triangle points.
        /// </summary>
        void DrawMenuIndicator(ref Graphics gx, Rectangle rect, bool menuWillAppearUnder, bool pressed)
        {
            try
            {
            Point    location = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            Point[]  arrowPoints = new Point[3];

            // Each flag is mapped to +1 for true and -1 for false, and their product is negative
            // when exactly one is true. Unpressed with the menu below gives -1 (down arrow);
            // pressed with the menu below gives +1 (up arrow); pressed with the menu above gives
            // -1 (down arrow).
            int up = Convert.ToInt32(menuWillAppearUnder);
            if (up == 0) { up--; }
            int pr = Convert.ToInt32(pressed);
            if (pr == 0) { pr--; }
            up *= pr;

            // Negative: the base sits above the centre and the tip below, so the triangle points
            // down.
            if (up < 0)
            {
                arrowPoints[0].X = location.X - _menuIndicatorSize;
                arrowPoints[0].Y = location.Y - _menuIndicatorSize / 2;
                arrowPoints[1].X = location.X + _menuIndicatorSize;
                arrowPoints[1].Y = location.Y - _menuIndicatorSize / 2;
                arrowPoints[2].X = location.X;
                arrowPoints[2].Y = location.Y + _menuIndicatorSize / 2;
            }
            else
            {
                arrowPoints[0].X = location.X - _menuIndicatorSize;
                arrowPoints[0].Y = location.Y + _menuIndicatorSize / 2;
                arrowPoints[1].X = location.X + _menuIndicatorSize;
                arrowPoints[1].Y = location.Y + _menuIndicatorSize / 2;
                arrowPoints[2].X = location.X;
                arrowPoints[2].Y = location.Y - _menuIndicatorSize / 2;
            }

            // Pressed: box in the border colour with the arrow in the back colour. Otherwise:
            // background (grey when disabled) with the arrow in the border colour.
            if (pressed)
            {
                _solidBrush.Color = _colorBorder;
                gx.FillRectangle(_solidBrush, rect);
                _solidBrush.Color = BackColor;
                gx.FillPolygon(_solidBrush, arrowPoints);

            }
            else
            {
                _solidBrush.Color = BackColor;
                if (!this.Enabled)
                {
                    _solidBrush.Color = _colorDisabled;
                }
                gx.FillRectangle(_solidBrush, rect);
                _solidBrush.Color = _colorBorder;
                gx.FillPolygon(_solidBrush, arrowPoints);
            }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "DrawMenuIndicator", ex);
            }
        }

        /// <summary>
        /// Insets the client rectangle by the padding on both sides, with one extra pixel off the
        /// width, e.g. 150 by 30 gives X 3, Y 1, width 143, height 28.
        /// </summary>
        Rectangle GetTextRect()
        {
            Rectangle rect = ClientRectangle;
            try
            {
                rect.X      = _paddingLeft;
                rect.Y      = _paddingTop;
                rect.Width  = rect.Width - _paddingLeft * 2 - 1;
                rect.Height = rect.Height - _paddingTop * 2;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "GetTextRect", ex);
            }
            return rect;
        }
        #endregion


        #region HELPER
        /// <summary>
        /// Called after every insert; with Sorted on, the whole list is re-sorted on each insert.
        /// </summary>
        void ItemAdded(int index)
        {
            try
            {
                // The selected item is taken before the sort; an insert at or before it has moved
                // it one place on.
                object _selectedItem = (_selectedIndex == -1) ? null : _items[(index <= _selectedIndex) ? _selectedIndex + 1 : _selectedIndex];
                if (_sorted)
                {
                    _items.Sort(CaseInsensitiveComparer.DefaultInvariant);
                }
                // Re-finds the selected item after the insert and optional sort so _selectedIndex
                // keeps pointing at the same item. The selection event is not raised here.
                if (_selectedIndex != -1)
                {
                    _selectedIndex = _items.IndexOf(_selectedItem);
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ItemAdded", ex);
            }
        }

        /// <summary>
        /// Keeps _selectedIndex on the same item after a removal, e.g. selected 3 and removing 1
        /// gives 2; removing the selected item clears the selection. SelectedIndexChanged is not
        /// raised, and _selectedValue is not refreshed.
        /// </summary>
        internal void ItemRemoved(int index)
        {
            try
            {
                if (index == _selectedIndex)
                {
                    _selectedIndex = -1;
                }
                else if (index < SelectedIndex)
                {
                    _selectedIndex--;
                }
                Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ItemRemoved", ex);
            }
        }

        /// <summary>
        /// Clears the selection without raising SelectedIndexChanged.
        /// </summary>
        internal void ItemsClear()
        {
            try
            {
                _selectedIndex = -1;
                Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "ItemsClear", ex);
            }
        }
        #endregion


        #region INHERITED
        /// <summary>
        /// Drawing colours depend on Enabled, so a change needs a repaint.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            try
            {
                base.OnEnabledChanged(e);
                Invalidate();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnEnabledChanged", ex);
            }
        }

        /// <summary>
        /// Refreshes the cached SelectedValue before any listener runs, so handlers read the new
        /// value. Items that are not ComboBoxItem, and no selection, give null.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            try
            {
                ComboBoxItem cItem = SelectedItem as ComboBoxItem;
                if (cItem != null)
                {
                    _selectedValue = cItem.Value;               
                }
                else
                {
                    _selectedValue = null;
                }        

                // Order is PropertyChanged for SelectedIndex, then for SelectedValue, then
                // SelectedIndexChanged.
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedIndex"));
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedValue"));

                if (SelectedIndexChanged != null)
                {
                    SelectedIndexChanged(this, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnSelectedIndexChanged", ex);
            }
        }

        /// <summary>
        /// Toggles the menu on each press, except a press that arrives after the menu lost focus
        /// and before the next paint, which only clears the flag. base.OnMouseDown, and with it the
        /// MouseDown event, runs only when the press toggled the menu.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
            if (_menuFormClosing)
            {
                _menuFormClosing = false;
            }
            else
            {
                if (_menu != null)
                {
                    CloseMenu();
                }
                else
                {
                    OpenMenu();
                }

                base.OnMouseDown(e);
            }
            }
            catch (GeneralException gex)
            {
                ExceptionHandler.ReThrowException(this, "OnMouseDown", gex);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GenerateException(this, "OnMouseDown", ex);
            }
        }

        /// <summary>
        /// Closes the menu first, which disposes the form and nulls _menu, and then releases the
        /// shared brush and pen before the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        // Free any other managed objects here.
                        CloseMenu();
                        // Cleanup
                        if (_solidBrush != null) { _solidBrush.Dispose(); }                    
                        if (_pen != null) { _pen.Dispose(); }
                        if (_menu != null) { _menu.Dispose(); }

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


        /// <summary>
        /// Left empty because DrawRectangle fills the whole client area in OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs paintg)
        {
            // DO NOTHING
        }


        /// <summary>
        /// Renders into an offscreen bitmap and copies it to the screen in one DrawImage. The
        /// bitmap and its Graphics are disposed in finally even when drawing fails.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = null;
            Graphics gx = null;
            
            try
            {
            // A Bitmap cannot have a zero dimension, so a collapsed control gets a 1 by 1 bitmap.
            if ((this.ClientSize.Width == 0) || (this.ClientSize.Height == 0))
            {
                bitmap = new Bitmap(1, 1);
            }
            else
            {
                bitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            }
            gx     = Graphics.FromImage(bitmap);
            
            // Any paint ends the window in which a mouse press is ignored after the menu lost
            // focus.
            _menuFormClosing = false;

            // Draw background
            Rectangle rect = this.ClientRectangle;
            DrawRectangle(ref gx, rect);
            rect.X += _paddingLeft;
            DrawText(ref gx, rect);

            // Draw menu indicator
            rect.X = rect.Width - 33;
            rect.Y += 2;
            rect.Width = 30;
            rect.Height -= 5;
            // With no menu, the arrow is drawn unpressed as if the menu would open below, which
            // gives a down arrow; an open menu passes its own placement.
            if (_menu == null)
            {
                DrawMenuIndicator(ref gx, rect, true, false);
            }
            else
            {
                DrawMenuIndicator(ref gx, rect, _menu._placeMenuUnder, true);
            }

            _solidBrush.Color = this.ForeColor;

            rect = GetTextRect();
            e.Graphics.DrawImage(bitmap, 0, 0);                
            }
            catch (Exception ex)
            {
            ExceptionHandler.GenerateException(this, "OnPaint", ex);
            }
            finally
            {
                if (gx != null)
                {
                    gx.Dispose();
                    gx = null;
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
            }

        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this control as the sender; nothing happens when there are
        /// no subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
  
        #endregion
    }
}
