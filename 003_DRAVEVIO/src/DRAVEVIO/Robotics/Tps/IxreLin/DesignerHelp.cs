/*
 * Guards against designing a control whose assembly version differs from the one the surrounding
 * design was built with. checkVersionCompatibility walks from the component and its parent to
 * their types, assemblies, assembly names and versions. If any step yields null, or there is no
 * parent, it writes a trace line and returns without checking. It then skips the comparison when
 * both the entry assembly and the designer found below match the name prefixes tested there.
 * Otherwise it compares the two versions through CheckVersion and throws on a mismatch. The
 * designers in this namespace call it from their Initialize methods, so the exception surfaces
 * during designer initialization.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace DRAVEVIO.Robotics.Tps.IxreLin
{
    /// <summary>
    /// Contains help functions for designers.
    /// </summary>
    abstract class DesignerHelp
    {
        /// <summary>
        /// Check compatibility between the component's and its parent components' designer.
        /// </summary>
        internal static void checkVersionCompatibility(IComponent component, IComponent componentParent)
        {
            // The component's own assembly version is treated as the toolbox version and the
            // parent's as the version in source code.
            System.Type t = component.GetType();
            if (t == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get type for {0}", component.ToString()));
                return;
            }

            Assembly asm = t.Assembly;
            if (asm == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get assembly for {0}", component.ToString()));
                return;
            }

            AssemblyName assemblyName = asm.GetName();
            if (assemblyName == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get assembly name for {0}", component.ToString()));
                return;
            }

            Version versionToolbox = assemblyName.Version;
            if (versionToolbox == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get version for {0}", component.ToString()));
                return;
            }

            // A null parent ends the method here after a trace line, so nothing is thrown and no
            // comparison takes place.
            if (componentParent == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get parent for {0}", component.ToString()));
                return;
            }
            t = componentParent.GetType();
            if (t == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get parent type for {0}", component.ToString()));
                return;
            }
            asm = t.Assembly;
            if (asm == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get parent assembly for {0}", component.ToString()));
                return;
            }
            assemblyName = asm.GetName();
            if (assemblyName == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get parent assembly name for {0}", component.ToString()));
                return;
            }
            Version versionSource = assemblyName.Version;
            if (versionSource == null)
            {
                Trace.WriteLine(string.Format("DRAVEVIOControlDesign::checkVersionCompatibility Unable to get parent version for {0}", component.ToString()));
                return;
            }

            // The skip below can apply only when the process entry assembly's full name starts
            // with the tested prefix. GetEntryAssembly may return null, and then the version
            // comparison always runs.
            Assembly entryAsm = Assembly.GetEntryAssembly();
            if (entryAsm != null)
            {
                if (entryAsm.FullName.StartsWith("RobotStudio,"))
                {
                    System.ComponentModel.Design.IDesigner parentDesigner = null;
                    // The parent's designer is preferred, and the component's own designer is used
                    // only when the parent has no site. In either case the designer comes from the
                    // site's container, and none is found when that container is not an
                    // IDesignerHost.
                    if (componentParent != null && componentParent.Site != null)
                    {
                        System.ComponentModel.Design.IDesignerHost parentDesignerHost = componentParent.Site.Container as System.ComponentModel.Design.IDesignerHost;
                        if (parentDesignerHost != null)
                        {                            
                            parentDesigner = parentDesignerHost.GetDesigner(componentParent);
                        }
                    }
                    else if (component != null && component.Site != null)
                    {
                        System.ComponentModel.Design.IDesignerHost designerHost = component.Site.Container as System.ComponentModel.Design.IDesignerHost;
                        if (designerHost != null)
                        {
                            parentDesigner = designerHost.GetDesigner(component);
                        }
                    }

                    // When the found designer's assembly name starts with this prefix, the method
                    // returns without comparing versions.
                    if(parentDesigner != null && parentDesigner.GetType().Assembly.FullName.StartsWith("DRAVEVIOScreenMakerControlDesigner,"))
                    {
                        return;
                    }
                }
            }

            // On a mismatch, an exception carries both versions in its message to the caller's
            // Initialize.
            if (!CheckVersion(versionToolbox, versionSource))
            {
                string msgStr = string.Empty;
                msgStr = "DRAVEVIO SDK control version conflict\n\n" +
                    "- Version in source code: " + versionSource.ToString() + "\n" +
                    "- Version in toolbox: " + versionToolbox.ToString();

                throw new Exception(msgStr + "\n\nPlease reinstall DRAVEVIO SDK controls to the toolbox and check the path for all the referenced DRAVEVIO assemblies!");
            }
        }

        /// <summary>
        /// Accepts v1 (toolbox) only when its Major and Minor equal v2's (source) and its Build is
        /// at least v2's, ignoring Revision. For example, 5.12.3 against 5.12.1 passes, 5.12.0
        /// against 5.12.1 fails, and 5.13.0 against 5.12.9 fails.
        /// </summary>
        private static bool CheckVersion(Version v1, Version v2)
        {
            bool valid = false;
            if(v1.Major == v2.Major && 
               v1.Minor == v2.Minor &&
               v1.Build >= v2.Build)
            {
                valid = true;
            }

            return valid;
        }
    }
}
