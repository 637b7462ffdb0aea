using DRAVEVIO.Robotics.Tps.Resources;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms {

  #region Menu Item Class

  /// <summary>
  /// <para>
  /// Represents an individual item that is displayed within a Menu. 
  /// </para>
  /// </summary>
  public class MenuItem: Menu {
    #region Private Fields
    #region Private Menu Item Constants
    /// <summary>
    /// A text of "-" turns the item into a separator (see Text).
    /// </summary>
    private string _text = string.Empty;
    private int _width;         // Width of the menu.
    internal int _height;    // Height of the menu.
    internal int _left;   // Left offset from main menu screen.
    internal int _top;    // Top offset from main menu screen.
    private Image _image;     // Image associated with the MenuItem.
    private Image _imageSelected; // Image associated when MenuItem is selected.
    private bool _pressed;    // Pressed or not.
    private bool _enabled;    // Enabled or disabled.
    private bool _toggle;     // Toggle or not.
    private bool _checked;    // Checked or not.
    private bool _dockRight;    // Dock to the right or not.
    internal bool _break;     // Break in the menu Item or not.
    internal Menu _parent;      // Parent Submenu or not.
    internal int _offsetLeft;
    #endregion
    #endregion // Private Fields

    #region Public Methods
    /// <summary>
    /// Initializes a new instance of the <see cref="MenuItem"/> class.
    /// </summary>
    public MenuItem() {
      _offsetLeft = 0;
      _checked = false;
      _dockRight = false;
      _toggle = false;
      _pressed = false;
      _enabled = true;
      _width = 128;
      _height = 14;
      _left = _top = 0;
    }
    public MenuItem(string text)
      : this() {
      Text = text;
    }
    /// <summary>
    /// The event generated when a MenuItem is clicked.
    /// </summary>
    public event EventHandler Click;
    protected virtual void OnClick(EventArgs e) {
      // Wrap the EventHandler generation in a try-catch
      // block so that any Exceptions thrown get trapped and
      // reported properly.
      if (Click != null) {
        // Shows the wait cursor while handlers run and restores the default cursor even if one
        // throws. Handler exceptions are reported, not rethrown.
        try {
          Cursor.Current = Cursors.WaitCursor;
          Click(this, e);
        } catch (Exception ex) {
          ExceptionHandler.GenerateException(this, "OnClick", ex);
        }
        finally {
          Cursor.Current = Cursors.Default;
        }
      }
    }
    /// <summary>
    /// The event that is generated when the menu pops up.
    /// </summary>
    public event EventHandler PopUp;
    protected virtual void OnPopUp(EventArgs e) {
      try {
        if (PopUp != null) {
          PopUp(this, EventArgs.Empty);
        }
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "OnPopUp", ex);
      }
    }
    internal void PerformPopUp() {
      try {
        OnPopUp(EventArgs.Empty);
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "PerformPopUp", ex);
      }
    }
    public void PerformClick() {
      try {
        OnClick(EventArgs.Empty);
      } catch (Exception ex) {
        ExceptionHandler.GenerateException(this, "PerformClick", ex);
      }
    }
    #endregion
    #region Private properties
    private Point Location {
      get { return new Point(Left, _top); }
    }
    /// <summary>
    /// Items directly under a MainMenu take the command bar's height, which overwrites _height on
    /// each read.
    /// </summary>
    private int Height {
      get {
        if (Parent is MainMenu) {
          MainMenu main = TopMainMenu;
          _height = main.CommandBar.Height;
        }
        return _height;
      }
    }
    private int Left {
      get { return _left; }
    }
    private int Top {
      get { return _top; }
    }
    private Rectangle Bounds {
      get { return new Rectangle(Left, 0, Width, Height); }
    }
    #endregion // Private properties
    #region Public properties
    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>The text.</value>
    public string Text {
      get { return _text; }
      set {
        try {
          if (_text != value) {
            // The owning command bar is repainted before the new text is stored.
            MainMenu main = TopMainMenu;
            if (main != null && main.CommandBar != null) {
              main.CommandBar.Invalidate();
            }
            _text = value;
            // Separator status always follows the text, so setting "-" makes the item a break, and
            // any other text clears it.
            _break = (_text == "-");
          }
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "set Text", e);
        }
      }
    }
    /// <summary>
    /// Gets the parent.
    /// </summary>
    /// <value>The parent.</value>
    public Menu Parent {
      get { return _parent; }
    }
    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    /// <value>The index.</value>
    public int Index {
      get {
        try {
          Menu menu = Parent;
          if (menu != null) {
            return menu.MenuItems.IndexOf(this);
          }
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "get Index", e);
        }
        return -1;
      }
      set {
        try {
          Menu menu = Parent;
          // Moves this item to position value within its parent. It is removed first and then
          // reinserted, and the command bar is asked to lay out its items again.
          if (menu != null && value < menu.MenuItems.Count && value != Index) {
            // The move only happens when value is below the item count and differs from the
            // current index.
            menu.MenuItems.RemoveAt(Index);
            ((IList)menu.MenuItems).Insert(value, this);
            MainMenu main = TopMainMenu;
            if (main != null && main.CommandBar != null) {
              main.CommandBar._needCalculateItems = true;
            }
          }
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "set Index", e);
        }
      }
    }

    internal CommandBar.Behaviour Behaviour {
      get {
        if (IsParent) {
          return CommandBar.Behaviour.Menu;
        } else if (_toggle) {
          return CommandBar.Behaviour.Toggle;
        }
        return CommandBar.Behaviour.Command;
      }
    }
    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    /// <value>The width.</value>
    public int Width {
      get { return _width; }
      set {
        try {
          if (_width != value) {
            MainMenu main = TopMainMenu;
            if (main != null && main.CommandBar != null) {
              main.CommandBar._needCalculateItems = true;
            }
            _width = value;
          }
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "set Width", e);
        }
      }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MenuItem"/> is pressed.
    /// </summary>
    /// <value><c>true</c> if pressed; otherwise, <c>false</c>.</value>
    public bool Pressed {
      get { return _pressed; }
      set {
        try {
          if (_pressed != value) {
            MainMenu main = TopMainMenu;
            if (main != null && main.CommandBar != null) {
              main.CommandBar.Invalidate();
            }
            _pressed = value;
          }
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "set Pressed", e);
        }
      }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MenuItem"/> is enabled.
    /// </summary>
    /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
    public bool Enabled {
      get { return _enabled; }
      set {
        try {
          if (_enabled != value) {
            MainMenu main = TopMainMenu;
            if (main != null && main.CommandBar != null) {
              main.CommandBar.Invalidate();
            }
          }
          // Stored even when unchanged. Only a real change repaints the command bar.
          _enabled = value;
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "set Enabled", e);
        }
      }
    }
    /// <summary>
    /// Gets or sets the image displayed as a button.
    /// </summary>
    /// <value>The image.</value>
    public Image Image {
      get { return _image; }
      set { _image = value; }
    }
    /// <summary>
    /// Gets or sets the image that is displayed when the button is selected.
    /// This can be used to show a button being pressed like a power button in the
    /// pressed position.
    /// </summary>
    /// <value>The selected image.</value>
    public Image ImageSelected {
      get { return _imageSelected; }
      set { _imageSelected = value; }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MenuItem"/> is checked.
    /// </summary>
    /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
    public bool Checked {
      get { return _checked; }
      set { _checked = value; }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this instance is toggle.
    /// </summary>
    /// <value><c>true</c> if toggle; otherwise, <c>false</c>.</value>
    public bool Toggle {
      get { return _toggle; }
      set { _toggle = value; }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="MenuItem"/> is 
    /// docked to the left of the right side of the menu bar.
    /// </summary>
    /// <value><c>true</c> if DockToRight; otherwise, <c>false</c>.</value>
    public bool DockToRight {
      get { return _dockRight; }
      set {
        try {
          if (_dockRight != value) {
            MainMenu main = TopMainMenu;
            if (main != null && main.CommandBar != null) {
              main.CommandBar._needCalculateItems = true;
            }
            _dockRight = value;
            // Invalidation follows the stored change, so the repaint sees the new docking side.
            if (main != null && main.CommandBar != null) {
              main.CommandBar.Invalidate();
            }
          }
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "set DockToRight", e);
        }
      }
    }
    #endregion // Public properties
    #region Internal Properties
    /// <summary>
    /// Climbs parents until a MainMenu is found. A ContextMenu ancestor or a repeated parent
    /// (cycle) yields null.
    /// </summary>
    internal MainMenu TopMainMenu {
      get {
        try {
          Menu menu = _parent;
          ArrayList set = new ArrayList();
          while (menu != null && !(menu is MainMenu)) {
            if (set.Contains(menu) || menu is ContextMenu) {
              return null;
            }
            set.Add(menu);
            // Every non-MainMenu, non-ContextMenu parent is assumed to be a MenuItem here.
            menu = (menu as MenuItem).Parent;
          }
          return (menu as MainMenu);
        } catch (Exception e) {
          ExceptionHandler.GenerateException(this, "get TopMainMenu", e);
        }
        return null;
      }
    }
    #endregion // Internal properties
  }

  #endregion // Menu Item

}
