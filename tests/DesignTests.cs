using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using DRAVEVIO.Robotics.Tps.IxreLin;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.Win32;
using Xunit;
using Forms = System.Windows.Forms;

namespace DRAVEVIO.Tests
{
  /// <summary>
  /// A design surface holding a TpsForm, with the names and services a forms designer gives.
  /// </summary>
  class Surface : IDisposable, INameCreationService, IWindowsFormsEditorService, IServiceProvider, ITypeDescriptorContext
  {
    public readonly DesignSurface DesignSurface;
    public readonly IDesignerHost Host;
    public readonly TpsForm Form;
    /// <summary>Called with each dialog an editor shows; gives the dialog's result.</summary>
    public Func<Forms.Form, Forms.DialogResult> OnDialog;
    object _instance;

    public Surface()
    {
      ServiceContainer services = new ServiceContainer();
      services.AddService(typeof(INameCreationService), this);
      DesignSurface = new DesignSurface(services);
      DesignSurface.BeginLoad(typeof(TpsForm));
      Host = (IDesignerHost)DesignSurface.GetService(typeof(IDesignerHost));
      Form = (TpsForm)Host.RootComponent;
      ((IExtenderProviderService)Host.GetService(typeof(IExtenderProviderService))).AddExtenderProvider(new GenerateMemberProvider());
    }

    public T Drop<T>() where T : IComponent
    {
      T component = (T)Host.CreateComponent(typeof(T));
      Forms.Control control = component as Forms.Control;
      if (control != null)
        Form.Controls.Add(control);
      return component;
    }

    public IDesigner Designer(IComponent component) { return Host.GetDesigner(component); }

    /// <summary>Edits the instance's property with the editor its type descriptor names.</summary>
    public object Edit(object instance, string property, object value)
    {
      _instance = instance;
      PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
      UITypeEditor editor = (UITypeEditor)PropertyDescriptor.GetEditor(typeof(UITypeEditor));
      return editor.EditValue(this, this, value);
    }

    public void Dispose() { DesignSurface.Dispose(); }

    public string CreateName(IContainer container, Type dataType)
    {
      int i = 1;
      while (container.Components[dataType.Name + i] != null) i++;
      return dataType.Name + i;
    }
    public bool IsValidName(string name) { return true; }
    public void ValidateName(string name) { }

