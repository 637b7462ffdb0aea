/*
 * Displays images inside a TpsControl and ties the picture to a collection of state objects. The
 * constructor sets up owner-drawn, double-buffered painting and builds the StateObjectsCollection
 * with a callback to OnStateObjectsChanged. Image and SizeMode store their values and repaint. The
 * state properties register change handlers with state objects and keep a selected index and
 * selected value. Changes to AllowMultipleStates, SelectedStateIndex and SelectedStateValue are
 * reported through PropertyChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.ControlDesigner;


namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// Summary description for PictureBox.
  /// </summary>
  [ToolboxBitmap("PictureBox.bmp")]
  [Description("Displays an image")]
  [DesignTimeVisible(true)]
  [DesktopCompatible(true)]
  public partial class PictureBox : TpsControl {

    /// <summary>
    /// The setter stores this value and nothing else; no other use of it appears here.
    /// </summary>
    private int m_iBaseValue;
    /// <summary>
    /// Stays null until Image is set, which replaces it with a one-element array.
    /// </summary>
    private Image[] m_arImage = null;
    /// <summary>
    /// Starts at -1. It is later set by UndefinedState, from the index returned by States.Add, or
    /// directly by SelectedStateIndex.
    /// </summary>
    private int m_iSelectedIndex = -1;
	private PictureBoxSizeMode m_pbszSizeMode = PictureBoxSizeMode.Normal;
    private StateObjectsCollection m_soq;
    private bool m_bAllowMultipleStates = false;
    /// <summary>
    /// Holds the state object whose change handler is currently registered, so the next assignment
    /// can unregister it.
    /// </summary>
    private StateObject m_oUndefinedState = null;





    /// <summary>
    /// Double buffering, user paint and all painting in the paint message are turned on so the
    /// control does its own drawing, background included, without flicker.
    /// </summary>
    public PictureBox() {
      SetStyle( ControlStyles.DoubleBuffer, true );
      SetStyle( ControlStyles.UserPaint, true );
      SetStyle( ControlStyles.AllPaintingInWmPaint, true );

      // The collection gets this control and a callback, so adding or removing state objects calls
      // OnStateObjectsChanged on this control.
      m_soq = new StateObjectsCollection(this, new EventHandler(OnStateObjectsChanged));

      // The default size is 100 by 16 pixels, and the colors come from the shared ColorSchema.
      this.Size = new Size(100,16);
      BackColor = ColorSchema.Schema.ComplementBackColor;
      ForeColor = ColorSchema.Schema.ComplementForeColor;
    }

    /// <summary>
    /// Subtract from Integer SignalValue of defined Signal
    /// </summary>
    [Category("Misc"),
    DefaultValue(typeof(int), "0"),
    Browsable(true)]
    public int BaseValue {
      set { m_iBaseValue = value; }
    }



    /// <summary>
    /// Image displayed on the picturebox
    /// </summary>
    [Category("Appearance"),
    Browsable(true)]
    public Image Image {
      // Each assignment discards any earlier image array and stores a single image, then repaints.
      set { m_arImage = new Image[1]{value}; Invalidate(); }
    }

    

    /// <summary>
    /// Describes how the image is displayed.
    /// </summary>
    [Category("Appearance"),
    DefaultValue(typeof(Enum), "System.Windows.Forms.PictureBoxSizeMode.Normal"),
    TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.PictureBoxSizeModeConverter, " +
                  "IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b"),
    Browsable(true)]
    public PictureBoxSizeMode SizeMode {
      set { m_pbszSizeMode = value; Invalidate(); }
    }


    [Category("States"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Browsable(true)]
    public StateObjectsCollection States {
      get { return( m_soq ); }
    }

    [Category("States"),
    DefaultValue(typeof(object), "null"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true)]
    public StateObject UndefinedState {
      set
      {
        // The old object's handler is removed first, so changes to a replaced undefined state no
        // longer reach this control.
        if( m_oUndefinedState != null )
        {
          m_oUndefinedState.Listener.SERef.RemoveChangeHandler( this.DataChangedDelegate );
        }
        StateObject oStateObject = value;
        m_oUndefinedState = oStateObject;

        // The value is added to States before the null check, and the index Add returns becomes
        // the selected index.
        m_iSelectedIndex = States.Add(oStateObject);

        if( oStateObject != null )
        {
          // The new object's change handler is registered, and the object is marked visible.
          oStateObject.Listener.SERef.AddChangeHandler( null, this.DataChangedDelegate );
          oStateObject.Visible = true;
        }
      }
    }

    [Category("States"),
    DefaultValue(typeof(bool), "False"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true)]
    public bool AllowMultipleStates
    {
      set
      {
        // PropertyChanged is raised only when the flag actually changes. Setting false twice
        // raises it zero times.
        if(value != m_bAllowMultipleStates) 
        {
          m_bAllowMultipleStates = value;
          OnPropertyChanged(new PropertyChangedEventArgs("AllowMultipleStates"));
        }
      }
    }

    
    [Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int SelectedStateIndex {
      set{
        // The index is stored without a range check, and PropertyChanged is raised on every
        // assignment, even when the index is the same.
        m_iSelectedIndex = value;
        OnPropertyChanged(new PropertyChangedEventArgs("SelectedStateIndex"));
      }
    }


    [Category("States"),
    Browsable(true),
    DefaultValue(typeof(object), "null"),
    TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.SimpleObjectConverter, " +
                  "IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    public object SelectedStateValue {
      set{
        // The != here compares object references. Two separately boxed ints with the value 1 count
        // as different, so the value is stored again and the event is raised.
        if( States.SelectedStateValue != value ){
          States.SelectedStateValue = value;
          OnPropertyChanged(new PropertyChangedEventArgs("SelectedStateValue"));
        }
      }
    }




    [BindableAttribute(false)]
    public override Font Font {
      set { base.Font = value;}
    }

    #region event
    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="a">An PropertyChangedEventArgs containing a data for the event.</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs a){
      // The event is raised only when at least one handler is attached.
      if(PropertyChanged != null)
        PropertyChanged(this, a);
    }

    /// <summary>
    /// The event is raised when the value of the property is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion event
  }
}
