using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Represents items contained by the ComboBox control
    /// </summary>
    public class ComboBoxItem : ICloneable
    {
        private string m_Text;
        private object m_Value;

        private string _valueStr;

        public ComboBoxItem()
            : this(string.Empty, null)
        {
        }
        public ComboBoxItem(string text)
            : this(text, null)
        {
        }
        public ComboBoxItem(string text, object value)
        {
            m_Text = text;
            Value = value;
        }

        /// <summary>
        /// Gets or sets a value that is the text to be displayed for the combobox item.
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        /// <summary>
        /// Gets or sets an object that is the value of the item to be used in program code
        /// </summary>
        public object Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                // The string form is cached on every set, because DataSourceHelper compares
                // selections as strings.
                _valueStr = HelperConverter.GetStringValue(value);
            }
        }

        internal string ValueStr
        {
            get { return _valueStr; }
        }

        /// <summary>
        /// Returns a  value that represents the string that is stored.
        /// </summary>
        /// <returns>A value that represents the object that is stored.</returns>
        public override string ToString()
        {
            // An item without text shows its value in braces, or "no value" when the value is null
            // too.
            if (m_Text == null || m_Text == string.Empty)
                return string.Format("{{{0}}}", m_Value == null ? "no value" : m_Value);
            return m_Text;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // The clone shares the same Value object reference.
            return new ComboBoxItem(this.Text, this.Value);
        }

        #endregion
    }

    internal class DataSourceHelper : IDisposable
    {
        private object _dataSource;
        private string _displayMember;
        private string _valueMember;

        private System.Reflection.MemberInfo _miDisplay;
        private System.Reflection.MemberInfo _miValue;

        // either _cbParent or _lbparent is null according to combobox or listbox construction
        private ComboBox _cbParent = null;
        private ListBox _lbParent = null;

        private DataSourceHelper()
        {
            this._dataSource = null;
            this._displayMember = string.Empty;
            this._valueMember = string.Empty;

            this._miDisplay = null;
            this._miValue = null;

            _cbParent = null;
            _lbParent = null;
        }

        public DataSourceHelper(ComboBox comboBox)
            : this()
        {
            _cbParent = comboBox;
        }

        public DataSourceHelper(ListBox listBox)
            : this()
        {
            _lbParent = listBox;
        }

        /// <summary>
        /// Gets or sets the source of data items that will be displayed in the ComboBox.
        /// </summary>
        public object DataSource
        {
            get
            {
                return this._dataSource;
            }

            set
            {
                SetDataConnection(value, _displayMember, _valueMember);
            }
        }

        /// <summary>
        /// Gets or sets the name of the property to display for items in the ComboBox.
        /// This property will always return a string even if the DataSource is not set, and simply returns the text that the user inputs.
        /// When the DataSource is set, this property is used to identify the name of the property to display for the items in the control. If the DataSource is not set, the string that the user inputs will simply be returned.
        /// If the object specified by the DataSource has a single DataMember, the DataMember is set automatically. If the object has more than one property or if the object is a component, the DataMember must be set manually.
        /// </summary>
        public string DisplayMember
        {
            get
            {
                return this._displayMember;
            }

            set
            {
                SetDataConnection(this.DataSource, value, this.ValueMember);
            }
        }

        /// <summary>
        /// Gets or sets the name of the property to use as the actual value for the items in the ComboBox.
        /// </summary>
        public string ValueMember
        {
            get
            {
                return this._valueMember;
            }

            set
            {
                SetDataConnection(this.DataSource, this.DisplayMember, value);
            }
        }

        /// <summary>
        /// Sets the parameters for the Datasource, Displaymember, ValueMember
        /// Registers events for data changes.
        /// </summary>
        /// <param name="newDataSource">The new data source</param>
        /// <param name="newDisplayMember">The new display member name</param>
        /// <param name="newValueMember">The new value member name</param>
        private void SetDataConnection(object newDataSource, string newDisplayMember, string newValueMember)
        {
            // Change flags are taken before the fields are overwritten. They decide whether to
            // rewire the event handler and reload the list.
            bool dataSourceChanged = (this._dataSource != newDataSource);
            bool displayMemberChanged = (this._displayMember != newDisplayMember);
            bool valueMemberChanged = (this._valueMember != newValueMember);

            // The old binding source is kept so its ListChanged handler can be detached after the
            // field is replaced.
            BindingSource currentBindingSource = this._dataSource as BindingSource;

            this._dataSource = newDataSource;
            this._displayMember = newDisplayMember;
            this._valueMember = newValueMember;


            ISite site = null;

            if (_cbParent != null)
            {
                site = _cbParent.Site;
            }
            else if (_lbParent != null)
            {
                site = _lbParent.Site;
            }
            else
            {
                throw new InvalidOperationException("Parent is not set correctly in the DataSourceHelper");
            }

            // In design mode the new values are stored but no events are wired and the list is not
            // reloaded.
            if (site != null && site.DesignMode)
            {
                return;
            }

            if (dataSourceChanged)
            {
                if (currentBindingSource != null)
                {
                    currentBindingSource.ListChanged -= new ListChangedEventHandler(DataSource_ListChanged);
                }

                currentBindingSource = this._dataSource as BindingSource;

                if (currentBindingSource != null)
                {
                    currentBindingSource.ListChanged += new ListChangedEventHandler(DataSource_ListChanged);
                }
            }


            if (dataSourceChanged || displayMemberChanged || valueMemberChanged)
                DataSource_ListChanged(currentBindingSource, new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        /// <summary>
        /// Looks up a member of a type by its name
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private System.Reflection.MemberInfo GetMember(Type type, string name)
        {
            // When a name matches several members, as with overloads, only the first one is used.
            System.Reflection.MemberInfo[] miArray = type.GetMember(name);

            if (miArray.Length > 0)
            {
                return miArray[0];
            }

            return null;
        }

        /// <summary>
        /// interprets the events of the collection on the list item level.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Danger: If no thread sync objects control access to the updating of the items,
            // and at the same time there is a change in the Data source (some may be re-
            // constructed (outside - maybe by some one else) 
            // the _miDisplay and _miValue may differ, giving a result in a file not found exception!!!
            // not much we can do about that, just remenber that all objects that can be owned
            // by more than one thread and are flagged as thread safe are not really safe...
            // this is up to the user of the component.

            lock (this)
            {
                int selectedIndex = -1;
                object selectedValue = null;

                if (_cbParent != null)
                {
                    selectedIndex = _cbParent.SelectedIndex;
                    selectedValue = _cbParent.SelectedValue;
                    // The selection is read before the items are cleared, so the selection can be
                    // restored after the rebuild.
                    _cbParent.Items.Clear();
                }
                else if (_lbParent != null)
                {
                    selectedIndex = _lbParent.SelectedIndex;
                    selectedValue = _lbParent.SelectedValue;
                    _lbParent.Items.Clear();
                }

                IList list = this._dataSource as IList;

                // Both member names must be set and the source must be an IList. Otherwise the
                // control is left empty.
                if (this._displayMember != string.Empty && list != null && this._valueMember != string.Empty)
                {
                    lock (list.SyncRoot)
                    {
                        if (list.Count > 0)
                        {
                            Type t = list[0].GetType();

                            // Member info is cached by the type of the first element and looked up
                            // again only when a name or that type changes.
                            if (this._miDisplay == null || this._miDisplay.Name != this._displayMember || this._miDisplay.ReflectedType != t)
                            {
                                this._miDisplay = GetMember(t, this._displayMember);
                            }

                            if (this._miValue == null || this._miValue.Name != this._valueMember || this._miValue.ReflectedType != t)
                            {
                                this._miValue = GetMember(t, this._valueMember);
                            }

                            foreach (object listItem in list)
                            {
                                System.Reflection.MemberInfo miDisplay;
                                System.Reflection.MemberInfo miValue;

                                Type tCurrent = listItem.GetType();

                                // Elements of another type get their own lookup. If a display
                                // member is missing, the item itself is shown, and a missing value
                                // member gives a null value.
                                if (tCurrent == t)
                                {
                                    miDisplay = _miDisplay;
                                    miValue = _miValue;
                                }
                                else
                                {
                                    miDisplay = GetMember(tCurrent, this._displayMember);
                                    miValue = GetMember(tCurrent, this._valueMember);
                                }

                                object objDisplay = listItem;
                                object objValue = null;

                                if (miDisplay != null)
                                {
                                    if (miDisplay.MemberType == System.Reflection.MemberTypes.Property)
                                    {
                                        objDisplay = ((System.Reflection.PropertyInfo)miDisplay).GetValue(listItem, null);
                                    }
                                    else if (miDisplay.MemberType == System.Reflection.MemberTypes.Field)
                                    {
                                        objDisplay = ((System.Reflection.FieldInfo)miDisplay).GetValue(listItem);
                                    }
                                }

                                if (miValue != null)
                                {
                                    if (miValue.MemberType == System.Reflection.MemberTypes.Property)
                                    {
                                        objValue = ((System.Reflection.PropertyInfo)miValue).GetValue(listItem, null);
                                    }
                                    else if (miValue.MemberType == System.Reflection.MemberTypes.Field)
                                    {
                                        objValue = ((System.Reflection.FieldInfo)miValue).GetValue(listItem);
                                    }
                                }

                                if (_cbParent != null)
                                    _cbParent.Items.Add(new ComboBoxItem(HelperConverter.GetStringValue(objDisplay), objValue));
                                else if (_lbParent != null)
                                    _lbParent.Items.Add(new ListBoxItem(HelperConverter.GetStringValue(objDisplay), objValue));
                            }
                        }
                    }
                }

                if (_cbParent != null)
                {
                    // The old index is restored only if it is still in range and the saved value's
                    // string matches the value string of the item at that index. Otherwise no item
                    // is selected.
                    if (selectedIndex != -1
                        && selectedIndex < _cbParent.Items.Count
                        && HelperConverter.GetStringValue(selectedValue) == ((ComboBoxItem)_cbParent.Items[selectedIndex]).ValueStr)
                    {
                        _cbParent.SelectedIndex = selectedIndex;
                    }
                }
                else if (_lbParent != null)
                {
                    if (selectedIndex != -1
                        && selectedIndex < _lbParent.Items.Count
                        && HelperConverter.GetStringValue(selectedValue) == ((ListBoxItem)_lbParent.Items[selectedIndex]).ValueStr)
                    {
                        _lbParent.SelectedIndex = selectedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes the datasource helper and clears all datasource data
        /// </summary>
        public void Dispose()
        {
            // Setting a null source detaches the ListChanged handler and clears the items, unless
            // the control is in design mode.
            SetDataConnection(null, string.Empty, string.Empty);
        }        
    }
}
