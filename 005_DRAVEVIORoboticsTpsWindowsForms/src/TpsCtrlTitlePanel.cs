/*
 * Draws a title bar: an optional 32 by 32 icon at the padding origin, followed by the title text
 * in the caption font. Text and Title share the m_strValue field and repaint only on a real
 * change. FormAppearance switches between a full-frame border rectangle and a bottom-line
 * rectangle, and restores the schema colors when it is turned off. In the non-form mode, OnPaint
 * draws a line along the bottom row with BorderPen. Dispose releases that pen before the base
 * control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Resources;
using DRAVEVIO.Robotics.Tps.Drawing;
using Microsoft.CompactFramework.Design;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// Summary description for TpsCtrlTitlePanel.
  /// </summary>
  [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
  [DesignTimeVisible(false)]
  [Description("A title bar that can be put in a form")]
  [DesktopCompatible(true)]
  public partial class TpsCtrlTitlePanel : TpsControl {

    public TpsCtrlTitlePanel() {
      this.Size = new Size(200, 32);
      BackColor = ColorSchema.Schema.ComplementBackColor;
      ForeColor = ColorSchema.Schema.ComplementForeColor;
      // The caption font is set here, so titles use it unless Font is changed later.
      Font = TpsFont.CaptionFont;
    }



    public override string Text{
      get{ return m_strValue; }
      // The setter goes through Title, so setting Text also gets Title's change check and repaint.
      set {
        Title = value;
	  }
    }

    /// <summary>
    /// String displayed in titlebar
    /// </summary>
    [Description("The text displayed in this title bar")]
    [Category("Appearance"),
    Browsable(true),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public string Title{
      set{ 
        // The panel repaints only when the string really changes.
        if(m_strValue!=value){
          m_strValue = value;
          Invalidate();
        }
      }
    }

    public Pen BorderPen{
      get{return(m_boxPen);}
    }
    /// <summary>
    /// Icon displayed in titlebar
    /// </summary>
    [Category("Appearance"),
    Description("The Icon that will be displayed in the left"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    Browsable(true)]
    public Image Icon{
      // A null icon clears the array, which makes OnPaint skip the image and start the text at x =
      // 3.
      set{ m_arImage = value==null ? null : new Image[] {value}; Invalidate();}
    }

    public bool FormAppearance{
      set{
        if(value!=m_bFormAppearance){
          m_bFormAppearance = value;
          if(m_bFormAppearance){
            // The rectangle is one pixel smaller on each axis, so the right and bottom edges stay
            // inside the control. A 200 by 32 panel gives (0, 0, 199, 31).
            m_RectBorder = new Rectangle(0, 0 , this.Width-1, this.Height-1);
          }else{
            BackColor = ColorSchema.Schema.ComplementBackColor;
            ForeColor = ColorSchema.Schema.ComplementForeColor;
            // This is a zero-height rectangle on the bottom row. For 200 by 32 it gives (0, 31,
            // 199, 0).
            m_RectBorder = new Rectangle(0, this.Height-1 , this.Width-1, 0);
          }
          Invalidate();
        }
      }
    }


    /// <summary>
    /// Cleans up theunderlying GDI+ resources when they are no longer needed.
    /// </summary>
    /// <param name="a"></param>
    protected override void  Dispose( bool a ) {
      // The border pen is disposed before the base control is disposed.
      m_boxPen.Dispose();
      base.Dispose (a);
    }

    protected override void OnPaint(PaintEventArgs a) {
      // The bottom line is drawn only when the panel does not have form appearance. It spans the
      // full width at y = Height - 1.
      if( !m_bFormAppearance )
        a.Graphics.DrawLine( BorderPen , 0 , Height-1 , Width , Height-1 );

      int iTextX=3;

      if(m_arImage!=null){
        a.Graphics.DrawImage(
          m_arImage[0],
          new Rectangle(m_padding.Left, m_padding.Top, 32, 32),
          0,
          0,
          32,
          32,
          GraphicsUnit.Pixel);
        // The text begins 8 pixels after the icon. With a left padding of 4, the text starts at 32
        // + 4 + 8 = 44.
        iTextX = 32 + m_padding.Left + 8;
      }

      // LineLimit shows only whole lines, and NoClip lets glyphs extend past the layout area.
      StringFormat format = new StringFormat(
        StringFormatFlags.LineLimit |
        StringFormatFlags.NoClip);

      System.Diagnostics.Debug.Assert(m_padding!=null, "TitlePanel padding can't be null");

      using(SolidBrush destBrush = new SolidBrush(ForeColor))
      {
        // Draw Text String to Background
        a.Graphics.DrawString(
          this.m_strValue,
          Font,
          destBrush,
          iTextX,
          m_padding.Top,
          format);
      }
      format.Dispose();
    }

    #region privFields

    /// <summary>
    /// The field starts empty, so assigning an empty Title first causes no repaint.
    /// </summary>
    private String m_strValue = String.Empty;
    #endregion // privFields
  }
}
