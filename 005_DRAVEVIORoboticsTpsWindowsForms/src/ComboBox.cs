using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using Microsoft.CompactFramework.Design;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Displays an editable text box with a drop-down list of permitted values.
	/// </summary>
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.IxreLin, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
	[DescriptionAttribute("Displays an editable text box with a drop-down list of permitted values")]
	[DesktopCompatible(true)]
	[DesignTimeVisible(true)]
	[DefaultEvent("SelectedIndexChanged")]
	public class ComboBox : TpsControl
	{
		/// <summary>
		/// Used by the designer when the control is dropped on a form.
		/// </summary>
		public ComboBox() { }


		/// <summary>
		/// Text property.
		/// </summary>
		[DescriptionAttribute("The text contained in the control.")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), DefaultValue(typeof(string), "Text")]
		public string Text { set { } }

		
		/// <summary>
		/// Items property.
		/// </summary>
		[Category("Data"), Description("The items in the combobox."), Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor,System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ObjectCollection Items { get; }

		
		/// <summary>
		/// SelectedIndex property.
		/// </summary>
		[Category("Data"), Browsable(false), DefaultValue(typeof(int), "-1"), Description("Gets or sets the index specifying the currently selected item.")]
		public int SelectedIndex { set { } }

		
		/// <summary>
		/// SelectedItem property.
		/// </summary>
		[Browsable(false), DefaultValue(typeof(object), "null")]
		public object SelectedItem { set { } }

			
		/// <summary>
		/// Sorted property.
		/// </summary>
		[Browsable(false), DefaultValue(typeof(bool), "False")]
		public bool Sorted { set { } }

		
		/// <summary>
		/// DroppedDown property.
		/// </summary>
		[Browsable(false), DefaultValue(typeof(bool), "False")]
		public bool DroppedDown { set { } }
		
		
		/// <summary>
		/// Gets or sets the value of the member property specified by the System.Windows.Forms.ListControl.ValueMember property.
		/// </summary>
		[Category("Data"), Browsable(false), Bindable(true), DefaultValue(typeof(object), "null")]
		public object SelectedValue { set { } }


		/// <summary>
		/// Gets or sets the data source for this System.Windows.Forms.ListControl.
		/// </summary>
		[Category("Data"), Browsable(false), DefaultValue(typeof(object), "null")]
		public object DataSource { set { } }
		
		
		/// <summary>
		/// Gets or sets the property to display for this System.Windows.Forms.ListControl.
		/// </summary>
		[Category("Data"), Browsable(false), DefaultValue(typeof(string), "")]
		public string DisplayMember { set { } }
		
		
		/// <summary>
		/// Gets or sets the property to use as the actual value for the items in the System.Windows.Forms.ListControl.
		/// </summary>
		[Category("Data"), Browsable(false), DefaultValue(typeof(string), "")]
		public string ValueMember { set { } }
		
		
		/// <summary>
		/// Hides the base BackColor with a new virtual slot that keeps the White default; a Control
		/// reference still reaches Control.BackColor.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
		public virtual new Color BackColor { set { } }


		/// <summary>
		/// Raises SelectedIndexChanged, the default event, which a double-click in the designer
		/// wires up.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(EventArgs a) { }


		public event EventHandler SelectedIndexChanged;

		
		/// <summary>
		/// Raises PropertyChanged with the name of the property that changed.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs a) { }


		public event PropertyChangedEventHandler PropertyChanged;

		
		/// <summary>
		/// Runs when Enabled changes, so the look can follow the enabled state.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs a) { }


		/// <summary>
		/// A press on the control is handled here.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs a) { }


		protected override void Dispose(bool a) { }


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
		/// Stores the items in the combo box.
		/// </summary>
		public class ObjectCollection : CollectionBase
		{
			/// <summary>
			/// Items is only read, so the combo box supplies this collection and the designer fills
			/// it through the string collection editor.
			/// </summary>
			public ObjectCollection() { }


			/// <summary>
			/// Handles the List.Change event.
			/// </summary>
			protected override void OnInsertComplete(int a, object b) { }


			/// <summary>
			/// Handles the List.Change event.
			/// </summary>
			protected override void OnRemoveComplete(int a, object b) { }

			
			/// <summary>
			/// Handles the List.Change event.
			/// </summary>
			protected override void OnClear() { }


			/// <summary>
			/// Handles the List.Change event.
			/// </summary>
			protected override void OnClearComplete() { }
			

			/// <summary>
			/// Removes an item from the System.Windows.Forms.Combobox.ObjectCollection collection.
			/// </summary>
			/// <param name="a">The System.Object to remove from the list.</param>
			public virtual void Remove(object a) { }


			/// <summary>
			/// Adds an item to the collection.
			/// </summary>
			/// <param name="a"></param>
			public object this[int a] { set { } }
		}
	}

    /// <summary>
    /// This class describes the display text and the underlying value for an item in a Combobox object.
    /// </summary>
    public class ComboBoxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ComboBoxItem()
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="a">Item text.</param>
        public ComboBoxItem(string a)
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="a">Item text.</param>
        /// <param name="b">Underlying value.</param>
        public ComboBoxItem(string a, object b)
        {
        }


        /// <summary>
        /// Gets or sets the text displayed of the item in the combo box.
        /// </summary>
        public string Text { set { } }


        /// <summary>
        /// Gets or sets the underlying value of the item in the combo box.
        /// </summary>
        public object Value { set { } }
    }
}
