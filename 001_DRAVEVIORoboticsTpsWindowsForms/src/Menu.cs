using System;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Summary description for Menu.
    /// </summary>
    [Designer("DRAVEVIO.Robotics.Tps.IxreLin.DRAVEVIOComponentDesigner, IxreLin")]
    public abstract class Menu : Component
    {
        #region properties ************************************************

        /// <summary>
        /// Gets the collection of System.Windows.Forms.MenuItem objects assigned to the menu.
        /// </summary>
        public MenuItemCollection MenuItems
        {
            get
            {
                return _menuItems;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether this menu contains child menu items.
        /// </summary>
        public virtual bool IsParent
        {
            get
            {
                // True once any item is added; items are added only through MenuItems.
                return (_menuItems.Count != 0);
            }
        }

        #endregion /properties



        #region fields ****************************************************

        private MenuItemCollection _menuItems;

        #endregion /fields



        #region constructor ***********************************************

        /// <summary>
        /// Internal, so only types in this assembly can derive from Menu.
        /// </summary>
        internal Menu()
        {
            try
            {
                // The collection gets this menu as owner so added items receive it as their
                // parent.
                _menuItems = new MenuItemCollection(this);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Menu", exc);
            }
        }

        #endregion /constructor

    }
}
