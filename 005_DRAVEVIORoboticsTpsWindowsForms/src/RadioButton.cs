using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;
using DRAVEVIO.Robotics.Tps;


namespace DRAVEVIO.Robotics.Tps.Windows.Forms{
  /// <summary>
  /// Summary description for RadioButton.
  /// </summary>
  [ToolboxBitmap("Radiobutton.bmp")]
  [DefaultEvent("CheckedChanged")]
  [Description("Enables the user to select a single option from a group of choices when paired with other RadioButtons.")]
  [DesignTimeVisible(true)]
  [DesktopCompatible(true)]
  public class RadioButton : TpsControl{

    private string m_strText = "Text";
    private string m_bValue = "False";
    private bool m_bChecked = false;

    #region Construction/Finalization

    /// <summary>
    /// Construct the radiobutton UI
    /// </summary>
    public RadioButton(){
      this.Size = new Size( 138, 36 );
      BackColor = ColorSchema.Schema.BackColor;
      ForeColor = ColorSchema.Schema.ComplementForeColor;
    }
    #endregion Construction/Finalization

    #region Properties
    /// <summary>
    /// The text associated with the control.
    /// </summary>
    [Category("Appearance"),
    Browsable(true),
    DefaultValue(typeof(string), "Text"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Description("The text associated with the control.")]
    public override string Text
    {
      set { m_strText = value; }
    }


    /// <summary>
    /// Indicated whether the radio button is checked or not. 
    /// </summary>
    [Category("Appearance"),
    Description("Indicated whether the radio button is checked or not."),
    Browsable(true),
    DefaultValue(typeof(bool), "false")]
    public bool Checked
    {
      // The control is repainted only when the value really changes. This setter does not raise
      // CheckedChanged; the click and key handlers raise it themselves.
      set { if(value!=m_bChecked) { m_bChecked = value; Invalidate(); } }
    }

    /// <summary>
    /// The background color of the control.
    /// </summary>
    [DefaultValue(typeof(Color), "White")]
    public override Color BackColor
    {
      set { base.BackColor = value; Invalidate(); }
    }

    /// <summary>
    /// The foreground color of the control.
    /// </summary>
    public override Color ForeColor
    {
      set { base.ForeColor = value; Invalidate(); }
    }

    /// <summary>
    /// The font used to display the text.
    /// </summary>
    public override Font Font
    {
      set { base.Font = value; Invalidate(); }
    }
    #endregion Properties

    #region Events
    /// <summary>
    /// The <see cref="E:CheckedChanged"/> event handler for this class.
    /// </summary>
    public event EventHandler CheckedChanged;

    /// <summary>
    /// The method that raises the <see cref="E:CheckedChanged"/> event for this class.
    /// </summary>
    /// <param name="a">EventArgs; Not Used.</param>
    protected virtual void OnCheckedChanged(EventArgs a){
      // m_bValue mirrors Checked as the string "True" or "False". It is refreshed each time the
      // event is raised.
      m_bValue = m_bChecked?"True":"False";
      if(CheckedChanged !=null)
        CheckedChanged(this, a);
    }


    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="a">An PropertyChangedEventArgs containing a data for the event.</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs a){
      if(PropertyChanged != null)
        PropertyChanged(this, a);
    }

    /// <summary>
    /// The event is raised when the value of the property is changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion Events

    #region Paint
    /// <summary>
    /// Overridden OnPaintBackground event handler.
    /// 
    /// Paints the control's background around the RadioButton and the RadioButton text.
    /// </summary>
    /// <param name="a">PaintEventArgs.</param>
    protected override void OnPaintBackground(PaintEventArgs a)
    {
      using(SolidBrush brush = new SolidBrush(BackColor))
        a.Graphics.FillRectangle(brush,a.ClipRectangle);
    }

    /// <summary>
    /// Overridden Paint event handler.
    /// 
    /// Paints the radio button and its text.
    /// </summary>
    /// <param name="a">PaintEventArgs.</param>
    protected override void OnPaint(PaintEventArgs a)
    {
      Size sSize = Size;
      // The circle diameter is the smaller side of the control. For the default 138x36 size this
      // gives 36, and the circle is centred vertically.
      int iRadius = sSize.Height < sSize.Width ? sSize.Height : sSize.Width;
      Rectangle rectEllipse = new Rectangle( 0 , (sSize.Height-iRadius) / 2 , iRadius , iRadius );
    
      using( SolidBrush br = new SolidBrush( this.Enabled ? ForeColor : SystemColors.GrayText) )
        a.Graphics.FillEllipse( br , rectEllipse );

      // clear selection
      rectEllipse.Inflate(-2,-2);
      using( SolidBrush br = new SolidBrush( BackColor ) )
        a.Graphics.FillEllipse( br , rectEllipse );

      if( m_bChecked )
      {
        // The checked dot is inset by a fifth of the diameter on each side. For a diameter of 36
        // the offset is 7 and the dot is 22 across.
        int iOffset = iRadius/5;
        int iInnerRadius = (iRadius - 2*iOffset);

        using( SolidBrush br = new SolidBrush( this.Enabled ? ForeColor : SystemColors.GrayText ) )
          a.Graphics.FillEllipse( br , iOffset , (sSize.Height-iInnerRadius) / 2 , iInnerRadius , iInnerRadius );
      }

      using( SolidBrush br = new SolidBrush( this.Enabled ? ForeColor : SystemColors.GrayText ) )
      a.Graphics.DrawString( m_strText , base.Font , br , iRadius, ( sSize.Height - (Font.Size+5) ) / 2 );
    }
    #endregion// Paint

    #region controller
    /// <summary>
    ///  Overridden OnClick event handler.
    /// 
    /// Sets the Checked property to true
    /// </summary>
    /// <param name="a">EventArgs. Not Used</param>
    protected override void OnClick(EventArgs a)
    {
      base.OnClick(a);
      // A click always checks the button; it never unchecks it. CheckedChanged is raised even when
      // the button was already checked.
      Checked = true;
      OnCheckedChanged(new EventArgs());
    }

    /// <summary>
    /// Overridden OnEnabledChanged event handler.
    /// 
    /// Invokes the Paint
    /// </summary>
    /// <param name="a">EventArgs; Not Used</param>
    protected override void OnEnabledChanged(EventArgs a)
    {
      base.OnEnabledChanged(a);
      this.Invalidate();
      this.Update();
    }

    /// <summary>
    /// Overridden OnKeyPress event handler.
    /// 
    /// Checks the selection if the Enter kay is strocked on the Keypad.
    /// </summary>
    /// <param name="a">KeyPressEventArgs. parameter.</param>
    protected override void OnKeyPress(KeyPressEventArgs a)
    {
      base.OnKeyPress(a);
      // Character 13 is the Enter key; it selects the button just like a click does.
      if( a.KeyChar == 13 )
      {
        Checked = true;
        OnCheckedChanged(new EventArgs());
      }
    }
    #endregion
  }
}
