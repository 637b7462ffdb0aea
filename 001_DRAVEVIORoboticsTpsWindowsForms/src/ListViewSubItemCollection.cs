using System;
using System.Collections;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Summary description for ListViewSubItemCollection.
    /// </summary>
    public class ListViewSubItemCollection : CollectionBase
    {
        #region properties ************************************************

        /// <summary>
        /// Gets or sets the System.Windows.Forms.ListViewSubItem at the specified indexed location within the collection.
        /// </summary>
        public ListViewSubItem this[int index]
        {
            get
            {
                // Casts without a check, so a wrong element type or an out-of-range index throws
                // to the caller.
                return (ListViewSubItem)(this.List[index]);
            }
            // Assigning null removes the entry at index without putting anything in its place.
            // Otherwise the new entry goes in behind the old one before that is removed, so a
            // single entry is replaced and no empty entry is added.
            set
            {
                try
                {
                    object existing = this.List[index];
                    // Assigning the same instance does nothing, so ownership is not cleared and
                    // set again.
                    if (existing != value)
                    {
                        if (value != null)
                            this.List.Insert(index + 1, value);
                        this.List.RemoveAt(index);
                    }
                }
                catch (Exception exc)
                {
                    ExceptionHandler.GenerateException(this, "set this[int index]", exc);
                }
            }
        }

        #endregion /properties



        #region fields ****************************************************
        private ListViewItem _owner;
        /// <summary>
        /// Holds the entries between OnClear and OnClearComplete so their owner link can be
        /// released after the clear.
        /// </summary>
        private ListViewSubItem[] _oldItems;

        #endregion /fields



        #region constructor ***********************************************

        /// <summary>
        /// Initializes a new instance of the ListViewSubItemCollection class.
        /// </summary>
        internal ListViewSubItemCollection(ListViewItem owner)
        {
            this._owner = owner;
            this._oldItems = null;
        }

        #endregion /constructor



        #region methods ***************************************************

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the System.Collections.CollectionBase instance.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element at index.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            try
            {
                ((ListViewSubItem)value)._listViewItem = _owner;
                base.OnInsertComplete(index, value);
            }
            catch(Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnInsertComplete", exc) ;
            }
        }

        /// <summary>
        /// Performs additional custom processes after removing an element from the System.Collections.CollectionBase instance.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove from index.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            try
            {
                ((ListViewSubItem)value)._listViewItem = null;
                base.OnRemoveComplete(index, value);

                // The collection is never left empty: removing the last entry adds one with empty
                // text.
                if (this.List.Count == 0)
                {
                    this.Add(System.String.Empty);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnRemoveComplete", exc);
            }
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the System.Collections.CollectionBase instance.
        /// </summary>
        protected override void OnClear()
        {
            try
            {
                // A snapshot is needed because the list is already empty when OnClearComplete
                // runs.
                _oldItems = new ListViewSubItem[List.Count];
                List.CopyTo(_oldItems, 0);
                base.OnClear();
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnClear", exc);
            }
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents of the System.Collections.CollectionBase instance.
        /// </summary>
        protected override void OnClearComplete()
        {
            try
            {
                if (_oldItems != null)
                {
                    foreach (ListViewSubItem item in _oldItems)
                    {
                        item._listViewItem = null;
                    }
                }
                _oldItems = null;
                base.OnClearComplete();

                // After a clear an empty-text entry is added back, except in design mode, so
                // outside the designer at least one entry remains.
                if (!WINAPIProcess.DesignMode)
                {
                    this.Add(string.Empty);
                }

            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnClearComplete", exc);
            }
        }

        /// <summary>
        ///  Determines whether a value is in the System.Collections.CollectionBase instance.
        /// </summary>
        /// <param name="item">The System.Windows.Forms.ListViewSubItem to locate in the System.Collections.CollectionBase.</param>
        /// <returns>true if value is found in the System.Collections.CollectionBase instance; otherwise, false.</returns>
        public virtual bool Contains(ListViewSubItem item)
        {
            try
            {
                return List.Contains(item);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Contains", exc);
            }
            return false;
        }

        /// <summary>
        /// Searches for the specified System.Windows.Forms.ListViewSubItem and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item">The System.Winodws.Forms.ListViewSubItem to locate in the collection.</param>
        /// <returns>The zero-based index of the first occurrence of value within the entire collection, if found; otherwise, -1.</returns>
        public virtual int IndexOf(ListViewSubItem item)
        {
            try
            {
                return List.IndexOf(item);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "IndexOf", exc);
            }
            return -1;
        }

        /// <summary>
        /// Adds the specified System.Windows.Forms.ListViewSubItem to the end of the collection.
        /// </summary>
        /// <param name="item">The System.Windows.Forms.ListViewSubItem to add to the collection.</param>
        /// <returns>The object at the end of the collection.</returns>
        public virtual ListViewSubItem Add(ListViewSubItem item)
        {
            try
            {
                // CollectionBase runs OnInsertComplete here, which sets the owner of the item.
                this.List.Add(item);
                return item;
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Add", exc);
            }
            return null;
        }

        /// <summary>
        /// Adds an item to the end of the System.Windows.Forms.ListViewSubItemCollection using the specified text.
        /// </summary>
        /// <param name="text">The text of the new item to add to the collection.</param>
        /// <returns>The object at the end of the collection.</returns>
        public virtual ListViewSubItem Add(string text)
        {
            try
            {
                ListViewSubItem item = new ListViewSubItem();
                item.Text = text;
                return this.Add(item);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Add", exc);
            }
            return null;
        }

        /// <summary>
        /// Removes the specified object from the System.Collections.CollectionBase instance.
        /// </summary>
        /// <param name="item">The object to remove from the System.Collections.CollectionBase.</param>
        public virtual void Remove(ListViewSubItem item)
        {
            try
            {
                // Removing an item that is not present does nothing instead of throwing.
                if (List.Contains(item))
                {
                    this.List.Remove(item);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Remove", exc);
            }
        }

        /// <summary>
        /// Inserts an item into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index in the collection where the item is to be inserted.</param>
        /// <param name="item">The object to be inserted into the collection.</param>
        /// <returns>The object that was added.</returns>
        public virtual ListViewSubItem Insert(int index, ListViewSubItem item)
        {
            try
            {
                // An index outside 0..Count is reported through ExceptionHandler and null is
                // returned.
                this.List.Insert(index, item);
                return item;
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Insert", exc);
            }
            return null;
        }

        #endregion /methods

    }
}
