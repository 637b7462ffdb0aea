/*
 * Shows the menu as a pop-up form next to a TPS control and takes that form down when it loses
 * focus. Show builds a new MenuFrm on each call, raises PopUp, shows the form and only then hooks
 * its LostFocus. MenuLostFocus unhooks itself, disposes and closes that form, and passes the lost
 * focus on through the menu's own LostFocus event. Failures in these steps go to ExceptionHandler
 * rather than out to the caller.
 */
using System;
using System.Drawing;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Summary description for ContextMenu.
    /// </summary>
    public class ContextMenu : Menu
    {
        #region events ****************************************************

        /// <summary>
        /// Raised after a shown menu form has lost focus and been closed, with this menu as sender.
        /// </summary>
        internal event EventHandler LostFocus;

        public event EventHandler PopUp;

        #endregion /events



        #region positions *************************************************

        internal System.Windows.Forms.Control _sourceControl;

        #endregion /positions



        #region constructor ***********************************************

        public ContextMenu()
        {
            _sourceControl = null;
            LostFocus = null;
        }

        #endregion /constructor



        #region methods ***************************************************

        private void MenuLostFocus(object sender, EventArgs e)
        {
            try
            {
                MenuFrm menuFrm = (MenuFrm)sender ;
                // Unhooking first means the handler is not left attached to the disposed form.
                menuFrm.LostFocus -=new EventHandler(MenuLostFocus);
                menuFrm.Dispose();
                menuFrm.Close();
                if (LostFocus != null)
                {
                    LostFocus(this, e);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "MenuLostFocus", exc);
            }
        }

        /// <summary>
        /// Raises the PopUp event.
        /// </summary>
        /// <param name="e"></param>
        protected internal virtual void OnPopUp(EventArgs e)
        {
            try
            {
                if (PopUp != null)
                {
                    PopUp(this, e);
                }
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "OnPopUp", exc);
            }
        }

        public void Show(TpsControl control, Point pos)
        {
            try
            {
                MenuFrm frm = new MenuFrm(control, this, pos, false, 120);
                frm.Font = control.Font;
                // PopUp fires after the form is built but before it is visible.
                OnPopUp(EventArgs.Empty);
                frm.Show();
                frm.LostFocus += new EventHandler(MenuLostFocus);
            }
            catch (Exception exc)
            {
                ExceptionHandler.GenerateException(this, "Show", exc);
            }
        }

        #endregion /methods

    }
}
