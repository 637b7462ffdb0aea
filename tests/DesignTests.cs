/*
 * Exercises the Tps form designers, type converters, UI type editors, CodeDom serializers, the
 * project wizard and the new-view input form without an IDE host. Surface loads a TpsForm into a
 * DesignSurface and itself acts as the name creation service, the editor service and the type
 * descriptor context. Components dropped on it are therefore sited, named and given their
 * designers, and editors opened through Edit send every dialog to the test's OnDialog callback.
 * Serialize and Deserialize build a fresh serialization manager for each call and register the
 * default CodeDom provider by reflection. The wizard and the input form are driven directly,
 * without Surface.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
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
    /// <summary>
    /// Owns the host and every component created on it; Dispose ends the whole design session
    /// through it.
    /// </summary>
    public readonly DesignSurface DesignSurface;
    public readonly IDesignerHost Host;
    public readonly TpsForm Form;
    /// <summary>Called with each dialog an editor shows; gives the dialog's result.</summary>
    public Func<Forms.Form, Forms.DialogResult> OnDialog;

    public Surface()
    {
      // Only the name service is added up front; the DesignSurface supplies the host, extender and
      // other services itself.
      ServiceContainer services = new ServiceContainer();
      services.AddService(typeof(INameCreationService), this);
      DesignSurface = new DesignSurface(services);
      // Loading a type creates a TpsForm as the root component, together with the root designer
      // that tests look up.
      DesignSurface.BeginLoad(typeof(TpsForm));
      Host = (IDesignerHost)DesignSurface.GetService(typeof(IDesignerHost));
      Form = (TpsForm)Host.RootComponent;
      ((IExtenderProviderService)Host.GetService(typeof(IExtenderProviderService))).AddExtenderProvider(new GenerateMemberProvider());
    }

    public T Drop<T>() where T : IComponent
    {
      // CreateComponent sites the component in the host's container, names it through CreateName
      // and creates its designer. Only controls are also placed on the form; components such as
      // ListViewItem or PlotData stay unparented.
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
      // Instance and PropertyDescriptor are set before EditValue, since the editor receives this
      // object as its context and may read both.
      Instance = instance;
      PropertyDescriptor = TypeDescriptor.GetProperties(instance)[property];
      UITypeEditor editor = (UITypeEditor)PropertyDescriptor.GetEditor(typeof(UITypeEditor));
      // This object is passed both as context and as service provider, so the editor's request for
      // IWindowsFormsEditorService reaches ShowDialog below.
      return editor.EditValue(this, this, value);
    }

    public void Dispose() { DesignSurface.Dispose(); }

    public string CreateName(IContainer container, Type dataType)
    {
      // Takes the first unused suffix from 1: with Button1 already in the container, the next
      // Button becomes Button2; with no container the name is always Button1.
      int i = 1;
      while (container != null && container.Components[dataType.Name + i] != null) i++;
      return dataType.Name + i;
    }
    public bool IsValidName(string name) { return true; }
    public void ValidateName(string name) { }

    public Forms.DialogResult ShowDialog(Forms.Form dialog)
    {
      // The dialog is shown without blocking so its child controls exist when OnDialog finds and
      // sets them; OnDialog must be set before any edit opens a dialog.
      dialog.Show();
      Forms.DialogResult result = OnDialog(dialog);
      dialog.Close();
      return result;
    }
    public void DropDownControl(Forms.Control control) { }
    public void CloseDropDown() { }

    public object GetService(Type serviceType)
    {
      // Only the editor service comes from this object; every other request goes to the host.
      if (serviceType == typeof(IWindowsFormsEditorService)) return this;
      return Host.GetService(serviceType);
    }
    public IContainer Container { get { return Host.Container; } }
    public object Instance { get; set; }
    public PropertyDescriptor PropertyDescriptor { get; private set; }
    /// <summary>
    /// Returning true lets editors go on to change the value.
    /// </summary>
    public bool OnComponentChanging() { return true; }
    public void OnComponentChanged() { }

    /// <summary>Serializes the value as the designer's code generator does.</summary>
    public object Serialize(object value, CodeStatementCollection statements)
    {
      // A new manager for each call keeps one call's serializers and names out of the next;
      // CreateSession opens the session the serializers work in, and leaving the using block ends
      // it.
      DesignerSerializationManager manager = new DesignerSerializationManager(Host);
      using (manager.CreateSession())
      {
        // The provider of the default serializers, which Mono's code loader registers.
        Type provider = typeof(CodeDomSerializer).Assembly.GetType("System.ComponentModel.Design.Serialization.CodeDomSerializationProvider");
        ((IDesignerSerializationManager)manager).AddSerializationProvider((IDesignerSerializationProvider)Activator.CreateInstance(provider, true));
        ((IDesignerSerializationManager)manager).Context.Push(statements);
        // The statements pushed onto the context stack receive what a serializer writes besides
        // the returned expression, such as a StateObject's Add calls.
        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(value.GetType(), typeof(CodeDomSerializer));
        // Returns the expression for the value itself, for example a property reference or a
        // new-object expression for a Font.
        return serializer.Serialize(manager, value);
      }
    }

    /// <summary>Deserializes the code with the serializer of the type, as the designer's code loader does.</summary>
    public object Deserialize(Type type, object code)
    {
      DesignerSerializationManager manager = new DesignerSerializationManager(Host);
      using (manager.CreateSession())
      {
        // Passing true lets Activator call a non-public constructor.
        Type provider = typeof(CodeDomSerializer).Assembly.GetType("System.ComponentModel.Design.Serialization.CodeDomSerializationProvider");
        ((IDesignerSerializationManager)manager).AddSerializationProvider((IDesignerSerializationProvider)Activator.CreateInstance(provider, true));
        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(type, typeof(CodeDomSerializer));
        // No statement collection is pushed here; the statements act on components referred to as
        // this.<name>, so the sited component itself changes.
        return serializer.Deserialize(manager, code);
      }
    }
  }

  /// <summary>
  /// The GenerateMember property that a forms designer's code loader gives every component.
  /// </summary>
  [ProvideProperty("GenerateMember", typeof(IComponent))]
  class GenerateMemberProvider : IExtenderProvider
  {
    /// <summary>
    /// Every component is extended, so each one gets a GenerateMember property.
    /// </summary>
    public bool CanExtend(object extendee) { return extendee is IComponent; }
    /// <summary>
    /// The value is always true and setting it is ignored; the PlotData test checks how its
    /// designer changes this property's attributes, not its value.
    /// </summary>
    public bool GetGenerateMember(IComponent component) { return true; }
    public void SetGenerateMember(IComponent component, bool value) { }
  }

  public class DesignTests
  {
    /// <summary>
    /// Renders each statement as C# text so tests can search for a generated line.
    /// </summary>
    static string Dump(CodeStatementCollection statements)
    {
      System.IO.StringWriter w = new System.IO.StringWriter();
      Microsoft.CSharp.CSharpCodeProvider p = new Microsoft.CSharp.CSharpCodeProvider();
      foreach (CodeStatement st in statements) p.GenerateCodeFromStatement(st, w, null);
      return w.ToString();
    }

    static T Find<T>(Forms.Control parent, string name) where T : Forms.Control
    {
      // Searches all descendants and takes the first match; a missing name throws
      // IndexOutOfRangeException from the empty array.
      return (T)parent.Controls.Find(name, true)[0];
    }

    [Fact]
    public void EachControlGetsItsDesigner()
    {
      using (Surface s = new Surface())
      {
        Assert.IsType<TpsFormDesigner>(s.Designer(s.Form));
        // Loading the form's designer also makes a TpsFontService available from the host.
        Assert.NotNull(s.Host.GetService(typeof(TpsFontService)));
        SelectionRules rules = ((ControlDesigner)s.Designer(s.Form)).SelectionRules;
        // The root form can be moved but has no sizing rule, so it cannot be resized on the
        // surface.
        Assert.Equal(SelectionRules.Moveable | SelectionRules.Visible, rules);
        Assert.IsType<DRAVEVIO.Robotics.Tps.IxreLin.IxreLin>(s.Designer(s.Drop<Button>()));
        Assert.IsType<CommandBarDesigner>(s.Designer(s.Drop<CommandBar>()));
        // GraphDesigner is checked by type name only.
        Assert.Equal("GraphDesigner", s.Designer(s.Drop<Graph>()).GetType().Name);
        Assert.IsType<DRAVEVIOContainerDesigner>(s.Designer(s.Drop<GroupBox>()));
        PlotData data = s.Drop<PlotData>();
        // PlotData is not a control, so Drop leaves it off the form, yet it still gets a designer.
        Assert.IsType<PlotDataDesigner>(s.Designer(data));
      }
    }

    [Fact]
    public void TabControlVerbsAddAndRemovePages()
    {
      using (Surface s = new Surface())
      {
        TabControl tabs = s.Drop<TabControl>();
        // Verb 0 adds a page and verb 1 removes one; the remove verb starts disabled while the
        // control has no pages.
        DesignerVerbCollection verbs = s.Designer(tabs).Verbs;
        Assert.False(verbs[1].Enabled);
        verbs[0].Invoke();
        verbs[0].Invoke();
        Assert.Equal(2, tabs.TabPages.Count);
        Assert.IsType<TabPageDesigner>(s.Designer(tabs.TabPages[0]));
        // Verbs is read again to get the updated Enabled state.
        Assert.True(s.Designer(tabs).Verbs[1].Enabled);
        // The remove verb acts on the selected page, so index 1 chooses which page goes; a null
        // Site shows it was destroyed in the host, not only taken off the control.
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
        // Items come before columns among the associated components, and destroying the list
        // destroys both with it.
        Assert.Equal(new object[] { item, column }, ((ComponentDesigner)s.Designer(list)).AssociatedComponents);
        s.Host.DestroyComponent(list);
        Assert.Null(item.Site);
        Assert.Null(column.Site);
      }
    }

    /// <summary>Converts to an InstanceDescriptor and builds the object again from it.</summary>
    static object Rebuild(object value)
    {
      // ConvertTo throws if the converter cannot give an InstanceDescriptor.
      InstanceDescriptor d = (InstanceDescriptor)TypeDescriptor.GetConverter(value).ConvertTo(value, typeof(InstanceDescriptor));
      // Invoke calls the constructor or member the descriptor names with its stored arguments, so
      // the new object holds only what the descriptor kept.
      return d.Invoke();
    }

    [Fact]
    public void GraphConvertersExpandAndRebuildTheirObjects()
    {
      using (Surface s = new Surface())
      {
        Graph graph = s.Drop<Graph>();
        TypeConverter converter = TypeDescriptor.GetConverter(graph.MajorGrid);
        // The converter exposes sub-properties, which lets the grid expand in a property grid.
        Assert.True(converter.GetPropertiesSupported(null));
        Assert.NotNull(converter.GetProperties(graph.MajorGrid)["LineThickness"]);
        // Constructor arguments in order: horizontal true, vertical false, colour red, thickness
        // 3; each must survive the round trip.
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
        // Properties set after construction, MaxValue and TickCenterLabels, must also be carried
        // by the descriptor.
        XAxis x2 = (XAxis)Rebuild(x);
        Assert.Equal(42, x2.MaxValue);
        Assert.True(x2.TickCenterLabels);
        Assert.Equal(7, ((YAxis)Rebuild(new YAxis { MinValue = 7 })).MinValue);
        Plot plot = new Plot("p", PlotType.Bar, Color.Green);
        Assert.Equal(PlotType.Bar, ((Plot)Rebuild(plot)).PlotType);
        PlotData data = new PlotData(plot, new double[] { 1 }, new double[] { 2 });
        PlotData data2 = (PlotData)Rebuild(data);
        // The descriptor refers to the original Plot instance rather than a copy, so the rebuilt
        // data shares it.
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
        // GenerateMember comes from GenerateMemberProvider; PlotDataDesigner must hide it from the
        // grid and keep it out of generated code.
        PropertyDescriptor generate = TypeDescriptor.GetProperties(data)["GenerateMember"];
        Assert.False(generate.IsBrowsable);
        Assert.False(generate.ShouldSerializeValue(data));
        Assert.Equal(DesignerSerializationVisibility.Hidden, generate.SerializationVisibility);
      }
    }

    [Fact]
    public void StateManagerEditorTurnsOnStatesForTheChosenProperties()
    {
      using (Surface s = new Surface())
      {
        Button button = s.Drop<Button>();
        button.Text = "Start";
        // In the states dialog, turns states on, checks only the Text property and accepts.
        s.OnDialog = dialog =>
        {
          Assert.IsType<StatesManagerForm>(dialog);
          Find<Forms.CheckBox>(dialog, "_cbAllowStates").Checked = true;
          foreach (Forms.ListViewItem item in Find<Forms.ListView>(dialog, "_lvProperties").Items)
            item.Checked = item.Text == "Text";
          return Forms.DialogResult.OK;
        };
        // The editor returns true, and the button's current Text becomes the only entry of
        // UndefinedState.
        Assert.Equal(true, s.Edit(button, "AllowMultipleStates", false));
        Assert.Equal(new[] { "Text" }, button.UndefinedState.Keys);
        Assert.Equal("Start", button.UndefinedState["Text"]);
      }
    }

    [Fact]
    public void StateObjectsCollectionEditorPutsBackTheControlsValuesOnClose()
    {
      using (Surface s = new Surface())
      {
        Button button = s.Drop<Button>();
        button.Text = "Start";
        // UndefinedState holds the values the editor restores when its dialog closes.
        button.UndefinedState = new StateObject();
        button.UndefinedState.Add("Text", "Start");
        Assert.Equal("StateObjectsCollectionEditor", TypeDescriptor.GetEditor(button.States, typeof(UITypeEditor)).GetType().Name);
        s.OnDialog = dialog =>
        {
          // Changes the control while the dialog is open, then cancels.
          button.Text = "Preview";
          return Forms.DialogResult.Cancel;
        };
        s.Edit(button, "States", button.States);
        // On close the editor puts Text back from UndefinedState.
        Assert.Equal("Start", button.Text);

        // States turned off and on again with another property: the new UndefinedState is used.
        button.UndefinedState = new StateObject();
        button.UndefinedState.Add("ForeColor", Color.Black);
        button.ForeColor = Color.Black;
        s.OnDialog = dialog =>
        {
          button.ForeColor = Color.Red;
          return Forms.DialogResult.Cancel;
        };
        s.Edit(button, "States", button.States);
        // ForeColor is restored from the replaced UndefinedState, which holds only ForeColor.
        Assert.Equal(Color.Black, button.ForeColor);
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
        // The converter finds the control through the context's Instance, so Instance must be set
        // before GetProperties.
        s.Instance = button;
        TypeConverter converter = TypeDescriptor.GetConverter(state);
        PropertyDescriptorCollection properties = converter.GetProperties(s, state, null);
        // Only the properties the state holds are listed, here just Text, with the state's value
        // "Go" rather than the button's "Start".
        Assert.Equal(1, properties.Count);
        Assert.Equal("Go", properties["Text"].GetValue(state));
        // The Value given to the constructor survives the round trip.
        Assert.Equal("on", ((StateObject)Rebuild(state)).Value);
      }
    }

    [Fact]
    public void SerializersWriteDesignerCode()
    {
      using (Surface s = new Surface())
      {
        s.Drop<Button>();
        CodeStatementCollection statements = new CodeStatementCollection();
        // The short form is for Tahoma only; where no Tahoma is installed, Mono gives another family.
        Font tahoma = new Font("Tahoma", 12, FontStyle.Bold);
        // A 12 point bold Tahoma serializes as the short property reference Font12b.
        object code = s.Serialize(tahoma, statements);
        if (tahoma.Name == "Tahoma")
          Assert.Equal("Font12b", ((CodePropertyReferenceExpression)code).PropertyName);
        else
          Assert.IsType<CodeObjectCreateExpression>(code);
        // At 9.5 point the serializer writes a constructor call instead.
        Assert.IsType<CodeObjectCreateExpression>(s.Serialize(new Font("Tahoma", 9.5f), statements));

        StateObject state = new StateObject("on");
        state.Add("Text", "Go");
        // A StateObject becomes a local variable, with one Add call per entry written into the
        // statements.
        CodeVariableReferenceExpression variable = (CodeVariableReferenceExpression)s.Serialize(state, statements);
        Assert.Contains(variable.VariableName + ".Add(\"Text\", \"Go\");", Dump(statements));

        // Mono's serializer cannot write a Graph (a DateTime property), so its code is written here.
        Graph graph = s.Drop<Graph>();
        CodeStatementCollection graphCode = new CodeStatementCollection();
        // Builds this.<site name>.Text = "G" by hand, using the name the surface gave the graph.
        graphCode.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), graph.Site.Name), "Text"), new CodePrimitiveExpression("G")));
        // Deserializing runs the assignment on the sited graph found by that name.
        s.Deserialize(typeof(Graph), graphCode);
        Assert.Equal("G", graph.Text);

      }
    }

    [Fact]
    public void TpsFontEditorGivesTheChosenFont()
    {
      using (Surface s = new Surface())
      {
        TpsLabel label = s.Drop<TpsLabel>();
        s.OnDialog = dialog =>
        {
          // The font dialog's first control is the list of font names.
          Forms.ListBox fonts = (Forms.ListBox)dialog.Controls[0];
          Assert.Contains("Font12b", fonts.Items.Cast<string>());
          fonts.SelectedItem = "Font12b";
          ((Forms.Button)dialog.AcceptButton).PerformClick();
          return dialog.DialogResult;
        };
        // The editor wraps the chosen name in a DesignerFont.
        DesignerFont font = (DesignerFont)s.Edit(label, "FontName", label.FontName);
        Assert.Equal("Font12b", font.FontName);
        s.OnDialog = dialog => Forms.DialogResult.Cancel;
        // On Cancel the editor hands back the same instance it was given.
        Assert.Same(font, s.Edit(label, "FontName", font));
      }
    }

    [Fact]
    public void WidgetWizardAddsTheSdkReplacementsFromTheRegistry()
    {
      Version version = typeof(WidgetWizard).Assembly.GetName().Version;
      // The key follows the wizard assembly's version with the minor part padded to two digits:
      // version 6.8 gives "FP SDK 6.08".
      string key = string.Format(@"SOFTWARE\DRAVEVIO\Robotics IT\Applications\SDK\FP SDK {0}.{1:D2}", version.Major, version.Minor);
      // false suppresses the exception when the key is already absent, so the test starts without
      // it.
      Registry.LocalMachine.DeleteSubKeyTree(key, false);
      Dictionary<string, string> replacements = new Dictionary<string, string>();
      // The missing key is shown in a message box, closed here as a user would, and then cancels.
      Forms.Timer close = new Forms.Timer { Interval = 200 };
      // OpenForms is copied with ToArray before closing, because closing a form changes the
      // collection being enumerated.
      close.Tick += (sender, e) => { foreach (Forms.Form f in Forms.Application.OpenForms.Cast<Forms.Form>().ToArray()) f.Close(); };
      // The timer ticks in the message loop of the blocking message box, so it can close the box
      // while RunStarted waits on it.
      close.Start();
      Assert.Throws<WizardCancelledException>(() => new WidgetWizard().RunStarted(null, replacements, WizardRunKind.AsNewProject, null));
      close.Stop();
      // A cancelled run leaves the replacements empty.
      Assert.Empty(replacements);

      using (RegistryKey sdk = Registry.LocalMachine.CreateSubKey(key))
        sdk.SetValue("InstallLocation", @"C:\SDK");
      try
      {
        new WidgetWizard().RunStarted(null, replacements, WizardRunKind.AsNewProject, null);
        // The install location gets \bin\ appended, and the full assembly version becomes the info
        // version.
        Assert.Equal(@"C:\SDK\bin\", replacements["$sdkassemblypath$"]);
        Assert.Equal(version.ToString(), replacements["$sdkinfoversion$"]);
      }
      finally
      {
        // Removes the key even when an assertion fails, so no test key remains in the registry.
        Registry.LocalMachine.DeleteSubKeyTree(key, false);
      }
    }

    [Fact]
    public void UserInputFormGivesBackWhatWasTypedAndChosen()
    {
      using (UserInputForm form = new UserInputForm())
      {
        // The form is shown so its controls exist and their event handlers run when the test sets
        // them.
        form.Show();
        Find<Forms.TextBox>(form, "captionTextBox").Text = "MyView";
        Find<Forms.RadioButton>(form, "rightRadioButton").Checked = true;
        Find<Forms.RadioButton>(form, "formRadioButton").Checked = true;
        Find<Forms.RadioButton>(form, "staticRadioButton").Checked = true;
        Assert.Equal("MyView", form.ApplicationName);
        // Each choice comes back as the text of an enum member, such as StartPanelLocation.Right.
        Assert.Equal("StartPanelLocation.Right", form.StartPanelLocation);
        Assert.Equal("TpsForm", form.BaseType);
        Assert.Equal("TpsViewType.Static", form.TpsViewType);
        Find<Forms.RadioButton>(form, "invisibleRadioButton").Checked = true;
        // Choosing invisible switches the base type to TpsControl and disables the style group.
        Assert.Equal("TpsControl", form.BaseType);
        Assert.False(Find<Forms.GroupBox>(form, "styleGroupBox").Enabled);
        Find<Forms.Button>(form, "okButton").PerformClick();
        // Clicking OK leaves DialogResult.OK on the form.
        Assert.Equal(Forms.DialogResult.OK, form.DialogResult);
      }
    }
  }
}
