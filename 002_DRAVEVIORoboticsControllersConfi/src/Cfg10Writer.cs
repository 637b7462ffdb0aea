using System;
using System.Text;
using System.IO;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Cfg writer for cfg version 1.0
  /// </summary>
  public class Cfg10Writer : Writer
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">Output stream</param>
    public Cfg10Writer(Stream stream)
    {
      _writer = new StreamWriter(stream);
      // The default row limit is 255 characters.
      _MaxChar = MaxChar;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">Output stream</param>
    /// <param name="MaxCharRow">Max number of characters allowed on a row</param>
    public Cfg10Writer(Stream stream, int MaxCharRow)
    {
      _writer = new StreamWriter(stream);
      _MaxChar = MaxCharRow;
    }
    
    /// <summary>
    /// Flush stream
    /// </summary>
    public override void Flush()
    {
      base.Flush();
      _writer.Flush();
    }

    /// <summary>
    /// Write attribute
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public override void WriteAttribute(string name, string value)
    {
      base.WriteAttribute(name, value);

      string format = (value != null) ? " -{0} {1}" : " -{0}";
      // The estimate is five more than the text appended. Name "Pos" with value "1" gives 12 for "
      // -Pos 1", which is 7 characters.
      int len = (value != null) ? 8 + name.Length + value.Length : 7 + name.Length;

      // If the attribute plus a closing " \" would pass the limit, the row ends with " \" and
      // continues on a new row indented by five spaces. The parser reads this as a continuation.
      if (len + _charCount + EndOfLine.Length > _MaxChar)
      {
        _lineBuilder.AppendLine(EndOfLine);
        _lineBuilder.Append(SpacesNewRow);
        _charCount = SpacesNewRow.Length;
      }

      int count = _lineBuilder.Length;
      _lineBuilder.AppendFormat(format, name, InsertEscape(value));
      // Counts what was actually appended, including doubled quotes.
      _charCount += _lineBuilder.Length - count;
    }

    /// <summary>
    /// Write header
    /// </summary>
    /// <param name="domain">Domain</param>
    /// <param name="cfgVersion">Version of the cfg file</param>
    /// <param name="ctrlLowVersion">Low system version</param>
    /// <param name="ctrlHighVersion">High system version</param>
    public override void WriteHeader(string domain, string cfgVersion, string ctrlHighVersion, string ctrlLowVersion)
    {
      base.WriteHeader(domain, cfgVersion, ctrlHighVersion, ctrlLowVersion);

      // Give both controller versions or neither; exactly one throws ArgumentException. The output
      // "D:V:H:L::" or "D:V::" matches what the parser accepts.
      if (ctrlHighVersion != null && ctrlLowVersion != null)
      {
        WriteLine("{0}:{1}:{2}:{3}::", domain, cfgVersion, ctrlHighVersion, ctrlLowVersion);
      }
      else if (ctrlHighVersion == null && ctrlLowVersion == null)
      {
        WriteLine("{0}:{1}::", domain, cfgVersion);
      }
      else
      {
        throw new ArgumentException();
      }

      WriteLine();
    }

    /// <summary>
    /// Write properties
    /// </summary>
    /// <param name="properties">Properties to write</param>
    public override void WriteProperties(string properties)
    {
      base.WriteProperties(properties);

      if (!String.IsNullOrEmpty(properties))
      {
        StringBuilder prop = new StringBuilder();
        prop.Append('#');
        prop.Append(properties);
        prop.Replace("\r", "");
        // The '#' at index 0 stops this loop before the builder empties.
        while (prop[prop.Length - 1] == '\n')
          prop.Remove(prop.Length - 1, 1);
        // For example, "a\r\nb\r\n" becomes "#a\r\n#b".
        prop.Replace("\n", "\r\n#");
        // The text is passed as an argument so that braces in it are not taken as format items.
        WriteLine("{0}", prop.ToString());
        WriteLine();
        prop = null;
      }
    }

    /// <summary>
    /// Write start of an instance
    /// </summary>
    public override void WriteStartInstance()
    {
      base.WriteStartInstance();
      _lineBuilder.Length = 0;
      // Each instance is written after an empty row, with a five-space indent.
      _lineBuilder.AppendLine();
      _lineBuilder.Append(SpacesNewRow);
    }

    /// <summary>
    /// Write end of an instance
    /// </summary>
    public override void WriteEndInstance()
    {
      base.WriteEndInstance();
      WriteLine("{0}", _lineBuilder.ToString());
    }

    /// <summary>
    /// Write type
    /// </summary>
    /// <param name="name"></param>
    /// <param name="alias"></param>
    public override void WriteStartType(string name, string alias)
    {
      base.WriteStartType(name, alias);
      string format = (alias != null) ? "{0} = {1}:" : "{0}:";
      WriteLine(format, name, alias);
    }

    /// <summary>
    /// Write end of type
    /// </summary>
    public override void WriteEndType()
    {
      base.WriteEndType();
      WriteLine();
    }

    /// <summary>
    /// See base documentation
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        // Base Dispose flushes through _writer first, so _writer must be disposed after it.
        _writer.Dispose();
      }
    }

    private string InsertEscape(string value)
    {
      if (!String.IsNullOrEmpty(value) && value[0] == StringStart)
      {
        value = InsertQuoteEsc(value);
      }
      return value;
    }

    private static string InsertQuoteEsc(string value)
    {
      // The first and last characters are kept; only quotes between them are doubled, e.g. "a"b"
      // becomes "a""b".
      int len = value.Length - 1;
      StringBuilder buffer = new StringBuilder(value[0].ToString(), value.Length);
      for (int count = 1; count < len; count++)
      {
        buffer.Append(value[count]);
        if (value[count] == StringStart)
        {
          buffer.Append(StringStart);
        }
      }
      buffer.Append(value[len]);
      return buffer.ToString();
    }

    private void WriteLine(string format, params object[] args)
    {
      _writer.WriteLine(format, args);
      _charCount = 0;
    }

    private void WriteLine()
    {
      _writer.WriteLine();
      _charCount = 0;
    }

    private StringBuilder _lineBuilder = new StringBuilder();
    private StreamWriter _writer = null;

    // Default max number of characters allowed on one single row.
    private const int MaxChar = 255;
    private const string SpacesNewRow = "     ";
    private const char StringStart = '"';
    private const string EndOfLine = " \\";

    private int _MaxChar;
    private int _charCount = 0;   // Used for counting the number of characters
                                  // on the current row.
  }
}
