/*
 * Builds a Document from Cfg10 text by recursive descent over the scanner's tokens, with one token
 * of lookahead. Each step peeks and decides, then consumes with GetText, GetSeparator or
 * GetLineFeed; these throw FormatException with the token's position when its kind or character is
 * wrong. The header ('domain:version::' or 'domain:version:high:low::') is read first, then types,
 * each followed by instances made of '-name value' attributes. The fields _doc, _type and
 * _instance hold the node being built at each level. Each node is added to its parent once it is
 * complete.
 */
using System;
using System.Text;
using System.IO;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Class for parsing Cfg10 documents.
  /// </summary>
  public class Parser : IDisposable
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="path">Path to a .cfg file</param>
    public Parser(string path)
      : this(OpenFile(path))
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="stream">Stream with cfg10 data</param>
    public Parser(Stream stream)
    {
      // Disposing the scanner disposes its StreamReader, which closes this stream, so the parser
      // takes ownership of the stream it is given.
      _scanner = new Scanner(stream);
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Close scanner.
    /// </summary>
    public void Dispose()
    {
      _scanner.Dispose();
    }

    /// <summary>
    /// Parse the document
    /// </summary>
    /// <returns>Reference to the document</returns>
    public Document Parse()
    {
      // A parser parses one document only: a second call starts at end of stream, which the header
      // loop rejects as a bad token.
      try
      {
        _doc = new Document();
        ParseDocument();
        return _doc;
      }
      finally
      {
        _doc = null;
      }
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private void DemandChar(Token t, char c)
    {
      if (t.Char != c)
        RaiseSyntaxException();
    }

    private void DemandType(Token t, TokenType type)
    {
      if (t.Type != type)
        RaiseSyntaxException();
    }

    private static Stream OpenFile(string path)
    {
      if (!File.Exists(path))
        throw new FileNotFoundException(string.Empty, path);
      return File.OpenRead(path);
    }

    private void ParseAttribute()
    {
      GetSeparator('-');
      string name = GetText();
      StringBuilder value = new StringBuilder();
      bool hasValue = true;
      // firstAttribute is true while a text part is allowed: at the start and right after each
      // ':'. For '-Path HOME:dir:file', the tokens HOME, ':', dir, ':', file join to
      // 'HOME:dir:file'. A second text with no ':' in between ends the value and is left for
      // ParseInstance, which rejects it.
      bool firstAttribute = true;

      while (hasValue)
      {
        Token t = _scanner.PeekToken();
        switch (t.Type)
        {
          case TokenType.Text:
            if (firstAttribute)
            {
              value.Append(GetText());
            }
            else
            {
              hasValue = false;
            }
            firstAttribute = false;
            break;

          case TokenType.Separator:

            // A '-' or '=' ends the value, so a following '-' begins the next attribute.
            if (t.Char != ':')
              hasValue = false;
            else
            {
              value.Append(GetSeparator(':'));
              firstAttribute = true;
            }
            break;

          default:
            hasValue = false;
            break;
        }
      }

      _instance.Add(new AttributeNode(name, value.ToString()));
      value = null;
    }

    private void ParseComment(bool addText)
    {
      StringBuilder str = new StringBuilder(GetCommentText());

      if (addText)
      {
        // Strips only the '#' and keeps what follows, so '# Motion' becomes ' Motion\r\n'.
        // Cfg10Writer.WriteProperties puts a '#' back in front of each line.
        str.Remove(0, 1);
        str.Append("\r\n");
        _doc.UnitProperties += str.ToString();
      }

      str = null;
    }

    private bool ParseContinue()
    {
      _scanner.GetToken();
      // The '\' must be the last token on its row. The line feed is only peeked here, so that
      // ParseInstance consumes it as a continued row.
      Token t = _scanner.PeekToken();
      DemandType(t, TokenType.LineFeed);
      return true;
    }

    private void ParseDocument()
    {
      ParseDocumentHeader();
      ParseDocumentBody();
    }

    private void ParseDocumentBody()
    {
      bool hasContent = true;

      while (hasContent)
      {
        Token t = _scanner.PeekToken();
        switch (t.Type)
        {
          case TokenType.Comment:
            ParseComment(false);
            break;

          case TokenType.LineFeed:
            _scanner.GetToken();
            break;

          case TokenType.Text:
            ParseType();
            break;

          case TokenType.EndOfStream:
            hasContent = false;
            break;

          default:
            RaiseSyntaxException();
            break;
        }
      }
    }

    private void ParseDocumentHeader()
    {
      bool hasContent = false;
      Token t;

      while (!hasContent)
      {
        t = _scanner.PeekToken();
        switch (t.Type)
        {
          // Comments before the header fall through to the line-feed case and are consumed and
          // dropped.
          case TokenType.Comment:
          // skip for now
          case TokenType.LineFeed:
            _scanner.GetToken();
            break;

          case TokenType.Text:
            hasContent = true;
            break;

          default:
            RaiseSyntaxException();
            break;
        }
      }

      _doc.Domain = GetText();
      GetSeparator(':');
      _doc.Version = GetText();
      GetSeparator(':');
      t = _scanner.PeekToken();
      // A separator right after 'domain:version:' means the short 'domain:version::' header.
      // Otherwise the next two texts are the controller versions, closed by '::'.
      if (t.Type == TokenType.Separator)
      {
        // no controller version, skip for now
        GetSeparator(':');
      }
      else
      {
        // new style
        _doc.ControllerVersionHigh = GetText();
        GetSeparator(':');
        _doc.ControllerVersionLow = GetText();
        GetSeparator(':');
        GetSeparator(':');
      }

      hasContent = false;
      while (!hasContent)
      {
        t = _scanner.PeekToken();
        switch (t.Type)
        {
          // skip line feed
          case TokenType.LineFeed:
            _scanner.GetToken();
            break;

          case TokenType.Text:
          case TokenType.EndOfStream:
            hasContent = true;
            break;

          case TokenType.Comment:
            // Comments between the header and the first type build UnitProperties. The extra
            // GetToken consumes the line feed that ends the comment row, or an end-of-stream
            // token, which the scanner keeps producing.
            ParseComment(true);
            _scanner.GetToken();
            break;

          default:
            RaiseSyntaxException();
            break;
        }
      }
    }

    private void ParseInstance()
    {
      _instance = new InstanceNode();
      bool spanNewLine = false;
      bool hasContent = true;

      while (hasContent)
      {
        Token t = _scanner.PeekToken();
        switch (t.Type)
        {
          case TokenType.LineFeed:
            // A line feed ends the instance unless a '\' came just before it; then the attributes
            // go on in the next row.
            if (spanNewLine)
            {
              spanNewLine = false;
              GetLineFeed();
            }
            else
              hasContent = false;
            break;

          case TokenType.EndOfStream:
            hasContent = false;
            break;

          case TokenType.Separator:
            ParseAttribute();
            break;

          case TokenType.Comment:
            ParseComment(false);
            break;

          case TokenType.Continue:
            spanNewLine = ParseContinue();
            break;

          // Text directly inside an instance, such as a second word after an attribute value, is a
          // syntax error.
          default:
            RaiseSyntaxException();
            break;
        }
      }

      _type.Add(_instance);
      _instance = null;
    }

    private void ParseInstances()
    {
      bool hasMore = true;

      while (hasMore)
      {
        Token t = _scanner.PeekToken();
        switch (t.Type)
        {
          case TokenType.Separator:
            ParseInstance();
            break;

          case TokenType.LineFeed:
            GetLineFeed();
            break;

          case TokenType.Comment:
            ParseComment(false);
            break;

          // A text token at the start of a row is the next type's name. It ends this type's
          // instances, and ParseDocumentBody takes over.
          case TokenType.Text:
          case TokenType.EndOfStream:
            hasMore = false;
            break;

          default:
            RaiseSyntaxException();
            break;
        }
      }
    }

    private void ParseType()
    {
      _type = new TypeNode(GetText());

      Token t = _scanner.PeekToken();

      // type might have an alias
      if (t.IsSeparator)
      {
        if (t.Char == ':')
        {
          GetSeparator(':');
        }
        else if (t.Char == '=')
        {
          GetSeparator('=');
          _type.Alias = GetText();
          GetSeparator(':');
        }
        else
        {
          RaiseSyntaxException();
        }
        GetLineFeed();
      }

      ParseInstances();

      _doc.Add(_type);
      _type = null;
    }

    private string GetCommentText()
    {
      Token t = _scanner.PeekToken();
      DemandType(t, TokenType.Comment);
      return _scanner.GetToken().Text;
    }

    private void GetLineFeed()
    {
      Token t = _scanner.PeekToken();
      DemandType(t, TokenType.LineFeed);
      _scanner.GetToken();
    }

    private char GetSeparator(char c)
    {
      Token t = _scanner.PeekToken();
      DemandType(t, TokenType.Separator);
      DemandChar(t, c);
      return _scanner.GetToken().Char;
    }

    private string GetText()
    {
      Token t = _scanner.PeekToken();
      DemandType(t, TokenType.Text);
      return _scanner.GetToken().Text;
    }

    private void RaiseSyntaxException()
    {
      // The peeked token is the one that failed its check. Its Row and Column are the scanner
      // position just after it, so a failing line feed reports column 1 of the next row.
      Token t = _scanner.PeekToken();
      string message = string.Format("Bad token: {0} at row: {1}:{2}", t, t.Row, t.Column);
      throw new FormatException(message);
    }

    private Document _doc = null;
    private Scanner _scanner = null;
    private TypeNode _type = null;
    private InstanceNode _instance = null;
  }
}
