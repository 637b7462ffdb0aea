using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Draws bitmaps with a given transparency level.
	/// </summary>
	static internal class AlphaDrawing
	{
		// Copied from CoreDll.h
		public enum BlendOperation : byte
		{
			/// <summary>
			/// These byte values must equal the native constants, because they are passed straight
			/// to AlphaBlend.
			/// </summary>
			AC_SRC_OVER = 0x00
		}
		public enum BlendFlags : byte
		{
			Zero = 0x00
		}
		public enum SourceConstantAlpha : byte
		{
			Transparent = 0x00,
			Opaque      = 0xff
		}
		public enum AlphaFormat : byte
		{
			AC_SRC_ALPHA = 0x01
		}

		// CoreDll.h defines the function AlphaBlend that we need to use.
		[StructLayout(LayoutKind.Sequential)]
			public struct BlendFunction 
		{
			/// <summary>
			/// The field order and byte size must match the native BLENDFUNCTION: operation, flags,
			/// constant alpha, format.
			/// </summary>
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		/// <summary>
		/// If coredll.dll cannot be loaded, the first Draw call throws DllNotFoundException.
		/// </summary>
		[DllImport("coredll.dll")]
		internal static extern int AlphaBlend (
			IntPtr hdcDest,                 // handle to destination DC
			int xDest,                      // x-coord of upper-left corner
			int yDest,                      // y-coord of upper-left corner
			int cxDest,                     // destination width
			int cyDest,                     // destination height
			IntPtr hdcSrc,                  // handle to source DC
			int xSrc,                       // x-coord of upper-left corner
			int ySrc,                       // y-coord of upper-left corner
			int cxSrc,                      // source width
			int cySrc,                      // source height
			BlendFunction blendFunction     // alpha-blending function
			);

		/// <summary>
		/// Draws image using the Win32 blending method.
		/// </summary>
		/// <param name="gx">The graphics</param>
		/// <param name="image">The source to draw</param>
		/// <param name="transp">The transparency value (0(transparent) to 255(opaque))</param>
		/// <param name="x">The x coordinate of the destination where the draw should begin.</param>
		/// <param name="y">The y coordinate of the destination where the draw should begin.</param>
		public static void Draw(Graphics gx, Bitmap image, byte transp, int x, int y)
		{
			// Get a graphics object for the image
			using (Graphics g = Graphics.FromImage(image))
			{
				// Neither Graphics may be drawn on between GetHdc and ReleaseHdc. Both handles are
				// released only after the blend.
				IntPtr hdcDest  = gx.GetHdc();
				IntPtr hdcSrc   = g.GetHdc();

				//Create a BlendFunction
				BlendFunction blendFunc = new BlendFunction();

				blendFunc.BlendOp             = (byte) BlendOperation.AC_SRC_OVER; 
				blendFunc.BlendFlags          = (byte) BlendFlags.Zero; 
				blendFunc.SourceConstantAlpha = transp; 
				// With AlphaFormat 0, any per-pixel alpha in the bitmap is ignored, so transp
				// alone sets the opacity: 0 draws nothing, 255 copies the image, 128 mixes about
				// half.
				blendFunc.AlphaFormat         = 0;

				// Source and destination sizes are equal, so the image is drawn at its own size
				// without stretching.
				AlphaBlend(hdcDest,
					x,
					y,
					image.Width ,
					image.Height,
					hdcSrc,
					0,
					0,
					image.Width,
					image.Height,
					blendFunc);

				gx.ReleaseHdc(hdcDest);
				g.ReleaseHdc(hdcSrc);
			}  // End of using g
		}
	}
}
