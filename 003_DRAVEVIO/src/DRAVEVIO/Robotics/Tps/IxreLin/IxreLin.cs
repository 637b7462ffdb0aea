/*
 * Design-time support for the controls in this namespace: designers for plain, fixed-size,
 * container, tab, list, menu bar and graph controls and for forms, plus type converters that let
 * the code serializer rebuild objects through one constructor call. Most designers call
 * DesignerHelp.checkVersionCompatibility from Initialize after base initialization, so a version
 * conflict throws there. The tab, list, menu bar and graph designers reach into their components
 * purely by reflection, looking members up by name, so the component types must expose those
 * members or the calls fail at run time. Designers that own child components subscribe to
 * ComponentRemoving in Initialize, destroy those children through the designer host when their own
 * component is removed, and unsubscribe on Dispose.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing.Design;

namespace DRAVEVIO.Robotics.Tps.IxreLin
{
    /// <summary>
    /// Designer for TPS controls.
    /// </summary>
    public class IxreLin : System.Windows.Forms.Design.ControlDesigner
    {
        /// <summary>
        /// Holds the component's original AllowMultipleStates descriptor, captured in
        /// PostFilterProperties. The AllowMultipleStates shadow property reads and writes through
        /// it, so it stays null and unusable until property filtering has run.
        /// </summary>
        private PropertyDescriptor _pdAllowMultiStates;

        static IxreLin()
        {
            // Runs once before the first IxreLin is used. It registers TpsFontSerializer as the
            // code serializer for every Font known to TypeDescriptor in this AppDomain, not only
            // the fonts of these controls.
            TypeDescriptor.AddAttributes(typeof(System.Drawing.Font),
               new DesignerSerializerAttribute(typeof(TpsFontSerializer), typeof(CodeDomSerializer)));
        }

        /// <summary>
        /// Constructor for the IxreLin.
        /// </summary>
        public IxreLin()
        {
            _pdAllowMultiStates = null;
        }

        /// <summary>
        /// Initialize the designer.
        /// </summary>
        /// <param name="component">The component to be designed.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);
        }

        /// <summary>
        /// Property for accessing AllowMultiStates
        /// </summary>
        public object AllowMultipleStates
        {
            get
            {
                // Reads the real value from the control through the captured descriptor, so the
                // properties window shows the control's own value.
                return _pdAllowMultiStates.GetValue(Control);
            }
            set
            {
                // Because of the cast, only boolean values are accepted, and anything else throws
                // InvalidCastException before the control is touched.
                _pdAllowMultiStates.SetValue(Control, (bool)value);
            }
        }

        /// <summary>
        /// Initialize the editors for the control.
        /// </summary>
        /// <param name="properties">The properties for the control.</param>
        protected override void PreFilterProperties(System.Collections.IDictionary properties)
        {
            base.PreFilterProperties(properties);
        }

        /// <summary>
        /// Manipulate the <see cref="System.ComponentModel.PropertyDescriptorCollection"/> of the attribute
        /// <see cref="MultiStateProperty"/>. The <see cref="EditorAttribute"> attribute is added to the properties 
        /// decorated with the <see cref="MultiStateProperty"/> attribute.
        /// </summary>
        /// <param name="properties">The initial <see cref="System.ComponentModel.PropertyDescriptorCollection"/> for the 
        /// attribute <see cref="MultiStateProperty"/> decorated properties.</param>
        protected override void PostFilterProperties(System.Collections.IDictionary properties)
        {
            base.PostFilterProperties(properties);            
            // The property is looked up by name. When the component has no AllowMultipleStates
            // property, the dictionary is left unchanged and the field becomes null.
            _pdAllowMultiStates = properties["AllowMultipleStates"] as PropertyDescriptor;
            if (_pdAllowMultiStates != null)
            {
                // The StateManagerEditor attribute goes first and every existing EditorAttribute
                // is dropped, so the grid opens that editor instead of any editor the component
                // declared.
                List<Attribute> attrs = new List<Attribute>();
                attrs.Add(new EditorAttribute(typeof(DRAVEVIO.Robotics.Tps.IxreLin.StateManagerEditor), typeof(UITypeEditor)));
                
                foreach (Attribute currAttribute in _pdAllowMultiStates.Attributes)
                {
                    if (!(currAttribute is EditorAttribute))
                    {
                        attrs.Add(currAttribute);
                    }
                }

                // The replacement descriptor is bound to this designer type and typed as object.
                // The grid therefore reads and writes the designer's AllowMultipleStates property,
                // which forwards to the control.
                properties["AllowMultipleStates"] = TypeDescriptor.CreateProperty(GetType(), "AllowMultipleStates", typeof(object), attrs.ToArray());
            }
        }
    }

    public class DRAVEVIOFixSizeDesigner : IxreLin
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);
        }

        /// <summary>
        /// Only Moveable and Visible are returned, so the control can be dragged but shows no
        /// resize handles.
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get
            {
                return SelectionRules.Moveable | SelectionRules.Visible;
            }  
        }

    }

    /// <summary>
    /// Designer for non-visible TPS components.
    /// </summary>
    public class DRAVEVIOComponentDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);
        }
    }

    /// <summary>
    /// Designer for container TPS control.
    /// </summary>
    public class DRAVEVIOContainerDesigner : System.Windows.Forms.Design.ParentControlDesigner
    {
        public DRAVEVIOContainerDesigner()
        {
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);
        }
    }

    /// <summary>
    /// Custom designer for be used to change the design view of the TabPage control. The designer makse it possible to 
    /// design a root container with TabPage controls. The TabPage controls can then be used as containers for other 
    /// controls.
    /// </summary>
    public class TabControlDesigner : System.Windows.Forms.Design.ParentControlDesigner
    {
        /// <summary>
        /// The verbs are created once and reused. _dc wraps the verbs array, so every Verbs read
        /// returns the same collection, with only the Remove verb's Enabled flag refreshed.
        /// </summary>
        private DesignerVerb _removeVerb = null;
        private DesignerVerb _addVerb = null;
        private DesignerVerb[] verbs;
        private DesignerVerbCollection _dc;
        /// <summary>
        /// Holds the page only between RemoveTabPage and DestroyComponent within one removal, and
        /// is reset to null afterwards.
        /// </summary>
        private System.ComponentModel.Component _removedTabPage;
        /// <summary>
        /// The dashed pen is created once per designer and draws the outline in OnPaintAdornments.
        /// </summary>
        private Pen _dashedPen;

        public TabControlDesigner()
        {
            _dashedPen = new Pen(Color.Black);
            _dashedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);
        }

        protected override bool GetHitTest(Point point)
        {
            ISelectionService ss = (ISelectionService)GetService(typeof(ISelectionService));

            // The tab header is only clickable if the parent control is selected.
            if (ss.PrimarySelection != Control)
            {
                // Until this control is the primary selection, every click is left to the
                // designer, so the first click selects the control rather than a tab.
                return false;
            }

            // Test if the point is within the tab header area
            if (Control.PointToClient(point).Y <= 40)
            {
                // Returning true hands the mouse event to the control itself. The point arrives in
                // screen coordinates, so after conversion a click at client Y = 25 reaches the
                // control's header, while Y = 41 falls through to the base hit test.
                return true;
            }

            return base.GetHitTest(point);
        }


        public override DesignerVerbCollection Verbs
        {
            get 
            {
                // Get pages
                Type tcType = Control.GetType();
                PropertyInfo piPages = tcType.GetProperty("TabPages");
                // The control type must expose a TabPages property returning an ICollection. It is
                // read on every Verbs access to refresh Remove's Enabled state.
                ICollection pages = (ICollection)piPages.GetValue(Control, null);

                if (_addVerb == null)
                {
                    _addVerb = new DesignerVerb("Add new TabPage", new EventHandler(OnAddTabPage));
                }
                if (_removeVerb == null)
                {
                    _removeVerb = new DesignerVerb("Remove TabPage", new EventHandler(OnRemoveTabPage));
                }
                if (verbs == null)
                {
                    verbs = new DesignerVerb[] { _addVerb, _removeVerb };
                }

                if (_dc == null)
                {
                    _dc = new DesignerVerbCollection(verbs);
                }

                // Remove is enabled only while at least one page exists. OnAddTabPage and
                // OnRemoveTabPage keep this flag current between reads.
                _removeVerb.Enabled = (pages.Count > 0);
                return _dc;
            }
        }

        private void OnAddTabPage(object sender, EventArgs e)
        {
            // Add TabPage to TabControl
            Type tpType = Control.GetType();
            // GetTabPageType is invoked with a null target, so it must be a public static method
            // that returns the page type to create.
            MethodInfo miMethod = tpType.GetMethod("GetTabPageType");
            Type pageType = (Type)miMethod.Invoke(null, null);
            
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            // Creating the page through the designer host sites it in the design container and
            // gives it a name, so it becomes part of the serialized design.
            System.ComponentModel.Component p =
                (System.ComponentModel.Component)host.CreateComponent(pageType);
            miMethod = tpType.GetMethod("AddTabPage");
            miMethod.Invoke(Control, new object[] { p });
            // Invalidate repaints the control so the new header appears. HookChildControls then
            // attaches the designer to the child controls of the updated control.
            Control.Invalidate();

            HookChildControls(Control);

            PropertyInfo piPages = tpType.GetProperty("TabPages");
            ICollection pages = (ICollection)piPages.GetValue(Control, null);
            if (pages.Count > 0)
            {
                _removeVerb.Enabled = true;
            }
        }

        private void OnRemoveTabPage(object sender, EventArgs e)
        {
            Type tpType = Control.GetType();
            PropertyInfo piPages = tpType.GetProperty("TabPages");
            ICollection pages = (ICollection)piPages.GetValue(Control, null);

            if (pages.Count == 0)
               return;

            piPages = tpType.GetProperty("SelectedIndex");
            // The page at the control's SelectedIndex is the one removed, so Remove acts on the
            // tab currently shown.
            int ix = (int)piPages.GetValue(Control, null);

            MethodInfo miMethod = tpType.GetMethod("RemoveTabPage");
            // RemoveTabPage must take the index and return the removed page as a Component, or
            // null, in which case nothing is destroyed.
            _removedTabPage = (System.ComponentModel.Component)miMethod.Invoke(Control, new object[] { ix });

            piPages = tpType.GetProperty("TabPages");
            pages = (ICollection)piPages.GetValue(Control, null);
            // The collection is re-read after removal, and when the last page is gone Remove is
            // disabled.
            if (pages.Count == 0)
            {
                _removeVerb.Enabled = false;
            }
            if (_removedTabPage != null)
            {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                // Destroying the page through the host removes it from the design container so it
                // is no longer serialized. The tab control then becomes the only selection, so the
                // selection no longer points at the destroyed page.
                host.DestroyComponent(_removedTabPage);   

                ISelectionService iSelectionService = (ISelectionService)GetService(typeof(ISelectionService));
                ArrayList selectedObjects = new ArrayList();
                selectedObjects.Add(Control);
                iSelectionService.SetSelectedComponents(selectedObjects);
                
            }
            _removedTabPage = null;
        }
       

        public override void InitializeNewComponent(IDictionary defaultValues)
        {
            // InitializeNewComponent runs when the control is newly created in the designer, not
            // when a saved design is loaded, so only fresh controls get the two starter pages.
            base.InitializeNewComponent(defaultValues);

            if (Control != null)
            {

                // Start a new tab control with two TabPage controls.
                OnAddTabPage (this, System.EventArgs.Empty);
                OnAddTabPage (this, System.EventArgs.Empty);
            }
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            if (Control != null)
            {
               
                Type ctrlType = Control.GetType();
                PropertyInfo pi = ctrlType.GetProperty("TabPages");
                if (pi != null)
                {
                    // Unlike the verb handlers, a missing TabPages property or a non-collection
                    // value simply skips the outline here.
                    ICollection pages = pi.GetValue(Control, null) as ICollection;
                    if (pages != null && pages.Count == 0)
                    {
                        // With zero pages, a dashed border marks the control's bounds. Width and
                        // height are reduced by one so the right and bottom edges fall inside,
                        // e.g. a 200 by 100 control gets a rectangle from (0,0) to (199,99).
                        Rectangle rect = new Rectangle(0, 0, Control.Width - 1, Control.Height - 1);
                        pe.Graphics.DrawRectangle(_dashedPen, rect);
                    }
                }
            }

            base.OnPaintAdornments(pe);
        }
    }

    /// <summary>
    /// Custom designer for be used to change the design view of the TabPage control. The designer makse it possible to 
    /// design a root container with TabPage controls. The TabPage controls can then be used as containers for other 
    /// controls.
    /// </summary>
    public class TabPageDesigner : System.Windows.Forms.Design.ParentControlDesigner
    {
        /// <summary>
        /// Backing value for the designer-only Locked property.
        /// </summary>
        private bool _locked;
        private Pen _dashedPen;

        public TabPageDesigner()
        {
            _dashedPen = new Pen(Color.Black);
            _dashedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
        }

        public bool Locked
        {
            get
            {
                return _locked;
            }
            set
            {
                if (_locked != value)
                {
                    _locked = value;
                }
            }
        }

        /// <summary>
        /// Makes the Locked property available in the properties window.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            // The descriptor is bound to TabPageDesigner, so Locked on the page resolves to this
            // designer's property. BrowsableAttribute.No keeps it out of the properties window,
            // and DesignOnlyAttribute.Yes marks it as design-time only.
            properties["Locked"] = TypeDescriptor.CreateProperty(
               typeof(TabPageDesigner),
               "Locked",
               typeof(bool),
               CategoryAttribute.Design,
               DesignOnlyAttribute.Yes,
               BrowsableAttribute.No);
        }

        /// <summary>
        /// Override Initialize to set the initial value of the Locked property.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            Locked = true; // lock before initialize, since initialize might add components that we want to lock
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            if (Control != null)
            {
                // The rectangle starts at y = -1 with the full height, so its top edge lies above
                // the page and is clipped, leaving the sides and bottom visible. For example, a
                // 200 by 100 page draws from (0,-1) to (199,99).
                Rectangle rect = new Rectangle(0, -1, Control.Width - 1, Control.Height);
                pe.Graphics.DrawRectangle(_dashedPen, rect);
            }

            base.OnPaintAdornments(pe);
        }
    }

    /// <summary>
    /// Root designer that makes a TpsFontService available from the designer host for its lifetime
    /// and keeps the form movable but not resizable.
    /// </summary>
    public class TpsFormDesigner : Microsoft.CompactFramework.Design.DeviceUserControlDocumentDesigner{
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);

            IDesignerHost dh = GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (dh != null)
            {
                // The service is registered after base.Initialize, once the host is reachable
                // through GetService. If no host is found, no font service is added.
                dh.AddService(typeof(TpsFontService), new TpsFontService());
            }  
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IDesignerHost dh = GetService(typeof(IDesignerHost)) as IDesignerHost;
                if (dh != null)
                {
                    // Removing the service on dispose stops the host from serving this instance
                    // once the form's designer is gone.
                    dh.RemoveService(typeof(TpsFontService));
                }
            }

            base.Dispose(disposing);
        }

        public override SelectionRules SelectionRules
        {
            get
            {
                return SelectionRules.Moveable | SelectionRules.Visible;
            }
        }
    }

    public class ListViewItemDesigner : ComponentDesigner
    {

        #region Properties

        /// <summary>
        /// SubItems is read by reflection on each access and copied into a new list. Callers get a
        /// snapshot of the associated components, not the item's own collection.
        /// </summary>
        public override ICollection AssociatedComponents
        {
            get
            {
                ArrayList icl = new ArrayList();
                Type type = this.Component.GetType();
                PropertyInfo pi = type.GetProperty("SubItems");
                ICollection c = (ICollection)pi.GetValue(this.Component, null);
                icl.AddRange(c);
                return icl;
            }
        }

        #endregion

        #region Public Methods

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);

            IComponentChangeService componentChangeService =
                (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
            // The change service raises ComponentRemoving for every component in the design, so
            // the handler filters for this designer's own component.
            componentChangeService.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);
        }

        #endregion

        #region Private Methods

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            if (!object.ReferenceEquals(e.Component, this.Component))
                return;

            // An unsited component is not part of a design, and the handler then leaves its
            // sub-items alone.
            if (this.Component.Site == null)
                return;

            ArrayList icl = new ArrayList();
            Type type = e.Component.GetType();
            PropertyInfo pi = type.GetProperty("SubItems");
            ICollection c = (ICollection)pi.GetValue(e.Component, null);
            icl.AddRange(c);
            
            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            // Each element is cast to Component, so SubItems must hold only Components. Only the
            // sited ones are destroyed through the host, which takes them out of the design along
            // with the item.
            foreach (Component item in icl)
            {
                if(item.Site != null)
                {
                    host.DestroyComponent(item);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IComponentChangeService componentChangeService =
                    (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
                // A new delegate with the same target and method equals the subscribed one, so
                // this removes the handler added in Initialize.
                componentChangeService.ComponentRemoving -= new ComponentEventHandler(componentChangeService_ComponentRemoving);
            }

            base.Dispose(disposing);
        }

        #endregion
    }

    public class ListViewDesigner : System.Windows.Forms.Design.ControlDesigner
    {

        #region Properties

        public override ICollection AssociatedComponents
        {
            get
            {
                // Items come first and then Columns, both read by reflection, and both properties
                // must return non-null collections.
                ArrayList icl = new ArrayList();
                Type type = this.Component.GetType();
                PropertyInfo pi = type.GetProperty("Items");
                ICollection c = (ICollection)pi.GetValue(this.Component, null);
                icl.AddRange(c);
                pi = type.GetProperty("Columns");
                ICollection cc = (ICollection)pi.GetValue(this.Component, null);
                icl.AddRange(cc);
                return icl;
            }
        }

        #endregion

        #region Public Methods

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);

            IComponentChangeService componentChangeService =
                    (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
            componentChangeService.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);
        }

        #endregion

        #region Private Methods

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            if (!object.ReferenceEquals(e.Component, this.Component))
                return;

            if (this.Component.Site == null)
                return;

            ArrayList icl = new ArrayList();
            Type type = e.Component.GetType();
            PropertyInfo pi = type.GetProperty("Items");
            ICollection c = (ICollection)pi.GetValue(e.Component, null);
            pi = type.GetProperty("Columns");
            ICollection cc = (ICollection)pi.GetValue(e.Component, null);
            icl.AddRange(c);
            // When the list view itself is removed, its items and then its columns are destroyed
            // in that order.
            icl.AddRange(cc);

            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            foreach (Component item in icl)
            {
                if (item.Site != null)
                {
                    host.DestroyComponent(item);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IComponentChangeService componentChangeService =
                    (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
                componentChangeService.ComponentRemoving -= new ComponentEventHandler(componentChangeService_ComponentRemoving);
            }

            base.Dispose(disposing);
        }

        #endregion
    }

    public class CommandBarDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        #region Public Methods

        public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
        {
            base.InitializeNewComponent(defaultValues);
        }

        #endregion

        #region Properties

        public override ICollection AssociatedComponents
        {
            get
            {
                ArrayList icl = new ArrayList();
                Type type = Component.GetType();
                PropertyInfo pi = type.GetProperty("Menu");
                // Menu is looked up on the component's type but read from Control, which is the
                // same object for a control designer. It must return a non-null component exposing
                // MenuItems.
                Component menu = (Component)pi.GetValue(Control, null);
                Type menuType = menu.GetType();
                pi = menuType.GetProperty("MenuItems");
                ICollection c = (ICollection)pi.GetValue(menu, null);
                icl.AddRange(c);
                return icl;
            }
        }
        #endregion

        #region Public Methods
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            DesignerHelp.checkVersionCompatibility(component, ParentComponent);

            IComponentChangeService componentChangeService =
                (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
            componentChangeService.ComponentRemoving += new ComponentEventHandler(componentChangeService_ComponentRemoving);
        }
        #endregion

        #region Private Methods

        private void componentChangeService_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            if (!object.ReferenceEquals(e.Component, this.Component))
                return;

            if (this.Component.Site == null)
                return;

            ArrayList icl = new ArrayList();
            Type type = e.Component.GetType();
            PropertyInfo pi = type.GetProperty("Menu");
            // The menu items to destroy are found the same way as in AssociatedComponents, from
            // Menu and then MenuItems.
            Component menu = (Component)pi.GetValue(Control, null);
            Type menuType = menu.GetType();
            pi = menuType.GetProperty("MenuItems");
            ICollection c = (ICollection)pi.GetValue(menu, null); 
            icl.AddRange(c);

            IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            foreach (Component item in icl)
            {
                if (item.Site != null)
                {
                    host.DestroyComponent(item);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IComponentChangeService componentChangeService =
                    (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
                componentChangeService.ComponentRemoving -= new ComponentEventHandler(componentChangeService_ComponentRemoving);
            }

            base.Dispose(disposing);
        }
        #endregion
    }

    /// <summary>
    /// Inherits version checking and the AllowMultipleStates handling from IxreLin and adds cleanup
    /// of the graph's plots.
    /// </summary>
    internal class GraphDesigner : IxreLin
    {
        public GraphDesigner()
        {

        }

        #region Properties
        public override ICollection AssociatedComponents
        {
            get
            {
                ArrayList icl = new ArrayList();
                PropertyInfo pi = Component.GetType().GetProperty("Plots");
                // The as-cast turns a null or non-array Plots value into an empty result instead
                // of an exception.
                Array c = pi.GetValue(Component, null) as Array;
                if (c != null)
                {
                    icl.AddRange(c);
                }

                return icl;
            }
        }
        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IComponentChangeService componentChangeService =
                    (IComponentChangeService)GetService(typeof(IComponentChangeService));
                // Removing a handler that is no longer subscribed has no effect. This matters
                // because Graph_ComponentRemoving may already have detached itself.
                componentChangeService.ComponentRemoving -=new ComponentEventHandler(Graph_ComponentRemoving);
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Public Methods

        public override void Initialize(IComponent component)
        {
            // Version compatibility is checked by IxreLin.Initialize.
            base.Initialize(component);

            IComponentChangeService componentChangeService =
                (IComponentChangeService)GetService(typeof(IComponentChangeService));
            componentChangeService.ComponentRemoving += new ComponentEventHandler(Graph_ComponentRemoving);
        }
        #endregion

        #region Private Methods
        private void Graph_ComponentRemoving(object sender, ComponentEventArgs e)
        {
            if (object.ReferenceEquals(e.Component, Component))
            {
                if (Component.Site != null)
                {
                    IComponentChangeService componentChangeService = sender as IComponentChangeService;
                    // The handler detaches from the sender before destroying plots, so after the
                    // graph is removed it no longer reacts to later removals.
                    componentChangeService.ComponentRemoving -= new ComponentEventHandler(Graph_ComponentRemoving);
                    // The plots are gathered through AssociatedComponents, and each sited one is
                    // destroyed through the host.
                    ICollection associated = AssociatedComponents;
                    IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));

                    foreach (IComponent comp in associated)
                    {
                        if (comp.Site != null)
                        {
                            host.DestroyComponent(comp);
                        }
                    }

                }
            }
        }
        #endregion
    }

    public class PlotDataDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        protected override void PostFilterProperties(System.Collections.IDictionary properties)
        {
            base.PostFilterProperties(properties);
            PropertyDescriptor pd = properties["GenerateMember"] as PropertyDescriptor;
            // The GenerateMember entry is replaced by a HidePropertyDescriptor wrapping the
            // original. When no such property exists the lookup yields null, and that null is
            // passed on.
            properties["GenerateMember"] = new HidePropertyDescriptor(pd);
        }
    }

    /// <summary>
    /// Base for converters that let the grid expand an object into its properties and let code
    /// serialization recreate it with a single constructor call. A subclass names the properties
    /// whose values become the constructor arguments, in order.
    /// </summary>
    public abstract class MyTypeConverterBase : TypeConverter
    {
        protected abstract string[] GetParameterNames(Type type);
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Lists the value's own properties, filtered by the given attributes, so the grid can
            // expand the object.
            return System.ComponentModel.TypeDescriptor.GetProperties(value, attributes);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo cInfo, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // The parameter names depend on the runtime type, so one converter can serve
                // related types, as AxisConverter does.
                return GetInstanceDescriptor(value, GetParameterNames(value.GetType()));
            }

            return base.ConvertTo(context, cInfo, value, destinationType);
        }

        private InstanceDescriptor GetInstanceDescriptor(object value, string[] properties)
        {
            Type type = value.GetType();
            List<Type> types = new List<Type>();
            List<object> serializedProps = new List<object>();

            foreach (string s in properties)
            {
                // Each name must be a public property. Its declared type becomes the next
                // constructor parameter type, and its current value becomes the next argument.
                PropertyInfo pi = type.GetProperty(s);
                types.Add(pi.PropertyType);
                serializedProps.Add(pi.GetValue(value, null));
            }

            // GetConstructor looks for a public constructor whose parameter types match in exactly
            // this order. For GridConverter, that is a constructor taking the HorizontalVisible,
            // VerticalVisible, Color and LineThickness values.
            ConstructorInfo ctor = type.GetConstructor(types.ToArray());
            // An IsComplete result of true tells the serializer that the constructor call alone
            // rebuilds the object, so no further property assignments are written.
            return new InstanceDescriptor(ctor, serializedProps, IsComplete(value));
        }

        /// <summary>
        /// A subclass may return false so the serializer also writes the remaining property
        /// settings after the constructor call.
        /// </summary>
        protected virtual bool IsComplete(object value)
        {
            return true;
        }
    }
    internal class AxisConverter : MyTypeConverterBase
    {
        protected override string[] GetParameterNames(Type type)
        {
            List<string> properties = new List<string>();
            // Eighteen names apply to every axis type. A runtime type named exactly XAxis,
            // compared without its namespace, gets TickCenterLabels as a nineteenth, so it needs a
            // 19-parameter constructor and any other axis an 18-parameter one.
            properties.AddRange(new string[] { "MinValue", "MaxValue", "MinDateValue", "MaxDateValue" });
            properties.AddRange(new string[] { "MinorTickCount", "MajorTickCount", "MinorTickColor", "MajorTickColor" });
            properties.AddRange(new string[] { "TickLabelColor", "TickLabelFont", "TickLabelPrecision", "TickLabelFormat", "TickDateFormat" });
            properties.AddRange(new string[] { "Label", "LabelColor", "LabelFont" });
            properties.AddRange(new string[] { "AxisType", "Visible" });
            if (type.Name == "XAxis")
            {
                properties.Add("TickCenterLabels");
            }

            return properties.ToArray();
        }
    }

    internal class GridConverter : MyTypeConverterBase
    {
        protected override string[] GetParameterNames(Type type)
        {
            // Four values, passed to the constructor in this order.
            return new string[] { "HorizontalVisible", "VerticalVisible", "Color", "LineThickness" };
        }
    }

    internal class LegendConverter : MyTypeConverterBase
    {
        protected override string[] GetParameterNames(Type type)
        {
            return new string[] { "LegendSymbol", "Location", "Font", "ForeColor", "Visible" };
        }
    }

    internal class PlotConverter : MyTypeConverterBase
    {
        protected override string[] GetParameterNames(Type type)
        {
            List<string> properties = new List<string>();
            // Thirteen values in all: the first seven, then the six alarm values, in the order the
            // constructor's parameters must follow.
            properties.AddRange(new string[] { "Name", "PlotType", "Color", "Symbol", "SymbolBitmap", "LineWidth", "Visible" });
            properties.AddRange(new string[] { "LowAlarmValue", "HighAlarmValue", "LowAlarmColor", "HighAlarmColor", "LowAlarmEnable", "HighAlarmEnable" });
            return properties.ToArray();
        }
    }

    internal class TitleConverter : MyTypeConverterBase
    {
        protected override string[] GetParameterNames(Type type)
        {
            return new string[] { "Text", "Font", "Color", "Visible" };
        }
    }
}
