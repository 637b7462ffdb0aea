using System.Reflection;
using Microsoft.Win32;

using DRAVEVIO.Robotics.Taf.Base;

namespace DRAVEVIO.Robotics.GTPU.SDK.Tools
{
    #region internal classes

    /// <summary>
    /// Contains FTP parameters.
    /// </summary>
    internal struct FtpMessage
    {
        /// <summary>
        /// Code and message pair as a mutable value type, so setting a property on a copy does not
        /// change the original.
        /// </summary>
        private int _code;
        private string _msg;

        /// <summary>
        /// Makes a new FTP message.
        /// </summary>
        /// <param name="code">The code in the message.</param>
        /// <param name="message"> The message</param>
        public FtpMessage(int code, string message)
        {
            _code = code;
            _msg = message;
        }

        /// <summary>
        /// Represents the FTP parameter code.
        /// </summary>
        public int Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Represents the FTP parameter message.
        /// </summary>
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }

    /// <summary>
    /// Contains FTP struct.
    /// </summary>
    internal struct FtpInfo
    {
        FtpMessage _prelog;
        FtpMessage _postlog;
        string[] _data;

        /// <summary>
        /// Make a new FTP-info struct.
        /// </summary>
        /// <param name="prelog">Preceding text result from FTP response.</param>
        public FtpInfo(FtpMessage prelog)
        {
            _prelog = prelog;
            _data = null;
            // Postlog starts with code -1 and an empty message, marking it as not yet received;
            // Data stays null until set.
            _postlog = new FtpMessage(-1, string.Empty);
        }

        /// <summary>
        /// Represents the preceding text from FTP response.
        /// </summary>
        public FtpMessage Prelog
        {
            get { return _prelog; }
            set { _prelog = value; }
        }

        /// <summary>
        /// Text run in the FTP session.
        /// </summary>
        public string[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Represents the post text from FTP response.
        /// </summary>
        public FtpMessage Postlog
        {
            get { return _postlog; }
            set { _postlog = value; }
        }
    }

    /// <summary>
    /// Contains TAC view parameters.
    /// </summary>
    internal struct TacViewInfo
    {
        /// <summary>
        /// Value type: copies returned from properties or passed by value are independent, which is
        /// why the builder fills it through an out parameter.
        /// </summary>
        private string _btnText;
        private string _btnImage;
        private TacContainerType _ctnType;

        private string _panelText;
        private string _panelImage;
        private TacStartPanelItemTag _panelItemTag;
        private string _asmName;
        private string _controlType;
        private TacStartupMode _startupmode;

        /// <summary>
        /// Null means resources are derived from AssemblyName as [name].resources.dll; any non-null
        /// value, even empty, is used as given.
        /// </summary>
        private string _resourceAsmName;
        /// <summary>
        /// Set from the same source as ControlType, so the generated class name and the wrapped
        /// type name always share the last segment.
        /// </summary>
        private string _classname;

        /// <summary>
        /// False by default, so a TacViewInfo not filled from an attribute produces a non-closeable
        /// view.
        /// </summary>
        private bool _closeable;

        /// <summary>
        /// Represents the startup mode for the TAC view.
        /// </summary>
        public TacStartupMode StartupMode
        {
            get { return _startupmode; }
            set { _startupmode = value; }
        }

        /// <summary>
        /// Represents the text shown on the TAC button.
        /// </summary>
        public string ButtonText
        {
            get { return _btnText; }
            set { _btnText = value; }
        }
        
        /// <summary>
        /// Represents the picture resource for the button.
        /// </summary>
        public string ButtonImage
        {
            get { return _btnImage; }
            set { _btnImage = value; }
        }

        /// <summary>
        /// Contains TAC container type for view.
        /// </summary>
        public TacContainerType TacContainerType
        {
            get { return _ctnType; }
            set { _ctnType = value; }
        }

        /// <summary>
        /// Represent the text shown on the start-panel button.
        /// </summary>
        public string PanelText
        {
            get { return _panelText; }
            set { _panelText = value; }
        }

        /// <summary>
        /// Represents the path to an image shown on the start-panel button.
        /// </summary>
        public string PanelImage
        {
            get { return _panelImage; }
            set { _panelImage = value; }
        }

        /// <summary>
        /// Represents the tag placing the view in a predefined menu on the start-panel.
        /// </summary>
        public TacStartPanelItemTag PanelItemTag
        {
            get { return _panelItemTag; }
            set { _panelItemTag = value; }
        }

        /// <summary>
        /// Name of the assembly where the view is located.
        /// </summary>
        public string AssemblyName
        {
            get { return _asmName; }
            set { _asmName = value; }
        }

        /// <summary>
        /// Optional name of the resource-assembly where the rasources are located.
        /// Null if the assembly containing the view holds the resources. 
        /// </summary>
        public string ResourceAssemblyName
        {
            get { return _resourceAsmName; }
            set { _resourceAsmName = value; }
        }

        /// <summary>
        /// The complete classname (including namespaces) of the view.
        /// </summary>
        public string ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }

        /// <summary>
        /// Represents the class name the generated view class is named after.
        /// </summary>
        public string ClassName
        {
            get { return _classname; }
            set { _classname = value; }
        }

        /// <summary>
        /// Represents if an SDKView can be closed
        /// Only visible in SDKView context menu 
        /// </summary>
        public bool Closeable
        {
            get { return _closeable; }
            set { _closeable = value; }
        }
    }
    #endregion
}
