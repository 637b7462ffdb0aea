/*
 * Hands out Font objects in sizes 8 to 20, regular and bold, all drawn in one selected font
 * family, and creates each one lazily on first request. The static constructor starts with the
 * default family, subscribes to culture changes and picks a family from the current language.
 * Whenever the family changes, every cached sized font is disposed and cleared, so the next getter
 * call builds it again in the new family. DesignerFont stores the name of one of these static
 * properties as a string and resolves it through reflection each time its font is read.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Globalization;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// This class contains standard DRAVEVIO font sets
	/// </summary>
	public class TpsFont
	{
		/// <summary>
		/// Source name passed to ExceptionHandler with the failing member name when errors are
		/// reported.
		/// </summary>
		private const string _THIS = "TpsFont";
		/// <summary>
		/// Private so no instances can be made; every member of the class is static.
		/// </summary>
		private TpsFont() {}

		[DllImport("user32.dll")]
		private static extern IntPtr GetDC(IntPtr hWnd);

		#region Static methods and properties

		#region Internal stuff

		/// <summary>
		/// Family names already shown to be creatable, starting with the default. SetFontFamily
		/// searches it so a known family is not test-created again. Names are only added when not
		/// found, so there are no duplicates.
		/// </summary>
		private static ArrayList _fontFamilies;
		/// <summary>
		/// Family used by CreateFont(ref ...) for every cached sized font; changed only by
		/// SetFontFamily.
		/// </summary>
		private static string    _fontFamilySel;
		private static string _defaultFontFamily = "Tahoma";
		/// <summary>
		/// The list and selection must be set before SetFont runs, because SetFontFamily compares
		/// against _fontFamilySel and searches _fontFamilies. Errors are reported here instead of
		/// escaping the type initializer.
		/// </summary>
		static TpsFont()
		{
			try
			{
				_fontFamilies = new ArrayList();
				_fontFamilies.Add(_defaultFontFamily);
				_fontFamilySel = _defaultFontFamily;

				// If culture changes...
				TpsCultureInfo.Changed += new DRAVEVIO.Robotics.Tps.Globalization.TpsCultureInfoEventHandler(TpsCultureInfo_Changed);

				// Init resource manager and change font if necessary
				new TpsResourceManager();
				// Languages with no mapping give an empty family name, which SetFontFamily treats
				// as a request for the default family.
				SetFont(TpsCultureInfo.GetLanguage());
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(_THIS, _THIS, ex);
			}
		}
		#endregion



		#region Font properties
		/// <summary>
		/// Each FontN getter returns the same cached instance until the family changes, or null if
		/// creation failed. A Font returned earlier is disposed on a family change, so callers
		/// should fetch it again rather than keep it.
		/// </summary>
		public static Font Font8
		{
			get
			{
				try
				{
					return CreateFont(ref _font8, 8, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font8", ex);
				}
				return null;
			}
		}
		public static Font Font8b
		{
			get
			{
				try
				{
					return CreateFont(ref _font8b, 8, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font8b", ex);
				}
				return null;
			}
		}
		/// <summary>
		/// Null means either not yet created or discarded by a family change; the getter recreates
		/// it in both cases.
		/// </summary>
		private static Font _font8;
		private static Font _font8b;
		
		public static Font Font9
		{
			get
			{
				try
				{
					return CreateFont(ref _font9, 9, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font9", ex);
				}
				return null;
			}
		}
		public static Font Font9b
		{
			get
			{
				try
				{
					return CreateFont(ref _font9b, 9, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font9b", ex);
				}
				return null;
			}
		}
		private static Font _font9;
		private static Font _font9b;

		public static Font Font10
		{
			get
			{
				try
				{
					return CreateFont(ref _font10, 10, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font10", ex);
				}
				return null;
			}
		}

		public static Font Font10b
		{
			get
			{
				try
				{
					return CreateFont(ref _font10b, 10, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font10b", ex);
				}
				return null;
			}
		}
		private static Font _font10;
		private static Font _font10b;

		public static Font Font11
		{
			get
			{
				try
				{
					return CreateFont(ref _font11, 11, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font11", ex);
				}
				return null;
			}
		}

		public static Font Font11b
		{
			get
			{
				try
				{
					return CreateFont(ref _font11b, 11, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font11b", ex);
				}
				return null;
			}
		}
		private static Font _font11;
		private static Font _font11b;


		public static Font Font12
		{
			get
			{
				try
				{
					return CreateFont(ref _font12, 12, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font12", ex);
				}
				return null;
			}
		}

		public static Font Font12b
		{
			get
			{
				try
				{
					return CreateFont(ref _font12b, 12, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font12b", ex);
				}
				return null;
			}
		}
		private static Font _font12;
		private static Font _font12b;

		public static Font Font13
		{
			get
			{
				try
				{
					return CreateFont(ref _font13, 13, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font13", ex);
				}
				return null;
			}
		}

		public static Font Font13b
		{
			get
			{
				try
				{
					return CreateFont(ref _font13b,13, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font13b", ex);
				}
				return null;
			}
		}
		private static Font _font13;
		private static Font _font13b;


		public static Font Font14
		{
			get
			{
				try
				{
					return CreateFont(ref _font14, 14, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font14", ex);
				}
				return null;
			}
		}

		public static Font Font14b
		{
			get
			{
				try
				{
					return CreateFont(ref _font14b, 14, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font14b", ex);
				}
				return null;
			}
		}
		private static Font _font14;
		private static Font _font14b;

		public static Font Font15
		{
			get
			{
				try
				{
					return CreateFont(ref _font15, 15, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font15", ex);
				}
				return null;
			}
		}

		public static Font Font15b
		{
			get
			{
				try
				{
					return CreateFont(ref _font15b, 15, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font15b", ex);
				}
				return null;
			}
		}
		private static Font _font15;
		private static Font _font15b;


		public static Font Font16
		{
			get
			{
				try
				{
					return CreateFont(ref _font16, 16, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font16", ex);
				}
				return null;
			}
		}

		public static Font Font16b
		{
			get
			{
				try
				{
					return CreateFont(ref _font16b, 16, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font16b", ex);
				}
				return null;
			}
		}
		private static Font _font16;
		private static Font _font16b;


		public static Font Font17
		{
			get
			{
				try
				{
					return CreateFont(ref _font17, 17, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font17", ex);
				}
				return null;
			}
		}

		public static Font Font17b
		{
			get
			{
				try
				{
					return CreateFont(ref _font17b, 17, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font17b", ex);
				}
				return null;
			}
		}
		private static Font _font17;
		private static Font _font17b;


		public static Font Font18
		{
			get
			{
				try
				{
					return CreateFont(ref _font18, 18, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font18", ex);
				}
				return null;
			}
		}

		public static Font Font18b
		{
			get
			{
				try
				{
					return CreateFont(ref _font18b, 18, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font18b", ex);
				}
				return null;
			}
		}
		private static Font _font18;
		private static Font _font18b;


		public static Font Font19
		{
			get
			{
				try
				{
					return CreateFont(ref _font19, 19, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font19", ex);
				}
				return null;
			}
		}

		public static Font Font19b
		{
			get
			{
				try
				{
					return CreateFont(ref _font19b, 19, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font19b", ex);
				}
				return null;
			}
		}
		private static Font _font19;
		private static Font _font19b;


		public static Font Font20
		{
			get
			{
				try
				{
					return CreateFont(ref _font20, 20, FontStyle.Regular);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font20", ex);
				}
				return null;
			}
		}

		public static Font Font20b
		{
			get
			{
				try
				{
					return CreateFont(ref _font20b, 20, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "Font20b", ex);
				}
				return null;
			}
		}
		private static Font _font20;
		private static Font _font20b;


		/// <summary>
		/// Alias that returns the very same instance as Font12b, so it follows family changes and
		/// is disposed along with it.
		/// </summary>
		public static Font CommandBarFont
		{
			get
			{
				try
				{
					return Font12b;
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "CommandBarFont", ex);
				}
				return null;
			}
		}

		/// <summary>
		/// Alias for Font10b, with the same sharing and disposal as that property.
		/// </summary>
		public static Font CaptionFont
		{
			get
			{
				try
				{
					return Font10b;
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "CaptionFont", ex);
				}
				return null;
			}
		}

		/// <summary>
		/// Fixed to Courier New, 16 bold. It is not in SetFontFamily's disposal list, so it keeps
		/// its family across culture changes and is created only once.
		/// </summary>
		private static Font _rapidFont;
		public static Font RapidFont
		{
			get
			{
				try
				{
					if(_rapidFont == null)
						_rapidFont = CreateFont("Courier New", 16, FontStyle.Bold);
				}
				catch(Exception ex)
				{
					ExceptionHandler.GenerateException(_THIS, "RapidFont", ex);
				}
				return _rapidFont;
			}
		}
		#endregion

		#region Static helpers
		/// <summary>
		/// Uncached: every call returns a new Font that the caller owns and must dispose.
		/// </summary>
		internal static Font CreateFont(string name, float emSize, FontStyle style)
		{
			return new Font(name, emSize, style);
		}

		/// <summary>
		/// The field is passed by ref, so the assignment fills the static backing field itself.
		/// Later calls then return it without creating a new one.
		/// </summary>
		private static Font CreateFont(ref Font font, float emSize, FontStyle style)
		{
			try
			{
				if(font == null)
					font = CreateFont(_fontFamilySel, emSize, style);

				return font;
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(_THIS, "CreateFont", ex);
			}

			return null;
		}

		/// <summary>
		/// Clearing the field after disposing it makes the next getter call create a fresh font
		/// instead of returning a disposed one.
		/// </summary>
		private static void DisposeFont(ref Font font)
		{
			try
			{
				if(font != null)
					font.Dispose();
				font = null;
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(_THIS, "DisposeFont", ex);
			}
		}
		#endregion

		#region Methods for setting font family
		/// <summary>
		/// Takes the family name carried by the event directly, without going through SetFont's
		/// language mapping.
		/// </summary>
		private static void TpsCultureInfo_Changed(object sender, TpsCultureInfoEventArgs e)
		{
			try
			{
				SetFontFamily(e.FontFamilyName);
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(_THIS, "TpsCultureInfo_Changed", ex);
			}
		}

		/// <summary>
		/// The language is lowercased before matching, so "JA" selects "MS Gothic". If culture is
		/// null, ToLower throws, the error is reported, and the empty name falls through to the
		/// default family.
		/// </summary>
		private static bool SetFont(string culture)
		{
			string fontFamilyName = string.Empty;
			try
			{
				switch (culture.ToLower())
				{
					case "ja":
						fontFamilyName = "MS Gothic";
						break;
					case "ko":
						fontFamilyName = "Gulim";
						break;
					case "zh":
						fontFamilyName = "NSimSun";
						break;
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(_THIS, "SetFont", ex);
			}
			return SetFontFamily(fontFamilyName);
		}

		/// <summary>
		/// Returns true when the family is unchanged or was switched. Returns false when the new
		/// family cannot be created or an error occurs; in that case the selection and the cached
		/// fonts stay as they were.
		/// </summary>
		private static bool SetFontFamily(String fontFamilyName)
		{
			try
			{
				// Case-sensitive comparison, as is the list search below, so "tahoma" is not
				// treated as the selected "Tahoma" and would be test-created and added as its own
				// entry.
				if(string.Compare(_fontFamilySel, fontFamilyName, false) == 0)
					return true;

				// An empty name while the default family is already selected needs no work.
				if(fontFamilyName.Length == 0 &&
					_fontFamilySel == _defaultFontFamily)
					return true;

				if(fontFamilyName.Length == 0)
					fontFamilyName = _defaultFontFamily;

				// Linear search; the family list stays small because each accepted family is added
				// only once.
				int pos = -1;
				for(int i = 0; i < _fontFamilies.Count; i++)
				{
					if(_fontFamilies[i].ToString() == fontFamilyName)
						pos = i;
				}

				if(pos != -1)
				{
					// Font already existed
					_fontFamilySel = _fontFamilies[pos].ToString();
				}
				else
				{
					// Test if we can create a font like this
					try
					{
						// A throwaway 5-point font that only checks the family can be constructed;
						// it is disposed right away. A failure is only traced and makes the method
						// return false.
						Font f = new Font(fontFamilyName, 5.0f, FontStyle.Regular);
						if(f == null)
							throw new Exception();
						f.Dispose();
					}
					catch(Exception ex)
					{
						ExceptionHandler.TraceHandledSystemExceptions(_THIS, "SetFontFamily", ex);
						return false;
					}
				
					// Add font to list
					_fontFamilySel = fontFamilyName;
					_fontFamilies.Add(fontFamilyName);
				}
				
				// All 26 cached sized fonts, 8 to 20 in regular and bold, are disposed and
				// cleared. This also runs when switching back to a family already in the list.
				// RapidFont is left untouched.
				DisposeFont(ref _font8);
				DisposeFont(ref _font8b);
				DisposeFont(ref _font9);
				DisposeFont(ref _font9b);
				
				DisposeFont(ref _font10);
				DisposeFont(ref _font10b);
				
				DisposeFont(ref _font11);
				DisposeFont(ref _font11b);
				
				DisposeFont(ref _font12);
				DisposeFont(ref _font12b);
				
				DisposeFont(ref _font13);
				DisposeFont(ref _font13b);

				DisposeFont(ref _font14);
				DisposeFont(ref _font14b);

				DisposeFont(ref _font15);
				DisposeFont(ref _font15b);

				DisposeFont(ref _font16);
				DisposeFont(ref _font16b);

				DisposeFont(ref _font17);
				DisposeFont(ref _font17b);

				DisposeFont(ref _font18);
				DisposeFont(ref _font18b);

				DisposeFont(ref _font19);
				DisposeFont(ref _font19b);

				DisposeFont(ref _font20);
				DisposeFont(ref _font20b);

				return true;
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(_THIS, "SetFontFamily", ex);
			}

			return false;
		}
		#endregion
		#endregion
	}

	/// <summary>
	/// Designer font wrapper for inheriting TpsFont's static properties.
	/// </summary>
	[System.ComponentModel.Editor("IxreLin.TpsFontEditor, IxreLin", typeof(System.Drawing.Design.UITypeEditor))]
	public class DesignerFont
	{
		/// <summary>
		/// Last font resolved by the Font getter; overwritten on every read and never disposed
		/// here.
		/// </summary>
		private Font   _font;
		/// <summary>
		/// Name of a TpsFont static property such as "Font12b". The internal constructor builds it
		/// from size and bold style, so a bold 12-point font gives "Font" + "12" + "b".
		/// </summary>
		private string _fontName;

		#region constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="fontName">Name of font</param>
		public DesignerFont(string fontName)
		{
			// The name is not checked here. If no such public property exists, GetProperty returns
			// null and the Font getter throws when it calls GetValue.
			_fontName = fontName;
		}

		/// <summary>
		/// Additional constructor used internally
		/// </summary>
		/// <param name="font">Font object</param>
		internal DesignerFont(Font font) : this(string.Format("Font{0}{1}", font.Size, (font.Style & FontStyle.Bold) > 0 ? "b" : string.Empty)) {}
		#endregion

		#region static methods
		/// <summary>
		/// Collects every public TpsFont property whose name starts with "Font", which covers the
		/// FontN and FontNb properties but not CommandBarFont, CaptionFont or RapidFont. Reflection
		/// does not guarantee the order.
		/// </summary>
		public static ArrayList GetFontNames()
		{
			Type type = typeof(TpsFont);
			PropertyInfo[] pI = type.GetProperties();
			ArrayList arral = new ArrayList();
			foreach (PropertyInfo pi in pI)
			{
				if (pi.Name.StartsWith("Font"))
					arral.Add(pi.Name);
			}
			return arral;
		}
		#endregion

		#region public methods---------------------
		/// <summary>
		/// Actual font
		/// </summary>
		public Font Font
		{
			// Resolved through reflection on every access, so the result is always the current
			// cached TpsFont instance, even after a family change disposed the previous one.
			get
			{
				Type type = typeof(TpsFont);
				PropertyInfo pi = type.GetProperty(_fontName);
				_font = (Font) pi.GetValue(null, null);
				return _font;
			}
		}

		/// <summary>
		/// Name of font
		/// </summary>
		public string FontName
		{
			get
			{
				return _fontName;
			}
			set
			{
				_fontName = value;
			}
		}
		#endregion

		#region public overridables----------------
		/// <summary>
		/// Returns the property name, not a font description, so lists of DesignerFont show names
		/// like "Font10b".
		/// </summary>
		public override string ToString()
		{
			return _fontName;
		}
		#endregion

		#region public properties------------------
		/// <summary>
		/// Reads through Font, so each call repeats the reflection lookup and needs a valid
		/// property name.
		/// </summary>
		public float Size
		{
			get
			{
				return Font.Size;
			}
		}

		/// <summary>
		/// True when the Bold flag is set in the resolved font's style, whatever other style flags
		/// are present.
		/// </summary>
		public bool Bold
		{
			get
			{
				return ((Font.Style & FontStyle.Bold) > 0);
			}
		}
		#endregion
	}
}
