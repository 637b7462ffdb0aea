/*
 * Provides design-time support for controls whose property values can vary by state, where each
 * state is a string-keyed dictionary of property values. StateManagerEditor opens
 * StatesManagerForm so the user picks which properties take part in states. On OK it uses
 * reflection to rewrite the control's UndefinedState bag and every bag in its States collection.
 * StateObjectConverter shows a bag's entries as property-grid rows backed by the owning control's
 * descriptors. StateObjectsCollectionEditor previews the selected state on the live control and
 * restores the snapshot when its form closes, while StateObjectSerializer emits code that fills
 * each bag with Add calls. Other classes hide properties, wrap components in BeginInit/EndInit,
 * and turn qualifying fonts into style references.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
namespace DRAVEVIO.Robotics.Tps.IxreLin
{
    #region PlotDataConverter
    /// <summary>
    /// Gives the base converter three fixed parameter names and a test for whether a value is
    /// complete.
    /// </summary>
    public class PlotDataConverter : MyTypeConverterBase
    {
        protected override string[] GetParameterNames(Type type)
        {
            // The same three names, in this order, are returned whatever type is passed in.
            return new string[] { "Plot", "XValues", "YValues" };
        }

        protected override bool IsComplete(object value)
        {
            IBindableComponent control = value as IBindableComponent;
            // A value that is not an IBindableComponent counts as complete. A bindable one is
            // complete only while it has no bindings, so a single data binding makes this false.
            return control == null || control.DataBindings.Count == 0;
        }
    }
    #endregion

    #region HidePropertyDescriptor
    /// <summary>
    /// PropertyDescriptor to manually overcharge properties.
    /// Actually it is used to hide properties
    /// </summary>
    internal class HidePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor. Reads, the component type, the read-only flag and the default
        /// property type all come from it.
        /// </summary>
        private PropertyDescriptor _original;
        string _displayName;
        Type _propertyType;
        DesignerSerializationVisibility _visibility;
        bool _browsable;

        /// <summary>
        /// The base gets the original name and an empty attribute array, so none of the original's
        /// attributes carry over. FillAttributes then supplies the only two attributes this
        /// descriptor has.
        /// </summary>
        public HidePropertyDescriptor(PropertyDescriptor original) : base(original.Name, new Attribute[0])
        {
            _original = original;
            // An empty display name makes DisplayName fall back to the base name.
            _displayName = string.Empty;
            _propertyType = null;

            //begin HIDE
            _visibility = DesignerSerializationVisibility.Hidden;
            // These two fields feed FillAttributes. Both are fixed to the hiding values here and
            // are never changed afterwards.
            _browsable = false;
            //end HIDE
        }

        /// <summary>
        /// Also overrides the reported property type and display name. Passing a null type keeps
        /// the original's type.
        /// </summary>
        public HidePropertyDescriptor(PropertyDescriptor original, Type propertyType, string newDisplayName)
            : this(original)
        {
            _displayName = newDisplayName;
            _propertyType = propertyType;
        }

        public override bool IsBrowsable
        {
            // Returns false directly, whatever _browsable holds.
            get { return false; }
        }

        protected override void FillAttributes(IList attributeList)
        {
            // Clearing first drops whatever the base collected, so exactly a Browsable(false) and
            // a Hidden visibility attribute remain.
            attributeList.Clear();
            attributeList.Add(new BrowsableAttribute(_browsable));
            attributeList.Add(new DesignerSerializationVisibilityAttribute(_visibility));
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Together with the Hidden visibility attribute, this reports that the property has no
            // value worth writing to code.
            return false;
        }

        /// <summary>
        /// Writes are discarded, while reads still reach the wrapped property through GetValue.
        /// </summary>
        public override void SetValue(object component, object value)
        {

        }

        public override object GetValue(object component)
        {
            return _original.GetValue(component);
        }

        public override void ResetValue(object component)
        {

        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type PropertyType
        {
            // For example, the overload called with typeof(string) reports string even when the
            // original property is typed as object.
            get { return _propertyType != null ? _propertyType : _original.PropertyType; }
        }

        public override Type ComponentType
        {
            get { return _original.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return _original.IsReadOnly; }
        }

        public override string DisplayName
        {
            get
            {
                if (_displayName != string.Empty)
                {
                    return _displayName;
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }      
    }
    #endregion

    #region StateObjectSerializer
    /// <summary>
    /// Serializes a value that is also a string-keyed dictionary. The base serializer's creation
    /// expression goes into a local variable, followed by one Add call per entry.
    /// </summary>
    internal class StateObjectSerializer : CodeDomSerializer
    {
        public StateObjectSerializer()
        {

        }

        #region Serialize
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer currentSerializer;

            // First, we need to find the CodeDomSerializer of our base type.
            // We cannot hard-code the base type, since different serializers derive
            // from StateObject at different levels in the type hierarchy.
            Type baseType = value.GetType();
            // Walks up the base-type chain and skips every level whose registered serializer
            // prints the same as this one. The base serializer it ends on is the first one of a
            // different kind.
            do
            {
                baseType = baseType.BaseType;
                currentSerializer = (CodeDomSerializer)manager.GetSerializer(baseType, typeof(CodeDomSerializer));
            }
            while (currentSerializer.ToString() == this.ToString());

            // Get base type serialization
            object result = currentSerializer.Serialize(manager, value);

            // The value must implement IDictionary<string, object>; any other value fails this
            // cast with an InvalidCastException.
            IDictionary<string, object> stateBag = (IDictionary<string, object>)value;
            // An empty bag returns the base result untouched, so no local variable is declared.
            if (stateBag.Count > 0)
            {
                CodeStatementCollection statements = manager.Context[typeof(CodeStatementCollection)] as CodeStatementCollection;

                // Create a new instance of StateObject in a variable and gets it name
                string objectName = GetUniqueName(manager, value);
                statements.Add(new CodeVariableDeclarationStatement(new CodeTypeReference(value.GetType()), objectName, result as CodeExpression));
                result = new CodeVariableReferenceExpression(objectName);

                CodeDomSerializer stateSerializer;
                CodeExpression valueExpression;
                CodeCastExpression cast;

                // Serialize each actual state
                foreach (string state in stateBag.Keys)
                {
                    // Each entry's value is serialized by the serializer registered for its own
                    // type.
                    stateSerializer = GetSerializer(manager, stateBag[state]);
                    valueExpression  = stateSerializer.Serialize(manager, stateBag[state]) as CodeExpression;
                    cast = valueExpression as CodeCastExpression;
                    // If the value serialized as a cast, the cast is retargeted to the stored
                    // value's runtime type. The generated code then casts to the exact type held
                    // in the bag.
                    if (cast != null)
                    {
                        cast.TargetType = new CodeTypeReference(stateBag[state].GetType());
                    }
                    // The key is always written as a string literal, and the value uses the
                    // expression produced above.
                    statements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(objectName), "Add", new CodePrimitiveExpression(state), valueExpression));
                }
            }
            return result;
        }
        #endregion
    }
    #endregion

    #region StateObjectConverter
    /// <summary>
    /// Converts state bags for the designer. It exposes bag entries as grid properties and
    /// describes an instance through a one-argument constructor.
    /// </summary>
    internal class StateObjectConverter : TypeConverter
    {
        #region StatePropertyDescriptor
        /// <summary>
        /// Presents one of the control's properties while reading and writing the matching entry in
        /// a state bag passed as the component.
        /// </summary>
        internal class StatePropertyDescriptor : PropertyDescriptor
        {
            PropertyDescriptor _oldDescriptor;

            /// <summary>
            /// The control whose current property value seeds a missing bag entry.
            /// </summary>
            Control _control;

            public StatePropertyDescriptor(PropertyDescriptor descriptor, Control control)
                : base(descriptor)
            {
                _oldDescriptor = descriptor;
                _control = control;
            }

            public override bool IsReadOnly
            {
                get
                {
                    return _oldDescriptor.IsReadOnly;
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return _oldDescriptor.PropertyType;
                }
            }

            public override bool ShouldSerializeValue(object component)
            {
                // Reports every entry as having a value worth serializing, whatever it holds.
                return true;
            }

            public override Type ComponentType
            { 
                get  
                {
                    return _oldDescriptor.ComponentType;
                }
            }

            public override void ResetValue(object component)
            {
                _oldDescriptor.ResetValue(component);
            }

            public override object GetValue(object component)
            {
                // Reading seeds the bag lazily. If the key is missing, the control's current value
                // is stored first. Example: with no "Enabled" entry and the control enabled, the
                // bag gains "Enabled" = true and true is returned.
                Dictionary<string, object> stateBag = (Dictionary<string, object>)component;
                if(!stateBag.ContainsKey(_oldDescriptor.Name))
                {
                    stateBag.Add(_oldDescriptor.Name, _oldDescriptor.GetValue(_control));
                }
                return stateBag[_oldDescriptor.Name]; 
            }

            public override void SetValue(object component, object value)
            {
                Dictionary<string, object> state = (Dictionary<string, object>)component;
                // Writes only update keys that already exist. A missing key is ignored here,
                // unlike GetValue, which adds it.
                if (state.ContainsKey(_oldDescriptor.Name))
                {
                    state[_oldDescriptor.Name] = value;
                }
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }
        }
        #endregion

        #region CanConvertTo
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Advertising InstanceDescriptor lets the designer ask ConvertTo for construction
            // code.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        #endregion

        #region ConvertTo
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                Type type = value.GetType();

                // Needs a public constructor taking a single object and a readable Value property
                // on the value's runtime type. The resulting descriptor means new T(currentValue).
                ConstructorInfo constructor = type.GetConstructor(new Type[] { typeof(object) });

                PropertyInfo propInfo = value.GetType().GetProperty("Value");

                return new InstanceDescriptor(constructor, new object[] { propInfo.GetValue(value, null) });
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion

        #region GetPropertiesSupported
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        #endregion

        #region GetProperties
        /// <summary>
        /// Returns one StatePropertyDescriptor per bag key, matched to the control type's property
        /// of the same name. The bag's own Value property is added when the grid is not editing a
        /// control directly. When no owner control is found, the result is empty.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            List<PropertyDescriptor> hiddenDescriptors = new List<PropertyDescriptor>();

            Control control = GetControlOwner(context);

            if (control != null)
            {
                // This is a direct cast, so a value that is not a Dictionary<string, object>
                // throws, while null skips the entry rows.
                Dictionary<string, object> stateBag = (Dictionary<string, object>)value;

                if (stateBag != null)
                {
                    if (stateBag.Count > 0)
                    {

                        PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(control.GetType());


                        foreach (string state in stateBag.Keys)
                        {
                            hiddenDescriptors.Add(new StatePropertyDescriptor(propertyDescriptors[state], control));
                        }
                    }
                }
                // A non-control instance means the bag is being edited on its own, and only then
                // is its Value row shown.
                if (!(context.Instance is Control))
                {
                    hiddenDescriptors.Add(TypeDescriptor.GetProperties(value)["Value"]);
                }
            }
            return new PropertyDescriptorCollection(hiddenDescriptors.ToArray());
        }

        /// <summary>
        /// Resolves the owner control: the instance itself if it is a control. Otherwise it reads a
        /// private instance field named _control by reflection, and returns null if neither yields
        /// a control.
        /// </summary>
        private Control GetControlOwner(ITypeDescriptorContext context)
        {
            Control control = context.Instance as Control;

            if (control == null)
            {
                FieldInfo parentControlInfo = context.Instance.GetType().GetField("_control", BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance);
                if (parentControlInfo != null)
                {
                    control = parentControlInfo.GetValue(context.Instance) as Control;
                }
            }
            
            return control;
        }
        #endregion
    }
    #endregion

    #region StateObjectEditor
    /// <summary>
    /// Adds nothing to UITypeEditor, so the inherited defaults offer no drop-down or dialog.
    /// </summary>
    public class StateObjectEditor : UITypeEditor
    {
        
    }
    #endregion

    #region StateManagerEditor
    /// <summary>
    /// Modal editor for the boolean multi-state flag. On OK it applies the dialog's choices to the
    /// instance's UndefinedState bag and States collection, then refreshes the grid and raises a
    /// change notification.
    /// </summary>
    public class StateManagerEditor : UITypeEditor
    {
        /// <summary>
        /// Set the list of states with the list of properties of the file design
        /// </summary>
        private void SetStateBag(object instance, object bag, PropertyDescriptorCollection descriptors)
        {
            // Syncs a bag with the chosen descriptors. Null clears it. Otherwise keys with no
            // matching descriptor are removed, and missing ones are added with the instance's
            // current value, while existing keys keep their values. Example: bag {Text, Image}
            // with selection {Text, Enabled} becomes {Text, Enabled}.
            Dictionary<string, object> state = (Dictionary<string, object>)bag;

            if (descriptors == null)
            {
                state.Clear();
                return;
            }

            // Keys are gathered first because removing from the dictionary while enumerating its
            // Keys would throw.
            List<string> stateKeys = new List<string>();
            foreach (string key in state.Keys)
            {
                if (descriptors[key] == null)
                {
                    stateKeys.Add(key);
                }
            }

            foreach (string key in stateKeys)
            {
                state.Remove(key);
            }

            foreach (PropertyDescriptor descriptor in descriptors)
            {
                if (!state.ContainsKey(descriptor.Name))
                {
                    state.Add(descriptor.Name, descriptor.GetValue(instance));
                }
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the grid show a button that calls EditValue.
            return UITypeEditorEditStyle.Modal;
        }

        public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            // The incoming value must be a boxed bool, and the editor service must be available to
            // show the dialog.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            using (StatesManagerForm frm = new StatesManagerForm(context))
            {
                // Seeds the checkbox before the dialog loads, so the form's OnLoad sees the
                // current flag.
                frm.AllowMultipleStates = (bool)value;

                if (edSvc.ShowDialog(frm) == System.Windows.Forms.DialogResult.OK)
                {
                    PropertyDescriptorCollection selectedProperties = null;

                    // With multiple states off, selectedProperties stays null. Checked names that
                    // are not properties of the instance are skipped.
                    if (frm.AllowMultipleStates)
                    {
                        // Built from an array, the collection is not read-only, so Add can grow
                        // it.
                        selectedProperties = new PropertyDescriptorCollection(new PropertyDescriptor[]{});
                        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(context.Instance);
                        PropertyDescriptor property;
                        foreach (string selectedPropertyName in frm.SelectedProperties)
                        {
                            property = properties[selectedPropertyName];
                            if (property != null)
                            {
                                selectedProperties.Add(property);
                            }
                        }
                    }

                    // Types without an UndefinedState property skip this step.
                    PropertyInfo statePropertyInfo = context.Instance.GetType().GetProperty("UndefinedState");

                    if (statePropertyInfo != null)
                    {
                        if (frm.AllowMultipleStates)
                        {
                            object state = statePropertyInfo.GetValue(context.Instance, null);
                            // A missing bag is created with its parameterless constructor and
                            // assigned back before being filled.
                            if (state == null)
                            {
                                state = Activator.CreateInstance(statePropertyInfo.PropertyType);
                                statePropertyInfo.SetValue(context.Instance, state, null);
                            }
                            SetStateBag(context.Instance, state, selectedProperties);
                        }
                        else
                        {
                            // Turning multiple states off removes the undefined bag by setting it
                            // to null.
                            statePropertyInfo.SetValue(context.Instance, null, null);
                        }
                    }

                    statePropertyInfo = context.Instance.GetType().GetProperty("States");

                    if (statePropertyInfo != null)
                    {
                        // Each item in States must be a Dictionary<string, object>, because
                        // SetStateBag casts it.
                        CollectionBase states = statePropertyInfo.GetValue(context.Instance, null) as CollectionBase;
                        if (frm.AllowMultipleStates)
                        {
                            foreach (object itemState in states)
                            {
                                SetStateBag(context.Instance, itemState, selectedProperties);
                            }
                        }
                        else
                        {
                            // Turning multiple states off empties the States collection.
                            states.Clear();
                        }
                    }

                    PropertyGrid grid = provider.GetService(typeof(PropertyGrid)) as PropertyGrid;
                    if(grid != null)
                    {
                        // Refreshing the grid rebuilds rows that StateObjectConverter derives from
                        // the changed bags.
                        grid.Refresh();
                    }
                    value = frm.AllowMultipleStates;

                    IComponentChangeService changeService = provider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

                    if (changeService != null)
                    {
                        // Notifies the designer that the instance changed, passing the new flag as
                        // both the old and new value.
                        changeService.OnComponentChanged(context.Instance, context.PropertyDescriptor, value, value);
                    }
                }
            }
            
            // After Cancel, the original value comes back unchanged.
            return value;
        }
    }
    #endregion

    #region StateObjectsCollectionEditor
    /// <summary>
    /// Collection editor for States. While it is open, the control shows the selected state's
    /// values; on close, the values snapshotted at form creation are put back.
    /// </summary>
    internal class StateObjectsCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// The control's values for each UndefinedState key that names a real property. This is
        /// filled in CreateCollectionForm and used both as new-item defaults and for the restore.
        /// </summary>
        private Dictionary<PropertyDescriptor, object> _originalValues;
        /// <summary>
        /// Looked up again on each form creation, so the edited control's current UndefinedState is
        /// used.
        /// </summary>
        Dictionary<string, object> _undefinedStateBag;
        CollectionForm _frm;

        public StateObjectsCollectionEditor(Type type)
            : base(type) 
        {
            _originalValues = null;
            _undefinedStateBag = null;
            _frm = null;
        }

        /// <summary>
        /// Reads the instance's UndefinedState through TypeDescriptor. Returns null when the
        /// property is absent or unset, and throws if it holds another type.
        /// </summary>
        internal static Dictionary<string, object> GetUndefinedStateBag(ITypeDescriptorContext context)
        {
            object undefinedStateBag = null;

            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(context.Instance);

            PropertyDescriptor descriptor = descriptors["UndefinedState"];

            if (descriptor != null)
            {
                undefinedStateBag = descriptor.GetValue(context.Instance);
            }

            return (Dictionary<string, object>)undefinedStateBag;
        }

        private void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs however the form closes, so the control returns to its snapshot values while
            // edits stay in the state bags.
            foreach(PropertyDescriptor descriptor in _originalValues.Keys)
            {
                descriptor.SetValue(Context.Instance, _originalValues[descriptor]);
            }
        }

        private void grid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            PropertyGrid grid = sender as PropertyGrid;
            // Pushes the newly selected bag's values onto the control, or the snapshot when
            // nothing is selected. A selected bag lacking a snapshot key throws
            // KeyNotFoundException.
            Dictionary<string, object> stateBag = (Dictionary<string, object>)grid.SelectedObject;
            foreach (PropertyDescriptor descriptor in _originalValues.Keys)
            {
                object value;
                if (stateBag != null)
                {
                    value = stateBag[descriptor.Name];
                }
                else
                {
                    value = _originalValues[descriptor];
                }

                
                descriptor.SetValue(Context.Instance, value); 
            }
        }

        private void grid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            PropertyGrid grid = sender as PropertyGrid;
            // Copies a single grid edit onto the control property with the same name, so the
            // preview follows the edit.
            object value = e.ChangedItem.PropertyDescriptor.GetValue(grid.SelectedObject);
            foreach (PropertyDescriptor descriptor in _originalValues.Keys)
            {
                if (descriptor.Name == e.ChangedItem.PropertyDescriptor.Name)
                {
                    descriptor.SetValue(Context.Instance, value);
                }
            }
        }

        protected override CollectionForm CreateCollectionForm()
        {
            // The base form is created first, then the snapshot is taken and the grid hooks added.
            // Both handlers rely on _originalValues being set here.
            _frm = base.CreateCollectionForm();

            _undefinedStateBag = GetUndefinedStateBag(Context);

            _originalValues = new Dictionary<PropertyDescriptor, object>();

            if (_undefinedStateBag != null && _undefinedStateBag.Count > 0)
            {
                PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(Context.Instance);

                foreach (string key in _undefinedStateBag.Keys)
                {
                    PropertyDescriptor descriptor = descriptors[key];
                    if(descriptor != null)
                    {
                        _originalValues.Add(descriptor, descriptor.GetValue(Context.Instance));
                    }
                }
            }

            // Searches only the children of the form's first control. Only the first PropertyGrid
            // found is hooked.
            foreach (Control control in _frm.Controls[0].Controls)
            {
                PropertyGrid grid = control as PropertyGrid;

                if (grid != null)
                {
                    grid.PropertyValueChanged += grid_PropertyValueChanged;
                    grid.SelectedObjectsChanged += grid_SelectedObjectsChanged;
                    break;
                }
                
            }
            _frm.FormClosed += frm_FormClosed;
            return _frm;
        }

        protected override object CreateInstance(System.Type itemType)
        {
            // A null UndefinedState means multiple states are off, so adding a state is refused.
            object undefinedStateBag = GetUndefinedStateBag(Context);

            if (undefinedStateBag == null)
            {
                throw new ArgumentException("It is not possible to add states until the property AllowMultipleStates is set to true");
            }

            Dictionary<string, object> instance = (Dictionary<string,object>) base.CreateInstance(itemType);
            
            // A new state starts as a copy of the snapshot, so each selected property begins at
            // the control's value when the form opened.
            foreach (PropertyDescriptor descriptor in _originalValues.Keys)
            {
                instance.Add(descriptor.Name, _originalValues[descriptor]);
            }
            return instance;
        }
    }
    #endregion

    #region StatesManagerForm
    /// <summary>
    /// Form to select the properties that can change with the states
    /// </summary>
    public class StatesManagerForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        protected GroupBox groupBox1;
        protected Button _btOK;
        protected Button _btCancel;
        private ListView _lvProperties;
        private CheckBox _cbAllowStates;
        private Label label2;
        /// <summary>
        /// True when the dialog opened with multiple states on and at least one property checked.
        /// Only then does unchecking ask for confirmation.
        /// </summary>
        private bool _hasPreviousValues;

        /// <summary>
        /// Fills the form with all the properties that can be in the states
        /// </summary>
        public StatesManagerForm(ITypeDescriptorContext context)
            : base()
        {
            InitializeComponent();
            IComponent parent = context.Instance as IComponent;
            // The candidate properties depend on the exact full type name, and any other type gets
            // an empty list.
            string parentType = parent.GetType().FullName;
            List<string> stateProperties = new List<string>();

            if (parentType == "DRAVEVIO.Robotics.Tps.Windows.Forms.TpsLabel")
            {
                stateProperties.AddRange(new string[] { "Text", "ForeColor", "BackColor", "Enabled" });
            }
            else if (parentType == "DRAVEVIO.Robotics.Tps.Windows.Forms.PictureBox")
            {
                stateProperties.AddRange(new string[] { "Image", "BackColor", "Enabled" });
            }
            else if (parentType == "DRAVEVIO.Robotics.Tps.Windows.Forms.Button")
            {
                stateProperties.AddRange(new string[] { "Image", "Text", "ForeColor", "BackColor", "Enabled" });
            }

            IDictionary<string, object> undefinedStateBag = StateObjectsCollectionEditor.GetUndefinedStateBag(context);

            ListViewItem item;
            foreach (string property in stateProperties)
            {
                item = new ListViewItem(property);
                // A property starts checked when the current undefined bag already holds it.
                item.Checked = undefinedStateBag != null && undefinedStateBag.ContainsKey(property);
                _lvProperties.Items.Add(item);
            }
        }

        /// <summary>
        /// Get the list of selected properties
        /// </summary>
        public IList<string> SelectedProperties
        {
            get
            {
                // A new list of the checked items' texts is built on each call, in list order.
                List<string> properties = new List<string>();
                foreach (ListViewItem item in _lvProperties.Items)
                {
                    if (item.Checked)
                    {
                        properties.Add(item.Text);
                    }
                }
                return properties;
            }
        }

        /// <summary>
        /// Get and set whether the multiple states are enabled
        /// </summary>
        public bool AllowMultipleStates
        {
            get
            {
                return _cbAllowStates.Checked;
            }
            set
            {
                // The list is enabled along with the checkbox. When set before loading, the
                // CheckedChanged handler does not prompt because _hasPreviousValues is still
                // false.
                _cbAllowStates.Checked = value;
                _lvProperties.Enabled = value;
            }
        }

        /// <summary>
        /// Enables the list of properties when the multiplestates are enabled
        /// </summary>
        private void _cbAllowStates_CheckedChanged(object sender, EventArgs e)
        {
            // Answering No re-checks the box. That raises this handler again, which re-enables the
            // list and skips the prompt because the box is checked.
            _lvProperties.Enabled = _cbAllowStates.Checked;
            if (!_cbAllowStates.Checked && _hasPreviousValues)
            {
                if (DialogResult.No == MessageBox.Show(
                    "All States previously defined wil be deleted. Do you want to continue?",
                    "Warning",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question))
                {
                    _cbAllowStates.Checked = true;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Computed at load, after the editor has set AllowMultipleStates, so it reflects the
            // state when the dialog opened.
            _hasPreviousValues = _cbAllowStates.Checked && SelectedProperties.Count > 0;
            base.OnLoad(e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._lvProperties = new System.Windows.Forms.ListView();
            this._cbAllowStates = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._btOK);
            this.groupBox1.Controls.Add(this._btCancel);
            this.groupBox1.Location = new System.Drawing.Point(-2, 260);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(232, 58);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // _btOK
            // 
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Location = new System.Drawing.Point(25, 19);
            this._btOK.Name = "_btOK";
            this._btOK.Size = new System.Drawing.Size(77, 23);
            this._btOK.TabIndex = 0;
            this._btOK.Text = "OK";
            this._btOK.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Location = new System.Drawing.Point(113, 19);
            this._btCancel.Name = "_btCancel";
            this._btCancel.Size = new System.Drawing.Size(77, 23);
            this._btCancel.TabIndex = 1;
            this._btCancel.Text = "Cancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _lvProperties
            // 
            this._lvProperties.CheckBoxes = true;
            this._lvProperties.Location = new System.Drawing.Point(23, 57);
            this._lvProperties.MultiSelect = false;
            this._lvProperties.Name = "_lvProperties";
            this._lvProperties.Size = new System.Drawing.Size(165, 186);
            this._lvProperties.TabIndex = 1;
            this._lvProperties.UseCompatibleStateImageBehavior = false;
            this._lvProperties.View = System.Windows.Forms.View.List;
            // 
            // _cbAllowStates
            // 
            this._cbAllowStates.AutoSize = true;
            this._cbAllowStates.Location = new System.Drawing.Point(23, 12);
            this._cbAllowStates.Name = "_cbAllowStates";
            this._cbAllowStates.Size = new System.Drawing.Size(109, 17);
            this._cbAllowStates.TabIndex = 0;
            this._cbAllowStates.Text = "Allow Multi-States";
            this._cbAllowStates.UseVisualStyleBackColor = true;
            this._cbAllowStates.CheckedChanged += new System.EventHandler(this._cbAllowStates_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(20, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Properties For States";
            // 
            // StatesManagerForm
            // 
            this.AcceptButton = this._btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.ClientSize = new System.Drawing.Size(208, 313);
            this.Controls.Add(this._lvProperties);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._cbAllowStates);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StatesManagerForm";
            this.ShowIcon = false;
            this.Text = "StatesEditor";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
    #endregion

    #region DataBindingSerializer
    /// <summary>
    /// Defers to the serializer of the component's immediate base type. When that produces
    /// statements, it adds ordered BeginInit and EndInit calls on the component's field.
    /// </summary>
    public class DataBindingSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Graph names this serializer; the code object is CodeDom, so the component's type is
            // resolved by name. Both directions defer to the serializer registered for the
            // immediate base type of the component.
            Type type = manager.GetType("DRAVEVIO.Robotics.Tps.Windows.Forms.Graph, DRAVEVIO.Robotics.Tps.Windows.Forms");
            CodeDomSerializer baseClassSerializer = (CodeDomSerializer)manager.GetSerializer(type.BaseType, typeof(CodeDomSerializer));
            return baseClassSerializer.Deserialize(manager, codeObject);
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Only the immediate base type is used, unlike the chain walk in
            // StateObjectSerializer.
            Type type = value.GetType();
            // Get the parent's (base class) serializer and have it serializer the information first.  
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(type.BaseType, typeof(CodeDomSerializer));

            // Use the serializer on the parent class to serialize the item.
            object codeobject = serializer.Serialize(manager, value);

            // Only a statement-collection result gets the init calls; any other result is returned
            // unchanged.
            if (codeobject is CodeStatementCollection)
            {
                // Get the statements for the above serialization.
                CodeExpression ce = null;
                CodeStatementCollection statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];

                // Targets this.<name>, where the name comes from the serialization manager.
                ce = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), manager.GetName(value));

                CodeMethodReferenceExpression m = new CodeMethodReferenceExpression(ce, "BeginInit");
                CodeMethodInvokeExpression cm = new CodeMethodInvokeExpression(m);
                CodeExpressionStatement ces = new CodeExpressionStatement(cm);

                //ordering userdata tells the serializer to order the following statements 
                ces.UserData["statement-ordering"] = "begin";

                // add to the global statements
                statements.Add(ces);

                // create a method reference.
                m = new CodeMethodReferenceExpression(ce, "EndInit");

                // now create a method invoke of that method reference.
                cm = new CodeMethodInvokeExpression(m);

                // and finally, create an expression statement so the thing
                // will actually serialize.
                ces = new CodeExpressionStatement(cm);
                // The "end" tag pairs with the "begin" tag on the BeginInit statement.
                ces.UserData["statement-ordering"] = "end";

                // add to the global statements
                statements.Add(ces);

            }
            return codeobject;
        }
    }
    #endregion

    #region TpsFontService
    /// <summary>
    /// Service that when is added to the serialization manager 
    /// advertises that the serialization to tps fonts can be done.
    /// </summary>
    public class TpsFontService
    {
    }
    #endregion

    #region TpsFontSerializer
    /// <summary>
    /// Serializes font into tps styles. 
    /// It only serializes font with tahoma as family name 
    /// and font size bettwen 8 and 20. Because Tps style has 
    /// this limitations.
    /// </summary>
    public class TpsFontSerializer : CodeDomSerializer
    {
        /// <summary>
        /// A parameterless constructor, so the serializer can be created by the designer.
        /// </summary>
        public TpsFontSerializer()
        {
        }

        #region Serialize

        /// <summary>
        /// Serialize the Font instance
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeDomSerializer serializer;

            Type baseType = value.GetType();
            // The service is only a marker: its presence alone allows style references.
            bool canUseTpsStyle = manager.GetService(typeof(TpsFontService)) != null;
            // Uses the same base-type walk as StateObjectSerializer to find a serializer of a
            // different kind.
            do
            {
                baseType = baseType.BaseType;
                serializer = (CodeDomSerializer)manager.GetSerializer(baseType, typeof(CodeDomSerializer));
            }
            while (serializer.ToString() == this.ToString());

            object result = serializer.Serialize(manager, value);

            CodeObjectCreateExpression objectExpression = result as CodeObjectCreateExpression;

            // Substitution needs both the marker service and a base result that is an
            // object-creation expression.
            if (canUseTpsStyle && objectExpression != null)
            {
                Font font = value as Font;

                if (font != null)
                {
                    // Tahoma at a whole size from 8 through 20 qualifies. For example, 9 passes,
                    // while 9.5 fails the integer check and 22 fails the range.
                    if (font.Name == "Tahoma" && font.Size >= 8 && font.Size <= 20 && (int)font.Size == font.Size)
                    {
                        // The style is compared for equality, so Bold|Italic or Italic alone keeps
                        // the base expression.
                        if (font.Style == FontStyle.Regular || font.Style == FontStyle.Bold)
                        {
                            Type t = TpsFontConverter.GetTpsFontType(manager);
                            // Replaces the constructor call with a static property reference on
                            // the type TpsFontConverter returns, named by TpsFontConverter for
                            // this font.
                            result = new CodePropertyReferenceExpression(new CodeTypeReferenceExpression(t), TpsFontConverter.GetTpsFontName(value as Font));
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region Deserialize

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Deserialization adds nothing over the base CodeDomSerializer.
            return base.Deserialize(manager, codeObject);
        }

        protected override object DeserializeInstance(IDesignerSerializationManager manager, Type type, object[] parameters, string name, bool addToContainer)
        {
            return base.DeserializeInstance(manager, type, parameters, name, addToContainer);
        }
        #endregion
    }
    #endregion
}
