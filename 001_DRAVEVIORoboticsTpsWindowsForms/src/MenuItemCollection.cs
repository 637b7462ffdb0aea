using System;
using System.Collections;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Summary description for MenuItemCollection.
    /// </summary>
    public class MenuItemCollection : CollectionBase
    {
        #region events ****************************************************

        /// <summary>
        /// Raises the System.Windows.Forms.Menu.MenuItemCollection.Change event.
        /// </summary>
        public event EventHandler Change;

        #endregion /events



        #region properties ************************************************

        /// <summary>
        /// Gets or sets the menu item at the specified index.
        /// </summary>
        public MenuItem this[int index]
        {
            // An invalid index is reported through ExceptionHandler and null is returned instead
            // of throwing.
            get
            {
                try
                {
                    return (MenuItem)(this.List[index]);
                }
                catch (Exception exc)
                {
                    ExceptionHandler.GenerateException(this, "get this[int index]", exc);
                }
                return null;
            }
            // Assigning null removes the entry at index, so later items move down by one.
            set
            {
                try
                {
                    object existing = this.List[index];
                    // Reassigning the same item does nothing, so Change is not raised.
                    if (existing != value)
                    {
                        this.List.RemoveAt(index);
                        if (value != null)
                            this.List.Insert(index, value);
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

        private Menu _owner;
        private MenuItem[] _oldItems;

        #endregion /fields



        #region constructor ***********************************************

        internal MenuItemCollection(Menu owner)
        {
            this._owner = owner;            
            this._oldItems = null;
		}

        #endregion /constructor



        #region methods ***************************************************

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the System.Collections.CollectionBase instance.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            try
            {
                ((MenuItem)value)._parent = _owner  ;

                base.OnInsertComplete(index, value);

                // Change sends the affected item as sender on insert and remove, but the
                // collection itself on clear.
                if (Change != null)
                {
                    Change(value, EventArgs.Empty);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnInsertComplete", exc);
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
                ((MenuItem)value)._parent = null  ;
                base.OnRemoveComplete(index, value);

                if (Change != null)
                {
                    Change(value, EventArgs.Empty);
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
                // Kept because CollectionBase empties the list before OnClearComplete, where
                // parents are reset.
                _oldItems = new MenuItem[List.Count];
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
                if (_oldItems  != null)
                {
                    foreach (MenuItem item in _oldItems)
                    {
                        item._parent  = null;
                    }
                }

                _oldItems = null;
                base.OnClearComplete();

                // A clear raises Change once, not once per item.
                if (Change != null)
                {
                    Change(this, EventArgs.Empty);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnClearComplete", exc);
            }
        }

        /// <summary>
        /// Determines whether a value is in the System.Collections.CollectionBase instance.
        /// </summary>
        /// <param name="item">The MenuItem to locate in the System.Collections.CollectionBase.</param>
        /// <returns>true if value is found in the System.Collections.CollectionBase instance; otherwise, false.</returns>
        public virtual bool Contains(MenuItem item)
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
        /// Searches for the specified MenuItem and returns the zero-based index of the first occurrence within the entire collection.
        /// </summary>
        /// <param name="item">The MenuItem to locate in the collection.</param>
        /// <returns>The zero-based index of the first occurrence of value within the entire collection, if found; otherwise, -1.</returns>
        public virtual int IndexOf(MenuItem item)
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
        /// Adds the specified MenuItem to the end of the collection.
        /// </summary>
        /// <param name="item">The MenuItem to add to the collection.</param>
        /// <returns>The index at which the item was added.</returns>
        public virtual int Add(MenuItem item)
        {
            try
            {
                // Returns the new index, or -1 when the add fails and is reported.
                return List.Add(item);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Add", exc);
            }
            return -1;
        }

        /// <summary>
        /// Removes the specified object from the System.Collections.CollectionBase instance.
        /// </summary>
        /// <param name="item">The object to remove from the System.Collections.CollectionBase.</param>
        public virtual void Remove(MenuItem item)
        {
            try
            {
                // Removing an item that is not present does nothing and raises no Change.
                if (List.Contains(item))
                {
                    List.Remove(item);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Remove", exc);
            }
        }

        #endregion /methods

    }
}
