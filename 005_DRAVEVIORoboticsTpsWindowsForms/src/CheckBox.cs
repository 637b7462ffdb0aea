/*
 * Declares a check box control, built on TpsControl, for a boolean rapid data variable. Checked,
 * Text and the colour and font overrides are browsable properties with designer defaults. The
 * check state, three-state, auto-check and image settings are exposed only as protected internal
 * setter methods, so they stay out of the property grid. The DefaultEvent attribute makes
 * CheckStateChanged the event the designer wires up by default.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.CompactFramework.Design;

using System.Runtime.CompilerServices;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Allows to edit a rapid data boolean variable.
	/// </summary>
	[DesignTimeVisible(true)]
	[DescriptionAttribute("Allows to edit a rapid data boolean variable.")]
	[DesktopCompatible(true)]
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
	[DefaultEvent("CheckStateChanged")]
	[Microsoft.CompactFramework.Design.ToolboxBitmap("TpsCheckBoxChecked.bmp")]
	public class CheckBox : TpsControl
	{
		public CheckBox() { }


        /// <summary>
        /// With a default of false, the designer leaves an unchecked box out of generated code and
        /// writes only a true value.
        /// </summary>
        [Browsable(true), Category("Appearance"), Description("Gets or set a value indicating whether the check box is in the checked state"), DefaultValue(typeof(bool), "false")]
		public bool Checked { set { } }


		/// <summary>
		/// Because this is declared as a method rather than a property, the designer never lists
		/// it. Only this assembly and subclasses can call it, as with the other set_ methods below.
		/// </summary>
		protected internal void set_CheckState(System.Windows.Forms.CheckState a) { }

	
		protected internal void set_ThreeState(bool a) { }
		
		
		protected internal void set_AutoCheck(bool a) { }

	
		protected internal void set_CheckedImage(Image a) { }
	
		
		protected internal void set_IndeterminateImage(Image a) { }


		protected internal void set_UncheckedImage(Image a) { }


		/// <summary>
		/// Text on the control.
		/// </summary>
        [DescriptionAttribute("Text on the control")]
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), DefaultValue(typeof(string), "Text")]
		public override string Text { set { } }


		/// <summary>
		/// This default of White is the same as TpsControl's, so an unchanged background is not
		/// serialized.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		public override Color BackColor { set { } }


		public override Color ForeColor { set { } }


        public override Font Font { set { } }

		
		protected internal void InvalidateDirty() { }


		/// <summary>
		/// Because of the class's DefaultEvent attribute, double-clicking the control in the
		/// designer generates a handler for the CheckStateChanged event raised here.
		/// </summary>
		protected virtual void OnCheckStateChanged(EventArgs a) { }


		public event EventHandler CheckStateChanged;


		protected virtual void OnPropertyChanged(PropertyChangedEventArgs a) { }


		/// <summary>
		/// This uses the standard PropertyChangedEventHandler signature. OnPropertyChanged is its
		/// protected virtual raiser.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		
		protected override void OnEnabledChanged(EventArgs a) { }


		/// <summary>
		/// These overrides, with OnMouseDown and OnClick below, are the hooks through which
		/// keyboard and pointer input reach the control.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs a) { }


		protected override void OnPaintBackground(PaintEventArgs a) { }


		/// <summary>
		/// Draws the padre and the text of the control.
		/// </summary>
		/// <param name="a">Paint event arguments</param>
		protected override void OnPaint(PaintEventArgs a) { }

		
		protected override void OnMouseDown(MouseEventArgs a) { }


		protected override void OnClick(EventArgs a) { }


		protected override void Dispose(bool a) { }
    }
}
