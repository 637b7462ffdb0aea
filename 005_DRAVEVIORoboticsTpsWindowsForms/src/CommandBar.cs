/*
 * Declares CommandBar, a TpsControl that hosts a MainMenu. The menu is set through the write-only
 * Menu property, and its items are read through MenuItems. The class overrides painting, mouse and
 * enabled-state handlers. MainMenu is a Menu subclass hidden from the designer tray.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// An empty default event name means double-clicking the bar in the designer finds no event to
    /// wire a handler to.
    /// </summary>
    [DefaultEvent("")]
    [Description("A command bar that can host a main menu.")]
    [DesignerAttribute("DRAVEVIO.Robotics.Tps.IxreLin.CommandBarDesigner, IxreLin, Version=5.12.138.0, Culture=neutral, PublicKeyToken=1da709b7d1f14b7b")]
    [DesignTimeVisible(true)]
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public class CommandBar : TpsControl
    {
        public CommandBar()
        {
        }

        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false)]
        [Description("The main menu associated with the command bar.")]
        public MainMenu Menu
        {
            set
            {
            }
        }

        /// <summary>
        /// Content serialization makes the designer write out the collection's items rather than
        /// assigning a new collection. As written, the getter returns default(MenuItemCollection),
        /// which is null for this reference type, so check the result before enumerating it.
        /// </summary>
        [Category("Data")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The menu items in command bar.")]
        public MenuItemCollection MenuItems
        {
            get
            {
                return default(MenuItemCollection);
            }
        }

        protected override void Dispose(bool disposing)
        {
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs pea)
        {
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// With Silver as the DefaultValue, the designer skips serializing Silver and offers Reset
        /// to return to it.
        /// </summary>
        [DefaultValue(typeof(Color), "Silver")]
        public virtual Color BackColor
        {
            set
            {
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
        }
    }

    /// <summary>
    /// DesignTimeVisible(false) keeps the menu out of the component tray, so it is reached through
    /// the bar's Menu property.
    /// </summary>
    [Description("A menu, which is attached to a command bar.")]
    [DesignTimeVisible(false)]
    public class MainMenu : Menu
    {
        public MainMenu()
        {
        }
    }
}
