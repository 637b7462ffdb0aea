using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;
using DRAVEVIO.Robotics.Tps;
using System.ComponentModel.Design.Serialization;


namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// Summary description for Switch.
  /// </summary>
  [ToolboxBitmap("Switch.bmp")]
  [DefaultEvent("Click")]
  [Description("Set a two state variable")]
  [DesignTimeVisible(true)]
  [DesktopCompatible(true)]
  public class Switch : Led {
    
    /// <summary>
    /// The default on and off values are the boxed ints 1 and 0. Value compares against these by
    /// type and by Equals.
    /// </summary>
    private object m_objOn  = 1;
    private object m_objOff = 0;

    public Switch() {
    }

    /// <summary>
    /// Image displayed on the switch 
    /// </summary>
    [Browsable(true)]
    public System.Drawing.Image OnImage{
      // Index 1 holds the on image and index 0 the off image. Both rely on an image array
      // inherited from the base class that already has room for these slots.
      set{ m_arImage[1] = value; }
    }

    /// <summary>
    /// Image displayed on the switch 
    /// </summary>
    [Browsable(true)]
    public System.Drawing.Image OffImage{
      set{ m_arImage[0] = value; }
    }

    /// <summary>
    /// Image displayed on the switch 
    /// </summary>
    [Browsable(false)]
    public System.Drawing.Image IndeterminateImage
    {
      // The indeterminate image is stored only when the array has a third slot. Otherwise the
      // value is ignored without error.
      set{ if( m_arImage.Length>2 ) m_arImage[2] = value; }
    }

    /// <summary>
    /// OnValue of Signal
    /// </summary>
    [Browsable(true),
    DefaultValue(typeof(int), "1")]
    public object OnValue {
      set{
        m_objOn = value;
      }
    }
    
    /// <summary>
    /// OffValue of Signal
    /// </summary>
    [Browsable(true),
    DefaultValue(typeof(int), "0")]
    public object OffValue {
      set{
        m_objOff = value;
      }
    }

    /// <summary>
    /// Type dependent value of defined Signal
    /// </summary>
    [Browsable(true),
    Bindable(true)]
    public object Value
    {
      set{
        // The switch shows Checked only when the value is null like OnValue, or of the same type as
        // OnValue and equal to it. For example, a long 1 does not match the int 1.
        if( (value!=null && (m_objOn==null || value.GetType()!=m_objOn.GetType())) ||
            (value==null && m_objOn!=null) ||
            (value!=null && !value.Equals(m_objOn)) )
          m_chkState = CheckState.Unchecked;
        else
          m_chkState = CheckState.Checked;
        Invalidate();
      }
    }




    /// <summary>
    /// Color of Control
    /// </summary>
    [DefaultValue(typeof(Color),"White")]
    public override Color BackColor{
      set{
        base.BackColor = value;
      }
    }

    /// <summary>
    /// Every check state change is pushed out as the on or off value through SelectedStateValue.
    /// </summary>
    protected override void OnCheckStateChanged(EventArgs a)
    {
      base.OnCheckStateChanged (a);

      if( m_chkState == CheckState.Checked )
        SelectedStateValue = m_objOn;
      else
        SelectedStateValue = m_objOff;
    }
  }
}
