/*
 * Orders list view items by the text of one sub-item column. The text comparison is handed to a
 * supplied IComparer, and its sign is flipped for descending order; a ColumnHeader builds one from
 * its own column index and the list's current sort order.
 */
using System.Collections;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Summary description for ColumnHeaderComparer.
    /// </summary>
    internal class ColumnHeaderComparer : IComparer
    {
        #region fields ****************************************************

        IComparer _iComp;
        int _index;
        /// <summary>
        /// With None, Compare returns 0 for every pair, so no item ranks above another.
        /// </summary>
        SortOrder _order;

        #endregion /fields



        #region constructor ***********************************************

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public ColumnHeaderComparer(int index, IComparer comparer)
            : this(index, comparer, SortOrder.Ascending)
        {
            _iComp = comparer;
            _index = index;
        }

        /// <summary>
        /// Creates an instance of the class.
        /// </summary>
        public ColumnHeaderComparer(int index, IComparer comparer, SortOrder order)
        {
            _iComp = comparer;
            _index = index;
            _order = order;
        }

        #endregion /constructor



        #region methods ***************************************************

        int IComparer.Compare(object x, object y)
        {
            int result = 0;

            if (_order != SortOrder.None)
            {
                result = _iComp.Compare(((ListViewItem)x).SubItems[_index].Text, ((ListViewItem)y).SubItems[_index].Text);
                if (_order == SortOrder.Descending)
                {
                    // Example: if the inner comparer returns 1 for "B" against "A", Descending
                    // turns it into -1, so "B" sorts ahead of "A".
                    result = -result;
                }
            }
            return result;
        }

        #endregion /methods

    }
}
