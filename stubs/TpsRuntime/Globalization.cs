// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Tps.Globalization (the pendant's language
// and its change event) that TpsFont calls. SetLanguage does what the pendant does when its user
// picks another language: it changes the language and raises Changed.
using System;
using System.Globalization;

namespace DRAVEVIO.Robotics.Tps.Globalization
{
	public delegate void TpsCultureInfoEventHandler(object sender, TpsCultureInfoEventArgs e);

	public class TpsCultureInfoEventArgs : EventArgs
	{
		private string _fontFamilyName;

		public TpsCultureInfoEventArgs(string fontFamilyName)
		{
			_fontFamilyName = fontFamilyName;
		}

		public string FontFamilyName
		{
			get { return _fontFamilyName; }
		}
	}

	/// <summary>
	/// The pendant's language is the UI culture of the calling thread here.
	/// </summary>
	public sealed class TpsCultureInfo
	{
		private TpsCultureInfo()
		{
		}

		public static event TpsCultureInfoEventHandler Changed;

		public static string GetLanguage()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		}

		/// <summary>
		/// Sets the language to the culture named (e.g. "ja" or "ja-JP"; "" is the invariant
		/// culture) and raises Changed with the font family the pendant shows that language in:
		/// MS Gothic for Japanese, Gulim for Korean, NSimSun for Chinese, and an empty name, which
		/// means the default family, for any other language.
		/// </summary>
		public static void SetLanguage(string cultureName)
		{
			CultureInfo culture = new CultureInfo(cultureName);
			CultureInfo.CurrentUICulture = culture;
			string fontFamilyName = string.Empty;
			switch (culture.TwoLetterISOLanguageName)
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
			TpsCultureInfoEventHandler changed = Changed;
			if (changed != null)
				changed(null, new TpsCultureInfoEventArgs(fontFamilyName));
		}
	}
}
