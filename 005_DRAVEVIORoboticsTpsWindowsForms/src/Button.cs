using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;

using Microsoft.CompactFramework.Design;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Raises an event when the user clicks it.
	/// </summary>
	[DesktopCompatible(true)]
	[Description("Raises an event when the user clicks it")]
	[DesignTimeVisible(true)]
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
	public class Button : TpsControl
	{
		/// <summary>
		/// Used by the designer when the control is dropped on a form.
		/// </summary>
		public Button() { }

				
		/// <summary>
		/// Collection of states associated with this object.
		/// They define the text to display and the name of the (implicit) button associated with it in this dialog.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("States")]
		public StateObjectsCollection States { get; }

		
		/// <summary>
		/// The state to apply when no other state matches the current variable value.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("States"), DefaultValue(typeof(object), "null")]
		public StateObject UndefinedState { set { } }

		
		/// <summary>
		/// Gets or sets a value indicating the index of state currently selected.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedStateIndex { set { } }

		
		/// <summary>
		/// Gets or sets a value indicating the state currently selected.
		/// </summary>
		[Browsable(true), Category("States"), DefaultValue(typeof(object), "null")]
		[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.SimpleObjectConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
		public object SelectedStateValue { set { } }

			
		/// <summary>
		/// Gets or sets a boolean value indicating if Button should toggle images for each available states. Default is false.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("States"), DefaultValue(typeof(bool), "False")]
		public bool AllowMultipleStates { set { } }


		/// <summary>
		/// The base value the readings of the variable will be subtracted by.
		/// </summary>
		[Browsable(true), Category("Misc"), DefaultValue(typeof(int), "0")]
		public int BaseValue { set { } }
		

        /// <summary>
        /// The alignment of the text within the button.
        /// </summary>
        [Description("The alignment of the text within the button.")]
        public ContentAlignmentDRAVEVIO TextAlign { set { } }


        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), Description("The image that will be displayed on the control.")]
		public Image Image { set { } }


        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), Description("The background-image to be displayed in the button.")]
        public Image BackgroundImage { set { } }


        /// <summary>
        /// Declared again without new and with Browsable(true), so buttons show BorderStyle in the
        /// grid even though TpsControl hides it. Fixed3D is left unwritten.
        /// </summary>
        [Category("Appearance"), Description("The alignment of the text within the button."), Browsable(true)]
		[DefaultValue(typeof(System.Enum), "System.Windows.Forms.BorderStyle.Fixed3D")]
		public BorderStyle BorderStyle { set { } }


		/// <summary>
		/// Text.
		/// </summary>
		[Browsable(true), DefaultValue(typeof(string), "Text"), Description("The text to be displayed in the button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance")]
		public override string Text { set { } }


		/// <summary>
		/// Unlike the White default in TpsControl, buttons treat the system control colour as the
		/// default and write any other colour.
		/// </summary>
		[Browsable(true), DefaultValue(typeof(Color), "Control"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Color BackColor { set { } }


		public override Color ForeColor { set { } }
		
		
		public override Font Font { set { } }
		
		/// <summary>
		/// Releases what the button holds before the base control is disposed.
		/// </summary>
		protected override void Dispose(bool a) { }

		/// <summary>
		/// Runs when Enabled changes, so the button's look can follow its enabled state.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs a) { }


		/// <summary>
		/// OnPaintBackground.
		/// </summary>
		/// <param name="a">Graphics.</param>
		protected override void OnPaintBackground(PaintEventArgs a) { }
		

		/// <summary>
		/// OnPaint.
		/// </summary>
		/// <param name="a">Graphics.</param>
		protected override void OnPaint(PaintEventArgs a) { }
		

		/// <summary>
		/// OnMouseDown.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs a) { }

		
		/// <summary>
		/// OnMouseUp.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs a) { }
	}
		

	/// <summary>
	/// A collection of states for a Button object.
	/// They define the text to display and the name of the button associated with it in this dialog.
	/// </summary>
	[Editor("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectsCollectionEditor, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a ")]
	public class StateObjectsCollection : CollectionBase
	{
        /// <summary>
        /// Read-only cast of the stored item. An index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException, and a stored item that is not a StateObject throws
        /// InvalidCastException.
        /// </summary>
        public StateObject this[int p0] { get { return (StateObject)List[p0]; } }
		/// <summary>
		/// The control that owns these states. Read-only, so the owner cannot be changed after the
		/// collection is made.
		/// </summary>
		public Control Control { get; }


		public StateObjectsCollection() { }
		
		
		/// <summary>
		/// Runs after each insert, with the index and the new state.
		/// </summary>
		protected override void OnInsertComplete(int a, object b) { }


		/// <summary>
		/// Runs after each removal, with the old index and the removed state.
		/// </summary>
		protected override void OnRemoveComplete(int a, object b) { }


		/// <summary>
		/// Runs before the list empties, while the states can still be read.
		/// </summary>
		protected override void OnClear() { }


		/// <summary>
		/// Runs after the list is empty.
		/// </summary>
		protected override void OnClearComplete() { }


		/// <summary>
		/// Typed removal; only StateObject values are accepted at compile time.
		/// </summary>
		public virtual void Remove(StateObject a) { }
	}


	/// <summary>
	/// This class defines a state with the text to display and the name of the Button object associated with it.
	/// </summary>
	[DesktopCompatible(true)]
	[Editor("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectEditor, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignerSerializer("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectSerializer, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesignTimeVisible(false)]
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
	public class StateObject : Dictionary<string, object>
	{
		
		/// <summary>
		/// Gets or sets the value of the state.
		/// </summary>
		[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.SimpleObjectConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
		[Description("The value of this state")]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value { set { } }
	}
}
