/*
 * Provides touch-panel style Windows Forms controls: a radio button drawn from two resource
 * images, an on/off switch built on Led, and a tab control whose headers sit in a strip above the
 * pages. RadioButton paints into a cached bitmap that is rebuilt only after a property change or a
 * resize sets its dirty flag, and it keeps the sibling radio buttons in its parent mutually
 * exclusive. TabControl owns a TabPageCollection whose CollectionBase hooks call back into the
 * control on insert, remove and clear. Adding a page through either path therefore parents its Tab
 * into the strip, wires mouse selection and lays out every header again. Each TabPage stores its
 * caption on its Tab, and each Tab paints itself raised or lowered according to Selected. Many
 * members of the tab classes wrap their bodies in try/catch and pass any exception to
 * ExceptionHandler together with the member's name.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;
    using DRAVEVIO.Robotics.Tps;
    using DRAVEVIO.Robotics.Tps.Resources;

    /// <summary>
    /// Radio button drawn entirely by its own code: a state image on the left and the text to its
    /// right, both painted into an offscreen bitmap and then copied to the screen.
    /// </summary>
    public class RadioButton : TpsControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Checked. It is changed only through the Checked setter, so that
        /// sibling syncing, repainting and both events happen together.
        /// </summary>
        private bool m_Checked;
        /// <summary>
        /// Shared by all instances and loaded once by the static constructor. ReCreateImage reads
        /// these two static images directly.
        /// </summary>
        private static Image m_CheckedImage;
        private static Image m_UncheckedImage;
        private Image _checkedImage;
        private Image _unCheckedImage;
        /// <summary>
        /// Offscreen buffer the size of the client area. OnPaint disposes it and allocates a new
        /// one whenever ClientSize no longer matches.
        /// </summary>
        private Bitmap _bitmapDlbBuf;
        /// <summary>
        /// Set by every change that affects appearance. While it is false, OnPaint only copies the
        /// cached bitmap and does not redraw it.
        /// </summary>
        private bool _dirty;
        private SolidBrush _brush;
        private ImageAttributes _imageAttributes;
        /// <summary>
        /// Re-entrancy guard for SetGroupChecked. It is raised on this instance while it walks its
        /// siblings, and on each sibling while that sibling's Checked is changed. The sibling's own
        /// setter then calls SetGroupChecked, sees the flag and returns, so no second walk starts.
        /// </summary>
        private bool _settingCheckButton;
        public event EventHandler CheckedChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Loads both state images once for the type. If an image comes back null, ReCreateImage
        /// draws only the text, starting near the left edge.
        /// </summary>
        static RadioButton()
        {
            TpsResourceManager manager = new TpsResourceManager();
            m_CheckedImage = manager.GetImage("tps-radioselected.png");
            m_UncheckedImage = manager.GetImage("tps-radioempty.png");
        }

        /// <summary>
        /// Starts unchecked at a default size of 180 by 36 pixels, with a dirty flag so the first
        /// paint builds the bitmap.
        /// </summary>
        public RadioButton()
        {
            this.m_Checked = false;
            if (m_CheckedImage == null)
            {
                this._checkedImage = m_CheckedImage;
            }
            if (m_UncheckedImage == null)
            {
                this._unCheckedImage = m_UncheckedImage;
            }
            this._dirty = true;
            this._brush = new SolidBrush(this.BackColor);
            this._imageAttributes = new ImageAttributes();
            // Any pixel that is exactly magenta in a drawn image is skipped, so the filled
            // background shows through it.
            this._imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);
            base.Size = new Size(180, 0x24);
            this._settingCheckButton = false;
        }

        /// <summary>
        /// Raises CheckedChanged. The Checked setter calls it last, after PropertyChanged and
        /// Invalidate.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (this.CheckedChanged != null)
            {
                this.CheckedChanged(this, null);
            }
        }

        /// <summary>
        /// A click only ever checks the button. Clicking a button that is already checked changes
        /// nothing, because the Checked setter ignores an unchanged value.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            this.Checked = true;
        }

        /// <summary>
        /// The enabled state picks the text colour through GetForeColor, so the bitmap has to be
        /// rebuilt.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            this._dirty = true;
            base.OnEnabledChanged(e);
            base.Invalidate();
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Redraws the whole control into g: it fills the background, draws the state image in a
        /// vertically centred square at the left, then draws the text 5 pixels to its right, also
        /// centred vertically.
        /// </summary>
        private void ReCreateImage(Graphics g)
        {
            Image image;
            int top;
            System.Drawing.Rectangle rect = base.ClientRectangle;
            Rectangle rectClient = new Rectangle(rect.X, base.ClientRectangle.Y, base.ClientRectangle.Width, base.ClientRectangle.Height);
            Rectangle destRect = new Rectangle();
            image = null;
            // The shared brush is recoloured here for the background and again further down for
            // the text, so one brush serves both fills.
            this._brush.Color = this.BackColor;
            g.FillRectangle(this._brush, base.ClientRectangle);
            if (this.Checked)
            {
                image = m_CheckedImage;
            }
            else
            {
                image = m_UncheckedImage;
            }
            int left = rectClient.Left;
            if (image != null)
            {
                // Example: with a client height of 36 and a 24-pixel image, y is (36 - 24) / 2 = 6
                // and the side is 24. The text then starts at 0 + 24 + 5 = 29. An image taller
                // than the client is scaled down to a square with the client's height, drawn at y
                // 0.
                int y = 0;
                if (image.Height < rectClient.Height)
                {
                    y = (rectClient.Height - image.Height) / 2;
                }
                int side = Math.Min(image.Height, rectClient.Height);
                destRect = new Rectangle(0, y, side, side);
                g.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, this._imageAttributes);
                left += destRect.Width;
            }
            // The text colour comes from GetForeColor for the current Enabled state rather than
            // straight from ForeColor.
            this._brush.Color = base.GetForeColor(base.Enabled);
            SizeF tf = g.MeasureString(this.Text, this.Font);
            // The cast truncates, so when the heights differ by an odd number of pixels the text
            // sits half a pixel high.
            top = (int)((rectClient.Height - tf.Height) / 2f);
            left += 5;
            g.DrawString(this.Text, this.Font, this._brush, left, top);
        }

        /// <summary>
        /// Keeps one radio button checked among the RadioButton children of the same parent.
        /// Controls of other types are skipped by the as cast. Nothing happens when there is no
        /// parent, when a Site is set (as it is in a designer), or when a walk is already running.
        /// </summary>
        private void SetGroupChecked(bool checkThisInstance)
        {
            if ((!this._settingCheckButton && (base.Site == null)) && (base.Parent != null))
            {
                this._settingCheckButton = true;
                foreach (Control control in base.Parent.Controls)
                {
                    RadioButton button = control as RadioButton;
                    // When this button becomes checked, every other RadioButton sibling is set to
                    // false. Each of those raises its own PropertyChanged and CheckedChanged.
                    if (((button != null) && (button != this)) && checkThisInstance)
                    {
                        button._settingCheckButton = true;
                        button.Checked = false;
                        button._settingCheckButton = false;
                    }
                    // When this button is unchecked, the first other RadioButton in the parent's
                    // Controls order is checked and the walk stops there. Example: with A, B and C
                    // in that order, unchecking B in code checks A.
                    if (((button != null) && (button != this)) && !checkThisInstance)
                    {
                        button._settingCheckButton = true;
                        button.Checked = true;
                        button._settingCheckButton = false;
                        break;
                    }
                }
                this._settingCheckButton = false;
            }
        }

        /// <summary>
        /// Space or Enter acts like a click, so a focused button can be checked from the keyboard.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if ((e.KeyChar == ' ') || (e.KeyChar == '\r'))
            {
                this.OnClick(null);
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Double-buffered paint. The bitmap is rebuilt only when the size changed or _dirty is
        /// set, then copied to the screen in one draw.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if ((this._bitmapDlbBuf == null) || (this._bitmapDlbBuf.Size != base.ClientSize))
            {
                if (this._bitmapDlbBuf != null)
                {
                    this._bitmapDlbBuf.Dispose();
                }
                this._bitmapDlbBuf = new Bitmap(base.ClientSize.Width, base.ClientSize.Height);
                this._dirty = true;
            }
            if (this._dirty)
            {
                using(Graphics g = Graphics.FromImage(this._bitmapDlbBuf))
                {
                    // The flag is cleared before drawing. A property change raised during
                    // ReCreateImage therefore still leaves the control dirty for the next paint.
                    this._dirty = false;
                    this.ReCreateImage(g);
                }
            }
            e.Graphics.DrawImage(this._bitmapDlbBuf, 0, 0);
            // base.OnPaint runs after the bitmap is copied, so Paint event handlers draw on top of
            // it.
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty because the bitmap covers the whole client area. Erasing the background first
        /// would only make it flash before the bitmap is drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Changes take effect only when the new value differs from the old one. Checking this
        /// button unchecks its siblings; unchecking it checks the first other sibling.
        /// </summary>
        public bool Checked
        {
            get
            {
                return this.m_Checked;
            }
            set
            {
                if (value != this.m_Checked)
                {
                    this.m_Checked = value;
                    // The group is synced before any event is raised, so handlers already see the
                    // siblings in their new state.
                    this.SetGroupChecked(this.m_Checked);
                    this._dirty = true;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Checked"));
                    base.Invalidate();
                    this.OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Like ForeColor and Text below, this marks the bitmap dirty and invalidates only on a
        /// real change, because ReCreateImage paints both the background and the text.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (value != base.BackColor)
                {
                    this._dirty = true;
                    base.BackColor = value;
                    base.Invalidate();
                }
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
                if (value != base.ForeColor)
                {
                    this._dirty = true;
                    base.ForeColor = value;
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Unlike the other overrides, this has no equality check, so every assignment rebuilds the
        /// bitmap.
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
                this._dirty = true;
                base.Invalidate();
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (value != base.Text)
                {
                    this._dirty = true;
                    base.Text = value;
                    base.Invalidate();
                }
            }
        }
    }

    /// <summary>
    /// Led used as a two-state on/off switch. It swaps between an "on" and an "off" image and
    /// writes the matching OnValue or OffValue back through SetValueInternal.
    /// </summary>
    public class Switch : Led
    {
        private static Image _defaultOnImage;
        private static Image _defaultOffImage;
        private static Image _defaultIndeterminateImage;

        /// <summary>
        /// The indeterminate state reuses the off image, so the switch shows only two looks.
        /// </summary>
        static Switch()
        {
            TpsResourceManager manager = new TpsResourceManager();
            _defaultOnImage = manager.GetImage("digital1_set.png");
            _defaultOffImage = manager.GetImage("digital0_set.png");
            _defaultIndeterminateImage = _defaultOffImage;
        }    

        public Switch()
        {
            // A click toggles the state, and with ThreeState off a click never reaches
            // Indeterminate.
            base.AutoCheck = true;
            base.ThreeState = false;
            base.CheckedImage = _defaultOnImage;
            base.UncheckedImage = _defaultOffImage;
            ((CheckBox)this).IndeterminateImage = _defaultIndeterminateImage;
        }

        /// <summary>
        /// Maps the check state to a value after the base handling has run. Indeterminate matches
        /// no case, so the value is left unchanged.
        /// </summary>
        protected override void OnCheckStateChanged(EventArgs e)
        {
            base.OnCheckStateChanged(e);
            switch (base.CheckState)
            {
                case CheckState.Checked:
                    base.SetValueInternal(base.OnValue);
                    return;

                case CheckState.Unchecked:
                    base.SetValueInternal(base.OffValue);
                    return;
            }
        }
    }

    /// <summary>
    /// Tab control that places one Tab header per page in a 40-pixel strip at the top, with the
    /// pages stacked below it. The selected page is brought to the front.
    /// </summary>
    [System.ComponentModel.Designer("DRAVEVIO.Robotics.Tps.IxreLin.TabControlDesigner, IxreLin")]
    public class TabControl : TpsControl
    {
        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Strip that holds the Tab headers. Its height stays 40, and OnResize stretches its width
        /// to the client area.
        /// </summary>
        private Panel _pnlTabs;
        /// <summary>
        /// The collection's CollectionBase hooks call TabPageAdded, TabPageRemoved and
        /// RemoveAllTabPages on this control.
        /// </summary>
        internal TabPageCollection _tabPages;
        /// <summary>
        /// -1 means no page is selected. TabPageCollection.OnRemoveComplete writes this field
        /// directly to bypass the setter.
        /// </summary>
        private int _selectedIndex;
        internal ImageList _imageList;

        /// <summary>
        /// Setting a different index marks the old tab unselected. It then brings the new page to
        /// the front and marks its tab selected. SelectedIndexChanged is raised on every change,
        /// including a change to -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this._selectedIndex;
            }
            set
            {
                try
                {
                    if (this._selectedIndex != value)
                    {
                        // The collection indexer returns null for an index that is out of range. A
                        // stale index left behind after a removal is therefore skipped here
                        // instead of throwing.
                        if ((this._selectedIndex != -1) && (this._tabPages[this._selectedIndex] != null))
                        {
                            this._tabPages[this._selectedIndex]._tab.Selected = false;
                        }
                        // Any value outside 0 to Count - 1 becomes -1. Example: with three pages,
                        // setting 5 gives -1 and still raises the event if the old index was not
                        // -1.
                        if ((value < this._tabPages.Count) && (value >= 0))
                        {
                            this._selectedIndex = value;
                            this._tabPages[this._selectedIndex].BringToFront();
                            this._tabPages[this._selectedIndex]._tab.Selected = true;
                        }
                        else
                        {
                            this._selectedIndex = -1;
                        }
                        this.OnSelectedIndexChanged(EventArgs.Empty);
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "set SelectedIndex", exception);
                }
            }
        }

        public TabPageCollection TabPages
        {
            get
            {
                return this._tabPages;
            }
        }

        /// <summary>
        /// Tab.OnPaint reads _imageList directly to find each header's image, and Invalidate asks
        /// for a repaint after a change.
        /// </summary>
        public ImageList ImageList
        {
            get
            {
                return this._imageList;
            }
            set
            {
                try
                {
                    if (this._imageList != value)
                    {
                        this._imageList = value;
                        this.Invalidate();
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "set ImageList", exception);
                }
            }
        }

        /// <summary>
        /// A new font is pushed to every existing header. TabPageCollection.Add gives pages added
        /// later the current font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                if (base.Font != value)
                {
                    base.Font = value;
                    if (this._tabPages != null)
                    {
                        foreach (TabPage page in this._tabPages)
                        {
                            page._tab.Font = value;
                            page._tab.Invalidate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The strip's width comes from Width at construction time and is corrected by OnResize
        /// later.
        /// </summary>
        public TabControl()
        {
            try
            {
                this._tabPages = new TabPageCollection(this);
                this._imageList = null;
                this._selectedIndex = -1;
                this._pnlTabs = new Panel();
                this._pnlTabs.Bounds = new Rectangle(0, 0, this.Width, 40);
                this._pnlTabs.Parent = this;
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "TabControl", exception);
            }
        }

        /// <summary>
        /// Disposes every page, and with it each page's tab and children, then the strip, and then
        /// the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    for (int i = 0; i < this.TabPages.Count; i++)
                    {
                        this.TabPages[i].Dispose();
                    }
                    if (this._pnlTabs != null)
                    {
                        this._pnlTabs.Dispose();
                        this._pnlTabs = null;
                    }
                    base.Dispose(disposing);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "Dispose", exception);
            }
        }

        /// <summary>
        /// Called by OnInsertComplete after a page enters the collection. Its header joins the
        /// strip and selects the page on mouse down, and the page itself becomes a child of this
        /// control.
        /// </summary>
        private void TabPageAdded(TabPage page)
        {
            try
            {
                page._tab.MouseDown += new MouseEventHandler(this.TabMouseDown);
                page._tab.Parent = this._pnlTabs;
                // The Contains check avoids re-parenting a page that is already one of this
                // control's children.
                if (!this.Controls.Contains(page))
                {
                    page.Parent = this;
                }
                // The first page added becomes selected automatically, so a control with pages
                // always starts with one showing.
                if (this._tabPages.Count == 1)
                {
                    this.SelectedIndex = 0;
                }
                // Every insertion changes the header widths, so all tabs are placed again.
                this.PlaceTabs();
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "TabPageAdded", exception);
            }
        }

        public static Type GetTabPageType()
        {
            return typeof(TabPage);
        }

        /// <summary>
        /// Adds a page through the collection, which triggers TabPageAdded. It then makes sure
        /// something is selected and repaints every page and header.
        /// </summary>
        public void AddTabPage(TabPage page)
        {
            this.TabPages.Add(page);
            if (this.SelectedIndex < 0)
            {
                this.SelectedIndex = 0;
            }
            foreach (TabPage tabPage in this.TabPages)
            {
                tabPage.Invalidate();
                tabPage._tab.Invalidate();
            }
        }

        /// <summary>
        /// Removes the page at index and returns it. Example: with pages A, B and C and B selected,
        /// the selection is first cleared to -1. RemoveAt then reaches TabPageRemoved, which
        /// selects index 0, so A ends up selected.
        /// </summary>
        public TabPage RemoveTabPage(int index)
        {
            TabPage page = null;
            try
            {
                page = this.TabPages[index];
                if ((index >= 0) && (index < this.TabPages.Count))
                {
                    if (this.SelectedIndex == index)
                    {
                        this.SelectedIndex = -1;
                    }
                    this.TabPages.RemoveAt(index);
                    if ((this.TabPages.Count > 0) && (this.SelectedIndex == -1))
                    {
                        this.SelectedIndex = 0;
                    }
                }
                // With no pages left, the selection is forced to -1.
                if (this.TabPages.Count == 0)
                {
                    this.SelectedIndex = -1;
                }
                foreach (TabPage tabPage in this.TabPages)
                {
                    tabPage.Invalidate();
                    tabPage._tab.Invalidate();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "RemoveTabPage", exception);
            }
            return page;
        }

        /// <summary>
        /// Called by OnRemoveComplete. It undoes what TabPageAdded did, and whenever pages remain
        /// it selects the first one, whichever page was selected before.
        /// </summary>
        private void TabPageRemoved(TabPage page)
        {
            try
            {
                page._tab.MouseDown -= new MouseEventHandler(this.TabMouseDown);
                page._tab.Parent = null;
                if (this.Controls.Contains(page))
                {
                    page.Parent = null;
                }
                if (this._tabPages.Count != 0)
                {
                    this.SelectedIndex = 0;
                }
                this.PlaceTabs();
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "TabPageRemoved", exception);
            }
        }

        /// <summary>
        /// Called after the collection is cleared. It removes every child control except the strip,
        /// walking backwards so that removing an item does not shift the indices still to be
        /// visited.
        /// </summary>
        private void RemoveAllTabPages()
        {
            try
            {
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    if (!this.Controls[i].Equals(this._pnlTabs))
                    {
                        this.Controls.RemoveAt(i);
                    }
                }
                this.PlaceTabs();
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "RemoveAllTabPages", exception);
            }
        }

        /// <summary>
        /// Splits the strip width evenly among the headers, using integer division. The last header
        /// takes whatever width remains up to the control's right edge. Every page is given the
        /// same bounds, filling the area below the strip.
        /// </summary>
        private void PlaceTabs()
        {
            try
            {
                if (this._tabPages.Count != 0)
                {
                    // Count is checked to be non-zero just above, so this division cannot divide
                    // by zero.
                    int tabWidth = this._pnlTabs.Width / this._tabPages.Count;
                    for (int i = 0; i < this._tabPages.Count; i++)
                    {
                        Tab tab = this._tabPages[i]._tab;
                        int left = 0;
                        int width = 0;
                        if (i == 0)
                        {
                            left = i * tabWidth;
                            width = tabWidth;
                        }
                        else
                        {
                            if (i == (this._tabPages.Count - 1))
                            {
                                // Example: in a 301-pixel control with three tabs, tabWidth is
                                // 100. The last tab starts at 200 - 2 = 198 and gets 301 - 198 =
                                // 103 pixels, absorbing both the overlap and the remainder.
                                left = (i * tabWidth) - i;
                                width = this.Width - left;
                            }
                            else
                            {
                                // Every tab after the first starts i pixels left of i * tabWidth,
                                // so neighbouring borders overlap by one pixel. With a 300-pixel
                                // strip and three tabs, tabWidth is 100: tab 0 sits at 0 with width
                                // 100, tab 1 at 99 with width 100, and tab 2 at 198.
                                left = (i * tabWidth) - i;
                                width = tabWidth;
                            }
                        }
                        tab.Bounds = new Rectangle(left, 0, width, tab.Height);
                        // The pages all overlap in the same rectangle. Which one is visible
                        // depends only on the BringToFront call in SelectedIndex.
                        this._tabPages[i].Bounds = new Rectangle(0, this._pnlTabs.Bottom, this.ClientRectangle.Width, this.ClientRectangle.Height - this._pnlTabs.Bottom);
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "PlaceTabs", exception);
            }
        }

        /// <summary>
        /// Selects the page whose header received the mouse down, found through the page's current
        /// Index.
        /// </summary>
        private void TabMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                this.SelectedIndex = ((Tab)sender)._tabPage.Index;
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "TabMouseDown", exception);
            }
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            try
            {
                if (this.SelectedIndexChanged != null)
                {
                    this.SelectedIndexChanged(this, e);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "OnSelectedIndexChanged", exception);
            }
        }

        /// <summary>
        /// Only the strip's width follows the client area; its height is kept. The tabs are then
        /// placed again so the last one reaches the new right edge.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                this._pnlTabs.Bounds = new Rectangle(0, 0, this.ClientRectangle.Width, this._pnlTabs.Height);
                this.PlaceTabs();
                base.OnResize(e);
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "OnResize", exception);
            }
        }

        /// <summary>
        /// Typed page list. CollectionBase routes every insert, remove and clear through the hooks
        /// below, and these keep the owner's headers, children and selection in step.
        /// </summary>
        public class TabPageCollection : CollectionBase
        {
            private TabControl _owner;
            /// <summary>
            /// Snapshot of the pages, taken in OnClear and used in OnClearComplete, because by then
            /// the list is already empty.
            /// </summary>
            private TabPage[] _oldItems;

            internal TabPageCollection(TabControl owner)
            {
                this._owner = owner;
                this._oldItems = null;
            }

            /// <summary>
            /// The back-reference is set before TabPageAdded runs, so the page's Index and its
            /// tab's painting can already reach the owner.
            /// </summary>
            protected override void OnInsertComplete(int index, object value)
            {
                try
                {
                    ((TabPage)value)._tabControl = this._owner;
                    base.OnInsertComplete(index, value);
                    this._owner.TabPageAdded((TabPage)value);
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "OnInsertComplete", exception);
                }
            }

            /// <summary>
            /// Clears the page's back-reference. If the removal affected the selection, it unmarks
            /// the selected tab and clears _selectedIndex, then hands the page to TabPageRemoved.
            /// </summary>
            protected override void OnRemoveComplete(int index, object value)
            {
                try
                {
                    ((TabPage)value)._tabControl = null;
                    base.OnRemoveComplete(index, value);
                    // The selected page has moved down or gone, so its tab is unmarked and the
                    // selection cleared; TabPageRemoved then selects the first page afresh.
                    if (index <= this._owner._selectedIndex)
                    {
                        ((index < this._owner._selectedIndex) ? this[this._owner._selectedIndex - 1] : (TabPage)value)._tab.Selected = false;
                        // Example: with pages A, B and C and C selected at 2, removing A shifts C
                        // to index 1. The expression above then picks this[1], which is C.
                        // Removing C itself picks the removed value instead.
                        this._owner._selectedIndex = -1;
                    }
                    this._owner.TabPageRemoved((TabPage)value);
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "OnRemoveComplete", exception);
                }
            }

            /// <summary>
            /// The snapshot has to be taken here, before base.OnClear, because the list is empty
            /// once OnClearComplete runs.
            /// </summary>
            protected override void OnClear()
            {
                try
                {
                    // After the clear, the list is already empty, so the selection is dropped and
                    // the pages are copied here for OnClearComplete to detach.
                    this._owner.SelectedIndex = -1;
                    this._oldItems = new TabPage[this.List.Count];
                    this.List.CopyTo(this._oldItems, 0);
                    base.OnClear();
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "OnClear", exception);
                }
            }

            /// <summary>
            /// Detaches each old page's back-reference, mouse handler and header. RemoveAllTabPages
            /// then removes the page controls and lays out the now empty strip.
            /// </summary>
            protected override void OnClearComplete()
            {
                try
                {
                    if (this._oldItems != null)
                    {
                        foreach (TabPage page in this._oldItems)
                        {
                            page._tabControl = null;
                            page._tab.MouseDown -= new MouseEventHandler(this._owner.TabMouseDown);
                            page._tab.Parent = null;
                        }
                    }
                    this._oldItems = null;
                    base.OnClearComplete();
                    this._owner.RemoveAllTabPages();
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "OnClearComplete", exception);
                }
            }

            /// <summary>
            /// Both lookups go to the underlying list. If an exception is caught, they return false
            /// and -1.
            /// </summary>
            public virtual bool Contains(TabPage item)
            {
                try
                {
                    return base.List.Contains(item);
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "Contains", exception);
                }
                return false;
            }

            public virtual int IndexOf(TabPage item)
            {
                try
                {
                    return base.List.IndexOf(item);
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "IndexOf", exception);
                }
                return -1;
            }

            /// <summary>
            /// The owner's font is copied to the header before insertion. The insertion then fires
            /// OnInsertComplete, which attaches and places the tab. The return value is the new
            /// position, or -1 if an exception was caught.
            /// </summary>
            public virtual int Add(TabPage item)
            {
                try
                {
                    if (this._owner != null)
                    {
                        item._tab.Font = this._owner.Font;
                        item._tab.Invalidate();
                    }
                    return base.List.Add(item);
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "Add", exception);
                }
                return -1;
            }

            /// <summary>
            /// Get returns null for an out-of-range index instead of throwing. Set replaces a page
            /// through RemoveAt and Insert, so both the remove and the insert hooks fire; assigning
            /// null only removes.
            /// </summary>
            public TabPage this[int index]
            {
                get
                {
                    try
                    {
                        return (TabPage)base.List[index];
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        return null;
                    }
                    catch (Exception exception)
                    {
                        ExceptionHandler.GenerateException(this, "get this[int index]", exception);
                    }
                    return null;
                }
                set
                {
                    try
                    {
                        // This is a reference comparison, so assigning the page that is already at
                        // the index does nothing.
                        if (base.List[index] != value)
                        {
                            base.List.RemoveAt(index);
                            if (value != null)
                            {
                                base.List.Insert(index, value);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        ExceptionHandler.GenerateException(this, "set this[int index]", exception);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Page of a TabControl. Its caption and image index are shown by its own Tab header in the
    /// owner's strip.
    /// </summary>
    [System.ComponentModel.Designer("DRAVEVIO.Robotics.Tps.IxreLin.TabPageDesigner, IxreLin")]
    public class TabPage : TpsControl
    {
        private int _imageIndex;
        internal TabControl _tabControl;
        /// <summary>
        /// Header created by the constructor. The page disposes it in Dispose.
        /// </summary>
        internal Tab _tab;

        /// <summary>
        /// A page created without a caption shows "Text" on its header.
        /// </summary>
        public TabPage() : this("Text")
        {
        }

        public TabPage(string txt)
        {
            try
            {
                this._imageIndex = -1;
                this._tab = new Tab(this);
                this.BackColor = Color.White;
                this.Text = txt;
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "TabPage", exception);
            }
        }

        /// <summary>
        /// Disposes child controls, then the header, and then the base control. An
        /// ObjectDisposedException at any step is ignored, so disposing a page whose parts were
        /// already disposed goes on with the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!base.IsDisposed)
                {
                    try
                    {
                        if (disposing)
                        {
                            // The children are walked backwards because disposing a child can
                            // remove it from Controls.
                            for (int i = this.Controls.Count - 1; i >= 0; i--)
                            {
                                try
                                {
                                    this.Controls[i].Dispose();
                                }
                                catch (ObjectDisposedException)
                                {
                                }
                                catch (Exception exception)
                                {
                                    ExceptionHandler.HandleException(this, "Dispose", exception);
                                }
                            }
                            GC.SuppressFinalize(this);
                            try
                            {
                                this._tab.Dispose();
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                            catch (Exception exception)
                            {
                                ExceptionHandler.HandleException(this, "Dispose", exception);
                            }
                        }
                    }
                    finally
                    {
                        // Running in the finally block, base.Dispose happens even if the code that
                        // disposes the children or the header throws.
                        try
                        {
                            base.Dispose(disposing);
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "Dispose", exception);
            }
        }

        /// <summary>
        /// -1 means no image. Tab.OnPaint sets this back to -1 when it is not below the image count
        /// of the owner's ImageList.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return this._imageIndex;
            }
            set
            {
                this._imageIndex = value;
                this._tab.Invalidate();
            }
        }

        /// <summary>
        /// The caption lives on the header Tab, so reading or writing the page's Text reads or
        /// writes the tab's text.
        /// </summary>
        public override string Text
        {
            get
            {
                return this._tab.Text;
            }
            set
            {
                this._tab.Text = value;
            }
        }

        /// <summary>
        /// Position of this page in its owner's collection, or -1 when the page belongs to no
        /// TabControl.
        /// </summary>
        public int Index
        {
            get
            {
                try
                {
                    if (this._tabControl != null)
                    {
                        return this._tabControl._tabPages.IndexOf(this);
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "get Index", exception);
                }
                return -1;
            }
        }

        /// <summary>
        /// Removes the page at index from the owning control's collection, which need not be this
        /// page. It needs the page to be in a TabControl.
        /// </summary>
        public void RemoveTabPage(int index)
        {
            this._tabControl.TabPages.RemoveAt(index);
        }
    }

    /// <summary>
    /// Header for one TabPage. A selected tab is white and raised; an unselected one is silver,
    /// with its frame lowered by 2 pixels.
    /// </summary>
    internal class Tab : TpsControl
    {
        private bool _selected;
        private Pen _blackPen;
        private SolidBrush _blackBrush;
        internal TabPage _tabPage;

        /// <summary>
        /// Builds the header at a default size of 160 by 40.
        /// </summary>
        public Tab(TabPage tabPage)
        {
            try
            {
                this._blackPen = new Pen(Color.Black);
                this._blackBrush = new SolidBrush(Color.Black);
                this._imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);
                base.Size = new Size(160, 40);
                // _selected is primed to true so that assigning false is a real change. The setter
                // then runs and applies the silver unselected background.
                this._selected = true;
                this.Selected = false;
                this._tabPage = tabPage;
                base.Font = TpsFont.Font13;
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "Tab", exception);
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!base.IsDisposed)
                {
                    if (disposing)
                    {
                        this._blackPen.Dispose();
                        this._blackBrush.Dispose();
                    }
                    base.Dispose(disposing);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "Dispose", exception);
            }
        }

        /// <summary>
        /// Draws the frame for the current state, then the optional image at the left, then the
        /// caption centred but kept to the right of the image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                int minTextX = 0;
                int yOffset = 0;
                // One pixel is taken off the width and the height because DrawRectangle covers
                // width + 1 by height + 1 pixels.
                Rectangle rect = new Rectangle(0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
                if (this._selected)
                {
                    // yOffset shifts the image and text up one pixel on the selected tab and down
                    // one pixel on the others, matching the raised or lowered frame.
                    yOffset = -1;
                    // The taller rectangle pushes the bottom edge outside the client area, so the
                    // selected tab shows no line along the page.
                    rect.Height++;
                }
                else
                {
                    yOffset = 1;
                    // The top 2 pixels are painted white so that an unselected tab looks lower
                    // than the selected one.
                    rect.Y = 2;
                    rect.Height -= 2;
                    Rectangle gapRect = new Rectangle(0, 0, rect.Width, rect.Y);
                    this._blackBrush.Color = Color.White;
                    e.Graphics.FillRectangle(this._blackBrush, gapRect);
                    this._blackBrush.Color = Color.Black;
                }
                e.Graphics.DrawRectangle(this._blackPen, rect);
                // An image index at or beyond the image count is reset to -1, so the draw below is
                // skipped.
                if ((this._tabPage._tabControl._imageList != null) && (this._tabPage._tabControl._imageList.Images.Count <= this._tabPage.ImageIndex))
                {
                    this._tabPage.ImageIndex = -1;
                }
                if ((this._tabPage.ImageIndex != -1) && (this._tabPage._tabControl._imageList != null))
                {
                    Image image = this._tabPage._tabControl._imageList.Images[this._tabPage.ImageIndex];
                    Rectangle destRect = new Rectangle(0, 0, image.Width, image.Height);
                    // Images are capped at 32 by 32 pixels, drawn 6 pixels from the left and
                    // centred vertically with yOffset applied.
                    if (image.Width > 0x20)
                    {
                        destRect.Width = 0x20;
                    }
                    if (image.Height > 0x20)
                    {
                        destRect.Height = 0x20;
                    }
                    destRect.X = 6;
                    destRect.Y = (this.Height - destRect.Height) / 2;
                    destRect.Y += yOffset;
                    e.Graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, this._imageAttributes);
                    if (image != null)
                    {
                        image.Dispose();
                        image = null;
                    }
                    // Example: a 48-pixel-wide image is drawn 32 wide at x 6, so the text may not
                    // start before 6 + 32 + 4 = 42.
                    minTextX += (destRect.X + destRect.Width) + 4;
                }
                if (this.Text.Length != 0)
                {
                    SizeF tf = e.Graphics.MeasureString(this.Text, this.Font);
                    int x = ((int)(this.Width - tf.Width)) / 2;
                    int y = ((int)(this.Height - tf.Height)) / 2;
                    y += yOffset;
                    // Centred text that would overlap the image is pushed right to minTextX.
                    if (x < minTextX)
                    {
                        x = minTextX;
                    }
                    e.Graphics.DrawString(this.Text, this.Font, this._blackBrush, x, y);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GenerateException(this, "OnPaint", exception);
            }
        }

        /// <summary>
        /// The field initializer runs before the constructor body, whatever its place in the class,
        /// so the constructor can call SetColorKey on it.
        /// </summary>
        private ImageAttributes _imageAttributes = new ImageAttributes();

        /// <summary>
        /// Only a real change swaps the background between white when selected and silver when not.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                try
                {
                    if (this._selected != value)
                    {
                        this._selected = value;
                        if (this._selected)
                        {
                            this.BackColor = Color.White;
                        }
                        else
                        {
                            this.BackColor = Color.Silver;
                        }
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "Selected", exception);
                }
            }
        }

        /// <summary>
        /// The setter invalidates only when the text actually changes. The getter returns an empty
        /// string if an exception was caught.
        /// </summary>
        public override string Text
        {
            get
            {
                try
                {
                    return base.Text;
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "get Text", exception);
                }
                return string.Empty;
            }
            set
            {
                try
                {
                    if (base.Text != value)
                    {
                        base.Text = value;
                        this.Invalidate();
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.GenerateException(this, "set Text", exception);
                }
            }
        }
    }
}
