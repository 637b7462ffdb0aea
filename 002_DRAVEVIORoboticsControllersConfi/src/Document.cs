using System;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Class that represents a Cfg10 document
  /// </summary>
  [Serializable()]
  public class Document : Collection<TypeNode>
  {
    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// High system version number of the controller
    /// </summary>
    public string ControllerVersionHigh { get { return _controllerVersionHigh; } set { _controllerVersionHigh = value; } }

    /// <summary>
    /// Low system version number of the controller
    /// </summary>
    public string ControllerVersionLow { get { return _controllerVersionLow; } set { _controllerVersionLow = value; } }

    /// <summary>
    /// Domain name of the Cfg10 document
    /// </summary>
    public string Domain { get { return _domain; } set { _domain = value; } }

    /// <summary>
    /// Version number of the Cfg10 document
    /// </summary>
    public string Version { get { return _version; } set { _version = value; } }

    // Unit properties.
    public string UnitProperties { get { return _properties; } set { _properties = value; } }

    /// <summary>
    /// Check if the instance is equal with this instance.
    /// </summary>
    /// <param name="doc">Instance to compare</param>
    /// <returns>True if equal</returns>
    public bool Equals(Document doc)
    {
      bool isEqual = false;

      // Header fields are compared ordinally, then the types one by one in list order, so the same
      // types in a different order make the documents unequal.
      if (doc._domain == _domain
        && doc._version == _version
        && doc._controllerVersionHigh == _controllerVersionHigh
        && doc._controllerVersionLow == _controllerVersionLow
        && doc.Count == Count
        && doc._properties == _properties)
      {
        for (int count = 0; count < Count; count++)
        {
          // Each TypeNode also compares its alias and its instances in order.
          if (!this[count].Equals(doc[count]))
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

    private string _controllerVersionHigh = string.Empty;
    private string _controllerVersionLow = string.Empty;
    private string _domain = string.Empty;
    private string _version = string.Empty;
    /// <summary>
    /// Header comment text collected by the parser: each line without its leading '#' and ended
    /// with CRLF. Empty means no header comments are written.
    /// </summary>
    private string _properties = string.Empty;
  }
}
