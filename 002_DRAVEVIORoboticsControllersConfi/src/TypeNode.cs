namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Cfg10 Type
  /// </summary>
  public class TypeNode : Collection<InstanceNode>, INode
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    public TypeNode(string text)
    {
      // The name is stored as given. A collection reads it once when the type is added, so later
      // renames do not update name lookups.
      _text = text;
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Alias name for type
    /// </summary>
    public string Alias { get { return _alias; } set { _alias = value; } }

    /// <summary>
    /// Type name
    /// </summary>
    public string Text { get { return _text; } set { _text = value; } }

    /// <summary>
    /// Check if the instance is equal with this instance
    /// </summary>
    /// <param name="type">Instance to compare</param>
    /// <returns>true if equal</returns>
    public bool Equals(TypeNode type)
    {
      bool isEqual = false;

      // Compares name, alias and then instances in order; an empty alias means none, and the
      // serializer then writes no "= alias".
      if (type._text == _text && type._alias == _alias && type.Count == Count)
      {
        for (int count = 0; count < Count; count++)
        {
          if (!this[count].Equals(type[count]))
          {
            return isEqual;
          }
        }
        isEqual = true;
      }

      return isEqual;
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private string _alias = string.Empty;
    private string _text = string.Empty;
  }
}
