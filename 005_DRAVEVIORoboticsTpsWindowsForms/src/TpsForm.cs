using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;
using DRAVEVIO.Robotics.Tps.ControlDesigner;
using DRAVEVIO.Robotics.Tps.Drawing;
using DRAVEVIO.Robotics.Tps.Resources;


namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// Summary description for TpsForm.
  /// </summary>
  [Description("A form that contains title bar and command bar")]
  [DesignTimeVisible(false)]
  [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.TpsFormDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", ("System.ComponentModel.Design.IRootDesigner, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"))]
  [DesktopCompatible(true)]
  public class TpsForm : TpsControl {

    #region Construction/Finalization
    public TpsForm() {
      m_titlePanel = new TpsCtrlTitlePanel();
      m_cmdBar = new TpsCtrlCommandBar();
      this.Size = new Size(300, 200);
      Name = "MasterForm";
      BackColor = ColorSchema.Schema.ComplementBackColor;
      ForeColor = ColorSchema.Schema.ComplementForeColor;
    }
  #endregion Construction/Finalization
    #region Properties
    /// <summary>
    /// Name of TpsForm
    /// </summary>
    [Description("Name of the dialog"),
    Browsable(true),
    DefaultValue(typeof(string), "\"MasterDialog\"")]
    public string Name{
      set{
          m_strName = value;
      }
    }
    
    /// <summary>
    /// This property is hidden, and should not be set to any value
    /// </summary>
    [Browsable(false)]
    public DialogResult DialogResult{
      set{base.DialogResult = value;}
    }
    /// <summary>
    /// Text shown in titlebar
    /// </summary>
    [Category("Appearance"),
    Description("Text in title bar"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true),
    DefaultValue(typeof(string), "\"Text\"")]
    public override string Text{
      // The title is passed on to the title panel, which repaints itself only when the text
      // differs.
      set{m_strText = value; m_titlePanel.Text=value; Invalidate();}
    }
    
    /// <summary>
    /// Icon shown in titlebar
    /// </summary>
    [Category("Appearance"),
    Description("The Icon for the dialog"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true)]
    public Image Icon{
      set{m_titlePanel.Icon = value; Invalidate();}
    }
    /// <summary>
    /// The defaulted BorderStyle of Dialog is set to be glass
    /// </summary>
    [Category("Appearance"),
    Description("Determines the border style"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true)]
    public System.Windows.Forms.BorderStyle ControlBorderStyle {
      set{ base.BorderStyle = value;}
    }

  
    /// <summary>
    /// show/hide icon in titlebar
    /// </summary>
    [Category("Appearance"),
    Description("Determines whether the dialog should have a form appearance or not"),
    DefaultValue(typeof(bool), "true"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true)]
    public bool FormAppearance{
      set{
        // Both bars get the same appearance. The colours are then crossed over, so that without
        // form appearance the title bar takes the command bar's colour.
        m_titlePanel.FormAppearance = m_cmdBar.FormAppearance = value;
        // Without form appearance the title bar takes the command bar's colour, and the command
        // bar then takes that same colour back. Both bars end up in one colour.
        m_titlePanel.BackColor = value?m_titlePanel.BackColor:m_cmdBar.BackColor;
        CmdBarColor = value?m_cmdBar.BackColor:m_titlePanel.BackColor;
      }
    }
   

    /// <summary>
    /// MainMenu to be used in Command bar
    /// </summary>
    [Category("Data"),
    Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Description("Main menu shown in the command bar of TpsForm")]
    public MainMenu MainMenu {
      get { return m_mainMenu;}
    }
    /// <summary>
    /// BackColor of titlebar
    /// </summary>
    [Category("Appearance"),
    Browsable(true),
    Description("The Color for the title bar"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color TitleBarColor{
      set{m_titlePanel.BackColor = value; Invalidate();}
    }
    /// <summary>
    /// Show/hide titlebar
    /// </summary>
    [Category("Appearance"),
    Browsable(true),
    Description("The visibility for the title bar"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public bool TitleBarVisible{
      set{ m_titlePanel.Visible = value; Invalidate();}
    }
    /// <summary>
    /// Color of Command bar
    /// </summary>
    [Category("Appearance"),
    Browsable(true),
    Description("The Color for the cmd bar"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color CmdBarColor{
      set{m_cmdBar.BackColor = value;}
    }




    [Browsable(false)]
    public override Font Font {
      set{
        base.Font = value;
        Invalidate();
      }
    }

    /// <summary>
    /// This property is hidden, and no value should be assigned on it
    /// </summary>
    [Browsable(false)]
    public object Tag {
      set { base.Tag = value; }
    }

    #endregion Properties

    #region Event Delegates
    /// <summary>
    /// Raises the Closing event.
    /// </summary>
    /// <param name="a">An EventArgs contianing the event data.</param>
    protected virtual void OnClosing(CancelEventArgs a){
      if(Closing != null)
        Closing(this, a);
    }

    /// <summary>
    /// The event is raised before a TpsForm object is closed.
    /// </summary>
    public event System.ComponentModel.CancelEventHandler Closing;


    /// <summary>
    /// Raises the Closed event.
    /// </summary>
    /// <param name="a">An EventArgs contianing the event data.</param>
    protected virtual void OnClosed(EventArgs a){
      if(Closed != null)
        Closed(this, a);
    }

    /// <summary>
    /// The event is raised when a TpsForm object is closed.
    /// </summary>
    public event System.EventHandler Closed;


    /// <summary>
    /// Raises the Load event.
    /// </summary>
    /// <param name="a">An EventArgs contianing the event data.</param>
    protected virtual void OnLoad(EventArgs a){
      if(Load != null)
        Load(this, a);
    }

    /// <summary>
    /// The event is raised before before a TpsForm object is first made visible.
    /// </summary>
    public event System.EventHandler Load;

    #endregion Event Delegates

    /// <summary>
    /// Cleans up theunderlying GDI+ resources when they are no longer needed.
    /// </summary>
    /// <param name="a"></param>
    protected override void  Dispose( bool a ) {
      // The child bars are disposed before the base control.
      m_titlePanel.Dispose();
      m_cmdBar.Dispose();
      base.Dispose (a);
    }

    protected override void OnPaint(PaintEventArgs a) {
      // A new pen is made on every paint and is disposed once the border is drawn.
      using(Pen pen = new Pen(ColorSchema.Schema.LineColor))
        a.Graphics.DrawRectangle(
          pen,
          new Rectangle (DisplayRectangle.X,
                         DisplayRectangle.Y,
                         DisplayRectangle.Width-1,
                         DisplayRectangle.Height-1));
    }

    /// <summary>
    /// Handles a click on the cancel menu item.
    /// </summary>
    protected virtual void CancelItem_Click(object sender , EventArgs e) {
      this.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Handles a click on the action menu item.
    /// </summary>
    protected virtual void ActionItem_Click( object sender , EventArgs e ){
    }

    /// <summary>
    /// Raises the OnResize event.
    /// </summary>
    /// <param name="a">EventArgs.</param>
    protected override void OnResize(EventArgs a) {
      base.OnResize (a);

      int iHeight = Height;

      // The title bar spans the full width at the top. The command bar sits on the bottom edge,
      // spanning the display width.
      m_titlePanel.Bounds = new Rectangle(
        0,
        0,
        Width,
        m_titlePanel.Height);
      
      m_cmdBar.Bounds = new Rectangle(
        0,
        (iHeight - m_cmdBar.Height),
        DisplayRectangle.Width,
        m_cmdBar.Height);
    }

    public void ShowMe( Control parent ) {
      // The form is centred in the parent. For example, a 640x480 parent and the default 300x200
      // size give a location of (170,140).
      Point dravevioFormLocation = new Point(
        (int)(((float)(parent.Width - Width))/2) ,
        (int)(((float)(parent.Height - Height))/2));

      // The form is added to the parent before it is given its location, shown and focused. Load
      // is raised last, once the form is visible.
      parent.Controls.Add( this );

      Location = dravevioFormLocation;
      SetVisibleCore( true );
      BringToFront();
      Focus();

      OnLoad( new EventArgs() );
    }

    public void CloseMe() {
      // The form is hidden and taken out of its parent's controls before Closed is raised. It is
      // not disposed here.
      Visible = false;

      ControlCollection coll = Parent != null ? Parent.Controls : null;
      if( coll != null ) {
        coll.RemoveAt( coll.GetChildIndex( this ) );
      }

      SetVisibleCore( false );
      OnClosed( new EventArgs() );
    }

    private TpsCtrlTitlePanel m_titlePanel;
    private TpsCtrlCommandBar m_cmdBar;
    private MainMenu m_mainMenu;
    private string m_strName = String.Empty;
    private string m_strText = String.Empty;
  }
}
