namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Cfg10 Attribute
  /// </summary>
  public class AttributeNode : INode
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="text">Name of the attribute</param>
    /// <param name="value">Value of the attribute</param>
    public AttributeNode(string text, string value)
    {
      // Name and value are kept as given, with no check; the collection and the serializer read
      // their Length, so neither should be null.
      _text = text;
      _value = value;
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Attribute name
    /// </summary>
    public string Text { get { return _text; } set { _text = value; } }

    /// <summary>
    /// Attribute value
    /// </summary>
    public string Value { get { return _value; } set { _value = value; } }

    /// <summary>
    /// Check if the instance is equal with this instance
    /// </summary>
    /// <param name="attribute">Instance to compare</param>
    /// <returns>true if equal</returns>
    public bool Equals(AttributeNode attribute)
    {
      // Ordinal, case-sensitive comparison of both name and value; a null argument throws instead
      // of returning false.
      return attribute._text == _text && attribute._value == _value;
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private string _text = string.Empty;
    private string _value = string.Empty;
  }
}
