using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// A checkbox based on the TpsControl Library. The images for the Checked, Unchecked, and Indeterminate states can be changed.
	/// </summary>
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin")]
	public class CheckBox : TpsControl, INotifyPropertyChanged
	{
		#region data members
		/// <summary>
		/// m_Checked follows m_CheckState for the Checked and Unchecked states. In the
		/// Indeterminate state it keeps its last two-state value.
		/// </summary>
		private bool				m_Checked;
		private CheckState			m_CheckState;
		private Image				m_CheckedImage,
									m_UncheckedImage,
									m_IndeterminateImage;
		private bool				m_ThreeState;
		private bool				m_AutoCheck;

		#endregion

		#region instance data
		// TpsControl double buffering
		private Bitmap   _bitmapDlbBuf;
		private bool     _dirty;
		/// <summary>
		/// This one brush is recoloured for the background fill and then for the text on each draw.
		/// </summary>
		private SolidBrush _brush;
		private ImageAttributes	 _imageAttributes;
		#endregion

		#region ctor
		/// <summary>
		/// Constructor for the CheckBox
		/// </summary>
		public CheckBox()
		{
			m_Checked			= false;
			m_CheckState		= CheckState.Unchecked;
			m_CheckedImage		= null;
			m_UncheckedImage	= null;;
			m_IndeterminateImage = null;
			m_ThreeState		= false;
			m_AutoCheck			= true;

			TpsResourceManager tpsResourceManager = new TpsResourceManager();
			
			m_UncheckedImage	= tpsResourceManager.GetImage("TpsCheckBoxUnChecked.png");
			m_CheckedImage      = tpsResourceManager.GetImage("TpsCheckBoxChecked.png");
			// Until IndeterminateImage is set, the indeterminate state shows the unchecked image.
			m_IndeterminateImage = m_UncheckedImage;
			
			_dirty = true;
			_brush = new SolidBrush(BackColor);

			_imageAttributes = new ImageAttributes();
			_imageAttributes.SetColorKey(Color.Magenta, Color.Magenta);
			
			Size = new Size(180, 36); // set some default size.
		}
		#endregion

		#region events
		/// <summary>
		/// This event is raised when the Checked or CheckedState property is changed.
		/// </summary>
		public event EventHandler CheckStateChanged;
		#endregion

		#region properties
		public bool Checked
		{
			get{return m_Checked;}
			set
			{
				if(value != m_Checked || m_CheckState == CheckState.Indeterminate)
				{
					_dirty = true;
					m_Checked = value;
					if(m_Checked)
					{
						m_CheckState = CheckState.Checked;
					}
					else
					{
						m_CheckState = CheckState.Unchecked;
					}
				
					// CheckStateChanged is raised before the redraw, and PropertyChanged is raised
					// last.
					OnCheckStateChanged(EventArgs.Empty);
					Invalidate();

					OnPropertyChanged(new PropertyChangedEventArgs("Checked"));
				}
			}
		}

		
		/// <summary>
		/// The checkbox state. This is the actual state of the checkbox. It can be any of the following: checked, unchecked, indeterminate.
		/// </summary>
		protected internal CheckState CheckState
		{
			get{return m_CheckState;}
			set
			{
				if(value != m_CheckState)
				{
					bool wasChecked = m_Checked;
					_dirty = true;
					m_CheckState = value;
					switch (m_CheckState)
					{
						case CheckState.Checked:
							m_Checked = true;
							break;
						case CheckState.Unchecked:
							m_Checked = false;
							break;
					}
				
					OnCheckStateChanged(EventArgs.Empty);
					Invalidate();

					if(m_Checked != wasChecked)
						OnPropertyChanged(new PropertyChangedEventArgs("Checked"));
				}
			}
		}

		/// <summary>
		/// The text to be displayed next to the checkbox. This is append right of the checkbox.
		/// </summary>
		public override string Text
		{
			get{return base.Text;}
			set
			{
				if(value != base.Text)
				{
					_dirty = true;
					base.Text = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The background color. Only solid colors are supported.
		/// </summary>
		public override Color BackColor
		{
			get{return base.BackColor;}
			set
			{
				if(value != base.BackColor)
				{
					_dirty = true;
					base.BackColor = value;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The text foreground color.
		/// </summary>
		public override Color ForeColor
		{
			get{return base.ForeColor;}
			set
			{
				if(value != base.ForeColor)
				{
					_dirty = true;
					base.ForeColor = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// If this is true then the checkbox can have three states: checked, unchecked, indeterminate. If false, it
		/// can have two states: checked or unchecked.
		/// </summary>
		protected internal bool ThreeState
		{
			get{return m_ThreeState;}
			set
			{
				if(m_ThreeState != value)
				{
					m_ThreeState = value;
					_dirty = true;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// When set then clicking a checkbox will cycle through the available states: checked, unchecked and indeterminate if
		/// threestate is true or checked and unchecked if threestate is false.
		/// 
		/// When not set the checkbox does not change state when clicked. Instead the programmer must
		/// do this explicitly.
		/// </summary>
		protected internal bool AutoCheck
		{
			get{return m_AutoCheck;}
			set
			{
				if(m_AutoCheck != value)
				{
					m_AutoCheck = value;
					_dirty = true;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The image displayed when the state is checked.
		/// </summary>
		protected internal Image CheckedImage
		{
			get	{return m_CheckedImage;}
			set
			{
				if(m_CheckedImage != value)
				{
					m_CheckedImage = value;
					_dirty = true;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The image displayed when the state is indeterminate.
		/// </summary>
		protected internal Image IndeterminateImage
		{
			get {return m_IndeterminateImage;}
			set
			{
				if(m_IndeterminateImage != value)
				{
					m_IndeterminateImage = value;
					_dirty = true;
					Invalidate();
				}
			}
		}
		/// <summary>
		/// The image displayed when the state is unchecked.
		/// </summary>
		protected internal Image UncheckedImage
		{
			get {return m_UncheckedImage;}
			set
			{
				if(m_UncheckedImage != value)
				{
					m_UncheckedImage = value;
					_dirty = true;
					Invalidate();
				}
			}
		}

		public override Font Font
		{
			get{return base.Font;}
			set
			{
				base.Font = value;
				_dirty = true;
				Invalidate();
			}
		}
		#endregion

		private void ReCreateImage(Graphics g)
		{
			Rectangle clientRect = this.ClientRectangle;
			Image stateImage = null;
			
			_brush.Color = BackColor;
			g.FillRectangle(_brush, ClientRectangle); // fill the background

			// Draw the image part of the checkbox.
			switch(m_CheckState)
			{
				case CheckState.Checked:
					stateImage = m_CheckedImage;
					break;
				case CheckState.Unchecked:
					stateImage = m_UncheckedImage;
					break;
				case CheckState.Indeterminate:
					stateImage = m_IndeterminateImage;
					break;
			}

			int x = clientRect.Left;
			if(stateImage != null)
			{
				int y = 0;
				if(stateImage.Height < clientRect.Height)
					y = (clientRect.Height - stateImage.Height) / 2; // center the image.

				// The image is drawn as a square sized from its height alone, at most the client
				// height. A 32-pixel image in 36 lands at y 2, size 32x32. A 48-pixel image fills
				// 36x36 at y 0.
				int w = Math.Min(stateImage.Height, clientRect.Height); // make sure that the image stays within the bounds of the checkbox.
				Rectangle stateImageRect = new Rectangle(0, y, w, w);

				g.DrawImage(stateImage, stateImageRect, 0, 0, stateImage.Width, stateImage.Height, GraphicsUnit.Pixel, _imageAttributes);
				x += stateImageRect.Width;
			}
			
			_brush.Color = GetForeColor(Enabled);
			SizeF textSize = g.MeasureString(Text, Font);
			int textY = (int)((clientRect.Height-textSize.Height) / 2);
			// With a 32-pixel image, the text starts at x 37.
			x += 5; // apply a small gap after the image

			g.DrawString(Text, Font, _brush, x, textY);
		}

		/// <summary>
		/// Change the state of the checkbox. The new state depends on wether AutoCheck
		/// and ThreeState is set.
		/// </summary>
		private void ClickCheck()
		{
			if(m_AutoCheck)
			{
				if(m_ThreeState)
				{
					// Clicking cycles Unchecked, then Checked, then Indeterminate, then back to
					// Unchecked.
					switch(m_CheckState)
					{
						case CheckState.Unchecked:
							CheckState = CheckState.Checked;
							break;
						case CheckState.Checked:
							CheckState = CheckState.Indeterminate;
							break;
						case CheckState.Indeterminate:
							CheckState = CheckState.Unchecked;
							break;
					}
				}
				else
				{
					Checked = !m_Checked;
				}
			}
		}
		/// <summary>
		/// Makes the component redraw.
		/// </summary>
		protected internal void InvalidateDirty()
		{
			_dirty = true;
			Invalidate();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			_dirty = true;

			base.OnEnabledChanged (e);
			Invalidate();
		}
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// OnClick receives null here, so Click handlers get null EventArgs when the box is
			// toggled from the keyboard.
			if (e.KeyChar == ' ' || e.KeyChar == '\r')
			{
				// clicking the checkbox with either space or return will cause it to change state.
				OnClick(null);
			}
			base.OnKeyPress (e);
		}

		/// <summary>
		/// Raises the CheckStateChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCheckStateChanged(EventArgs e)
		{
			// Handlers always receive null EventArgs, not e.
			if(CheckStateChanged != null)
				CheckStateChanged(this, null);
		}

		#region TpsControl impl

		/// <summary>
		/// Left empty because the buffer covers the whole client area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Recreate the bitmap if the size has changed
			if(_bitmapDlbBuf == null || _bitmapDlbBuf.Size != this.ClientSize)
			{
				if(_bitmapDlbBuf != null)
					_bitmapDlbBuf.Dispose();
				_bitmapDlbBuf = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
				_dirty = true;
			}

			if(_dirty)
			{
				Graphics g = Graphics.FromImage(_bitmapDlbBuf);
				try
				{
					_dirty = false;
					ReCreateImage(g);
				}
				finally
				{
					if(g != null)
						g.Dispose();
				}
			}

			// Draw the image
			e.Graphics.DrawImage(_bitmapDlbBuf, 0, 0);
			// Invoke the paint delegate if there is one attached
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs me)
		{
			// Needed since the checkbox always want focus.
			this.Focus(); 
			base.OnMouseDown (me);
		}

		protected override void OnClick(EventArgs e)
		{
			ClickCheck(); // change state if autocheck is enabled
			base.OnClick (e);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(_bitmapDlbBuf != null)
					_bitmapDlbBuf.Dispose();
				if(_brush != null)
					_brush.Dispose();
				if(_imageAttributes != null)
					_imageAttributes.Dispose();
			}

			base.Dispose (disposing);
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}
		#endregion
	}
}
