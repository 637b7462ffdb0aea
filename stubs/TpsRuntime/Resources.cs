// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Tps.Resources (resource manager and
// exception handling) that the controls library calls. Only the members the library calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace DRAVEVIO.Robotics.Tps.Resources
{
	/// <summary>
	/// Gives the pendant's images and texts. Images are blank placeholders of the size the name
	/// ends with (e.g. tpu-error16.png is 16 x 16; no number gives 32 x 32). Texts come from the
	/// plain KEY=text file Strings.txt built into this assembly.
	/// </summary>
	public class TpsResourceManager
	{
		private static Dictionary<string, string> _strings;

		public TpsResourceManager()
		{
			lock (typeof(TpsResourceManager))
			{
				if (_strings == null)
					_strings = LoadStrings();
			}
		}

		private static Dictionary<string, string> LoadStrings()
		{
			Dictionary<string, string> strings = new Dictionary<string, string>();
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Strings.txt"))
			using (StreamReader reader = new StreamReader(s))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && !line.StartsWith("#"))
						strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
				}
			}
			return strings;
		}

		public Image GetImage(string name)
		{
			if (name == null)
				throw new GeneralException("TpsResourceManager.GetImage: no image name", null);
			string stem = Path.GetFileNameWithoutExtension(name);
			int i = stem.Length;
			while (i > 0 && char.IsDigit(stem[i - 1]))
				i--;
			int size = 32;
			if (i < stem.Length && stem.Length - i <= 3)
				size = int.Parse(stem.Substring(i));
			if (size <= 1)
				size = 32;
			return new Bitmap(size, size);
		}

		public string GetString(string key)
		{
			string text;
			if (key == null || !_strings.TryGetValue(key, out text))
				throw new GeneralException("TpsResourceManager.GetString: no text for " + key, null);
			return text;
		}
	}

	/// <summary>
	/// The runtime's own exception: what ExceptionHandler rethrows.
	/// </summary>
	public class GeneralException : Exception
	{
		public GeneralException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>
	/// GenerateException, HandleException and TraceHandledSystemExceptions report the exception
	/// and return (the callers go on after them); ReThrowException throws it on as a
	/// GeneralException.
	/// </summary>
	public sealed class ExceptionHandler
	{
		private ExceptionHandler()
		{
		}

		private static string Describe(object source, string method, Exception e)
		{
			string name = source == null ? "" : (source is string ? (string)source : source.GetType().FullName);
			return string.Format("[{0}] {1}.{2}: {3}", DateTime.Now.ToString("HH:mm:ss"), name, method, e);
		}

		public static void GenerateException(object source, string method, Exception e)
		{
			DRAVEVIO.Robotics.Diagnostics.Trace.Write("[Error] " + Describe(source, method, e));
		}

		public static void HandleException(object source, string method, Exception e)
		{
			DRAVEVIO.Robotics.Diagnostics.Trace.Write("[Handled] " + Describe(source, method, e));
		}

		public static void TraceHandledSystemExceptions(object source, string method, Exception e)
		{
			DRAVEVIO.Robotics.Diagnostics.Trace.WriteInternalDRAVEVIO("[Handled] " + Describe(source, method, e));
		}

		public static void ReThrowException(object source, string method, Exception e)
		{
			GeneralException ge = e as GeneralException;
			if (ge != null)
				throw ge;
			throw new GeneralException(Describe(source, method, e), e);
		}
	}

	/// <summary>
	/// DesignMode is true while the controls are hosted by a forms designer rather than the pendant.
	/// </summary>
	public sealed class WINAPIProcess
	{
		private WINAPIProcess()
		{
		}

		public static bool DesignMode
		{
			get { return _designMode; }
			set { _designMode = value; }
		}
		private static bool _designMode;
	}
}
