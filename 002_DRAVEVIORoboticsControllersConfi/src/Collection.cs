using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Generic collection that allows searching by index and by name.
  /// </summary>
  /// <typeparam name="T">Inherits INode</typeparam>
  public abstract class Collection<T> : System.Collections.ObjectModel.Collection<T>
    where T : class, INode
  {
    //-------------------------------------------------------------------------
    // Public indexers
    //-------------------------------------------------------------------------

    /// <summary>
    /// Returns first occurance of T with the specified name.
    /// Returns null if no match found.
    /// </summary>
    /// <param name="text">Name of the node</param>
    /// <returns>First T node with a specified name. If there is no node with the specifed name null is returned.</returns>
    public T this[string text]
    {
      // Lookup is case-sensitive and returns null for an unknown name.
      get { return _map.ContainsKey(text) ? _map[text] : null; }
    }

    //-------------------------------------------------------------------------
    // Protected members
    //-------------------------------------------------------------------------

    /// <summary>
    /// See base implementation
    /// </summary>
    protected override void ClearItems()
    {
      base.ClearItems();
      // Both stores are cleared so no name still maps to a removed node.
      _map.Clear();
    }

    /// <summary>
    /// See base implementation
    /// </summary>
    /// <param name="index">Insert index</param>
    /// <param name="item">Item to add</param>
    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      // The name is read once here; renaming the node later does not move its map entry.
      string key = item.Text;
      // Nodes with an empty name stay in the list but cannot be found by name.
      if (key.Length > 0)
      {
        // With duplicate names, lookup returns the node inserted most recently.
        if (_map.ContainsKey(key))
          _map[key] = item;
        else
          _map.Add(key, item);
      }
    }

    /// <summary>
    /// See base implementation
    /// </summary>
    /// <param name="index">Index to remove</param>
    protected override void RemoveItem(int index)
    {
      // Read before removal, because afterwards the index refers to the next item.
      T removedItem = this[index];
      base.RemoveItem(index);
      // Only the node's own entry is removed; with a shared name the entry may be another node's.
      if (removedItem != null && removedItem.Text.Length > 0 && this[removedItem.Text] == removedItem)
      {
        _map.Remove(removedItem.Text);
      }
    }

    /// <summary>
    /// See base implementation
    /// </summary>
    /// <param name="index">Index to replace</param>
    /// <param name="item">Item to replace</param>
    protected override void SetItem(int index, T item)
    {
      T replacedItem = this[index];
      base.SetItem(index, item);
      if (replacedItem != null && replacedItem.Text.Length > 0 && this[replacedItem.Text] == replacedItem)
      {
        _map.Remove(replacedItem.Text);
      }
      // The new node is found by name as an inserted one is.
      if (item.Text.Length > 0)
      {
        _map[item.Text] = item;
      }
    }

    //-------------------------------------------------------------------------
    // Private members
    //-------------------------------------------------------------------------

    private Dictionary<string, T> _map = new Dictionary<string, T>();
  }
}
