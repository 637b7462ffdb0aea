/*
 * Walks a Document tree and replays it as calls on a Writer: first the header, then the unit
 * properties, then each type with its instances and their attributes. The writer is kept in a
 * field only for one Serialize call, so the private helpers can share it. The calls come in the
 * order Writer's state machine requires, so a call out of order would throw
 * InvalidOperationException there. A Writer that has already taken a header also throws on a
 * second document, because its state is never reset.
 */
using System;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Serialize a Cfg document
  /// </summary>
  public class DocumentSerializer
  {
    //-------------------------------------------------------------------------
    // Construction
    //-------------------------------------------------------------------------

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="doc">Document to serialize</param>
    public DocumentSerializer(Document doc)
    {
      if (doc == null)
        throw new ArgumentNullException("doc");
      _doc = doc;
    }

    //-------------------------------------------------------------------------
    // Public interface
    //-------------------------------------------------------------------------

    /// <summary>
    /// Serialize the document
    /// </summary>
    /// <param name="writer"></param>
    public void Serialize(Writer writer)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");

      try
      {
        _writer = writer;
        Serialize();
      }
      finally
      {
        _writer = null;
      }
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private void Serialize()
    {
      WriteHeader();
      WriteProperties();
      foreach (TypeNode type in _doc)
        WriteType(type);
    }

    private void WriteHeader()
    {
      // The four-part header is written only when both controller versions are non-empty.
      // Otherwise the two-part form passes both as null, because Cfg10Writer rejects a header with
      // just one of them null.
      if (_doc.ControllerVersionHigh.Length > 0 && _doc.ControllerVersionLow.Length > 0)
        _writer.WriteHeader(_doc.Domain, _doc.Version, _doc.ControllerVersionHigh, _doc.ControllerVersionLow);
      else
        _writer.WriteHeader(_doc.Domain, _doc.Version);
    }

    private void WriteProperties()
    {
      if (_doc.UnitProperties.Length > 0)
        _writer.WriteProperties(_doc.UnitProperties);
    }

    private void WriteInstance(InstanceNode instance)
    {
      _writer.WriteStartInstance();
      // An empty value becomes null, so Cfg10Writer emits the bare ' -name' form instead of '
      // -name ' with a trailing space.
      foreach (AttributeNode attribute in instance)
        _writer.WriteAttribute(attribute.Text, (attribute.Value.Length > 0) ? attribute.Value : null);
      _writer.WriteEndInstance();
    }

    private void WriteType(TypeNode type)
    {
      // An empty alias becomes null, which gives 'name:' rather than 'name = :'.
      _writer.WriteStartType(type.Text, (type.Alias.Length > 0) ? type.Alias : null);
      foreach (InstanceNode instance in type)
        WriteInstance(instance);
      _writer.WriteEndType();
    }

    private Document _doc = null;
    private Writer _writer = null;
  }
}
