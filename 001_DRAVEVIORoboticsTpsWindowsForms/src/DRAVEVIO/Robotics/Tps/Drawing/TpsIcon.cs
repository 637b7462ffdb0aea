/*
 * Serves a fixed set of named images, each read through one shared TpsResourceManager by a
 * hard-coded resource file name. The static constructor creates that manager before any property
 * can run, so callers need no setup step. Every getter repeats one pattern: call GetImage with its
 * file name, pass any exception to ExceptionHandler.GenerateException, and fall through to null if
 * that handler returns. The class keeps no image of its own, so each read asks the manager again.
 */
using System;
using System.Drawing;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Drawing
{
    /// <summary>
    /// Abstract with only a private constructor, so outside code can neither create nor derive from
    /// it; every member is static.
    /// </summary>
    public abstract class TpsIcon
    {
        /// <summary>
        /// Source name handed to ExceptionHandler together with each member name, marking where a
        /// failure came from.
        /// </summary>
        private const string _THIS = "TpsIcon.cs";

        /// <summary>
        /// Never called inside this class; it exists only to block construction.
        /// </summary>
        private TpsIcon()
        {
            //No actions
        }

        /// <summary>
        /// Runs once, before the first access to any static property, so _tpsRM is in place before
        /// any GetImage call.
        /// </summary>
        static TpsIcon()
        {           
            try
            {
                // A failure here leaves _tpsRM null, and each later getter then fails inside its
                // own try block.
                _tpsRM = new TpsResourceManager();
            }
            catch(GeneralException ge)
            {
                // A GeneralException goes to ReThrowException, kept apart from the general case
                // below, which goes to GenerateException.
                ExceptionHandler.ReThrowException(_THIS, "TpsIcon", ge);
            }
            catch(Exception e)
            {
                ExceptionHandler.GenerateException(_THIS, "TpsIcon", e);
            }
        }

        /// <summary>
        /// Warning image, read from the resource named "tpu-waringSign16.png"; the lookup uses this
        /// string as written.
        /// </summary>
        public static Image Warning
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-waringSign16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get Warning", e);
                }
                // Reached only when GenerateException returns instead of throwing, so callers of
                // every getter here must cope with a null image.
                return null;
            }
        }

        /// <summary>
        /// Error image from "tpu-error16.png"; each read calls GetImage again rather than reusing
        /// an earlier result.
        /// </summary>
        public static Image Error
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-error16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get Error", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Information image from "tpu-information16.png"; failures are reported under the name
        /// "get Info".
        /// </summary>
        public static Image Info
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-information16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get Info", e);
                }
                return null;
            }
        }        

        /// <summary>
        /// Login image from "login_32.png", the one resource here without a "tpu-" or "Tps" prefix
        /// besides the tree and select-button images.
        /// </summary>
        public static Image Login
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("login_32.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get Login", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Motion pointer image, read from "tpu-IRB16.png".
        /// </summary>
        public static Image MotionPointer
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-IRB16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get MotionPointer", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Pressed state of the select button, a GIF ("selectbutton48down.gif"), while its released
        /// partner below is a PNG.
        /// </summary>
        public static Image SelectButtonDown
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("selectbutton48down.gif");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get SelectButtonDown", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Released state of the select button, "selectbutton48up.png"; pairs with
        /// SelectButtonDown.
        /// </summary>
        public static Image SelectButtonUp
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("selectbutton48up.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get SelectButtonUp", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Backup image "TpsBackup.png"; BackupPressed supplies the pressed variant.
        /// </summary>
        public static Image Backup
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsBackup.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get Backup", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Pressed variant of Backup, read from "TpsBackupPressed.png".
        /// </summary>
        public static Image BackupPressed
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsBackupPressed.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get BackupPressed", e);
                }
                return null;
            }
        }

        /// <summary>
        /// JoystickLock reads "TpsJoystickLockUnlocked.png"; the returned image is whatever that
        /// resource holds.
        /// </summary>
        public static Image JoystickLock
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsJoystickLockUnlocked.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get JoystickLock", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Selected variant of JoystickLock, read from "TpsJoystickLockUnlockedSel.png".
        /// </summary>
        public static Image JoystickLockSel
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsJoystickLockUnlockedSel.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get JoystickLockSel", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Details-view image for open/save, "TpsOpenSaveDetails.png"; the "Sel" property below is
        /// its selected form.
        /// </summary>
        public static Image OpenSaveDetails
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsOpenSaveDetails.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get OpenSaveDetails", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Selected form of OpenSaveDetails, "TpsOpenSaveDetailsSel.png".
        /// </summary>
        public static Image OpenSaveDetailsSel
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsOpenSaveDetailsSel.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get OpenSaveDetailsSel", e);
                }

                return null;
            }
        }

        /// <summary>
        /// List-view image for open/save, "TpsOpenSaveList.png".
        /// </summary>
        public static Image OpenSaveList
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsOpenSaveList.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get OpenSaveList", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Selected form of OpenSaveList, "TpsOpenSaveListSel.png".
        /// </summary>
        public static Image OpenSaveListSel
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsOpenSaveListSel.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get OpenSaveListSel", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Unselected radio image "tps-radioempty.png"; RadioSelected gives the checked state.
        /// </summary>
        public static Image RadioEmpty
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tps-radioempty.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get RadioEmpty", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Checked radio image "tps-radioselected.png".
        /// </summary>
        public static Image RadioSelected
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tps-radioselected.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get RadioSelected", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Restore button image, a PNG ("TpsRestore.png").
        /// </summary>
        public static Image RestoreButton
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsRestore.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get RestoreButton", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Pressed restore button, stored as a GIF ("TpsRestorePressed.gif") unlike its PNG
        /// released state.
        /// </summary>
        public static Image RestoreButtonPressed
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("TpsRestorePressed.gif");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get RestoreButtonPressed", e);
                }
                return null;
            }
        }

        /// <summary>
        /// Jogging image from "tpu-Jogging32.png".
        /// </summary>
        public static Image Jogging
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-Jogging32.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get Jogging", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Green program pointer, "tpu-programPointerG16.png"; red and yellow variants follow with
        /// R and Y in the name.
        /// </summary>
        public static Image ProgramPointerGreen
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-programPointerG16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get ProgramPointerGreen", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Red program pointer, "tpu-programPointerR16.png".
        /// </summary>
        public static Image ProgramPointerRed
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-programPointerR16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get ProgramPointerRed", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Yellow program pointer, "tpu-programPointerY16.png".
        /// </summary>
        public static Image ProgramPointerYellow
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-programPointerY16.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get ProgramPointerYellow", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Active robot image, "tpu-RobotActive.png"; RobotInActive is its counterpart.
        /// </summary>
        public static Image RobotActive
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-RobotActive.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get RobotActive", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Inactive robot image, "tpu-RobotInactive.png"; note the lower-case "i" in the file name
        /// differs from the property name.
        /// </summary>
        public static Image RobotInActive
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tpu-RobotInactive.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get RobotInActive", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Tree node dot, "tree-dot.png"; TreeMinus and TreePlus give the collapse and expand
        /// marks.
        /// </summary>
        public static Image TreeDot
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tree-dot.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get TreeDot", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Tree minus mark, "tree-minus.png".
        /// </summary>
        public static Image TreeMinus
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tree-minus.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get TreeMinus", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Tree plus mark, "tree-plus.png".
        /// </summary>
        public static Image TreePlus
        {
            get
            {
                try
                {
                    return _tpsRM.GetImage("tree-plus.png");
                }
                catch (Exception e)
                {
                    ExceptionHandler.GenerateException(_THIS, "get TreePlus", e);
                }

                return null;
            }
        }

        /// <summary>
        /// Shared by every getter; assigned only in the static constructor and left null if
        /// creating the manager failed without the handler throwing.
        /// </summary>
        private static TpsResourceManager _tpsRM;
    }
}
