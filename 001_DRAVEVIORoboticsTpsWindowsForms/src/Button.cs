using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// A button that implements the IStatesSupport interface from DRAVEVIO Tps Windows Forms User Interface Compontent Library.
	/// This provides the ability to synchronize the button to another component's state, as for example a digital IO.
	/// </summary>
	/// 
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin")]
	public class Button : TpsControl, IStatesSupport, INotifyPropertyChanged
	{
		private ContentAlignmentDRAVEVIO _textAlign;
		private Image _backgroundImage, _image;
		private Bitmap _disabledImage;
		private bool _checked;
		private ImageAttributes _imageAttributes;
		private Brush _brushBackColor, _brushEnabled;
		private BorderStyle _borderStyle;

		/// <summary>
		/// _pen and _brushDisabled are shared by all Button instances. They are created by the
		/// first constructor and disposed when the last instance is disposed, as counted by
		/// _refCount.
		/// </summary>
		private static Pen _pen = null;
		private static Brush _brushDisabled = null;

		private Bitmap    _bitmapDlbBuf;
		private bool      _dirty = true;
		private static int _refCount = 0;
		/// <summary>
		/// This is boxed once at type initialization and is used only as the lock target. It does
		/// not follow later changes to _refCount.
		/// </summary>
		private static object _refCountObj = _refCount;

		#region IStatesSupport impl
		private StateObjectsManager _stateManager;
		private int _baseValue;

		/// <summary>
		/// Collection of StateObject associated with SelectedState.
		/// </summary>
		public StateObjectsCollection States
		{
			get
			{
				return _stateManager.States;
			}
		}
		/// <summary>
		/// State to be used when a multiple match exists. SelectedStateIndex will return -1
		/// when UndefinedState is selected.
		/// </summary>
		public StateObject UndefinedState
		{
			get
			{
				return _stateManager.UndefinedState;
			}
			set
			{
				_stateManager.UndefinedState = value;
			}
		}

		/// <summary>
		/// Current selected state. If no matching state is found -1 will be returned. If there are multiple
		/// matches then it will return -1, if multiple match is not allowed, and return 
		/// the index for the first match if multiple match is allowed.
		/// </summary>
		public int SelectedStateIndex
		{
			get
			{
                // Base value to index value
				return _stateManager.SelectedStateIndex < 0 ? -1 : _stateManager.SelectedStateIndex + BaseValue;
			}
			set
			{
				_stateManager.SelectedStateIndex = value - BaseValue;
			}
		}

		/// <summary>
		/// SelectedState object. This returns the state associated with the current value or UndefinedState
		/// if multiple match is found and multiple match is allowed. If multiple match is not allowed and
		/// multiple match is found then -1 will be returned. 
		/// 
		/// Setting the value to a new state will change the state of the Monitor.
		/// </summary>
		public object SelectedStateValue
		{
			get
			{
				return _stateManager.SelectedStateValue;
			}
			set
			{
				_stateManager.SelectedStateValue = value;
			}
		}

		/// <summary>
		/// Only one state can be active at a time. If this flag is set it is possible that
		/// multiple state match.
		/// </summary>
		public bool AllowMultipleStates
		{
			get
			{
				return _stateManager.AllowMultipleStates;
			}
			set
			{
				_stateManager.AllowMultipleStates = value;
			}
		}

		/// <summary>
		/// The zero base of the index range, which will be subtracted from the
		/// index before setting to the state manager.
		/// </summary>
		public int BaseValue
		{
			get{return _baseValue;}
			set{_baseValue = value;}
		}
		#endregion

		// Special set default
		/// <summary>
		/// Inits the button to default size, color, and fonts.
		/// </summary>
		public Button()
		{
			try
			{
				this.Size = new Size(140, 70);
				// This goes through the BackColor override, which creates _brushBackColor when the
				// colour differs. ReCreateImage fills the background with that brush.
				BackColor = Color.White;
				Font = TpsFont.Font12b;
				_textAlign = ContentAlignmentDRAVEVIO.MiddleCenter;

				_checked = false;

				if(_brushEnabled == null)
					_brushEnabled = new SolidBrush(ForeColor);

				_borderStyle = BorderStyle.Fixed3D;

				lock(_refCountObj)
				{
					// Only the instance that takes the count from 0 to 1 creates the shared pen
					// and disabled brush. A Button built after all others were disposed recreates
					// them.
					if(_refCount++ <= 0)
					{
						_pen = new Pen(Color.Black);
						_brushDisabled = new SolidBrush(GetForeColor(false));
					}
				}

				_stateManager = new StateObjectsManager(this);
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "Button", ex);
			}
		}

		#region Helper functions
		/// <summary>
		/// Draws the background, border, image and text into the back buffer. While the button is
		/// held, the border changes and the image and text shift by one pixel.
		/// </summary>
		private void ReCreateImage(Graphics g)
		{
			try
			{
				Color borderColor = Color.Empty;
				int borderOffset = 0;
				int imageOffset = 0;
				float x, y;

				// r is one pixel smaller than the client area because DrawRectangle covers Width+1
				// by Height+1 pixels.
				Rectangle r = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width-1, this.ClientRectangle.Height-1);

				Brush textBrush = null;
				if(this.Enabled)
				{
					textBrush = _brushEnabled;
					borderColor = DRAVEVIO_BG_Head_B;
					if(_checked)
					{
						borderOffset = 1;
						imageOffset = 1;
					}
				}
				else
				{
					textBrush = _brushDisabled;
					borderColor = DRAVEVIO_LightGray;
				}

				g.FillRectangle(_brushBackColor, this.ClientRectangle);
				if(_borderStyle == BorderStyle.Fixed3D)
				{
					// The shared pen is recoloured for each line, so its colour is only valid
					// within this drawing pass.
					_pen.Color = borderColor;
					g.DrawRectangle(_pen, r); r.Inflate(-1, -1);

					if(this.Enabled && _checked)
					{
						_pen.Color = DRAVEVIO_BG_Head_W;
						g.DrawRectangle(_pen, r);
					}
					else
					{
						_pen.Color = Color.White;
						// From here on, r.Width and r.Height act as right and bottom coordinates,
						// not sizes. At 140x70, r goes from (1,1,137,67) to right 138 and bottom
						// 68, just inside the outer border at 139 and 69.
						r.Width += 1; r.Height += 1;
						g.DrawLine(_pen, r.X, r.Y, r.X, r.Height);
						g.DrawLine(_pen, r.X, r.Y, r.Width, r.Y);

						_pen.Color = Color.Gray;
						g.DrawLine(_pen, r.Width, r.Y, r.Width, r.Height);
						g.DrawLine(_pen, r.X, r.Height, r.Width, r.Height);

						_pen.Color = Color.DarkGray;
						// This draws a second, darker shadow one pixel further in. At 140x70 it
						// lands at right 137 and bottom 67.
						r.Inflate(-1, -1);
						r.Width += 1; r.Height += 1;
						g.DrawLine(_pen, r.Width, r.Y, r.Width, r.Height);
						g.DrawLine(_pen, r.X, r.Height, r.Width, r.Height);
					}
				}
				else if(_borderStyle == BorderStyle.FixedSingle)
				{
					if(this.Enabled && _checked)
						g.FillRectangle(Brushes.WhiteSmoke, this.ClientRectangle);
					_pen.Color = borderColor;
					g.DrawRectangle(_pen, r);
				}

				Rectangle srcRect, destRect;
				Graphics tempGraphics;
				if(_backgroundImage != null || _image != null)
				{
					Image img = null;
					// When both are set, Image takes priority over BackgroundImage.
					if(_image != null)
						img = _image;
					else if(_backgroundImage != null)
						img = _backgroundImage;

					x = imageOffset; y = imageOffset;

					// The image keeps its natural size, is clipped to the control and is centred.
					// The division is integer. A 48x48 image in 140x70 lands at (46,11), or
					// (47,12) while held.
					destRect = new Rectangle(0, 0, img.Width, img.Height);
					
					if(img.Width > Width)
						destRect.Width = Width;

					if(img.Height > Height)
						destRect.Height = Height;

					x += (Width - destRect.Width) / 2;
					y += (Height - destRect.Height) / 2;

					destRect.X = (int)x; 
					destRect.Y = (int)y;

					// Dispaly a different image if the button is disabled and
					// the dispaly image is from the Image property.
					if(!this.Enabled && _image != null)
					{
						// The grey copy is built on the first disabled paint, at the clipped size,
						// and reused on later disabled paints until Image or that size changes.
						if(_disabledImage == null || _disabledImage.Size != destRect.Size)
						{
							if(_disabledImage != null)
								_disabledImage.Dispose();
							// Create a buffer of the image.
							_disabledImage = new Bitmap(destRect.Width, destRect.Height);

							srcRect = new Rectangle(0, 0, destRect.Width , destRect.Height);

							tempGraphics = Graphics.FromImage(_disabledImage);
							try
							{
								// Drawing through _imageAttributes makes magenta pixels
								// transparent in the copy before it is greyed.
								tempGraphics.DrawImage(_image, srcRect, 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, _imageAttributes);
							}
							finally
							{
								if(tempGraphics != null)
									tempGraphics.Dispose();
							}

							// Risk this will slow down the execution time.
							ConvertToGrayscale(_disabledImage);
						}

						g.DrawImage(_disabledImage, destRect, 0, 0, _disabledImage.Width, _disabledImage.Height, GraphicsUnit.Pixel, _imageAttributes);
					}
					else
					{
						g.DrawImage(img, destRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, _imageAttributes);
					}
				}

				if(Text.Length != 0)
				{
					x = imageOffset; y = imageOffset;

					SizeF sz = g.MeasureString(Text, Font);

					// Text is centred vertically from its measured height, plus the one-pixel
					// offset while held.
					y += ((Height - sz.Height) / 2);

					// Sizing the text
					if(_textAlign == ContentAlignmentDRAVEVIO.MiddleCenter)
					{
						x += ((Width - sz.Width) / 2);

						if(x < 0)
						{
							// count is how many whole control widths fit in the text width, used
							// as extra wrapped lines. A 300-wide text in 140 gives count 2, so
							// with 20-pixel lines the text block starts 20 pixels higher.
							int count = 0;
							while(sz.Width >= Width)
							{
								sz.Width -= Width;
								count ++;
							}

							r.X = imageOffset + 1;
							r.Width = this.ClientRectangle.Width - 2;
							r.Y = (int)(y - (sz.Height*count/2) + imageOffset);
							
							g.DrawString(Text, Font, textBrush, r);
						}
						else
						{
							g.DrawString(Text, Font, textBrush, x, y);
						}
					}
						// Sizing the text
					else if(_textAlign == ContentAlignmentDRAVEVIO.MiddleLeft)
					{
						if(Width <= (int)sz.Width)
						{
							int count = 0;
							while(sz.Width >= Width)
							{
								sz.Width -= Width;
								count ++;
							}

							r.X = imageOffset + 5;
							r.Width = this.ClientRectangle.Width - 2;
							r.Y = (int)(y - (sz.Height*count/2) + imageOffset);
							
							g.DrawString(Text, Font, textBrush, r);
						}
						else
						{
							// x is 0 only when the button is not held. That case gets a 5-pixel
							// left margin.
							if(x == 0)
								x = 5;
							g.DrawString(Text, Font, textBrush, x, y);
						}
					}
					else
					{
						// Other alignments raise here, and the outer catch passes the exception to
						// GenerateException.
						ExceptionHandler.ReThrowException(this, "ReCreateImage", 
							new Exception("not supported alignment type"));
					}
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "ReCreateImage", ex);
			}
		}

		/// <summary>
		/// Greys the bitmap in place through its raw pixel memory, which requires an unsafe build.
		/// </summary>
		private static void ConvertToGrayscale(Bitmap bitmap)
		{
			unsafe
			{
				System.Drawing.Imaging.BitmapData imgData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0,	bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite,	System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				// 4 bytes per pixel (RGB and alpha); alpha is left as it is
				int offsetCount = imgData.Stride;

				IntPtr pRow = imgData.Scan0;
				byte* scan0 = (byte*)(void*) pRow;
				byte blue, green, red;
				// Any bytes of the stride past the row's pixels are skipped.
				int widthOffset = offsetCount - (bitmap.Width * 4);
				for (int y=0; y < bitmap.Height; ++y)
				{
					for(int x=0; x < bitmap.Width; ++x )
					{
						// GDI+ stores 32bpp pixels as blue, green, red, alpha in memory. The 0.299
						// weight therefore lands on the third byte, which is red. A pure red pixel
						// becomes 76 in all three bytes.
						blue = *scan0;
						green = *(scan0+1);
						red = *(scan0+2);

						*scan0 = *(scan0+1) = *(scan0+2) = (byte)((0.299 * red) + (0.587 * green) + (0.114 * blue));

						scan0+=4;
					}

					scan0 += widthOffset;
				}

				bitmap.UnlockBits(imgData);
			}
		}
		#endregion

		#region TpsControl impl
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The IsDisposed guard keeps each instance from decrementing the shared count more
				// than once.
				if(!IsDisposed)
				{
					if(disposing)
					{
						if(_bitmapDlbBuf != null)
							_bitmapDlbBuf.Dispose();

						if(_brushBackColor != null)
							_brushBackColor.Dispose();

						if(_brushEnabled != null)
							_brushEnabled.Dispose();
					}

					// The shared count is decremented even when disposing is false, so finalized
					// instances still release their share.
					lock(_refCountObj)
					{
						if((--_refCount) <= 0)
						{
							if(_pen != null)
								_pen.Dispose();

							if(_brushDisabled != null)
								_brushDisabled.Dispose();
						}
					}
				}
				base.Dispose(disposing);
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "Dispose", ex);
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			try
			{
				base.OnEnabledChanged (e);

				_dirty = true;
				Invalidate();
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "OnEnabledChanged", ex);
			}
		}
		#endregion

		#region Control impl
		public override string Text
		{
			get{return base.Text;}
			set
			{
				try
				{
					if(Text != value)
					{
						_dirty = true;
						base.Text = value;
						Invalidate();
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set Text", ex);
				}
			}
		}

		#region TextAlign
		public ContentAlignmentDRAVEVIO TextAlign
		{
			get{return _textAlign;}
			set
			{
				try
				{
					if(_textAlign != value)
					{
						_textAlign = value;
						_dirty = true;
						Invalidate();
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "TextAlign", ex);
				}
			}
		}
		#endregion

		#region Image
		public Image Image
		{
			get{return _image;}
			set
			{
				// There is no equality check, so assigning the same image still forces a redraw.
				_image = value;
				if(_disabledImage != null)
				{
					_disabledImage.Dispose();
					_disabledImage = null;
				}

				if(_image != null && _imageAttributes == null)
				{
					_imageAttributes = new ImageAttributes();
					// One set of attributes, created on first need, keys magenta as transparent
					// for both Image and BackgroundImage.
					_imageAttributes.SetColorKey(System.Drawing.Color.Magenta, System.Drawing.Color.Magenta);
				}

				_dirty = true;
				Invalidate();
			}
		}
		#endregion

		#region BackgroundImage
		public Image BackgroundImage
		{
			get{return _backgroundImage;}
			set
			{
				try
				{
					_backgroundImage = value;

					if(_backgroundImage != null && _imageAttributes == null)
					{
						_imageAttributes = new ImageAttributes();
						_imageAttributes.SetColorKey(System.Drawing.Color.Magenta, System.Drawing.Color.Magenta);
					}
					_dirty = true;
					Invalidate();
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set BackgroundImage", ex);
				}
			}
		}
		#endregion

		#region BorderStyle
		public BorderStyle BorderStyle
		{
			get{return _borderStyle;}
			set
			{
				if(_borderStyle != value)
				{
					_borderStyle = value;
					_dirty = true;
					Invalidate();
				}
			}
		}
		#endregion

		public override Color BackColor
		{
			get{return base.BackColor;}
			set
			{
				try
				{
					if(base.BackColor != value)
					{
						_dirty = true;
						// The old brush is disposed before it is replaced, since ReCreateImage
						// only uses the current one.
						if(_brushBackColor != null)
							_brushBackColor.Dispose();
						_brushBackColor = new SolidBrush(value);
						base.BackColor = value;
						Invalidate();
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set BackColor", ex);
				}
			}
		}

		public override System.Drawing.Color ForeColor
		{
			get{return base.ForeColor;}
			set
			{
				try
				{
					if(base.ForeColor != value)
					{
						_dirty = true;
						if(_brushEnabled != null)
							_brushEnabled.Dispose();
						_brushEnabled = new SolidBrush(value);
						base.ForeColor = value;
						Invalidate();
					}
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(this, "set ForeColor", ex);
				}
			}
		}

		public override Font Font
		{
			get{return base.Font;}
			set
			{
				// Marking the buffer dirty makes the next paint measure the text with the new
				// font.
				if(base.Font != value)
				{
					_dirty = true;
				}

				base.Font = value;
			}
		}

		#endregion

		#region overrides
		/// <summary>
		/// Left empty because the buffer covers the whole client area; skipping the erase avoids
		/// flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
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
					Graphics tempGraphics = Graphics.FromImage(_bitmapDlbBuf);
					try
					{
						_dirty = false;
						ReCreateImage(tempGraphics);
					}
					finally
					{
						if(tempGraphics != null)
							tempGraphics.Dispose();
					}
				}

				// Draw the image
				e.Graphics.DrawImage(_bitmapDlbBuf, 0, 0);
				// Invoke the paint delegate if there is one attached
				base.OnPaint(e);
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "OnPaint", ex);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			try
			{
				// _checked means "held down", not a toggled state. It is cleared again on mouse
				// up.
				_checked = true;
				_dirty = true;
				base.OnMouseDown (e);
				Invalidate();
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "OnMouseDown", ex);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			try
			{
				_checked = false;
				_dirty = true;
				base.OnMouseUp (e);
				Invalidate();
			}
			catch(Exception ex)
			{
				ExceptionHandler.HandleException(this, "OnMouseUp", ex);
			}
		}

		#endregion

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
	}
}
