// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Tps.Globalization (the pendant's language
// and its change event) that TpsFont calls.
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
	/// The pendant's language is the process's UI culture here.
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
	}
}
