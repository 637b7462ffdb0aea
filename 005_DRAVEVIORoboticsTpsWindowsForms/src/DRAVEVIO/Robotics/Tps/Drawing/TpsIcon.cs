/*
 * Exposes a fixed set of named images as static read-only properties, each of which asks the
 * ResourceLoader singleton for the icon stored under a string key on every read. The class keeps
 * no state of its own, so whatever GetIcon returns for a key, including its handling of a key it
 * does not know, goes straight to the caller. Most keys match the property name, but a few do not.
 */
using System.Drawing;
using DRAVEVIO.Robotics.Tps.Resources;


namespace DRAVEVIO.Robotics.Tps.Drawing {
  /// <summary>
  /// Summary description for TpsIcon.
  /// </summary>
  public abstract class TpsIcon {

    /// <summary>
    /// The class is abstract, so this constructor only runs for a derived type; all the icon
    /// members are static and need no instance.
    /// </summary>
    public TpsIcon() {
    }

    /// <summary>
    /// Every getter here follows the same pattern: no field is kept, and each read makes a fresh
    /// call to ResourceLoader.Instance().GetIcon with the literal key.
    /// </summary>
    public static Image Warning{
      get{return( ResourceLoader.Instance().GetIcon("Warning") );}
    }
    public static Image Error{
      get{return( ResourceLoader.Instance().GetIcon("Error") );}
    }
    public static Image Info{
      get{return( ResourceLoader.Instance().GetIcon("Info") );}
    }
    public static Image Login{
      get{return( ResourceLoader.Instance().GetIcon("Login") );}
    }
    public static Image MotionPointer {
      get{return( ResourceLoader.Instance().GetIcon("MotionPointer") );}
    }
    public static Image SelectButtonDown {
      get{return( ResourceLoader.Instance().GetIcon("SelectButtonDown") );}
    }
    public static Image SelectButtonUp {
      get{return( ResourceLoader.Instance().GetIcon("SelectButtonUp") );}
    }
    public static Image Backup {
      get{return( ResourceLoader.Instance().GetIcon("Backup") );}
    }
    public static Image BackupPressed{
      get{return( ResourceLoader.Instance().GetIcon("BackupPressed") );}
    }
    public static Image JoystickLock {
      get{return( ResourceLoader.Instance().GetIcon("JoystickLock") );}
    }
    public static Image JoystickLockSel {
      get{return( ResourceLoader.Instance().GetIcon("JoystickLockSel") );}
    }
    public static Image OpenSaveDetails {
      get{return( ResourceLoader.Instance().GetIcon("OpenSaveDetails") );}
    }
    public static Image OpenSaveDetailsSel {
      get{return( ResourceLoader.Instance().GetIcon("OpenSaveDetailsSel") );}
    }
    public static Image OpenSaveList {
      get{return( ResourceLoader.Instance().GetIcon("OpenSaveList") );}
    }
    public static Image OpenSaveListSel {
      get{return( ResourceLoader.Instance().GetIcon("OpenSaveListSel") );}
    }
    public static Image RadioEmpty {
      get{return( ResourceLoader.Instance().GetIcon("RadioEmpty") );}
    }
    public static Image RadioSelected {
      get{return( ResourceLoader.Instance().GetIcon("RadioSelected") );}
    }
    public static Image RestoreButton {
      get{return( ResourceLoader.Instance().GetIcon("RestoreButton") );}
    }
    public static Image RestoreButtonPressed {
      get{return( ResourceLoader.Instance().GetIcon("RestoreButtonPressed") );}
    }
    /// <summary>
    /// The key is "Joggs", not the property name, so renaming the property does not change which
    /// resource is loaded.
    /// </summary>
    public static Image Jogging {
      get{return( ResourceLoader.Instance().GetIcon("Joggs") );}
    }
    public static Image ProgramPointerGreen {
      get{return( ResourceLoader.Instance().GetIcon("ProgramPointerGreen") );}
    }
    public static Image ProgramPointerRed {
      get{return( ResourceLoader.Instance().GetIcon("ProgramPointerRed") );}
    }
    public static Image ProgramPointerYellow {
      get{return( ResourceLoader.Instance().GetIcon("ProgramPointerYellow") );}
    }
    public static Image RobotActive {
      get{return( ResourceLoader.Instance().GetIcon("RobotActive") );}
    }
    /// <summary>
    /// RobotInActive reads the resource stored under "RobotIcon", while RobotActive uses its own
    /// name as the key.
    /// </summary>
    public static Image RobotInActive {
      get{return( ResourceLoader.Instance().GetIcon("RobotIcon") );}
    }
    public static Image TreeDot {
      get{return( ResourceLoader.Instance().GetIcon("TreeDot") );}
    }
    public static Image TreeMinus {
      get{return( ResourceLoader.Instance().GetIcon("TreeMinus") );}
    }
    public static Image TreePlus {
      get{return( ResourceLoader.Instance().GetIcon("TreePlus") );}
    }
    
  }
}
