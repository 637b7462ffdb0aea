/*
 * Turns a character stream into Cfg10 tokens on demand. Line feeds, ':', '=' and '\' each become
 * one-character tokens, and a '-' before a non-digit becomes a separator. A '#' comment runs to
 * the end of the row, and quoted strings and plain words become text; the end of input gives an
 * end-of-stream token. The scanner keeps one character and one token of lookahead. Only GetChar
 * moves the row and column counters, so peeking never shifts a reported position. Spaces, tabs and
 * '\r' are skipped between tokens, so '\r\n' and '\n' both give one line feed.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Get tokens from a input stream
  /// </summary>
  public class Scanner : IDisposable
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stream">Input stream</param>
    public Scanner(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");
      // With no encoding given, StreamReader decodes UTF-8 and detects a byte-order mark; input is
      // read through a 256-byte buffer.
      _reader = new StreamReader(new BufferedStream(stream, ChunkSize));
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Close input stream.
    /// </summary>
    public void Dispose()
    {
      _reader.Dispose();
    }

    /// <summary>
    /// Get the next char
    /// </summary>
    /// <returns></returns>
    public char GetChar()
    {
      char c;

      // The flag is inverted: _peekChar is true when nothing is buffered. False means PeekChar
      // already read _nextChar, and it is handed out now.
      if (!_peekChar)
      {
        _peekChar = true;
        c = _nextChar;
      }
      else
      {
        c = InternalGetChar();
      }

      // Only '\n' counts a row, so '\r\n' advances one row. The column restarts at 1 and always
      // names the next character to be read.
      if (ContainsChar(LineFeed, c))
      {
        ++_row;
        _column = 0;
      }

      ++_column;
      return c;
    }

    /// <summary>
    /// Get token
    /// </summary>
    /// <returns></returns>
    public Token GetToken()
    {
      // Same inverted flag as for characters: a peeked token is returned once, and the next call
      // reads a fresh one.
      if (!_peekToken)
      {
        _peekToken = true;
        return _nextToken;
      }
      return InternalGetToken();
    }

    /// <summary>
    /// Peek char
    /// </summary>
    /// <returns></returns>
    public char PeekChar()
    {
      if (_peekChar)
      {
        _peekChar = false;
        _nextChar = InternalGetChar();
      }
      return _nextChar;
    }

    /// <summary>
    /// Peek token
    /// </summary>
    /// <returns></returns>
    public Token PeekToken()
    {
      if (_peekToken)
      {
        _peekToken = false;
        _nextToken = InternalGetToken();
      }
      return _nextToken;
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private TraceSource _traceSource = new TraceSource("DRAVEVIO.Robotics.Controllers.Configuration.Scanner", SourceLevels.Off);

    private StreamReader _reader = null;

    private char _nextChar;
    private bool _peekChar = true;
    private Token _nextToken;
    private bool _peekToken = true;

    private StringBuilder _tokenText = new StringBuilder(ChunkSize);

    private const int ChunkSize = 256;
    private const string Continue = "\\";
    private const string CommentStart = "#";
    private const string Dash = "-";
    private const char EndOfStream = '\0';
    private const string LineFeed = "\n";
    private const string NewLine = "\r\n";
    private const string Separators = ":=";
    private const string StringStart = "\"";
    private const string Whitespace = " \t\r";

    private int _column = 1;
    private int _row = 1;

    private void ClearTokenText()
    {
      _tokenText.Length = 0;
    }

    private Token CreateToken(char c, TokenType type)
    {
      return new Token(c, type) { Column = _column, Row = _row };
    }

    private Token CreateToken(string s, TokenType type)
    {
      return new Token(s, type) { Column = _column, Row = _row };
    }

    /// <summary>
    /// One-character and end-of-stream tokens leave _tokenText empty, so the pending character is
    /// consumed here and stored as the token's Char. Row and Column are taken after consuming, so
    /// they mark the position just past the token.
    /// </summary>
    private Token CreateToken(TokenType type)
    {
      Token result =
        (_tokenText.Length == 0) ?
        CreateToken(GetChar(), type) :
        CreateToken(_tokenText.ToString(), type);
      return result;
    }

    private static bool ContainsChar(string text, char c)
    {
      return (text.IndexOf(c) >= 0);
    }

    private static TokenType GetSimpleTokenType(char c)
    {
      TokenType result = TokenType.Unknown;

      if (ContainsChar(LineFeed, c)) result = TokenType.LineFeed;
      else if (ContainsChar(Separators, c)) result = TokenType.Separator;
      else if (ContainsChar(Continue, c)) result = TokenType.Continue;

      return result;
    }

    private char InternalGetChar()
    {
      int c = _reader.Read();
      // The reader's -1 maps to '\0'. Reads past the end keep giving end of stream, and a '\0' in
      // the input gives one too.
      return (c != -1) ? (char)c : EndOfStream;
    }

    private Token InternalGetToken()
    {
      ClearTokenText();

      char peek;
      while (IsWhitespace(peek = PeekChar()))
        GetChar();

      if (IsSeparator(peek))
        return ParseSimpleToken(peek);

      if (IsStringStart(peek))
        return ParseStringToken(peek);

      if (IsCommentStart(peek))
        return ParseCommentToken(peek);

      if (IsEndOfStream(peek))
        return ParseEndOfStream(peek);

      return ParseToken(peek);
    }

    private static bool IsCommentStart(char c)
    {
      return ContainsChar(CommentStart, c);
    }

    private static bool IsDash(char c)
    {
      return ContainsChar(Dash, c);
    }

    private static bool IsEndOfStream(char c)
    {
      return (c == EndOfStream);
    }

    private static bool IsNewLine(char c)
    {
      return ContainsChar(NewLine, c);
    }

    private static bool IsSeparator(char c)
    {
      return GetSimpleTokenType(c) != TokenType.Unknown;
    }

    private static bool IsStringStart(char c)
    {
      return ContainsChar(StringStart, c);
    }

    private static bool IsWhitespace(char c)
    {
      return ContainsChar(Whitespace, c);
    }

    private Token ParseCommentToken(char peek)
    {
      TraceParse(peek, "ParseCommentToken");

      // The comment text includes the '#' and stops before '\r' or '\n', which are left for the
      // next token. On the last row it stops at end of stream.
      do
      {
        _tokenText.Append(GetChar());
        peek = PeekChar();
      }
      while (!IsNewLine(peek) && !IsEndOfStream(peek));

      return CreateToken(TokenType.Comment);
    }

    private Token ParseEndOfStream(char peek)
    {
      TraceParse(peek, "ParseEndOfStream");
      return CreateToken(TokenType.EndOfStream);
    }

    private Token ParseSimpleToken(char peek)
    {
      TraceParse(peek, "ParseSimpleToken");
      return CreateToken(GetSimpleTokenType(peek));
    }

    private Token ParseStringToken(char peek)
    {
      TraceParse(peek, "ParseStringToken");
      bool hasMore = true;

      // The quotes stay in the token text, and a doubled quote inside is kept once. So the input
      // "a""b" yields the text "a"b", and Cfg10Writer doubles inner quotes again when writing.
      _tokenText.Append(GetChar());

      while (hasMore)
      {
        peek = PeekChar();
        if (IsStringStart(peek))
        {
          _tokenText.Append(GetChar());
          if (!IsStringStart(PeekChar()))
          {
            hasMore = false;
          }
          else
          {
            GetChar();
          }
        }
        else if (IsNewLine(peek) || IsEndOfStream(peek))
        {
          // A string must close on its own row: '\r', '\n' or end of stream before the closing
          // quote throws FormatException.
          RaiseFormatException();
        }
        else
        {
          _tokenText.Append(GetChar());
        }
      }

      return CreateToken(TokenType.Text);
    }

    private Token ParseToken(char peek)
    {
      TraceParse(peek, "ParseToken");

      // A '-' followed by a digit begins a text such as '-5'. Otherwise the '-' alone is returned
      // as the separator that starts an attribute like '-Name'.
      if (IsDash(peek))
      {
        _tokenText.Append(GetChar());
        peek = PeekChar();
        if (!Char.IsDigit(peek))
        {
          return CreateToken('-', TokenType.Separator);
        }
      }

      bool hasMore = true;

      while (hasMore)
      {
        _tokenText.Append(GetChar());
        peek = PeekChar();

        // A word ends at ':', '=', '\', a line feed, whitespace or end of stream. A '#' or '-'
        // inside it is kept, so 'a#b' is one text.
        if (IsSeparator(peek) || IsWhitespace(peek) || IsEndOfStream(peek))
        {
          break;
        }
        else if (IsStringStart(peek))
        {
          RaiseFormatException();
        }
      }

      return CreateToken(TokenType.Text);
    }

    private void RaiseFormatException()
    {
      // PeekChar does not move _row or _column, so these give the position of the offending peeked
      // character.
      string message =
        string.Format(
          "Unhandled 'character': '{0}' at row: {1}:{2}", PeekChar(), _row, _column);

      throw new FormatException(message);
    }

    private void TraceParse(char c, string parser)
    {
      // Control characters are traced only by their numeric code. The trace source is created with
      // level Off.
      string message = !Char.IsControl(c) ? "{0} <{1}> [{2}]" : "{0} ctrl: [{2}]";
      _traceSource.TraceInformation(message, parser, c, (int)c);
    }
  }
}
