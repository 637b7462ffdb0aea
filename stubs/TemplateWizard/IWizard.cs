// Stands in for Visual Studio's template wizard interface (Microsoft.VisualStudio.TemplateWizard),
// which IxreLin's WidgetWizard implements: the interface, the run kind and the cancel exception.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    public enum WizardRunKind
    {
        AsNewProject,
        AsNewItem,
        AsMultiProject
    }

    public interface IWizard
    {
        void BeforeOpeningFile(ProjectItem projectItem);
        void ProjectFinishedGenerating(Project project);
        void ProjectItemFinishedGenerating(ProjectItem projectItem);
        void RunFinished();
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);
        bool ShouldAddProjectItem(string filePath);
    }

    public class WizardCancelledException : Exception
    {
        public WizardCancelledException(string message) : base(message)
        {
        }
    }
}
