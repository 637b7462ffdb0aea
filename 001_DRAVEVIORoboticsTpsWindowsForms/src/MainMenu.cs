/*
 * Adds a link to a CommandBar to the abstract Menu, starting as null. Code in the assembly sets
 * the internal field, while the property only reads it.
 */
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Summary description for MainMenu.
	/// </summary>
	public class MainMenu : Menu
	{
        #region properties ************************************************

        internal CommandBar CommandBar
        {
            get
            {
                return _commandBar;
            }
        }

        #endregion /properties



        #region fields ****************************************************

        internal CommandBar _commandBar;

        #endregion /fields



        #region constructor ***********************************************

        public MainMenu()
		{
            _commandBar = null;
        }

        #endregion /constructor

    }
}
