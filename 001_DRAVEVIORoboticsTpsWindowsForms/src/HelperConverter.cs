/*
 * Turns controller values into display strings and compares typed text with a boolean value; null
 * input gives an empty string rather than an exception.
 */
using System;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  internal sealed class HelperConverter {
    internal static string GetStringValue(object value) {
      if (value == null) {
        return string.Empty;
      } else if (value is DRAVEVIO.Robotics.Controllers.RapidDomain.String) {
        string strValue = value.ToString();
        // Strips one pair of surrounding double quotes: a value of "abc" with quotes yields abc,
        // while a single quote character (length 1) is returned unchanged.
        if (strValue.Length >= 2 && strValue[0] == '"' && strValue[strValue.Length - 1] == '"') {
          return strValue.Substring(1, strValue.Length - 2);
        }
        return strValue;
      } else {
        return value.ToString();
      }
    }
    /// <summary>
    /// Applies the same quote stripping to any non-null object, not only the String type.
    /// </summary>
    internal static string ConvertStringFromRAB(object original) {
      if (original != null) {
        string converted = original.ToString();
        if (converted.Length >= 2 && converted[0] == '"' && converted[converted.Length - 1] == '"') {
          return converted.Substring(1, converted.Length - 2);
        }
        return converted;
      }
      return string.Empty;
    }
    internal static bool CheckForBoolean(string newValueStr, string itemValueStr, object itemValue) {
      bool boolChange = false;
      if (itemValue is bool) {
        try {
          // Returns true only when itemValue is a bool equal to the parsed text; unparsable text
          // gives false.
          bool newValue = bool.Parse(newValueStr);
          boolChange = (newValue == (bool)itemValue);
        } catch {
          boolChange = false;
        }
      }
      return boolChange;
    }

  }
}
