/*
 * Hosts a form-like control made of a TpsCtrlTitlePanel at the top and a CommandBar along the
 * bottom, placed only when a menu exists and shown only when it has items. Text, Icon,
 * FormAppearance and colors forward to those two parts. ShowMe attaches the control to a parent
 * and raises Load, or raises Closed with DialogResult.None when no parent results. CloseMe asks
 * Closing handlers through CanClose, and only when none cancels does it detach from the parent and
 * raise Closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Drawing;
using DRAVEVIO.Robotics.Diagnostics;
using DRAVEVIO.Robotics.Tps.Services;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Design-time support uses the named designer type; runtime behavior does not depend on it.
    /// </summary>
    [Designer("DRAVEVIO.Robotics.Tps.IxreLin.TpsFormDesigner, IxreLin", typeof(System.ComponentModel.Design.IRootDesigner))]
    public class TpsForm : TpsControl, ITpsForm
    {  
        #region Member Variables

        /// <summary>
        /// Created in InitializeComponent as the first child; also the lock object in CanClose.
        /// </summary>
        internal TpsCtrlTitlePanel _pnlTitle;
        /// <summary>
        /// OnPaint only distinguishes None from any other value.
        /// </summary>
        private BorderStyle _controlBorderStyle;
        private CommandBar _cmdBar;
        /// <summary>
        /// True only while Closing handlers run, so a CloseMe issued from within a handler finds
        /// CanClose false.
        /// </summary>
        private bool _closing;
        public event CancelEventHandler Closing;
        public event EventHandler Closed;
        public event EventHandler Load;
        /// <summary>
        /// Starts as Cancel; the item handlers set OK or Cancel and a failed ShowMe sets None.
        /// </summary>
        private DialogResult _dialogResult = DialogResult.Cancel;

        #endregion Member Variables

        #region Constructor / Destructor

		public TpsForm()
		{
            //           
            // Required for Windows Form Designer support
            //

            InitializeComponent();
            _controlBorderStyle = BorderStyle.None;
            _closing = false;
        }

        #endregion Constructor / Destructor

        #region Properties

        /// <summary>
        /// Has only a setter; also renames the command bar, e.g. "Main" gives "MainCmdBar".
        /// </summary>
        public new string Name
        {
            set
            {
                base.Name = value;
                if (_cmdBar != null)
                {
                    _cmdBar.Name = value + "CmdBar";
                }
            }
        }

        public DialogResult DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
            }
        }

        /// <summary>
        /// Reads back the panel's shortened caption, not necessarily the string that was set.
        /// </summary>
        public override string Text
        {
            get
            {
                return _pnlTitle.Text;
            }
            set
            {
                base.Text = value;

                _pnlTitle.Text = value;
            }
        }

        public Image Icon
        {
            get
            {
                return _pnlTitle.Icon;
            }
            set
            {
                _pnlTitle.Icon = value;
            }
        }

        public BorderStyle ControlBorderStyle
        {
            get
            {
                return _controlBorderStyle;
            }
            set
            {
                // Setting the current value again skips the layout and repaint.
                if(value != _controlBorderStyle)
                {
                    _controlBorderStyle = value;

                    ResizeControls();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Also sets a single-line frame on, or off, to match the caption look.
        /// </summary>
        public bool FormAppearance
        {
            get
            {
                return _pnlTitle.FormAppearance;
            }
            set
            {
                _pnlTitle.FormAppearance = value;
                
                if (value)
                {
                    ControlBorderStyle = BorderStyle.FixedSingle;
                }
                else
                {
                    ControlBorderStyle = BorderStyle.None;
                }
            }
        }

        /// <summary>
        /// ResizeControls uses a non-null menu here to decide whether the bar is placed.
        /// </summary>
        public MainMenu MainMenu
        {
            get
            {
                return _cmdBar.Menu;
            }
        }

        public Color TitleBarColor
        {
            get
            {
                return _pnlTitle.BackColor;
            }
            set
            {
                _pnlTitle.BackColor = value;
            }
        }

        public bool TitleBarVisible
        {
            get
            {
                return _pnlTitle.Visible;
            }
            set
            {
                _pnlTitle.Visible = value;
            }
        }

        public Color CmdBarColor
        {
            get
            {
                return _cmdBar.BackColor;
            }
            set
            {
                _cmdBar.BackColor = value;
            }
        }

        #endregion Properties

        #region Component Designer generated code

        /// <summary>
        /// The command bar gets no parent here; ResizeControls attaches it once a menu exists.
        /// </summary>
        private void InitializeComponent()
        {
            _pnlTitle = new TpsCtrlTitlePanel();
            _cmdBar = new CommandBar();
            _cmdBar.MenuItemChange += new EventHandler(MenuItems_Change);
            // 
            // TpsCtrlTitlePanel
            // 
            _pnlTitle.Text = "Title";
            _pnlTitle.Bounds = new Rectangle(0, 0, 639, 25);
            _pnlTitle.Parent = this;
            // 
            // Form
            //
            this.Size = new System.Drawing.Size(639, 390);
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Keeps the command bar flush with the bottom at full width and its own height, e.g. a 390
        /// high client and a 40 high bar give top = 350.
        /// </summary>
        private void ResizeControls()
        {
            if(MainMenu != null)
            {
                int left = 0;
                int top = ClientSize.Height - _cmdBar.Height;
                int width = ClientRectangle.Width;
                int height = _cmdBar.Height;

                // Bounds are assigned only when a value differs, so repeated resizes do not move
                // the bar again.
                if(left != _cmdBar.Left || top != _cmdBar.Top || width != _cmdBar.Width || height != _cmdBar.Height)
                {
                    _cmdBar.Bounds = new Rectangle(left, top, width, height);
                }

                // Attaches the bar once and lifts it above the other children.
                if( !Controls.Contains(_cmdBar))
                {
                    _cmdBar.Parent = this;
                    _cmdBar.BringToFront();
                }
            }
            else
            {
                // Without a menu the bar is removed from this control.
                if(_cmdBar != null)
                    _cmdBar.Parent = null;
            }
        }

        /// <summary>
        /// Repaints so OnPaint rechecks the item count and updates the bar's visibility.
        /// </summary>
        private void MenuItems_Change(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Returns true only if no Closing handler sets Cancel; a nested call while _closing is set
        /// returns false.
        /// </summary>
        private bool CanClose()
        {
            bool canClose = false;
            try
            {
                // Serialises callers on the title panel; a lock is re-entrant on the same thread,
                // which is why the _closing flag is also checked.
                lock(_pnlTitle)
                {
                    if(!_closing)
                    {
                        _closing = true;
                        CancelEventArgs ea = new CancelEventArgs(false);

                        OnClosing(ea);
                        if(!ea.Cancel)
                        {
                            canClose = true;
						}
                        _closing = false;
                    }
                }
            }
            catch(GeneralException ge)
            {
                ExceptionHandler.ReThrowException(this, "CanClose", ge);
            }
            catch(Exception e)
            {
                ExceptionHandler.GenerateException(this, "CanClose", e);
            }

            return canClose;
        }
        #endregion Private Functions

        #region Protected Functions

        /// <summary>
        /// Disposes the command bar before the base control; any exception here goes to
        /// HandleException instead of propagating.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (disposing)
                    {
                        if(_cmdBar != null) 
                        {
                            _cmdBar.Dispose();
                            _cmdBar = null;
                        }
                        base.Dispose(disposing);
                    }
                }
            }
            catch(Exception ex)
            {
                ExceptionHandler.HandleException(this, "Dispose", ex);
            }
        }

        /// <summary>
        /// Virtual so a derived form can react before or instead of subscribers; nothing is raised
        /// without subscribers.
        /// </summary>
        protected virtual void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (Closing != null)
                Closing(this, e);
        }

        protected virtual void OnClosed(System.EventArgs e)
        {
            if (Closed != null)
                Closed(this, e);
        }

        protected virtual void OnLoad(System.EventArgs e)
        {
            if (Load != null)
                Load(this, e);
        }

        /// <summary>
        /// The frame starts at the title's bottom edge, e.g. a 639 by 390 client and a title ending
        /// at 25 give a 638 by 364 rectangle.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (_controlBorderStyle != BorderStyle.None)
            {
                e.Graphics.DrawRectangle(
                    _pnlTitle._borderPen,
                    0,
                    _pnlTitle.Bottom,
                    ClientRectangle.Width - 1,
                    ClientRectangle.Height - _pnlTitle.Bottom - 1);
            }

            // The bar's visibility follows the menu item count on every paint.
            if(MainMenu.MenuItems.Count > 0)
            {
                _cmdBar.Visible = true;
            }
            else
            {
                _cmdBar.Visible = false;
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// The result is set before closing, so it stays Cancel even if a handler vetoes the close.
        /// </summary>
        protected virtual void CancelItem_Click(object sender, System.EventArgs e)
        {
            _dialogResult = DialogResult.Cancel;
            CloseMe();
        }

        /// <summary>
        /// Likewise sets OK first; a vetoed close leaves the result as OK.
        /// </summary>
        protected virtual void ActionItem_Click(object sender, System.EventArgs e)
        {
            _dialogResult = DialogResult.OK;
            CloseMe();
        }

        /// <summary>
        /// Lays the bar out before base resize handling runs.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            ResizeControls();
            base.OnResize(e);
        }

        #endregion Protected Functions

        #region ITpsFprm

        public void ShowMe(Control newParent)
        {
            Parent = newParent;

            // A null parent gives DialogResult.None and raises Closed without ever raising Load.
            if ( (Parent == null) )
            {
                Trace.Write("[Error] DRAVEVIO.Robotics.Tps.Windows.Forms.TpsForm.ShowMe() parent has an invalid state.");
                DialogResult = DialogResult.None;
                OnClosed(EventArgs.Empty);
            }
            else
            {
                // Raised on top of its new siblings before Load handlers run.
                BringToFront();
                OnLoad(EventArgs.Empty);
            }
        }

        public void CloseMe()
        {
            bool canClose = CanClose();

            if(canClose)
            {
                try
                {
                    // Detaching removes the form from its parent; a disposed parent is only traced
                    // and Closed still follows.
                    if(Parent != null)
                    {
                        Parent = null;
                    }
                }
                catch(ObjectDisposedException ode)
                {
                    Trace.Write("[Error] DRAVEVIO.Robotics.Tps.Windows.Forms.TpsForm.OnClosing Exception: " + ode.ToString());
                }
                // Raised only after a successful CanClose, never for a vetoed close.
                OnClosed(EventArgs.Empty);
            }
        }
       #endregion ITpsFprm
    }       
}
