using System;

namespace DRAVEVIO.Robotics.Tps.Taf
{
    /// <summary>
    /// This class is used to describe a Tps View using attributes. The
    /// attribute is then applied to the assembly containing the Tps View
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class TpsViewAttribute : Attribute 
    {
        private string _text;
        private string _image;
        private string _startPanelImage;
        private string _assemblyName;
        private string _tpsViewClassName;
        private StartPanelLocation _startPanelLocation;
        private TpsViewType _type;
        private string _resourceAssembly;
        private TpsViewStartupTypes _startupType;
        private bool _closeable = true;

        /// <summary>
        /// Constructor without resourceAssembly (unlocalized resources)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="stDRAVEVIOMenuImagePath"></param>
        /// <param name="stTaskbarImagePath"></param>
        /// <param name="assemblyName"></param>
        /// <param name="tpsViewClassName"></param>
        /// <param name="startPanelLocation"></param>
        /// <param name="tpsViewType"></param>
        public TpsViewAttribute(
            string text,
            string stDRAVEVIOMenuImagePath,
            string stTaskbarImagePath,
            string assemblyName,
            string tpsViewClassName,
            StartPanelLocation startPanelLocation,
            TpsViewType tpsViewType)
        {
            // The taskbar image goes to _image and the menu image to _startPanelImage, which is
            // the reverse of the order the parameters are declared in.
            _text = text;
            _image = stTaskbarImagePath;
            _startPanelImage = stDRAVEVIOMenuImagePath;
            _assemblyName = assemblyName;
            // IndexOf is case-sensitive and matches ".dll" anywhere in the name, so "View.DLL"
            // becomes "View.DLL.dll" while "My.dllTools" is left unchanged. A null assemblyName
            // throws NullReferenceException here.
            if (_assemblyName.IndexOf(".dll") == -1)
            {
                // Example: "MyView" becomes "MyView.dll", and "MyView.dll" stays as it is.
                _assemblyName += ".dll";
            }
            _tpsViewClassName = tpsViewClassName;

            // This constructor never sets _resourceAssembly, so ResourceAssembly returns null.
            _startPanelLocation = startPanelLocation;
            _type = tpsViewType;
        }

        /// <summary>
        /// Constructor with localized resources
        /// </summary>
        /// <param name="text"></param>
        /// <param name="stDRAVEVIOMenuImagePath"></param>
        /// <param name="stTaskbarImagePath"></param>
        /// <param name="assemblyName"></param>
        /// <param name="tpsViewClassName"></param>
        /// <param name="startPanelLocation"></param>
        /// <param name="tpsViewType"></param>
        /// <param name="resourceAssembly"></param>
        public TpsViewAttribute(
            string text,
            string stDRAVEVIOMenuImagePath,
            string stTaskbarImagePath,
            string assemblyName,
            string tpsViewClassName,
            StartPanelLocation startPanelLocation,
            TpsViewType tpsViewType,
            string resourceAssembly)
        {
            _text = text;
            _image = stTaskbarImagePath;
            _startPanelImage = stDRAVEVIOMenuImagePath;
            _assemblyName = assemblyName;
            // This is the same ".dll" rule as in the first constructor, so both constructors give
            // the same AssemblyName for the same input.
            if (_assemblyName.IndexOf(".dll") == -1)
            {
                _assemblyName += ".dll";
            }
            _tpsViewClassName = tpsViewClassName;

            _startPanelLocation = startPanelLocation;
            _type = tpsViewType;
            // The resource assembly name is stored as given, and no ".dll" is added to it.
            _resourceAssembly = resourceAssembly;
        }
        /// <summary>
        /// The text that should be shown for the Tps View
        /// </summary>
        public string Text
        {
            get { return _text; }
        }
        /// <summary>
        /// The path to the bitmap that should be shown for the Tps View in the DRAVEVIO menu
        /// </summary>
        public string DRAVEVIOMenuImagePath
        {
            // Text, the image paths and TpsViewClassName come back exactly as passed in, with no
            // checks. Only AssemblyName is changed from its input.
            get { return _startPanelImage; }
        }
        /// <summary>
        /// The path to the bitmap that should be shown for the Tps View in the taskbar
        /// </summary>
        public string TaskBarImagePath
        {
            get { return _image; }
        }
        /// <summary>
        /// The name of the assembly containing the compiled Tps View
        /// </summary>
        public string AssemblyName
        {
            get { return _assemblyName; }
        }
        /// <summary>
        /// The name of the Tps View
        /// </summary>
        public string TpsViewClassName
        {
            get { return _tpsViewClassName; }
        }
        
        /// <summary>
        /// Determines if the Tps View should be shown in the left or right
        /// side in the DRAVEVIO menu
        /// </summary>
        public StartPanelLocation StartPanelLocation
        {
            get { return _startPanelLocation; }
        }
        /// <summary>
        /// Determines what type of Tps View it is. It may be static, dynamic or no taskbar button.
        /// </summary>
        public TpsViewType TpsViewType
        {
            get { return _type; }
        }
        /// <summary>
        /// The name of the resource assembly that contains strings and images for a specific language 
        /// </summary>
        public string ResourceAssembly
        {
            get { return _resourceAssembly; }
        }

        /// <summary>
        /// The startup type of the TpsView. If defined StartupTypes.Automatic, the TpsView will be started when Client Tasks are started. 
        /// Default is Manual startup
        /// </summary>
        public TpsViewStartupTypes StartupType
        {
            // No constructor sets this value, so it stays Manual, the first enum member with value
            // 0, unless the named attribute argument StartupType is given.
            get { return _startupType; }
            set { _startupType = value; }
        } 

        /// <summary>
        /// Determines if the Tps View can be closed. Default is true, set with the named argument Closeable.
        /// </summary>
        public bool Closeable
        {
            get { return _closeable; }
            set { _closeable = value; }
        }
    }
    /// <summary>
    /// Determines if the Tps View should be shown in the left or right side in the DRAVEVIO menu.
    /// </summary>
    public enum StartPanelLocation
    {
        /// <summary>
        /// The Tps View should be shown to the right in the DRAVEVIO menu
        /// </summary>
        Right,
        /// <summary>
        /// The Tps View shold be shown to the left in the DRAVEVIO menu
        /// </summary>
        Left,
        /// <summary>
        /// The Tps View should be shown in the File menu
        /// </summary>
        File,
        /// <summary>
        /// The Tps View should be shown in the Settings menu
        /// </summary>
        Settings
    }
    /// <summary>
    /// Determines the Tps Views type.
    /// </summary>
    public enum TpsViewType
    {
        /// <summary>
        /// The Tps View does not have any taskbar button.
        /// </summary>
        Invisible,
        /// <summary>
        /// The Tps View has a taskbar button that is always visible
        /// </summary>
        Static,
        /// <summary>
        /// The Tps View has a taskbar button that only is visible when the view is active/activated
        /// </summary>
        Dynamic,
        /// <summary>
        /// The Tps View is a file view
        /// </summary>
        File,
        /// <summary>
        /// The Tps View is a settings view
        /// </summary>
        Settings
    }
    /// <summary>
    /// Determines the Tps Views startup type. Default is Manual
    /// </summary>
    public enum TpsViewStartupTypes
    {
        /// <summary>
        /// The Tps View is shown when the user clicks on the view in the DRAVEVIO menu
        /// </summary>
        Manual,
        /// <summary>
        /// The Tps View is automaticaly activation when Client tasks are started.
        /// </summary>
        Automatic
    }
}
