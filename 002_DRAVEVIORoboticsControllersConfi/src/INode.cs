namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Interface for a node in a Cfg10 document.
  /// </summary>
  public interface INode
  {
    /// <summary>
    /// Text for this node.
    /// </summary>
    string Text { get; set; }
  }
}
