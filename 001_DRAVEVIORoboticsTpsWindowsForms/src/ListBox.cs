/*
 * Turns the list view into a single-column list whose selection can be set by value as well as by
 * index. Setting SelectedValue finds the matching ListBoxItem and changes SelectedIndex.
 * OnSelectedIndexChanged then copies the selected item's Value into the stored value and raises
 * property-change notices, so the stored value is written only from the selection side. Data
 * binding settings are passed to a DataSourceHelper created for this control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Summary description for ListBox.
	/// </summary>
	public class ListBox : ListView, INotifyPropertyChanged
    {
        #region fields ****************************************************

        private object _selectedValue;
        /// <summary>
        /// Holds DataSource, DisplayMember and ValueMember; the three properties below only pass
        /// through to it.
        /// </summary>
        DataSourceHelper _sourceHelper;

        #endregion /members



        #region constructors **********************************************

        /// <summary>
        /// Standard constructor
        /// </summary>
        public ListBox()
        {
            this.View = System.Windows.Forms.View.List;
            _selectedValue = null;
            _sourceHelper = new DataSourceHelper(this);
        }

        #endregion /constructors



        #region properties ************************************************

        public object SelectedValue
        {
            get
            {
                return _selectedValue;
            }
            set
            {
                string _selectedValueStr = HelperConverter.ConvertStringFromRAB(value);
                string _old = HelperConverter.GetStringValue(_selectedValue);

                // A value whose string form equals the stored one is ignored, and the current
                // SelectedIndex is not checked.
                if (_selectedValueStr != _old)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        ListBoxItem _lbi = Items[i] as ListBoxItem;
                        if (_lbi != null)
                        {
                            // The first ListBoxItem that matches by string, or by CheckForBoolean,
                            // wins; entries that are not a ListBoxItem are skipped. Example: with
                            // item strings "1", "2" and "3", a value that converts to "2" selects
                            // index 1.
                            if (_selectedValueStr == _lbi.ValueStr ||
                                HelperConverter.CheckForBoolean(_selectedValueStr, _lbi.ValueStr, _lbi.Value))
                            {
                                if (this.SelectedIndex != i)
                                {
                                    this.SelectedIndex = i;
                                }
                                return;
                            }
                        }
                    }
                    // No match clears the selection, and an empty list ends the same way.
                    this.SelectedIndex = -1;
                }
            }

        }

        public object DataSource
        {
            get { return _sourceHelper.DataSource; }
            set { _sourceHelper.DataSource = value; }
        }

        public string DisplayMember
        {
            get { return _sourceHelper.DisplayMember; }
            set { _sourceHelper.DisplayMember = value; }
        }

        public string ValueMember
        {
            get { return _sourceHelper.ValueMember; }
            set { _sourceHelper.ValueMember = value; }
        }

        #endregion /properties



        #region methods ***************************************************

        /// <summary>
        /// Occurs when the position of the selection in a control changes.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            try
            {
                ListBoxItem item = this.SelectedItem as ListBoxItem;
                if (item != null)
                {
                    _selectedValue = item.Value;
                }
                else
                {
                    _selectedValue = null;
                }

                // Both notices are raised before the base handler runs, with SelectedValue already
                // updated from the selected item.
                this.OnPropertyChanged(new PropertyChangedEventArgs("SelectedIndexOne"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("SelectedValue"));

                base.OnSelectedIndexChanged(e);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnSelectedIndexChanged", exc);
            }
        }

        #endregion /methods

    }
}
