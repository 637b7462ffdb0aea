/*
 * Provides a bordered text box that turns its text red while its value is marked invalid, and
 * whose click opens an external value-editing dialog. On click, CreateProvider loads the dialog
 * type by reflection and caches it in a static field shared by all instances, then creates a new
 * provider for each click. EditProvider_Closed copies the accepted value back into Text and
 * disposes that provider.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Summary description for DataEditor.
	/// </summary>
	public class DataEditor : TextBox
	{
		private static Type _typeEditValueProvider 		= null;
		private static PropertyDescriptor _pdText 		= null;

		private Color _defaultForeColor;
		private Color _invalidForeColor;
		private bool _validValue;
		/// <summary>
		/// Setting false paints the text in _invalidForeColor. Setting true restores the ForeColor
		/// captured in the constructor, so a ForeColor changed later is overwritten on the next
		/// valid assignment.
		/// </summary>
		protected bool ValidValue
		{
			get { return _validValue; }
			set
			{
				_validValue = value;
				if(_validValue)
				{
					if(this.ForeColor != _defaultForeColor)
						this.ForeColor = _defaultForeColor;
				}
				else
				{
					if(this.ForeColor != _invalidForeColor)
						this.ForeColor = _invalidForeColor;
				}
			}
		}
		
		public DataEditor() : base()
		{
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Size = new System.Drawing.Size(160, 40);
			_defaultForeColor = this.ForeColor;
			_invalidForeColor = Color.Red;
			_validValue = true;
		}
		
		private void EditProvider_Closed(object sender, EventArgs e)
		{
				
			IEditValueServiceProvider editProvider = sender as IEditValueServiceProvider;
			if ( editProvider.DialogResult == DialogResult.OK && editProvider.Value != null )
			{
				this.Text = editProvider.Value.ToString();				
			}	
			editProvider.Dispose();
		}

		/// <summary>
		/// Returns null when the assembly or type cannot be loaded, or when the type does not
		/// implement the interface. The error is shown in a message box, and because the cache
		/// stays null, loading is tried again on the next click.
		/// </summary>
		internal IEditValueServiceProvider CreateProvider()
		{			
			IEditValueServiceProvider editValueServiceProvider = null;
			if(_typeEditValueProvider == null)
			{	
				try
				{
					System.Reflection.Assembly gtpuAssembly = System.Reflection.Assembly.LoadFrom("DRAVEVIO.Robotics.GTPU.dll");
					Type tmp						= gtpuAssembly.GetType("DRAVEVIO.Robotics.Tps.Windows.Forms.EditValueServiceProvider");
					if(typeof(IEditValueServiceProvider).IsAssignableFrom(tmp))
					{
						_typeEditValueProvider = tmp;
					}
					else
					{
						throw(new Exception(string.Format("Type '{0}' does not implements IEditValueServiceProvider", tmp)));
					}
				}
				catch(Exception e)
				{
					MessageBox.Show(e.ToString(), "Loading of type 'EditValueServiceProvider'");
				}
			}
			
			if(_typeEditValueProvider != null)
			{
				editValueServiceProvider = (IEditValueServiceProvider)Activator.CreateInstance(_typeEditValueProvider);
			}
			return editValueServiceProvider;
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			// Runs only for an exact DataEditor. Subclasses such as NumEditor open their own
			// editor in their OnClick, so this check keeps two dialogs from opening.
			if ( this.GetType() == typeof(DataEditor) )
			{
				IEditValueServiceProvider editValueServiceProvider = CreateProvider();													
				if ( editValueServiceProvider != null )
				{
					if(_pdText == null)
					{
						// The Text property descriptor is looked up once and then cached
						// statically for all instances.
						_pdText = TypeDescriptor.GetProperties(this)["Text"];
					}
					editValueServiceProvider.Closed += new EventHandler(EditProvider_Closed);							
					editValueServiceProvider.EditValue(this, _pdText);
				}
			}
		}
	}
}
