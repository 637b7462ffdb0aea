// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Tps.SDK.Base assembly: the base class of
// the view proxies that landerel generates, and their id attribute. Only the members they call.
using System;
using System.IO;
using System.Reflection;

using DRAVEVIO.Robotics.Tps.Taf;

namespace DRAVEVIO.Robotics.Tps.SDK.Base
{
    /// <summary>
    /// Wraps a Tps view: loads the view's assembly from the proxy's folder, creates the view and
    /// hands each call on to its ITpsViewSetup, ITpsViewActivation and ITpsViewContext.
    /// </summary>
    public class SDKViewWrapper
    {
        private string _assemblyName;
        private string _controlType;
        private object _view;

        public SDKViewWrapper(string assemblyName, string controlType)
        {
            _assemblyName = assemblyName;
            _controlType = controlType;
        }

        public bool Install(object tafSite, object initData)
        {
            string dir = Path.GetDirectoryName(GetType().Assembly.Location);
            Assembly asm = Assembly.LoadFrom(Path.Combine(dir, _assemblyName));
            _view = Activator.CreateInstance(asm.GetType(_controlType, true));

            ITpsViewSetup setup = _view as ITpsViewSetup;
            return setup == null || setup.Install(tafSite, initData);
        }

        public void Uninstall()
        {
            ITpsViewSetup setup = _view as ITpsViewSetup;
            if (setup != null)
                setup.Uninstall();
            IDisposable disposable = _view as IDisposable;
            if (disposable != null)
                disposable.Dispose();
            _view = null;
        }

        public void Activate()
        {
            ITpsViewActivation activation = _view as ITpsViewActivation;
            if (activation != null)
                activation.Activate();
        }

        public void Deactivate()
        {
            ITpsViewActivation activation = _view as ITpsViewActivation;
            if (activation != null)
                activation.Deactivate();
        }

        public void InitNewContext(object o)
        {
            ITpsViewContext context = _view as ITpsViewContext;
            if (context != null)
                context.NewContext(o);
        }
    }

    /// <summary>
    /// Ties a proxy to the view assembly it was built from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GtpuAsmIdAttribute : Attribute
    {
        private string _id;

        public GtpuAsmIdAttribute(string id)
        {
            _id = id;
        }

        public string Id
        {
            get { return _id; }
        }
    }
}
