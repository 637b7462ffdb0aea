/*
 * Gives a property grid a modal dialog that shows a TpsFontEditorForm for the configured type and,
 * if the form returns a value, creates a new instance of that type from it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IxreLin
{
	class TpsFontEditor : UITypeEditor
	{
		private System.Type _type;

		public TpsFontEditor(System.Type type)
		{
			_type = type;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (editorService != null)
			{
				TpsFontEditorForm tpsFontEditorForm = new TpsFontEditorForm(_type);
				editorService.ShowDialog(tpsFontEditorForm);

				// If the form yields no value, the incoming value is returned unchanged.
				if (tpsFontEditorForm.EditValue != null)
				{
					string str = tpsFontEditorForm.EditValue.ToString();
					IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
					// Picks the type's constructor that takes a single string and passes the
					// form's value as its argument.
					value = TypeDescriptor.CreateInstance(host, _type, new Type[] { typeof(string) }, new object[] { tpsFontEditorForm.EditValue });
				}
				tpsFontEditorForm.Dispose();
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the property grid show an ellipsis button, which calls EditValue.
			return UITypeEditorEditStyle.Modal;
		}
	}
}
