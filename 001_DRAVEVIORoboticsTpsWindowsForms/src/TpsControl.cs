using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Diagnostics;
using DRAVEVIO.Robotics.Tps.Resources;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// TpsControl is the base class for all TPU controls.
	/// </summary>
	/// <remarks>Inherit this class when creating new controls on TPU.</remarks>
	[System.ComponentModel.Designer("DRAVEVIO.Robotics.Tps.IxreLin.TpsFormDesigner, IxreLin", typeof(System.ComponentModel.Design.IRootDesigner))]
	public class TpsControl : UserControl, ITpsNotify
	{
		/// <summary>
		/// The white colored TAF combo box and button foreground
		/// </summary>
		public static Color DRAVEVIO_BG_Head_W = Color.FromArgb(0, 85, 95);
		/// <summary>
		/// The white colored TAF GroupBox Border
		/// </summary>
		public static Color DRAVEVIO_BG_SUB_W = Color.FromArgb(0, 121, 135);
		/// <summary>
		/// The black TAF light color
		/// </summary>
		public static Color DRAVEVIO_BG_Head_B = Color.FromArgb(0, 172, 182);
		/// <summary>
		/// The white colored combo box and button disabled color
		/// </summary>
		public static Color DRAVEVIO_LightGray = Color.FromArgb(204,204,204);
		/// <summary>
		/// The white colored toggle button foreground
		/// </summary>
		public static Color DRAVEVIO_OV_Head_W = Color.FromArgb(108, 20, 64);
		/// <summary>
		/// The black combo box and button foreground
		/// </summary>
		public static Color DRAVEVIO_GY_Head_B = Color.FromArgb(175, 175, 34);
		/// <summary>
		/// The white colored GroupBox Border
		/// </summary>
		public static Color DRAVEVIO_GY_Sub_W = Color.FromArgb(105, 115, 00);

		private static Color openColor = Color.FromArgb(109,21,165);
		private static Color closedColor = Color.FromArgb(255,255,255);

		private static Color transparenceColor = Color.FromArgb(255,0,255);

		/// <summary>
		/// Returns an inverted (classic windows) image of the original
		/// </summary>
		/// <param name="originalImage">The original, non-inverted image</param>
		/// <returns>The inverted image</returns>
		public static Bitmap InvertImage(Image originalImage)
		{
			Bitmap bmp = null;

			// A null image gives a null result instead of an exception.
			if (originalImage == null) return null;

			// The input is copied into a Bitmap so GetPixel works for any Image type; the copy is
			// disposed here, and the caller owns the returned bitmap.
			using (Bitmap b = new Bitmap(originalImage))
			{
				bmp = new Bitmap(b.Width,b.Height);

				for(int i =0; i < b.Width;i++)
				{
					for(int j=0; j < b.Height;j++)
					{
						Color originalColor = b.GetPixel(i,j);
						Color swap;
						
						// The open and closed colours are swapped with each other rather than
						// inverted, so this pair keeps its meaning in the dark look. Only an exact
						// ARGB match counts.
						if(originalColor == openColor)
						{
							swap = closedColor;
						}
						else if(originalColor == closedColor)
						{
							swap = openColor;
						}
						else if(originalColor == transparenceColor)
						{
							// Magenta pixels are not inverted but become DRAVEVIO_BG_Head_B, so
							// they take the dark look's light colour.
							swap = DRAVEVIO_BG_Head_B;
						}
						else
						{
							// Every other pixel is inverted per channel, and alpha is dropped, so
							// the result is opaque. For example, (0, 85, 95) becomes (255, 170,
							// 160).
							swap = Color.FromArgb(255 - originalColor.R,255 - originalColor.G,255 - originalColor.B);
						}
						bmp.SetPixel(i,j,swap);
					}
				}
			}
			return bmp;
		}
		/// <summary>
		/// Not safe. Dispose bitmap if needed
		/// </summary>
		/// <param name="originalImage">Original Image</param>
		/// <returns>Inverted Image</returns>
		public static unsafe Bitmap InvertImageUnSafe(Image originalImage)
		{
			Bitmap bmp = null;

			// The original is copied into a bitmap whose format matches the lock below, so no
			// alpha is carried into the result.
			bmp = new Bitmap(originalImage.Width,originalImage.Height,System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			using (Graphics g = Graphics.FromImage(bmp))
				g.DrawImage(originalImage, 0, 0, originalImage.Width, originalImage.Height);
			
			int nWidth = originalImage.Width;
			int nHeight = originalImage.Height;

			BitmapData bitmapData = bmp.LockBits(new System.Drawing.Rectangle(0,0,nWidth,nHeight),ImageLockMode.ReadWrite,System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			
			int* pInt = (int*)bitmapData.Scan0;

			// With 32 bits per pixel each row is exactly Width ints, so the indexes 0 to
			// Width*Height-1 cover every pixel. The complement flips every bit of each channel.
			for (int i = nWidth*nHeight-1; i >= 0; i--)
				pInt[i] = ~pInt[i];
			bmp.UnlockBits(bitmapData);
			return bmp;
		}

		private EventHandler _fontChanged = null;
      /// <summary>
      /// The FontChanged event
      /// </summary>
		public event EventHandler FontChanged
		{
			// A synchronized method locks the instance, so concurrent add and remove calls cannot
			// lose a handler while the delegate is being recombined.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _fontChanged = (EventHandler) Delegate.Combine(_fontChanged, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _fontChanged = (EventHandler) Delegate.Remove(_fontChanged, value); }
		}
      /// <summary>
      /// Indicates if the event is enabled. The default value is true.
      /// </summary>
		private bool _isEventEnabled = true;
      /// <summary>
      /// Gets or sets the IsEventEnabled field.
      /// </summary>
		public bool IsEventEnabled
		{
			get { return _isEventEnabled; }
			set { _isEventEnabled = value; }
		}

		private Color _colorSelected = DRAVEVIO_BG_Head_B;
      /// <summary>
      /// Sets or sets the SelectionColor field.
      /// </summary>
      public Color SelectionColor
		{
			get
			{
				return _colorSelected;
			}
			set
			{
				_colorSelected = value;
			}
		}

		private Color _disabled = SystemColors.GrayText;

		private bool m_IsDisposed = false;
      /// <summary>
      /// Protected property. Indicates if the control is disposed
      /// </summary>
		protected bool IsDisposed
		{
			get { return m_IsDisposed; }
		}

		private ContextMenu _contextMenu = null;

		[Obsolete("Use the property Font instead", false )]
		public virtual DesignerFont FontName 
		{
			get
			{
				if (_designerFont == null)
					return _designerFont = new DesignerFont(Font);
				
				return _designerFont;
			}
			set 
			{
				_designerFont = value;
				Font = _designerFont.Font;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating which pop up <see cref="ContextMenu"/> should be invoked.
		/// </summary>
		/// <value />
		/// <remarks>
		/// ContextMenu inside a popupcontext view has it's own logic for knowing if the
		/// user wants and refuses to allow opening of a context menu. The rule here is
		/// not to destroy this logic. YellowPage 961 is related to this problem.
		/// </remarks>
		public new ContextMenu ContextMenu
		{
			get { return _contextMenu; }
			set
			{
				try
				{
					if (_contextMenu != value)
					{
						// The old menu is detached before the new one is attached, so a menu never
						// keeps pointing at a control that has replaced it.
						if (_contextMenu != null)
							_contextMenu._sourceControl = null;

						_contextMenu = value;

						if (_contextMenu != null)
							_contextMenu._sourceControl = this;
					}
				}
				catch (Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set ContextMenu", ex);
				}
			}
		}

		/// <summary>
		///     Gets or sets the font of the text displayed by the <see cref="Control" />.
		/// </summary>
		/// <exception cref="MemberAccessException">The Font object could not be created.</exception>
		/// <exception cref="OutOfMemoryException">Insufficient memory to create the Font object.</exception>
		/// <exception cref="Exception">An undefined exception has occurred..</exception>
		/// <exception cref="ArgumentException">
		///     An attempt was made to retrieve the font handle when there
		///     was no font set.
		/// </exception>
		/// <remarks>
		///     The <see cref="Control"/> uses the <see cref="Control.DefaultFont"/>
		///     value if no font is explicitly assigned.
		/// </remarks>
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				// The designer font is rebuilt only if FontName has already created one; otherwise
				// its getter creates it lazily from the current Font.
				if (_designerFont != null)
					_designerFont = new DesignerFont(value);

				// This is raised on every assignment, even when the value does not change.
				OnFontChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The constructor for the TpsControl class.
		/// </summary>
		public TpsControl()
		{
			try
			{
				ObjectTracker.Add(this);
				Name = typeof(TpsControl).Name;

				m_IsDisposed = false;
				BackColor = Color.White;

				_thread = Thread.CurrentThread.GetHashCode();

				Font = TpsFont.Font12b;

				//Force the windows handle to be created in the initialization thread
				if (Environment.OSVersion.Platform != PlatformID.WinCE)
				{
					// Reading Handle creates the window handle on the constructing thread.
					// InvokeRequired and Invoke are then judged against this thread. This is
					// skipped on Windows CE.
					IntPtr h = Handle;
				}

				// The mutex is static, so it is created by the first constructor and shared by
				// every TpsControl.
				if(_lock == null)
					_lock = new System.Threading.Mutex();
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(this, "TpsControl", e);
			}
		}

		/// <summary>
		/// The destructor for the TpsControl class.
		/// </summary>
		~TpsControl()
		{
			try
			{
				Trace.WriteInternalDRAVEVIO(string.Format("~TpsControl() : '{0}' [{1}]\n", GetType().ToString(), Environment.TickCount));

				//Free resources
				Dispose(false);
			}
			catch(Exception e)
			{
				e.ToString();
				ExceptionHandler.TraceHandledSystemExceptions(this, "~TpsControl", e);
			}
		}

		/// <summary>
		/// Called when the Font value changes.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnFontChanged(EventArgs e)
		{
			// Event might be being addressed in design mode so catch any exceptions trying to invoke it
			if (_fontChanged != null)
			{
				try
				{
					// Each handler is called separately, so one throwing handler does not stop the
					// rest from running.
					Delegate[] handlers = _fontChanged.GetInvocationList();
					for (int i=0; i < handlers.Length; i++)
					{
						try
						{
							((EventHandler) handlers[i]).Invoke(this, e);
						}
						catch (Exception exception)
						{
							ExceptionHandler.HandleException(this, "OnFontChanged", exception);
						}
					}
				}
				catch (Exception ex)
				{
					ExceptionHandler.HandleException(this, "OnFontChanged 2", ex);
				}
			}
		}
      /// <summary>
      /// Releases the unmanaged resources used by this TPUControl and optionally releases the managed resources.
      /// </summary>
      /// <param name="disposing">
      /// If disposing equals true, the method has been called directly or indirectly by a
      /// user's code. Managed and unmanaged resources can be disposed. WWhen disposing equals
      /// false, the method has been called by the runtime from inside the finalizer and you
      /// should not reference other objects. Only unmanaged resources can be disposed.
      /// </param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Events are switched off even when Dispose is called again on a control that is
				// already disposed.
				_isEventEnabled = false;
				if(!m_IsDisposed)
				{
					if(disposing)
					{
						try
						{
							try
							{
								// Dispose all child components
								Control[] ctrls = new Control[Controls.Count];
								Controls.CopyTo(ctrls, 0);

								foreach(Control c in ctrls)
								{
									try
									{
										c.Dispose();
									}
									catch(Exception e)
									{
										ExceptionHandler.TraceHandledSystemExceptions(this, "Dispose", e);
									}
								}
							}
							finally
							{
								// The Clear runs in finally, so the child list is emptied even if
								// copying or disposing fails.
								Controls.Clear();
							}
						}
						catch(Exception e)
						{
							ExceptionHandler.TraceHandledSystemExceptions(this, "Dispose", e);
						}
						// Finalization is suppressed only on the explicit dispose path; the
						// finalizer path passes false.
						GC.SuppressFinalize(this);
					}
					// The flag is set before base.Dispose, so re-entrant Dispose calls skip all of
					// this work.
					m_IsDisposed = true;
					try
					{
						base.Dispose(disposing);
					}
					catch(Exception e)
					{
						ExceptionHandler.TraceHandledSystemExceptions(this, "Dispose", e);
					}
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(this, "Dispose", e);

			}
		}

		/// <summary>
		/// Tries to locate a View if present. Look in the parent hierarchy of the control.
		/// </summary>
		/// <returns></returns>
		private System.Windows.Forms.Control FindView()
		{
			System.Windows.Forms.Control retFind = null;

			try
			{
				System.Windows.Forms.Control curCtrl = null;
				bool bContinue = false;

				curCtrl = this;
				System.Windows.Forms.Control ParentCtrl = this.Parent;

				// This walks up the parents until it finds a view. If none is found, the result is
				// this control itself, because curCtrl starts as this. So the result is null only
				// when an exception occurred.
				do
				{
					bContinue = false;

					if (ParentCtrl != null)
					{
						if (IsView(ParentCtrl))
						{
							curCtrl = ParentCtrl;
						}
						else
						{
							ParentCtrl = ParentCtrl.Parent;
							bContinue = true;
						}
					}
				} while (bContinue);

				retFind = curCtrl;
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(this, "FindView", ex);
			}

			return retFind;
		}

		private static Type _tTacAct;
		private static Type _tTpwView;

		/// <summary>
		/// Identifies whether a control is an ITacActivation or ITpsViewActivation.
		/// </summary>
		/// <param name="ctrl">The control to test.</param>
		/// <returns>true if the control is an ITacActivation; otherwise false.</returns>
		private bool IsView(System.Windows.Forms.Control ctrl)
		{
			bool ret = false;

			Type t = ctrl.GetType();
			// The interface types are resolved by name at runtime, so their assemblies need no
			// compile-time reference. A type that cannot be loaded stays null, its check is
			// skipped, and it is looked up again on the next call.
			if (_tTacAct == null)
				_tTacAct = System.Type.GetType("DRAVEVIO.Robotics.Taf.Base.ITacActivation, DRAVEVIO.Robotics.Taf.Base");
			if (_tTpwView == null)
				_tTpwView = System.Type.GetType("DRAVEVIO.Robotics.Tps.Taf.ITpsViewActivation, DRAVEVIO.Robotics.Tps.Taf");

			if (_tTacAct != null)
				ret = _tTacAct.IsAssignableFrom(t);
			if (!ret)
				if (_tTpwView != null)
					ret = _tTpwView.IsAssignableFrom(t);

			return ret;
		}

		protected internal Color DisabledForeColor 
		{
			get { return _disabled; }
			set { _disabled = value; }
		}

		protected internal Color GetForeColor(bool enabled)
		{
			Color c = ForeColor;

			if (!enabled)
				c = DisabledForeColor;

			return c;
		}
		
		#region thread level switching methods

		/// <summary>
		/// Invoke a method using the thread of the control, so the method
		/// will be thread-safe for Control.
		/// </summary>
		/// <param name="method">Delegate with the method to invoke.</param>
		/// <param name="args">Custom parameters for the method with a 2-item limit.
		/// The first argument will be object, and the second argument will be EventArgs.</param>
		/// <returns>The return object.</returns>
		/// <remarks>
		/// Use this method for the updating of the UI when a worker thread has done some
		/// work. Use only for short commands, for long commands use <see cref="Control.BeginInvoke(Delegate)">
		/// Thread::BeginInvoke</see> instead.
		/// </remarks>
		public object Invoke(EventHandler method, params object[] args)
		{
			// Count and Completed are static and shared by all controls. Completed is incremented
			// in finally on every path, so the difference between them is the number of Invoke
			// calls still running.
			Interlocked.Increment(ref InvokerClass.Count);
			try
			{
				if (!IsDisposed)
				{
					object sender = null;
					System.EventArgs arg = System.EventArgs.Empty;
			
					if (args != null)
					{
						if (args.Length >= 1)
							sender = args[0];
						// The second argument must be an EventArgs. Anything else throws
						// InvalidCastException, which is passed to GenerateException.
						if (args.Length >= 2)
							arg = (System.EventArgs)args[1];
					}
					InvokerClass invoker = new InvokerClass(method, sender, arg);
			
					if(this.InvokeRequired)
					{
						try
						{
							// The static mutex serializes cross-thread Invoke calls for all
							// controls. Disposal is checked again after the wait because the
							// control may be disposed while this thread waits.
							_lock.WaitOne();
							if (!IsDisposed)
								return base.Invoke(new EventHandler(this.InternalMethod), new object[]{invoker});
							// The wrapper will not run, so its count is completed here.
							Interlocked.Increment(ref InvokerClass.Completed);
						}
						finally
						{
							_lock.ReleaseMutex();
						}
					}
					else
					{
						this.InternalMethod(invoker,System.EventArgs.Empty );
						// On the control's own thread the method runs directly and the control
						// itself is returned. Across threads, the base.Invoke result is returned.
						// If the control is disposed, the result is null.
						return this;
					}
				}
			}
			catch(System.ObjectDisposedException)
			{
				// The control is disposed; nothing to invoke.
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "Invoke", ex);
			}
			finally
			{
				Interlocked.Increment(ref InvokerClass.Completed);
			}

			return null;
		}

		/// <summary>
		/// Begin an asynchronous Invoke to a method. Usefull when a worker thread
		/// wants to update something in the UI.
		/// </summary>
		/// <param name="method">The EventHandler representing the method to be invoked.</param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginInvoke(EventHandler method)
		{
			return BeginInvoke(method, null);
		}

		/// <summary>
		/// Begin an asynchronous Invoke to an EventHandler. Usefull when a worker thread
		/// wants to update something in the UI.
		/// </summary>
		/// <param name="method">The EventHandler representing the method to be invoked.</param>
		/// <param name="args">The arguments to the method. Can be null.</param>
		/// <returns>IAsyncResult</returns>
		public IAsyncResult BeginInvoke(EventHandler method, params object[] args)
		{
			object sender = null;
			System.EventArgs arg = System.EventArgs.Empty;
			
			if (args != null)
			{
				if (args.Length >= 1)
					sender = args[0];
				if (args.Length >= 2)
					arg = (System.EventArgs)args[1];
			}
			InvokerClass invoker = new InvokerClass(method, sender, arg);
			// This always queues the call, even from the control's own thread. The disposed state
			// is not checked here.
			return base.BeginInvoke(new EventHandler(BeginInvokerMethodInternal), new object[]{invoker});
		}
		
		/// <summary>
		/// Alternative method for BeginInvoke, non-compilable as a BeginInvoke method.
		/// </summary>
		/// <param name="eh"></param>
		/// <param name="args"></param>
		[Obsolete("This method is obsolete and will be removed in the next version. Use BeginInvoke instead.", false)]
		public void BeginInvokeEx(EventHandler eh, params object[] args)
		{
			BeginInvoke(eh, args);
		}

		private void BaseInvalidate(object sender, EventArgs args)
		{
			base.Invalidate();
		}

      /// <summary>
      /// To improve repaints from worker threads, repaint is executed
      /// in the main thread of the control.
      /// </summary>
		public new void Invalidate()
		{
			// If we are not in the main thread, use Invoke and let the thing work
			if (!InvokeRequired)
			{
				base.Invalidate();
			}
			else
			{
				// From a worker thread the repaint is queued asynchronously, so the caller never
				// blocks waiting for the UI thread.
				BeginInvoke(new EventHandler(BaseInvalidate), new object[]{this, System.EventArgs.Empty});
			}
		}

      /// <summary>
      /// To improve repaints from worker threads, repaint is executed
      /// in the main thread of the control.
      /// </summary>
      /// <param name="bounds">The rectangle to invalidate</param>
		public new void Invalidate(System.Drawing.Rectangle bounds)
		{
			// If we are not in the main thread, use Invoke and let the thing work
			if (!InvokeRequired)
			{
				base.Invalidate(bounds);
			}
			else
			{
				// The rectangle travels as a boxed argument and is invalidated later on the
				// control's thread.
				base.BeginInvoke(new InvalidateDelegate(base.Invalidate), new object[]{bounds});
			}
		}

		/// <summary>
		/// Is the BeginInvoke() model used. To make shure that the sender is disposed
		/// fater the method has been issued.
		/// </summary>
		/// <param name="sender">The sender is an InvokeClass object</param>
		/// <param name="e">event args</param>
		private void BeginInvokerMethodInternal(object sender, EventArgs e)
		{
			try
			{
				InvokerClass invoker = (InvokerClass) sender;
				invoker._delegat(invoker._sender, invoker._arg);
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "BeginInvokerMethodInternal", ex);
			}
			finally
			{
				// InvokerClass.Count is incremented when the wrapper is built, and this increment
				// balances it when the queued call ends.
				Interlocked.Increment(ref InvokerClass.Completed);
			}
		}

		private delegate void InvalidateDelegate(System.Drawing.Rectangle bound);
		
		internal void InternalMethod(object sender, EventArgs args)
		{
			try
			{
				InvokerClass invoker = (InvokerClass) sender;
				// A null delegate is skipped on the synchronous path, and Completed is still
				// incremented.
				if (invoker._delegat != null)
					invoker._delegat(invoker._sender, invoker._arg);
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "InternalMethod", ex);
			}
			finally
			{
				Interlocked.Increment(ref InvokerClass.Completed);
			}
		}
   
		#endregion

		#region TPSControl Spesific methods

		private List<WeakReference> _actList = null;
		internal void RegisterNotification()
		{
			System.Windows.Forms.Control viewCtrl = null;

			if (IsDisposed)
				throw new ObjectDisposedException(GetType().ToString(), "RegisterNotification");

			// Entries whose controls have been collected are pruned before registering.
			RemoveNotifications();
			
			try
			{
				viewCtrl = FindView();
			}		
			catch(System.SystemException ex)
			{
				ExceptionHandler.GenerateException(this, "RegisterNotification", ex);
			}			

			if(viewCtrl != null)
			{
				TpsControl view = viewCtrl as TpsControl;
				if (view != null)
				{
					// The control registers with the view it found. If that view is not a
					// TpsControl, nothing is registered and no error is raised. When no view
					// exists, FindView returns this control, so it registers with itself.
					view.AddNotification(this);
					return;
				}
			}
			else
			{
				// This is reached only when FindView failed with an exception.
				throw new InvalidOperationException("The control is not associated with a view that supports activation.");
			}
		}

		internal void AddNotification(TpsControl item)
		{
			bool bAdd = true;
			// A weak reference is used so that registration does not keep a child control alive
			// after it is dropped.
			WeakReference wrItem = new WeakReference(item);

			if (ActivationList.Count > 0)
			{
				foreach (WeakReference i in ActivationList)
				{
					if (i.Target != null)
					{
						// A control that is already registered is not added again.
						if ((TpsControl)i.Target == item)
						{ 
							bAdd = false;
							break;
						}
					}
				}
			}

			if (bAdd)
				ActivationList.Add(wrItem);
		}

		private List<WeakReference> ActivationList
		{
			get
			{
				if (_actList == null)
					_actList = new List<WeakReference>();
				return _actList;
			}
		}

		private void NotifyObjects(bool value)
		{
			if (_actList != null)
			{
				//Remove the dead controls
				RemoveNotifications();
				ITpsNotify iNotify;

				foreach (WeakReference i in _actList)
				{
					try
					{
						if (i.Target != null)
						{
							iNotify = i.Target as ITpsNotify;
							if (iNotify != null)
							{
								iNotify.Notify(value);
							}
						}
					}
					catch(Exception ex)
					{
						// A failure in one control is handled, and notification continues with the
						// remaining controls.
						ExceptionHandler.HandleException(this, "NotifyObjects", ex);
					}
				}
			}
		}

		private void RemoveNotifications()
		{
			if (_actList != null)
			{
				int i = _actList.Count;
				if (i > 0)
				{
					//MSDN Recipe. From msdn "Motivation for splitting a collection"
					WeakReference[] wrItems = new WeakReference[i];
					_actList.CopyTo(wrItems);
					foreach (WeakReference j in wrItems)
					{
						if (j.Target == null)
							_actList.Remove(j);
					}
				}
			}
		}
		#endregion
		private static long Count = 0;
		private static long Completed = 0;

		static long PendingInvokes
		{
			get {
				return (Count - Completed);
			}
		}

		private static Mutex _lock;
		private int _thread;
		private DesignerFont _designerFont = null;

		#region ITpsNotify Members

		/// <summary>
		/// Activation notices are forwarded to the registered controls, which may forward them on
		/// to their own registrants.
		/// </summary>
		void ITpsNotify.Notify(bool value)
		{
			NotifyObjects(value);
		}
		#endregion
	}
}
