using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Summary description for ColumnHeader.
    /// </summary>
    public class ColumnHeader : Component, ICloneable
    {
        #region fields ****************************************************

        private string _text = "ColumnHeader";
        private int _width;
        private HorizontalAlignment _align;
        /// <summary>
        /// Set by the owning list; while it is null, property changes only store the value and no
        /// repaint happens.
        /// </summary>
        internal ListView _listView;
        private bool _pressed;
        private IComparer _headerSorter;

        #endregion /fields



        #region properties ************************************************

        /// <summary>
        /// Gets or sets the width of a column in a System.Windows.Forms.ColumnHeader control.
        /// </summary>
        public int Width
        {
            // Each setter below repaints the owning list only when the value actually changes.
            get
            {
                return _width;
            }
            set
            {
                if (value != _width)
                {
                    _width = value;
                    if (_listView != null)
                    {
                        _listView.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the text displayed in a column of a ListView control.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (value != _text)
                {
                    _text = value;
                    if (_listView != null)
                    {
                        _listView.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        ///  Gets or sets the horizontal alignment of the column heading in the view.
        /// </summary>
        public HorizontalAlignment TextAlign
        {
            get
            {
                return _align;
            }
            set
            {
                if (value != _align)
                {
                    _align = value;
                    if (_listView != null)
                    {
                        _listView.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Sets / Gets the System.Collections.IComparer used to sort the items of the ColumnHeader.
        /// </summary>
        public IComparer HeaderSorter
        {
            get
            {
                return _headerSorter;
            }
            set
            {
                if (value != _headerSorter)
                {
                    _headerSorter = value;
                    if (_listView != null)
                    {
                        _listView.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Carries only a flag; no logic is attached to it here.
        /// </summary>
        internal bool Pressed
        {
            get
            {
                return _pressed;
            }
            set
            {
                _pressed = value;
            }
        }
        /// <summary>
        /// The sort direction belongs to the owning list, not to the column, so all columns share
        /// it.
        /// </summary>
        internal SortOrder Sorting
        {
            get
            {
                try
                {
                    // Throws when the column is not attached to a list; that case is reported and
                    // None is returned.
                    return _listView.Sorting;
                }
                catch (Exception exc)
                {
                    ExceptionHandler.GenerateException(this, "Sorting", exc);
                }
                return SortOrder.None;
            }
        }



        #endregion /properties



        #region constructor ***********************************************

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public ColumnHeader()
        {
            _width = 100;
            _listView = null;
            _align = HorizontalAlignment.Left;
            _headerSorter = null;
        }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        /// <param name="text">The text to display for the item.</param>
        public ColumnHeader(string text)
            : this()
        {
            _text = text;
        }

        #endregion /constructor



        #region methods ***************************************************

        /// <summary>
        /// Copies the ColumnHeader.
        /// </summary>
        /// <returns>An object that represents the cloned System.Windows.Forms.ColumnHeader.</returns>
        public virtual object Clone()
        {
            // The copy is detached from any list and has no sorter, since _listView and
            // _headerSorter are not copied.
            ColumnHeader head = new ColumnHeader();
            head._align = this._align;
            head._text = this._text;
            head._width = this._width;

            return head;
        }

        /// <summary>
        /// Does nothing unless the column is attached to a list and has a sorter.
        /// </summary>
        internal void Sort()
        {
            try
            {
                if ((_listView != null) && (_headerSorter != null))
                {
                    // The column's position in the list becomes the sub-item index compared, using
                    // the list's current direction.
                    IComparer sorter = new ColumnHeaderComparer(_listView.Columns.IndexOf(this), _headerSorter, _listView.Sorting);
                    _listView.ListViewItemSorter = sorter;
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Sort", exc);
            }
        }

        #endregion /methods

    }
}
