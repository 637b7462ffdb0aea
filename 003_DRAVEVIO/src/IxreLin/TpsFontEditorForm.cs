using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace IxreLin
{
	/// <summary>
	/// Dialog listing the TpsFont fonts. OK gives the chosen font name in EditValue.
	/// </summary>
	class TpsFontEditorForm : Form
	{
		private ListBox _lbFonts;
		private Button _btOK;
		private Button _btCancel;
		private object _editValue;

		/// <summary>
		/// Lists the font names that the type's static GetFontNames returns.
		/// </summary>
		public TpsFontEditorForm(System.Type type)
		{
			InitializeComponent();
			IList names = (IList)type.GetMethod("GetFontNames").Invoke(null, null);
			foreach (object name in names)
			{
				_lbFonts.Items.Add(name);
			}
		}

		/// <summary>
		/// The chosen font name; null until OK is clicked with a font selected.
		/// </summary>
		public object EditValue
		{
			get
			{
				return _editValue;
			}
		}

		private void _btOK_Click(object sender, EventArgs e)
		{
			_editValue = _lbFonts.SelectedItem;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			_lbFonts = new ListBox();
			_btOK = new Button();
			_btCancel = new Button();
			SuspendLayout();
			_lbFonts.Location = new Point(12, 12);
			_lbFonts.Size = new Size(184, 186);
			_btOK.Location = new Point(12, 208);
			_btOK.Size = new Size(88, 23);
			_btOK.Text = "OK";
			_btOK.Click += new EventHandler(_btOK_Click);
			_btCancel.DialogResult = DialogResult.Cancel;
			_btCancel.Location = new Point(108, 208);
			_btCancel.Size = new Size(88, 23);
			_btCancel.Text = "Cancel";
			AcceptButton = _btOK;
			CancelButton = _btCancel;
			ClientSize = new Size(208, 243);
			Controls.Add(_lbFonts);
			Controls.Add(_btOK);
			Controls.Add(_btCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowIcon = false;
			Text = "TpsFont";
			ResumeLayout(false);
		}
	}
}
