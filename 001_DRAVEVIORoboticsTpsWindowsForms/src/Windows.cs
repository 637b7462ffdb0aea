/*
 * Wraps a small set of Win32 kernel, user and GDI calls so the same code runs on Windows CE and on
 * desktop Windows. Each function is imported twice, once from coredll and once from the desktop
 * library (kernel32, user32 or gdi32), and exposed through one public static method that picks the
 * import. The choice rests on _underCE, read once by the static constructor, so it is fixed for
 * the life of the process. Handles come back as raw IntPtr values that the caller must free with
 * the matching call: GetDC with ReleaseDC, CreateCompatibleDC with DeleteDC, pens and brushes with
 * DeleteObject.
 */
using System;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
	/// <summary>
	/// 	Encapsulation class to platform specific Windows function calls
	/// </summary>
	internal class Windows
	{
		/// <summary>
		/// Named GDI pen style codes for CreatePen, which casts them to int before the native call;
		/// only these three styles are offered.
		/// </summary>
		internal enum PenStyle
		{
		 PS_SOLID = 0,
		 PS_DASH = 1,  
		 PS_NULL = 5
		}

		/// <summary>
		/// Binary raster operation codes for SetROP2, telling GDI how the pen colour combines with
		/// the pixels already on the destination; with R2_XORPEN, drawing the same line twice
		/// restores the original pixels.
		/// </summary>
		internal enum ROP
		{
		 R2_BLACK = 1,
		 R2_NOTMERGEPEN = 2,
		 R2_MASKNOTPEN = 3,
		 R2_NOTCOPYPEN = 4,
		 R2_MASKPENNOT = 5,
		 R2_NOT = 6,
		 R2_XORPEN = 7,
		 R2_NOTMASKPEN = 8,
		 R2_MASKPEN = 9,
		 R2_NOTXORPEN = 10,
		 R2_NOP = 11,
		 R2_MERGENOTPEN = 12,
		 R2_COPYPEN = 13,
		 R2_MERGEPENNOT = 14,
		 R2_MERGEPEN = 15,
		 R2_WHITE = 16,
		 /// <summary>
		 /// R2_LAST shares the value 16 with R2_WHITE and marks the top of the range, so both names
		 /// stand for one enum value.
		 /// </summary>
		 R2_LAST = 16
		}



		// Determines if the current system is Windows CE
		static bool _underCE;

		/// <summary>
		/// Runs once, before any member is first used, so every wrapper sees _underCE already set.
		/// </summary>
		static Windows()
		{
			// Any platform other than WinCE, such as Win32NT, routes every wrapper to the desktop
			// libraries.
			_underCE = (System.Environment.OSVersion.Platform == PlatformID.WinCE);
		}

		// These cover GetLastError

		[System.Runtime.InteropServices.DllImport("CoreDll.dll", EntryPoint = "GetLastError")]
		static extern int GetLastError_CE();

		[System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetLastError")]
		static extern int GetLastError_NT();

		public static int GetLastError()
		{
			if (_underCE)
				return GetLastError_CE();

			return GetLastError_NT();
		}

		// These cover GetCapture()

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "GetCapture")]
		static extern IntPtr GetCapture_CE();

		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetCapture")]
		static extern IntPtr GetCapture_NT();

		/// <summary>
		/// Returns the handle of the window holding mouse capture on the calling thread, or
		/// IntPtr.Zero when none does.
		/// </summary>
		public static IntPtr GetCapture()
		{
			if (_underCE)
				return GetCapture_CE();

			return GetCapture_NT();
		}

		// These cover GetDC()

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "GetDC")]
		static extern IntPtr GetDC_CE(IntPtr hwnd);

		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetDC")]
		static extern IntPtr GetDC_NT(IntPtr hwnd);

		/// <summary>
		/// Passing IntPtr.Zero for hwnd gives a device context for the whole screen; the caller
		/// must hand the same hwnd and hdc back to ReleaseDC.
		/// </summary>
		public static IntPtr GetDC(IntPtr hwnd)
		{
			if (_underCE)
				return GetDC_CE(hwnd);

			return GetDC_NT(hwnd);
		}

		// These cover ReleaseDC()

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "ReleaseDC")]
		static extern int ReleaseDC_CE(IntPtr hwnd, IntPtr hdc);

		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "ReleaseDC")]
		static extern int ReleaseDC_PC(IntPtr hwnd, IntPtr hdc);

		/// <summary>
		/// Returns 1 when the context was released and 0 otherwise.
		/// </summary>
		public static int ReleaseDC(IntPtr hwnd, IntPtr hdc)
		{
			if (_underCE)
				return ReleaseDC_CE(hwnd, hdc);

			return ReleaseDC_PC(hwnd, hdc);
		}

		// These covers CreateCompatibleDC

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "CreateCompatibleDC")]
		static extern IntPtr CreateCompatibleDC_CE(IntPtr hdc);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC")]
		static extern IntPtr CreateCompatibleDC_PC(IntPtr hdc);

		/// <summary>
		/// Passing IntPtr.Zero makes a memory context compatible with the screen; free it with
		/// DeleteDC, not ReleaseDC.
		/// </summary>
		public static IntPtr CreateCompatibleDC(IntPtr hdc)
		{
			if(_underCE)
				return CreateCompatibleDC_CE(hdc);

			return CreateCompatibleDC_PC(hdc);
		}

		// These cover DeleteDC()

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "DeleteDC")]
		static extern bool DeleteDC_CE(IntPtr hdc);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteDC")]
		static extern bool DeleteDC_NT(IntPtr hdc);

		public static bool DeleteDC(IntPtr hdc)
		{
			if(_underCE)
				return DeleteDC_CE(hdc);

			return DeleteDC_NT(hdc);
		}

		// These cover DeleteObject()

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "DeleteObject")]
		static extern bool DeleteObject_CE(IntPtr hObject);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		static extern bool DeleteObject_PC(IntPtr hObject);

		/// <summary>
		/// Pens and brushes should be selected out of a device context before being deleted here.
		/// </summary>
		public static bool DeleteObject(IntPtr hObject)
		{
			if(_underCE)
				return DeleteObject_CE(hObject);

			return DeleteObject_PC(hObject);
		}

		// These cover SelectObject()

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SelectObject")]
		static extern IntPtr SelectObject_CE(IntPtr hdc, IntPtr hgdiobj);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "SelectObject")]
		static extern IntPtr SelectObject_NT(IntPtr hdc, IntPtr hgdiobj);

		/// <summary>
		/// Returns the object of the same type that was selected before; keep it and select it back
		/// before deleting the new object.
		/// </summary>
		public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
		{
			if (_underCE)
				return SelectObject_CE(hdc, hgdiobj);

			return SelectObject_NT(hdc, hgdiobj);
		}

		// These cover CreatePen()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "CreatePen")]
		static extern IntPtr CreatePen_CE(int fnPenStyle, int nWidth, int crColor);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "CreatePen")]
		static extern IntPtr CreatePen_NT(int fnPenStyle, int nWidth, int crColor);

		/// <summary>
		/// crColor is a COLORREF laid out as 0x00BBGGRR, not ARGB, so red is 0x0000FF;
		/// Color.Red.ToArgb() gives 0xFFFF0000, which GDI would not draw as red. A width of 0 draws
		/// one pixel wide.
		/// </summary>
		public static IntPtr CreatePen(PenStyle fnPenStyle, int nWidth, int crColor)
		{
			if (_underCE)
				return CreatePen_CE((int)fnPenStyle, nWidth, crColor);

			return CreatePen_NT((int)fnPenStyle, nWidth, crColor);
		}

		// These cover CreateSolidBrush()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "CreateSolidBrush")]
		static extern IntPtr CreateSolidBrush_CE(int crColor);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "CreateSolidBrush")]
		static extern IntPtr CreateSolidBrush_NT(int crColor);

		public static IntPtr CreateSolidBrush(int crColor)
		{
			if (_underCE)
				return CreateSolidBrush_CE(crColor);

			return CreateSolidBrush_NT(crColor);
		}

		// These cover SetROP2()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "SetROP2")]
		static extern IntPtr SetROP2_CE(IntPtr hDC, int rop);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "SetROP2")]
		static extern IntPtr SetROP2_NT(IntPtr hDC, int rop);

		/// <summary>
		/// Returns the previous mix mode, which can be passed back later to restore it; 0 means the
		/// call failed.
		/// </summary>
		public static IntPtr SetROP2(IntPtr hDC, ROP rop)
		{
			if (_underCE)
				return SetROP2_CE(hDC, (int)rop);

			return SetROP2_NT(hDC, (int)rop);
		}

		// These cover Polyline()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "Polyline")]
		static extern bool Polyline_CE(IntPtr hdc, int[] Points, int cPoints);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "Polyline")]
		static extern bool Polyline_NT(IntPtr hdc, int[] Points, int cPoints);
		
		/// <summary>
		/// Points holds flat x,y pairs, so cPoints is half the array length: {0,0, 10,0, 10,10}
		/// needs cPoints 3. Polyline neither uses nor moves the current position.
		/// </summary>
		public static bool Polyline(IntPtr hdc, int[] Points, int cPoints)
		{
			if (_underCE)
				return Polyline_CE(hdc, Points, cPoints);

			return Polyline_NT(hdc, Points, cPoints);
		}
		
		// These cover MoveToEx()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "MoveToEx")]
		static extern bool MoveToEx_CE(IntPtr hdc, int X, int Y, IntPtr lpPoint);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "MoveToEx")]
		static extern bool MoveToEx_NT(IntPtr hdc, int X, int Y, IntPtr lpPoint);

		/// <summary>
		/// Sets the current position used by LineTo; lpPoint receives the old position, or
		/// IntPtr.Zero skips that.
		/// </summary>
		public static bool MoveToEx(IntPtr hdc, int X, int Y, IntPtr lpPoint)
		{
			if (_underCE)
				return MoveToEx_CE(hdc, X, Y, lpPoint);
 
			return MoveToEx_NT(hdc, X, Y, lpPoint);
		}

		// These cover LineTo()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "LineTo")]
		static extern bool LineTo_CE(IntPtr hdc, int X, int Y);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "LineTo")]
		static extern bool LineTo_NT(IntPtr hdc, int X, int Y);

		/// <summary>
		/// Draws from the current position up to, but not including, (X, Y), then makes (X, Y) the
		/// new current position.
		/// </summary>
		public static bool LineTo(IntPtr hdc, int X, int Y)
		{
			if (_underCE)
				return LineTo_CE(hdc, X, Y);
			
			return LineTo_NT(hdc, X, Y);
		}

		// These cover Ellipse()

		[System.Runtime.InteropServices.DllImport("coredll", EntryPoint = "Ellipse")]
		static extern bool Ellipse_CE(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "Ellipse")]
		static extern bool Ellipse_PC(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		/// <summary>
		/// The four values bound the ellipse, which is outlined with the selected pen and filled
		/// with the selected brush.
		/// </summary>
		public static bool Ellipse(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect)
		{
			if (_underCE)
				return Ellipse_CE(hdc, nLeftRect, nTopRect, nRightRect, nBottomRect);

			return Ellipse_PC(hdc, nLeftRect, nTopRect, nRightRect, nBottomRect);
		}
	}
}
