// Stand-in for the pendant shell's DRAVEVIO.Robotics.GTPU.dll: its EditValueServiceProvider, the
// editor that DataEditor and NumEditor load by name and open on a click.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// A small TpsForm laid over the edited control's window: a line to type the value in, a
	/// message line, and OK and Cancel in its command bar. OK closes with DialogResult.OK (a
	/// Closing handler may keep it open), Cancel with DialogResult.Cancel.
	/// </summary>
	public class EditValueServiceProvider : TpsForm, IEditValueServiceProvider
	{
		private System.Windows.Forms.TextBox _input;
		private TpsLabel _message;
		private PropertyDescriptor _property;
		private bool _showDecimal = true;

		public EditValueServiceProvider()
		{
			this.Size = new Size(320, 200);
			_input = new System.Windows.Forms.TextBox();
			_input.Bounds = new Rectangle(10, 35, 300, 30);
			_input.KeyPress += new KeyPressEventHandler(Input_KeyPress);
			_message = new TpsLabel();
			_message.Text = string.Empty;
			_message.Bounds = new Rectangle(10, 75, 300, 30);
			this.Controls.Add(_input);
			this.Controls.Add(_message);
			MenuItem ok = new MenuItem("OK");
			ok.Click += new EventHandler(ActionItem_Click);
			MenuItem cancel = new MenuItem("Cancel");
			cancel.Click += new EventHandler(CancelItem_Click);
			this.MainMenu.MenuItems.Add(ok);
			this.MainMenu.MenuItems.Add(cancel);
		}

		/// <summary>
		/// The number pad gives the typed text as a decimal, read invariant as NumEditor writes
		/// it (a FormatException or OverflowException for text that is no such number); the value
		/// editor gives it converted to the edited property's type.
		/// </summary>
		public object Value
		{
			get
			{
				if (_property == null)
					return Convert.ToDecimal(_input.Text, CultureInfo.InvariantCulture);
				return _property.Converter.ConvertFromInvariantString(_input.Text);
			}
		}

		public void ShowMessage(Control childControl, string message)
		{
			_message.Text = message;
		}

		public void EditNumPad(Control childControl, decimal value)
		{
			EditNumPad(childControl, value, true);
		}

		public void EditNumPad(Control childControl, decimal value, bool showDecimal)
		{
			_property = null;
			_showDecimal = showDecimal;
			this.Text = "Value";
			Open(childControl, value.ToString(CultureInfo.InvariantCulture));
		}

		public void EditValue(Control childControl, PropertyDescriptor propertyDescriptor)
		{
			_property = propertyDescriptor;
			this.Text = propertyDescriptor.Name;
			Open(childControl, propertyDescriptor.Converter.ConvertToInvariantString(propertyDescriptor.GetValue(childControl)));
		}

		/// <summary>
		/// Shows the editor in the middle of the edited control's top-level window.
		/// </summary>
		private void Open(Control childControl, string text)
		{
			_input.Text = text;
			Control host = childControl.TopLevelControl != null ? childControl.TopLevelControl : childControl.Parent;
			if (host != null)
				this.Location = new Point(Math.Max(0, (host.ClientSize.Width - Width) / 2), Math.Max(0, (host.ClientSize.Height - Height) / 2));
			ShowMe(host);
			_input.Focus();
		}

		/// <summary>
		/// On the number pad only digits, sign and (with showDecimal) the decimal point are keys.
		/// </summary>
		private void Input_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (_property == null && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '-' && (e.KeyChar != '.' || !_showDecimal))
				e.Handled = true;
		}
	}
}
