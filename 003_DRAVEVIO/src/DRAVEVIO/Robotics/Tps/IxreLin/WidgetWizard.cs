/*
 * Adds two template replacement tokens when the wizard run starts: the SDK bin folder, found
 * through the registry, and the version of the assembly that holds this class. The install lookup
 * needs the version first, because the registry key path is built from its major and minor parts.
 * The remaining IWizard hooks do nothing, and every project item is accepted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.VisualStudio.TemplateWizard;
using EnvDTE;
using Microsoft.Win32;

namespace DRAVEVIO.Robotics.Tps.IxreLin
{
  public class WidgetWizard : IWizard
  {
    #region Private Fields
    private const string FPSDK_REGKEY = @"SOFTWARE\DRAVEVIO\Robotics IT\Applications\SDK\FP SDK {0}.{1:D2}";
    #endregion

    #region Public Methods

    public void BeforeOpeningFile(ProjectItem projectItem)
    {
    }

    public void ProjectFinishedGenerating(Project project)
    {
    }

    public void ProjectItemFinishedGenerating(ProjectItem projectItem)
    {
    }

    public void RunFinished()
    {
    }

    public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
    {
      // Any failure in the lookups, including Dictionary.Add throwing on a token already present,
      // is shown to the user as the full exception text.
      bool wizardCancelled = false;
      try
      {
        string sdkAssemblyPath = GetSDKAssemblyPath();
        string verNum = GetSDKAssemblyVersion();
        replacementsDictionary.Add("$sdkassemblypath$", sdkAssemblyPath);
        replacementsDictionary.Add("$sdkinfoversion$", verNum);
      }
      catch (Exception e)
      {
        wizardCancelled = true;
        MessageBox.Show(e.ToString());
      }
      if (wizardCancelled)
      {
        // Thrown outside the catch block so the template engine stops creating the project rather
        // than going on without the tokens.
        throw new WizardCancelledException("Wizard was cancelled by user");
      }
    }

    public bool ShouldAddProjectItem(string filePath)
    {
      return true;
    }
    #endregion // Public Methods

    #region Private Methods
    private string GetVSEnvSettingPath()
    {
      string programFilePath = Application.StartupPath;
      RegistryKey vsRegistryKey = Registry.LocalMachine;
      // Reads the Visual Studio 9.0 ProductDir and returns a quoted vcvarsall.bat path followed by
      // the x86 argument; a missing key throws.
      vsRegistryKey = vsRegistryKey.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0\Setup\VS");
      if (vsRegistryKey != null)
      {
        string VSInstallPath = vsRegistryKey.GetValue("ProductDir").ToString();
        string vsEnvSetting = @"""" + VSInstallPath + @"\VC\vcvarsall.bat"" x86";
        return vsEnvSetting;
      }
      throw new Exception("Can not find Microsoft Visual Studio");
    }

    private string GetInstallLocation()
    {
      RegistryKey installPath = Registry.LocalMachine;

      // We need the SDK version in the "SOFTWARE\DRAVEVIO..." path below
      string versionNo = GetSDKAssemblyVersion();

      // An empty version string splits into one element, so indexing [1] throws, and RunStarted
      // turns that into a cancel.
      string[] versionStrings = versionNo.Split('.');
      Int32 versionFromAssemblyMinor = Convert.ToInt32(versionStrings[1]);
      string keyPath = string.Format(FPSDK_REGKEY, versionStrings[0], versionFromAssemblyMinor);
      installPath = installPath.OpenSubKey(keyPath);
      if (installPath != null)
      {
        string sdkInstallLocation = installPath.GetValue("InstallLocation").ToString();
        // The trailing backslash lets GetSDKAssemblyPath append bin\ directly, e.g. C:\SDK becomes
        // C:\SDK\bin\; an empty value stays empty, giving just bin\.
        if (sdkInstallLocation != string.Empty)
        {
          if (!sdkInstallLocation.EndsWith(@"\"))
          {
            sdkInstallLocation += @"\";
          }
        }
        installPath.Close();
        return sdkInstallLocation;
      }
      throw new Exception("Cannot find install location!");
    }

    private string GetSDKAssemblyPath()
    {
      string dllPath = GetInstallLocation();
      dllPath += @"bin\";
      return dllPath;
    }

    private string GetSDKAssemblyVersion()
    {
      // Uses the runtime type, so a subclass reports its own assembly's version. Each failed step
      // logs a trace line and returns an empty string; on success the result has four parts, e.g.
      // 6.8.0.0.
      Type type = this.GetType();
      if (type == null)
      {
        Trace.WriteLine(string.Format("DRAVEVIOControlDesign::GetSDKAssemblyVersion Unable to get type for {0}", this.ToString()));
        return string.Empty;
      }
      Assembly asm = type.Assembly;
      if (asm == null)
      {
        Trace.WriteLine(string.Format("DRAVEVIOControlDesign::GetSDKAssemblyVersion Unable to get assembly for {0}", this.ToString()));
        return string.Empty;
      }
      AssemblyName asmName = asm.GetName();
      if (asmName == null)
      {
        Trace.WriteLine(string.Format("DRAVEVIOControlDesign::GetSDKAssemblyVersion Unable to get assembly name for {0}", this.ToString()));
        return string.Empty;
      }
      Version asmVersion = asmName.Version;
      if (asmVersion == null)
      {
        Trace.WriteLine(string.Format("DRAVEVIOControlDesign::GetSDKAssemblyVersion Unable to get version for {0}", this.ToString()));
        return string.Empty;
      }
      return asmVersion.ToString();
    }
    #endregion // Private Methods
  }
}
