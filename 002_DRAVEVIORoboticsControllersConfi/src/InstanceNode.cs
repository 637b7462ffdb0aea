namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Cfg10 Instance
  /// </summary>
  public class InstanceNode : Collection<AttributeNode>, INode
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    public InstanceNode()
      : this(string.Empty)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="text">Instance name</param>
    public InstanceNode(string text)
    {
      // With an empty name no Name attribute is added, so the instance has no name at all.
      if (text.Length > 0)
      {
        Text = text;
      }
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Instance name
    /// </summary>
    public string Text
    {
      get
      {
        // The name comes from an attribute called "Name", "name" or "NAME", tried in that order;
        // other casings are not recognised.
        AttributeNode node = FindNameNode();
        return (node != null) ? node.Value : string.Empty;
      }

      set
      {
        AttributeNode node = FindNameNode();
        if (node != null)
        {
          node.Value = value;
        }
        else
        {
          // Appended after any existing attributes, so it is written last on the row.
          Add(new AttributeNode("Name", value));
        }
      }
    }

    /// <summary>
    /// Check if the instance is equal with this instance
    /// </summary>
    /// <param name="instance">Instance to compare</param>
    /// <returns>true if equal</returns>
    public bool Equals(InstanceNode instance)
    {
      bool isEqual = false;

      // Attributes are compared in order, so the same attributes in a different order are unequal.
      if (instance.Text == Text && instance.Count == Count)
      {
        for (int count = 0; count < Count; count++ )
        {
          if (!this[count].Equals(instance[count]))
          {
            return isEqual;
          }
        }
        isEqual = true;
      }

      return isEqual;
    }

    //-------------------------------------------------------------------------
    // Private and internal members
    //-------------------------------------------------------------------------

    private AttributeNode FindNameNode()
    {
      return this["Name"] ?? this["name"] ?? this["NAME"];
    }
  }
}