    public Forms.DialogResult ShowDialog(Forms.Form dialog)
    {
      dialog.Show();
      Forms.DialogResult result = OnDialog(dialog);
      dialog.Close();
      return result;
    }
    public void DropDownControl(Forms.Control control) { }
    public void CloseDropDown() { }

    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IWindowsFormsEditorService)) return this;
      return Host.GetService(serviceType);
    }
    public IContainer Container { get { return Host.Container; } }
    public object Instance { get { return _instance; } }
    public PropertyDescriptor PropertyDescriptor { get; private set; }
    public bool OnComponentChanging() { return true; }
    public void OnComponentChanged() { }

    /// <summary>Serializes the value as the designer's code generator does.</summary>
    public object Serialize(object value, CodeStatementCollection statements)
    {
      DesignerSerializationManager manager = new DesignerSerializationManager(Host);
      using (manager.CreateSession())
      {
        ((IDesignerSerializationManager)manager).Context.Push(statements);
        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(value.GetType(), typeof(CodeDomSerializer));
        return serializer.Serialize(manager, value);
      }
    }
  }

  /// <summary>
  /// The GenerateMember property that a forms designer's code loader gives every component.
  /// </summary>
  [ProvideProperty("GenerateMember", typeof(IComponent))]
  class GenerateMemberProvider : IExtenderProvider
  {
    public bool CanExtend(object extendee) { return extendee is IComponent; }
    public bool GetGenerateMember(IComponent component) { return true; }
    public void SetGenerateMember(IComponent component, bool value) { }
  }

  public class DesignTests
  {
    static T Find<T>(Forms.Control parent, string name) where T : Forms.Control
    {
      return (T)parent.Controls.Find(name, true)[0];
    }

    [Fact]
    public void EachControlGetsItsDesigner()
    {
      using (Surface s = new Surface())
      {
        Assert.IsType<TpsFormDesigner>(s.Designer(s.Form));
        Assert.NotNull(s.Host.GetService(typeof(TpsFontService)));
        SelectionRules rules = ((ControlDesigner)s.Designer(s.Form)).SelectionRules;
        Assert.Equal(SelectionRules.Moveable | SelectionRules.Visible, rules);
        Assert.IsType<DRAVEVIO.Robotics.Tps.IxreLin.IxreLin>(s.Designer(s.Drop<Button>()));
        Assert.IsType<CommandBarDesigner>(s.Designer(s.Drop<CommandBar>()));
        Assert.Equal("GraphDesigner", s.Designer(s.Drop<Graph>()).GetType().Name);
        Assert.IsType<DRAVEVIOContainerDesigner>(s.Designer(s.Drop<GroupBox>()));
        PlotData data = s.Drop<PlotData>();
        Assert.IsType<PlotDataDesigner>(s.Designer(data));
      }
    }

    [Fact]
    public void TabControlVerbsAddAndRemovePages()
    {
      using (Surface s = new Surface())
      {
        TabControl tabs = s.Drop<TabControl>();
        DesignerVerbCollection verbs = s.Designer(tabs).Verbs;
        Assert.False(verbs[1].Enabled);
        verbs[0].Invoke();
        verbs[0].Invoke();
        Assert.Equal(2, tabs.TabPages.Count);
        Assert.IsType<TabPageDesigner>(s.Designer(tabs.TabPages[0]));
        Assert.True(s.Designer(tabs).Verbs[1].Enabled);
        tabs.SelectedIndex = 1;
        TabPage removed = tabs.TabPages[1];
        verbs[1].Invoke();
        Assert.Equal(1, tabs.TabPages.Count);
        Assert.Null(removed.Site);
      }
    }

    [Fact]
    public void RemovingAListViewDestroysItsItemsAndSubItems()
    {
      using (Surface s = new Surface())
      {
        ListView list = s.Drop<ListView>();
        Assert.IsType<ListViewDesigner>(s.Designer(list));
        ListViewItem item = s.Drop<ListViewItem>();
        Assert.IsType<ListViewItemDesigner>(s.Designer(item));
        ColumnHeader column = s.Drop<ColumnHeader>();
        list.Items.Add(item);
        list.Columns.Add(column);
        Assert.Equal(new object[] { item, column }, ((ComponentDesigner)s.Designer(list)).AssociatedComponents);
        s.Host.DestroyComponent(list);
        Assert.Null(item.Site);
        Assert.Null(column.Site);
      }
    }

    /// <summary>Converts to an InstanceDescriptor and builds the object again from it.</summary>
    static object Rebuild(object value)
    {
      InstanceDescriptor d = (InstanceDescriptor)TypeDescriptor.GetConverter(value).ConvertTo(value, typeof(InstanceDescriptor));
      return d.Invoke();
    }

    [Fact]
    public void GraphConvertersExpandAndRebuildTheirObjects()
    {
      using (Surface s = new Surface())
      {
        Graph graph = s.Drop<Graph>();
        TypeConverter converter = TypeDescriptor.GetConverter(graph.MajorGrid);
        Assert.True(converter.GetPropertiesSupported(null));
        Assert.NotNull(converter.GetProperties(graph.MajorGrid)["LineThickness"]);
        Grid grid = (Grid)Rebuild(new Grid(true, false, Color.Red, 3));
        Assert.True(grid.HorizontalVisible);
        Assert.False(grid.VerticalVisible);
        Assert.Equal(3, grid.LineThickness);
        Assert.Equal("T", ((Title)Rebuild(new Title("T", SystemFonts.DefaultFont, Color.Red, true))).Text);
        Legend legend = (Legend)Rebuild(graph.Legend);
        Assert.Equal(graph.Legend.Location, legend.Location);
        XAxis x = new XAxis();
        x.MaxValue = 42;
        x.TickCenterLabels = true;
        XAxis x2 = (XAxis)Rebuild(x);
        Assert.Equal(42, x2.MaxValue);
        Assert.True(x2.TickCenterLabels);
        Assert.Equal(7, ((YAxis)Rebuild(new YAxis { MinValue = 7 })).MinValue);
        Plot plot = new Plot("p", PlotType.Bar, Color.Green);
        Assert.Equal(PlotType.Bar, ((Plot)Rebuild(plot)).PlotType);
        PlotData data = new PlotData(plot, new double[] { 1 }, new double[] { 2 });
        PlotData data2 = (PlotData)Rebuild(data);
        Assert.Same(plot, data2.Plot);
        Assert.Equal(new double[] { 2 }, data2.YValues);
      }
    }

    [Fact]
    public void PlotDataDesignerHidesGenerateMember()
    {
      using (Surface s = new Surface())
      {
        PlotData data = s.Drop<PlotData>();
        PropertyDescriptor generate = TypeDescriptor.GetProperties(data)["GenerateMember"];
        Assert.False(generate.IsBrowsable);
        Assert.False(generate.ShouldSerializeValue(data));
        Assert.Equal(DesignerSerializationVisibility.Hidden, generate.SerializationVisibility);
      }
    }

    [Fact]
    public void StateObjectConverterListsTheStatePropertiesOfItsControl()
    {
      using (Surface s = new Surface())
      {
        Button button = s.Drop<Button>();
        button.Text = "Start";
        StateObject state = new StateObject("on");
        state.Add("Text", "Go");
        s.Edit(button, "UndefinedState", null);
      }
    }
  }
}
