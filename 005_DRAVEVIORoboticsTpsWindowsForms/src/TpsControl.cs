using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.CompactFramework.Design;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Collections.Generic;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// A base control for other SDK controls
	/// </summary>
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.TpsFormDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", "System.ComponentModel.Design.IRootDesigner, System, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")]
	[DesignTimeVisible(false)]
	[Description("A base control for other SDK controls")]
	[DesktopCompatible(true)]
	public class TpsControl : UserControl
	{
		/// <summary>
		/// Sets the value indicating whether event monitoring is enabled.
		/// </summary>
		[Browsable(false), DefaultValue(typeof(bool), "True")]
		public bool IsEventEnabled { set { } }

		/// <summary>
		/// Kept out of both the property grid and generated code, so the designer never writes a
		/// DesignerFont; the font reaches the form through Font instead.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		[Description("Indicates which font is used to display text.")]
		[Browsable(false)]
		public virtual DesignerFont FontName { set { } }

		/// <summary>
		/// Uses the ContextMenu declared in this namespace, not the Windows Forms one. Hidden from
		/// the grid and from serialization, so the designer never writes a menu assignment.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new ContextMenu ContextMenu { set { } }

		/// <summary>
		/// The converter is named by a string, so this assembly needs no reference to the designer
		/// assembly. The name and public key token must match that assembly exactly, because it is
		/// only looked up at design time.
		/// </summary>
		[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.TpsFontConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
		public override Font Font { set { } }

		#region Hide base properties
        /// <summary>
        /// The members in this region hide the base ones with new. That affects only code that sees
        /// the object as this type; through a Control reference, the base member is still reached.
        /// </summary>
        [Browsable(false)]
        public new BorderStyle BorderStyle { set { } }

        [Browsable(false)]
        public new AutoValidate AutoValidate { set { } }


        /// <summary>
        /// Made virtual here, so derived controls can show this hidden member again.
        /// </summary>
        [Browsable(false)]
        public new virtual bool AutoScroll { set { } }


        [Browsable(false)]
        public new Size AutoScrollMargin { set { } }


        [Browsable(false)]
        public new virtual AnchorStyles Anchor { set { } }


		/// <summary>
		/// The designer writes BackColor only when it differs from White, so changing this default
		/// changes which forms carry an explicit colour.
		/// </summary>
		[DefaultValue(typeof(Color), "White")]
        public new virtual Color BackColor { set { } }


        [Browsable(false)]
        public new virtual DockStyle Dock { set { } }


        /// <summary>
        /// Name is also kept out of generated code, so no Name assignment is written for these
        /// controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new string Name { set { } }


        [Browsable(false)]
        public new int TabIndex { set { } }


        [Browsable(false)]
        public new bool TabStop { set { } }


        [Browsable(false)]
        public new object Tag { set { } }


		#endregion

        /// <summary>
        /// A new virtual slot paired with the FontChanged event below; derived controls override
        /// this one.
        /// </summary>
        protected virtual void OnFontChanged(EventArgs a) { }


        /// <summary>
        /// Hides Control.FontChanged. Handlers attached through a Control reference go to the base
        /// event instead.
        /// </summary>
        public event EventHandler FontChanged;


        protected override void Dispose(bool a) { }


		/// <summary>
		/// Passes the delegate and its arguments on to BeginInvoke().
		/// </summary>
		public void BeginInvokeEx(EventHandler a, object[] b) { } 

		/// <summary>
		/// Invokes the OnPaint method.
		/// It is needed to invalidate the control out from outside the control.
		/// </summary>
		public new void Invalidate() { }
		

		/// <summary>
		/// Invokes the OnPaint method.
		/// It is needed to invalidate the control out from outside the control.
		/// </summary>
		/// <param name="a">The area to invalidate.</param>
		public new void Invalidate(Rectangle a) { }
	}


	/// <summary>
	/// Font type that called by Designer
	/// </summary>
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.DesignerFontConverter, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
	[Editor("DRAVEVIO.Robotics.Tps.IxreLin.TpsFontEditor, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b", "System.Drawing.Design.UITypeEditor,System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[DesktopCompatible(true)]
	public class DesignerFont
	{
		/// <summary>
		/// Takes a font name. The designer's converter and editor build instances from the text
		/// typed in the grid.
		/// </summary>
		public DesignerFont(string a) { }


		/// <summary>
		/// Hidden from the grid; Size and Bold are what the grid shows for a DesignerFont.
		/// </summary>
		[Browsable(false)]
		public Font Font { get; }
		

		/// <summary>
		/// Hidden and not serialized, so the name is never written out on its own.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string FontName { set { } }


		/// <summary>
		/// Visible in the grid, along with Bold, when the font is expanded.
		/// </summary>
		public float Size { get; }
		

		public bool Bold { get; }
	}


	/// <summary>
	/// Enables user-defined menus in the System. 
	/// This class contains no visible properties; it is just a base class for the ContextMenu and MenuItem classes. 
	/// Each menu has a MenuItems collection that determines the contents of the menu.
	/// </summary>
	[DesignTimeVisible(false)]
	[Description("Click to raise a event, a menu can contain several sub menu items.")]
	public abstract class Menu : System.ComponentModel.Component
	{
		/// <summary>
		/// Gets the collection of menu items.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Data"), Description("A collection of menu items.")]
		public MenuItemCollection MenuItems { get; }

		/// <summary>
		/// Gets a value indicating whether the Menu contains child menu items.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsParent { get; }


		/// <summary>
		/// Public so the serializer can create the concrete menu types through the parameterless
		/// constructor.
		/// </summary>
		public Menu() { }
	}


	/// <summary>
	/// Represents a collection of menu items.
	/// </summary>
	public class MenuItemCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the MenuItemCollection class.
		/// </summary>
		public MenuItemCollection() { }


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
		/// Removes MenuItem from the System.Windows.Forms.MenuItem.MenuItemCollection collection.
		/// </summary>
		/// <param name="a">The MenuItem to remove. </param>
		public virtual void Remove(MenuItem a) { }


		/// <summary>
		/// Adds or sets a MenuItem to the collection.
		/// </summary>
		public MenuItem this[int a] { set { } }
		

		/// <summary>
		/// Occurs when the collection is changed.
		/// </summary>
		public event EventHandler Change;
	}


	/// <summary>
	/// Represents an individual menu item that is displayed as part 
	/// of a MainMenu or ContextMenu or submenu displayed from another menu item, that is, a dropdown menu.
	/// </summary>
	[DesignTimeVisible(false)]
	[DesktopCompatible(true)]
	public class MenuItem : Menu
	{
		/// <summary>
		/// Initializes a new instance of the System.Windows.Forms.MenuItem class with a specified state, name, event handler, and associated shortcut key.
		/// </summary>
		public MenuItem() { }


		/// <summary>
		/// Initializes a new instance of the MenuItem class with a specified state, name, event handler, associated shortcut key, 
		/// a text value indicating whether the item should be merged, its location relative to other menu items in the same merged 
		/// item collection, and their shortcut key modifier.
		/// </summary>
		/// <param name="a"></param>
		public MenuItem(string a) { }

		
		/// <summary>
		/// Written to generated code only when it is not empty, because the declared default is the
		/// empty string.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), Browsable(true), Description("Text for this menu item"), DefaultValue(typeof(string), "")]
		public string Text { set { } }


		/// <summary>
		/// Gets the MenuItem that contains this menu item as one of its child items.
		/// </summary>
		[Browsable(false)]
		public Menu Parent { get; }

		
		/// <summary>
		/// Hidden from the grid; the position comes from the item's place in MenuItems.
		/// </summary>
		[Browsable(false)]
		public int Index { set { } }


		[Category("Appearance"), Browsable(true)]
		public int Width { set { } }

		/// <summary>
		/// Hidden, so a pressed look cannot be set at design time.
		/// </summary>
		[Browsable(false)]
		public bool Pressed { set { } }

		/// <summary>
		/// Listed under Data rather than Appearance, next to Checked.
		/// </summary>
		[Category("Data")]
		public bool Enabled { set { } }


		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), Browsable(true), Description("Image for this menu item")]
		public Image Image { set { } }

		/// <summary>
		/// Has no attributes, so the grid shows it under Misc with default serialization.
		/// </summary>
		public Image ImageSelected { set { } }


		[Category("Data")]
		public bool Checked { set { } }


		/// <summary>
		/// Boolean parsing ignores case, so "true" here means the designer writes Toggle only when
		/// it is false.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("Appearance"), Browsable(true), DefaultValue(typeof(bool), "true"), Description("Determines whether it's a toggle button or not.")]
		public bool Toggle { set { } }
		

		[Category("Appearance")]
		public bool DockToRight { set { } }


		/// <summary>
		/// Hides Menu.IsParent with a new virtual slot. A call through a Menu reference reaches the
		/// base member, not this one.
		/// </summary>
		[Browsable(false)]
		public virtual new bool IsParent { get; }
		

        /// <summary>
        /// Raises Click; PerformClick triggers the same event from code.
        /// </summary>
        protected virtual void OnClick(EventArgs a) { }


		/// <summary>
		/// Occurs when the menu item is clicked or selected using a shortcut key or its access key.
		/// </summary>
		public event EventHandler Click;
		
		
		/// <summary>
		/// Raises PopUp just before the item is shown.
		/// </summary>
		protected virtual void OnPopUp(EventArgs a) { }


		/// <summary>
		/// Occurs just before a MenuItem is displayed for clicking.
		/// </summary>
		public event EventHandler PopUp;


		/// <summary>
		/// Raises the System.Windows.Forms.MenuItem.Click event for the specified menu item.
		/// </summary>
		public void PerformClick() { }
	}


	/// <summary>
	/// Represents a shortcut menu.
	/// </summary>
	public class ContextMenu : Menu
	{
		/// <summary>
		/// Initializes a new instance of the ContextMenu class. 
		/// If you are upgrading from a previous version of the BSE, you should use the public ContextMenu constructor. 
		/// Upgrading systems will need to rewrite the logic previously contained in the System.Windows.Forms.ContextMenu.Show method.
		/// </summary>
		public ContextMenu() { }


		/// <summary>
		/// Raises the PopUp event.
		/// </summary>
		/// <param name="a">An EventArgs containing event data.</param>
		protected internal virtual void OnPopUp(EventArgs a) { }		


		/// <summary>
		/// Occurs before the context menu is displayed.
		/// </summary>
		public event EventHandler PopUp;


		/// <summary>
		/// Overloaded. Displays the context menu at the specified location.
		/// </summary>
		/// <param name="a">The Control beneath the context menu.</param>
		/// <param name="b">The Point at which to display the menu.</param>
		public void Show(TpsControl a, Point b) { }
	}
}
