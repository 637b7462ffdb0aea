using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.ControlDesigner;
using System.ComponentModel.Design.Serialization;


namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// Summary description for TabControl.
  /// </summary>
  [DefaultEvent("SelectedIndexChanged")]
  [Description("Manages and displays to the user a related collection of tabs that can contain controls and components ")]
  [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.TabControlDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
  [DesignTimeVisible(true)]
  [DesktopCompatible(true)]
  public partial class TabControl : TpsControl {

    /// <summary>
    /// A collection that stores <see cref="TabPage "/> objects.
    /// </summary>
    public partial class TabPageCollection: CollectionBase {

      /// <summary>
      /// Replaces the TabPage at the specified indexed location. 
      /// </summary>
      public TabPage this[int index] {
        set{
          // The old page is removed and disposed. Its location is then read again to place the new
          // page.
          TabPage tabpage = (TabPage)List[index];
          ((TabControl)Owner).Controls.Remove(tabpage);
          tabpage.Dispose();
          List[index] = value;
          ((TabPage)List[index]).Location = ((Control)tabpage).Location ;
          ((TabPage)List[index]).Visible = false;
          ((TabControl)Owner).Controls.Add((TabPage)List[index]);
          ((TabPage)List[index]).ParentChanged();
          ((TabPage)List[index]).PopulateProperties();
        }
      }

      /// <summary>
      /// Each inserted page is placed at the tab page area and hidden. It then gets its index
      /// through ParentChanged and copies its look onto the owner.
      /// </summary>
      protected override void OnInsertComplete(int index,Object value){
        ((TabPage)value).Location = ((TabControl)Owner).TabPageRectangle.Location;
        ((TabPage)value).Visible = false;
        ((TabControl)Owner).Controls.Add((TabPage)value);
        ((TabPage)value).ParentChanged();
        ((TabPage)value).PopulateProperties();
      }
      protected override void OnRemoveComplete(int index , Object value) {
        ((TabPage)value).Hide();
        ((TabControl)Owner).Controls.Remove((TabPage)value);
      }

      /// <summary>
      /// Pages are hidden before the list is emptied. OnClearComplete then removes every child
      /// control from the owner, not only the pages.
      /// </summary>
      protected override void OnClear() {
        foreach(TabPage page in List){
          page.Hide();
        }
      }

      protected override void OnClearComplete() {
        ((TabControl)Owner).Controls.Clear();
      }
    }

    #region Construction/Finalization

    /// <summary>
    /// Construct the tabcontrol UI.
    /// </summary>
    public TabControl() {
    }
    #endregion Construction/Finalization

    #region Properties


    /// <summary>
    /// The index of SelectedTab .
    /// </summary>
    [Browsable(false)]
    public int SelectedIndex{
      set{
        // Out-of-range values are ignored without error. A valid index reapplies that page's
        // properties and always raises SelectedIndexChanged.
        if( value >= 0 && value < TabCount )
        {
          SelectedTab = (TabPage)((IList)TabPages)[ value ];
          ((TabPage)((IList)TabPages)[value]).PopulateProperties();
          OnSelectedIndexChanged(new System.EventArgs());
        }
      }
    }

    /// <summary>
    /// Gets the collection of tab pages in this tab control.
    /// </summary>
    [Category("Data"),
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Description("The TabPages in the TabControl.")]
    public TabPageCollection TabPages {
      get { return m_tabPages;}
    }


    /// <summary>
    /// The ImageList object that contains the icons for the tabs.
    /// </summary>
    [Category("Appearance")]
    public System.Windows.Forms.ImageList ImageList {
      set {
        m_imagelist = value;
        Invalidate();
      }
    }

    /// <summary>
    /// The font object that displays the text on the tabs.
    /// </summary>
    public override Font Font {
      set{
        base.Font= value;
      }
    }


    /// <summary>
    /// This property is hidden from the user
    /// </summary>
    [Browsable(false)]
    public virtual bool AutoScroll {
      set{
        base.AutoScroll=value;
        Invalidate();
      }
    }
    /// <summary>
    /// The background color of the control.
    /// </summary>
    [Browsable(false)]
    public virtual Color BackColor {
      set{
        base.BackColor=value;
        Invalidate();
      }
    }
    /// <summary>
    /// The foreground color of the control.
    /// </summary>
    [Browsable(false)]
    public virtual Color ForeColor {
      set{
        base.ForeColor=value;
        Invalidate();
      }
    }
    #endregion Properties
    
    #region Event Delegates
    /// <summary>
    /// Raises the SelectedIndexChanged event.
    /// </summary>
    /// <param name="a">An EventArgs contianing the event data.</param>
    /// <remarks>Call this method in a derived class to raise the SelectedIndexChanged event.  Derived classes should always call the base class's method if applicable.</remarks>
    protected virtual void OnSelectedIndexChanged(EventArgs a){
      if(SelectedIndexChanged != null)
        SelectedIndexChanged(this, a);
    }

    /// <summary>
    /// The event is raised when the selected index changes.
    /// </summary>
    /// <remarks>
    /// The SelectedIndexChanged event occurs when the value of TabControl.SelectedIndex changes. As a result, the SelectedTab property is updated to reflect the newly selected tab page. You can use the SelectedIndexChanged event to load and save values on the tab page, update input validation settings, display tab-specific help messages, or any other functions specific to the tab page.
    /// </remarks>
    public event EventHandler SelectedIndexChanged;
    #endregion Event Delegates

    /// <summary>
    /// Cleans up theunderlying GDI+ resources when they are no longer needed.
    /// </summary>
    /// <param name="a"></param>
    protected override void  Dispose( bool a )
    {
      // The pages are cleared first, which removes them from Controls before the base control is
      // disposed, so they are disposed here.
      ArrayList pages = new ArrayList(m_tabPages);
      m_tabPages.Clear();
      foreach(TabPage page in pages)
        page.Dispose();
      base.Dispose (a);
    }
  

    /// <summary>
    /// Adds the specified TabPage to the tab page collection. 
    /// </summary>
    /// <param name="tp">The TabPage to add.</param>
    public void AddTabPage( TabPage tp )
    {
      ((IList)this.TabPages).Add( tp );
      // After every add, the selection jumps back to the first page, not to the page just added.
      tp.PopulateProperties();
      this.SelectedTab = (TabPage)((IList)TabPages)[0];
      Invalidate();
    }

    /// <summary>
    /// Raises the OnResize event.
    /// </summary>
    /// <param name="a">EventArgs.</param>
    protected override void OnResize(EventArgs a){
      base.OnResize(a);
      // Every page is moved to the page area and resized to the display area whenever the tab
      // control changes size.
      foreach( TabPage tp in this.TabPages )
      {
        tp.Location=TabPageRectangle.Location;
        tp.Size = this.DisplayRectangle.Size;
      }
    }

  }
}
