// Stand-in for the pendant runtime's DRAVEVIO.Robotics.Taf.Base assembly: the container, start
// panel and startup kinds, the attributes and the interfaces that landerel and the view proxies
// it generates use. Only the members they call.
using System;

namespace DRAVEVIO.Robotics.Taf.Base
{
    /// <summary>
    /// The pendant container a view is placed in.
    /// </summary>
    public enum TacContainerType
    {
        SystemView,
        FileView,
        ConfigurationView
    }

    /// <summary>
    /// The start panel menu a view is placed in.
    /// </summary>
    public enum TacStartPanelItemTag
    {
        Main,
        File,
        Config
    }

    /// <summary>
    /// When a view is started.
    /// </summary>
    public enum TacStartupMode
    {
        Manual,
        Automatic
    }

    /// <summary>
    /// Describes the taskbar button of a view class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TacAttribute : Attribute
    {
        private TacContainerType _containerType;
        private string _buttonText;
        private string _buttonImage;
        private TacStartupMode _startupMode;

        public TacAttribute(TacContainerType containerType, string buttonText, string buttonImage)
        {
            _containerType = containerType;
            _buttonText = buttonText;
            _buttonImage = buttonImage;
        }

        public TacContainerType ContainerType
        {
            get { return _containerType; }
        }

        public string ButtonText
        {
            get { return _buttonText; }
        }

        public string ButtonImage
        {
            get { return _buttonImage; }
        }

        public TacStartupMode StartupMode
        {
            get { return _startupMode; }
            set { _startupMode = value; }
        }
    }

    /// <summary>
    /// Describes the start panel entry of a view class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TacStartPanelInfoAttribute : Attribute
    {
        private string _text;
        private string _assembly;
        private string _type;
        private string _imagePath = string.Empty;
        private TacStartPanelItemTag _itemTag;
        private string _resourceAssembly;
        private string _resourceBaseName;
        private bool _closeable = true;

        public TacStartPanelInfoAttribute(string text, string assembly, string type)
        {
            _text = text;
            _assembly = assembly;
            _type = type;
        }

        public string Text
        {
            get { return _text; }
        }

        public string Assembly
        {
            get { return _assembly; }
        }

        public string Type
        {
            get { return _type; }
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set { _imagePath = value; }
        }

        public TacStartPanelItemTag ItemTag
        {
            get { return _itemTag; }
            set { _itemTag = value; }
        }

        public string ResourceAssembly
        {
            get { return _resourceAssembly; }
            set { _resourceAssembly = value; }
        }

        public string ResourceBaseName
        {
            get { return _resourceBaseName; }
            set { _resourceBaseName = value; }
        }

        public bool Closeable
        {
            get { return _closeable; }
            set { _closeable = value; }
        }
    }

    /// <summary>
    /// Installs and uninstalls a view in the pendant.
    /// </summary>
    public interface ITacSetup
    {
        bool Install(object tafSite, object initData);
        void Uninstall();
    }

    /// <summary>
    /// Activates and deactivates a view.
    /// </summary>
    public interface ITacActivation
    {
        void Activate();
        void Deactivate();
    }

    /// <summary>
    /// Gives a view a new context.
    /// </summary>
    public interface ITacContext
    {
        void InitNewContext(object o);
    }
}
