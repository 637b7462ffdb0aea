using System;
using System.Globalization;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Type of a parsed token.
  /// </summary>
  [Flags()]
  public enum TokenType
  {
    /// <summary>
    /// Each value is a single bit; the code here compares types with == only.
    /// </summary>
    Unknown = 1,
    Separator = 4,
    Comment = 8,
    Text = 16,
    EndOfStream = 32,
    Continue = 64,
    LineFeed = 128,
  };

  /// <summary>
  /// Config token
  /// </summary>
  public struct Token
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    /// <summary>
    /// Constructor that takes a string
    /// </summary>
    /// <param name="text">Text to store</param>
    /// <param name="type">Type of token</param>
    public Token(string text, TokenType type)
    {
      _type = type;
      _text = text;
      _hash = _unitializedHash;
      // Text tokens carry '\0' as Char; only single-character tokens have a meaningful Char.
      _c = '\0';
      // Row and column stay 0 unless the scanner sets them.
      _row = 0;
      _column = 0;
    }

    /// <summary>
    /// Constructor that takes a char
    /// </summary>
    /// <param name="c">Char to store</param>
    /// <param name="type">Type of token</param>
    public Token(char c, TokenType type)
    {
      _type = type;
      _c = c;
      _text = null;
      _hash = _unitializedHash;
      _row = 0;
      _column = 0;
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Char of this token type
    /// </summary>
    public char Char
    {
      get { return _c; }
    }

    /// <summary>
    /// Column on which the token was found.
    /// </summary>
    public int Column { get { return _column; } set { _column = value; } }

    /// <summary>
    /// Is this type a line continue
    /// </summary>
    public bool IsContinue { get { return _type == TokenType.Continue; } }

    /// <summary>
    /// Is this type an end of stream
    /// </summary>
    public bool IsEndOfStream { get { return _type == TokenType.EndOfStream; } }

    /// <summary>
    /// Is this type a line feed
    /// </summary>
    public bool IsLineFeed { get { return _type == TokenType.LineFeed; } }

    /// <summary>
    /// Is the type text
    /// </summary>
    public bool IsText { get { return _type == TokenType.Text; } }

    /// <summary>
    /// Is the type a separator
    /// </summary>
    public bool IsSeparator { get { return _type == TokenType.Separator; } }

    /// <summary>
    /// Row on which the token appeared.
    /// </summary>
    public int Row { get { return _row; } set { _row = value; } }

    /// <summary>
    /// Type of token.
    /// </summary>
    public TokenType Type { get { return _type; } }

    /// <summary>
    /// Text of this token type
    /// </summary>
    public string Text
    {
      get
      {
        if (_text == null)
        {
          // Token is a struct, so this cached string stays only in the copy the getter runs on.
          _text = _c.ToString(CultureInfo.InvariantCulture);
        }
        return _text;
      }
    }

    /// <summary>
    /// Object equal implementation
    /// </summary>
    /// <param name="obj">Object to compare with</param>
    /// <returns>True if the objects are equal</returns>
    public override bool Equals(object obj)
    {
      try
      {
        // Unboxing null or another type throws, and that is reported as not equal.
        return Equals((Token)obj);
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Token equal implementation
    /// </summary>
    /// <param name="obj">Token to compare with</param>
    /// <returns>True if the tokens are equal</returns>
    public bool Equals(Token obj)
    {
      // Tokens are equal when type and text match; row and column are ignored. Char tokens compare
      // through their one-character text.
      return Type == obj.Type && Text == obj.Text;
    }

    /// <summary>
    /// Calculate hash code
    /// </summary>
    /// <returns>32 bit hash value</returns>
    public override int GetHashCode()
    {
      if (_hash == _unitializedHash)
      {
        // The hash comes from the text alone, which is consistent with Equals. Tokens of different
        // types with the same text share a hash. A text whose hash is -1 is recomputed on each
        // call.
        _hash = (Text != null) ? Text.GetHashCode() : string.Empty.GetHashCode();
      }
      return _hash;
    }

    /// <summary>
    /// Represent object as a string.
    /// </summary>
    /// <returns>Strint representation of the object</returns>
    public override string ToString()
    {
      // Used in parser error messages, e.g. "Separator[:]".
      return string.Format("{0}[{1}]", Type, Text);
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private const int _unitializedHash = -1;

    private int _hash;
    private TokenType _type;
    private string _text;
    private char _c;
    private int _row;
    private int _column;
  }
}
