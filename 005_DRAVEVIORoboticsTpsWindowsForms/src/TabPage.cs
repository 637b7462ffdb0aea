using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.ControlDesigner;
using Microsoft.CompactFramework.Design;
using System.ComponentModel.Design.Serialization;
using DRAVEVIO.Robotics.Tps.Drawing;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// Summary description for TabPage.
  /// </summary>
  [DefaultEvent("Click")]
  [Description("A page is hosted in a tabcontrol, other controls can be added in this page")]
  [DesignTimeVisible(false)]
  [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.TabPageDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
  [DesktopCompatible(true)]
  public partial class TabPage : TpsControl {

    #region Construction/Finalization

    /// <summary>
    /// Constructor
    /// </summary>
    public TabPage()
    {
      this.Size = new System.Drawing.Size(100, 60);
      BackColor = ColorSchema.Schema.ComplementBackColor;
      ForeColor = ColorSchema.Schema.ComplementForeColor;
      // Every page gets the same default name "TabPage" until it is renamed.
      this.Name="TabPage";
    }

    /// <summary>
    ///   Constructor with title as parameter
    /// </summary> 
    public TabPage(string strTitle):this()
    {
      this.Text=strTitle;

    }
    #endregion Construction/Finalization

    #region Properties


    /// <summary>
    /// The index of the Image displayed on this tab.
    /// </summary>
    [Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design" +
            ", Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a" ,
            "System.Drawing.Design.UITypeEditor,System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter("\r\n        System.Windows.Forms.ImageIndexConverter, System.Windows.Forms," +
                   "\r\n        Version=2.0.0.0, Culture=neutral," +
                   "\r\n        PublicKeyToken=b77a5c561934e089\r\n      ")]
    [Category("Appearance")]
    [Description("The index to the image displayed on this tab.")]
    public int ImageIndex{
      set{
        // The guard has no effect, because the value is always stored. There is no repaint, so a
        // new image shows only on the next redraw.
        if(m_bImage!=value)m_bImage = value;
      }
    }

    /// <summary>
    /// Index of TabPage
    /// </summary> 
    [Category("Data"),
    Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Description("Index for this page in a tab control")]
    public int Index{
      get { return m_iIndex;}
    }

    /// <summary>
    /// Title of page
    /// </summary> 
    [Category("Appearance"),
    Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(typeof(string), "Text"),
    Description("Title for a page")]
    public override string Text{
      set{ 
        if(m_strValue != value){
          m_strValue = value;
          // Only the tab header area of the parent is repainted. This assumes the parent is a
          // TabControl.
          if(Parent != null)
            ((TabControl)Parent).Invalidate(TabRectangle);
        }
      }
    }
    
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Browsable(false)]
    public virtual DesignerFont FontName{
      set{base.Font = value.Font; this.Invalidate();}
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Browsable(false)]
    public override Font Font{
      set {base.Font=value;  this.Invalidate();}
    }

    /// <summary>
    /// Surface color of TabPage
    /// </summary> 
    [DefaultValue(typeof(Color), "White")]
    public virtual Color BackColor{
      set{ base.BackColor=value; Invalidate(); }
    }

    /// <summary>
    /// This property is hidden, and so cannot be modified
    /// </summary> 
    [Browsable(false)]
    public virtual DockStyle Dock{
      set{base.Dock=value; Invalidate(); }
    }

    /// <summary>
    /// This property is hidden
    /// </summary> 
    [Browsable(false)]
    public bool Enabled{
      set{ base.Enabled=value; Invalidate(); }
    }

    /// <summary>
    /// Foreground color of tabpage
    /// </summary> 
    [Browsable(false)]
    public virtual Color ForeColor{
      set{base.ForeColor = value;}
    }

    /// <summary>
    /// This property is hidden
    /// </summary> 
    [Browsable(false)]
    public Point Location{
      set{base.Location=value; Invalidate();}
    }

    /// <summary>
    /// This property is hidden
    /// </summary> 
    [Browsable(false)]
    public Size Size{
      set {base.Size=value; Invalidate(); }
    }
    #endregion Properties

    
    public void RemoveTabPage( int iIndex ){
      ((TabControl)Parent).TabPages.RemoveAt(iIndex);
    }

    /// <summary>
    /// Removes this page from its tab control.
    /// </summary>
    /// <param name="a"></param>
    protected override void  Dispose( bool a )
    {
      // Dispose takes the page itself out of its parent's collection, since the stored index is
      // not updated when an earlier page is removed, then disposes the base control.
      if(this.Parent != null)
        ((IList)((TabControl)this.Parent).TabPages).Remove(this);
      base.Dispose (a);
    }


    #region internals

    /// <summary>
    /// Invoked when ParentChange happens
    /// </summary>
    /// <remarks>
    /// This method should be called when parentchange happens.
    /// </remarks>
    internal void ParentChanged(){
      TabControl tcp = (TabControl)this.Parent;
      // The index is read again from the collection, so it stays in step with the page's position
      // after inserts and replacements.
      m_iIndex = ((IList)tcp.TabPages).IndexOf(this);
      // Assigning the width and height to themselves forces the tab control's layout to run again.
      tcp.Width=tcp.Width;
      tcp.Height = tcp.Height;
    }
    #endregion

    /// <summary>
    /// Invoked when ParentChange happens
    /// </summary>
    /// <remarks>This method should be called when parentchange happens.</remarks>
    internal void PopulateProperties(){
      // The tab control takes on this page's colours, font, image list and auto-size. Whichever
      // page ran this last decides how the whole control looks.
      TabControl tcp = (TabControl)this.Parent;
      tcp.BackColor = base.BackColor;
      tcp.Font = this.Font;
      tcp.ForeColor = base.ForeColor;
      tcp.ImageList = this.m_imagelist;
      tcp.AutoSize = this.AutoSize;
    }
  }
}
