/*
 * Supplies the shared behaviour of borderless menu forms; a subclass completes it by implementing
 * CalcMenuRect and overriding RecreateImage. The form is created disabled with zero size, and Show
 * brings it forward through native window calls and only then enables it. Each OnPaint first moves
 * and resizes the form to the rectangle CalcMenuRect returns, keeps an offscreen bitmap and
 * Graphics matching the client size, and then calls RecreateImage. When the caller sits on a
 * particular status bar form outside Windows CE, Show records the active window handle and
 * OnDeactivate hands deactivation to a short one-shot timer that compares the active window with
 * it.
 */
namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Reflection;

    /// <summary>
	/// Base form for menus.
	/// </summary>
	internal abstract class BaseFrm : Form
	{
        [DllImport("AdaptBase.dll")]
        static extern uint AdaptGetActiveWindow();
        [DllImport("AdaptBase.dll")]
        static extern int AdaptSetWindowPos(uint hWnd, uint hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);
        [DllImport("AdaptBase.dll")]
        static extern int AdaptGetLastError();

		/// <summary>
		/// The offscreen bitmap and its Graphics are recreated together in OnPaint whenever the
		/// client size changes, and both are disposed in Dispose.
		/// </summary>
		private Bitmap _bmpOffscreen;		// Containing resource for Offscreen rendering
		private Graphics _gxOffScreen;		// Graphics object for offscreen rendering
		protected SolidBrush _solidBrush;
		protected Pen _pen;

		/// <summary>
		/// Control that opened the menu; Show and Timer_Tick work through its top-level control.
		/// </summary>
		protected Control _caller;
		protected Point _menuStartPoint;     // span from location translation

        /// <summary>
        /// Active window recorded by Show in the status bar case and compared by Timer_Tick; zero
        /// until then.
        /// </summary>
        private uint _parentHandle;         // handle of dialog box on top of caller
        private bool _specialCase;          // if dialog box on top of caller in status bar

		protected BaseFrm(Control caller)
		{
            try
            {
                _solidBrush = new System.Drawing.SolidBrush(Color.Black);
                _pen = new System.Drawing.Pen(Color.Black);
                // InitializeComponent leaves the form disabled; Show enables it once it is
                // visible.
                InitializeComponent();
                _caller = caller;
                _parentHandle = 0;
                _specialCase = false;
            }
            catch (Exception ex)
            {
                Resources.ExceptionHandler.GenerateException(this, "BaseFrm", ex);
            }
		}
		protected override void Dispose(bool disposing)
		{
            try
            {
                if (disposing)
                {
                    if (_gxOffScreen != null)
                    {
                        _gxOffScreen.Dispose();
                    }
                    if (_bmpOffscreen != null)
                    {
                        _bmpOffscreen.Dispose();
                    }
                    _solidBrush.Dispose();
                    _pen.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                Resources.ExceptionHandler.GenerateException(this, "Dispose", ex);
            }
		}
		private void InitializeComponent()
		{
            try
            {
                this.BackColor = Color.White;
                this.ClientSize = new System.Drawing.Size(0, 0);
                this.Enabled = false;
                this.FormBorderStyle = FormBorderStyle.None;
                this.ControlBox = false;
                this.Location = new System.Drawing.Point(0, 0);
                this.Text = "Menu";
            }
            catch (Exception ex)
            {
                Resources.ExceptionHandler.GenerateException(this, "InitializeComponent", ex);
            }
		}

		#region "Public"
		public void Show()
		{
            try
            {
                // Status bar handling and the taskbar setting apply only outside Windows CE.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    // The top-level form is identified by its ToString text, which holds the type
                    // name and caption. It is shown and focused first so that its window is the
                    // one recorded as active.
                    if (_caller.TopLevelControl.ToString() == "DRAVEVIO.Robotics.Tps.Controls.StatusBarForm, Text: TafFormBase")
                    {
                        _specialCase = true;
                        ((Form)_caller.TopLevelControl).Show();
                        ((Form)_caller.TopLevelControl).Focus();
                        _parentHandle = AdaptGetActiveWindow();
                    }
                    // ShowInTaskbar is found through reflection and set to false only when the
                    // property exists.
                    PropertyInfo piShowInTaskbar = this.GetType().GetProperty("ShowInTaskbar");
                    if (piShowInTaskbar != null)
                    {
                        piShowInTaskbar.SetValue(this, false, null);
                    }
                }
                base.Show();
                this.Focus();
                // Takes the handle of the window active after Focus and passes it to the native
                // positioning call before input is enabled.
                uint hWnd = AdaptGetActiveWindow();
                int hWndInsertAfter = -1;
                AdaptSetWindowPos(hWnd, (uint)hWndInsertAfter, 0, 0, 0, 0, 3);
                this.Enabled = true;
            }
            catch (Exception ex)
            {
                Resources.ExceptionHandler.GenerateException(this, "Show", ex);
            }
		}
        // use timer to pause and check for activity changes
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped and disposed on its first tick, so each check runs once. If a
            // window other than the recorded one is now active, the top-level form's non-public
            // OnDeactivate is invoked through reflection; a missing method is skipped.
            System.Windows.Forms.Timer t = (System.Windows.Forms.Timer)sender;
            t.Enabled = false;
            t.Dispose();
            uint curHandle = AdaptGetActiveWindow();
            if (curHandle != _parentHandle)
            {
                MethodInfo dynMethod;
                dynMethod = _caller.TopLevelControl.GetType().GetMethod("OnDeactivate",
                              BindingFlags.NonPublic | BindingFlags.Instance);
                if (dynMethod != null)
                {
                    dynMethod.Invoke(_caller.TopLevelControl, new object[] { EventArgs.Empty });
                }
            }
        }
        #endregion "Public"
		#region "Protected"
		#region "GDI+"
		protected virtual void RecreateImage(Graphics g) 
		{
		}
		#endregion
		#region "Overidden Methods"
        /// <summary>
        /// Left empty so no background is erased before OnPaint; all drawing is left to
        /// RecreateImage.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        protected override void OnPaint(PaintEventArgs e)
		{
            try
            {
                Rectangle rc = CalcMenuRect(e.Graphics);
                // Bounds are reassigned only when they differ, because setting them moves or
                // resizes the form.
                if (!this.Bounds.Equals(rc))
                {
                    this.Bounds = new Rectangle(rc.X, rc.Y, rc.Width, rc.Height);
                }
                if (_bmpOffscreen == null || _bmpOffscreen.Size != this.ClientSize)
                {
                    if (_bmpOffscreen != null)
                    {
                        _bmpOffscreen.Dispose();
                    }
                    _bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                    if (_gxOffScreen != null)
                    {
                        _gxOffScreen.Dispose();
                    }
                    _gxOffScreen = Graphics.FromImage(_bmpOffscreen);
                }
                // RecreateImage receives the screen Graphics; the offscreen Graphics is kept sized
                // but is not passed here.
                this.RecreateImage(e.Graphics);
            }
            catch (Exception ex)
            {
                Resources.ExceptionHandler.HandleException(this, "OnPaint", ex);
            }
		}
        protected override void OnDeactivate(System.EventArgs e)
        {
            // In the status bar case the base handler is not called here; the 50 ms timer decides
            // instead.
            if (Environment.OSVersion.Platform != PlatformID.WinCE && _specialCase)
            {
                System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();
                timer1.Tick += new System.EventHandler(this.Timer_Tick);
                timer1.Interval = 50; // 20 times a second
                timer1.Enabled = true;
            }
            else
            {
                base.OnDeactivate(e);
            }
        }
        #endregion
		#region "Other Protected Methods"
		protected abstract Rectangle CalcMenuRect(Graphics g);
		#endregion
		#endregion
	}
}
