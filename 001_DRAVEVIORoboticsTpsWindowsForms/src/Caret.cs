using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {
  /// <summary>
  /// The text cursor of a TextBox: a bar of Size drawn in the control's fore colour at Position
  /// (client coordinates). It is a child control of the TextBox, so it shows above the text.
  /// </summary>
  internal class Caret {
    private Control _bar;

    internal Caret(Control owner) {
      this._bar = new Control();
      this._bar.Visible = false;
      this._bar.Enabled = false;
      this._bar.Size = new Size(1, owner.Font.Height);
      this._bar.BackColor = owner.ForeColor;
      owner.Controls.Add(this._bar);
    }

    public Point Position {
      get {
        return this._bar.Location;
      }
      set {
        this._bar.Location = value;
      }
    }

    public Size Size {
      get {
        return this._bar.Size;
      }
      set {
        this._bar.Size = value;
      }
    }

    public void Show() {
      this._bar.BackColor = this._bar.Parent.ForeColor;
      this._bar.Visible = true;
      this._bar.BringToFront();
    }

    public void Hide() {
      this._bar.Visible = false;
    }
  }
}
