/*
 * A bar control that draws a row of clickable items taken from a MainMenu's item collection and
 * paints each one by its Behaviour: as a command button, as a menu header with a triangle
 * indicator, or as a toggle. OnPaint draws into an offscreen bitmap through ReCreateImage.
 * ReCreateImage first lays items out again when _needCalculateItems is set, then draws the items
 * and their text. Mouse handlers find the item under the cursor using the same left-to-right walk
 * (each item's _offsetLeft, then its Width), update Pressed states, raise clicks and open a
 * MenuFrm popup for Menu items. The brush, pen and fonts are created once and shared by every draw
 * method, so each method sets the brush color before it uses it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using System.Drawing.Imaging;
using DRAVEVIO.Robotics;
using DRAVEVIO.Robotics.Tps;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
  /// <summary>
  /// Summary description for CommandBar.
  /// </summary>
  [System.ComponentModel.Designer("DRAVEVIO.Robotics.Tps.IxreLin.CommandBarDesigner, IxreLin")]
  public class CommandBar : TpsControl
  {
  	#region Fields
    
	/// <summary>
	/// Border thickness in pixels; pressed fills are inset by this amount inside a fill in the
	/// border color.
	/// </summary>
	private int _borderSize;
	/// <summary>
	/// The menu indicator triangle is twice this value wide and this value tall, and this many
	/// pixels are kept free at the right of each item's text area.
	/// </summary>
	private int _arrowsize;
		
	// Colors
	private Color _cmdBarBorderColor;
	private Color _cmdBarBgColor;
	private Color _cmdBarPressedColor;
	private Color _cmdBarDisabledColor;
	/// <summary>
	/// Pixels of this color in item images are keyed to transparent through _imageAttribute.
	/// </summary>
	private Color _cmdBarImageTransparanceColor;
		
	private ImageAttributes _imageAttribute;
	private Font _smallerFont;
	
	/// <summary>
	/// One brush shared by all fills and text; its color is reassigned before each use.
	/// </summary>
	private SolidBrush _solidBrush;
	private Pen _pen;
	/// <summary>
	/// Index of the item handled by the last mouse-down, or -1 for none; UnPressAllButtons resets
	/// it.
	/// </summary>
	private int _lastCmdItem;
	/// <summary>
	/// Set by MenuLostFocus and cleared by every paint, so a mouse-down on the header of a popup
	/// that was just closed can tell that it should not reopen it.
	/// </summary>
	private bool _menuFormClosing;
		
	private MainMenu _mainMenu;
	/// <summary>
	/// The open popup, or null; a non-null value means the next mouse-down closes it first.
	/// </summary>
	private MenuFrm _menu;
	
	/// <summary>
	/// Set when the menu or its items change; the next paint reads it and recomputes the dock
	/// offsets.
	/// </summary>
	internal bool _needCalculateItems;
	
	// measureString algorithm to split text into rows
	private TpsAlgorithms _tpsAlg;
		
	#endregion

  	#region Enums
  	
  	/// <summary>
  	/// Command items fire on mouse-up, Menu items open a popup on mouse-down, and Toggle items fire
  	/// on every mouse-down, both when pressing and when releasing.
  	/// </summary>
  	internal enum Behaviour
  	{
  		Command,
  		Menu,
  		Toggle
  	}
		
	#endregion 
	
	#region Properties

	public MainMenu Menu
	{
		get 
		{
			return _mainMenu;
		}
		set 
		{
			try
			{
				// Assigning the same instance does nothing, so the Change handler is never
				// subscribed twice.
				if (_mainMenu != value)
				{
					_needCalculateItems = true;
					// The old menu's back-reference and Change subscription are removed first, so
					// later edits to that menu no longer repaint this bar.
					if (_mainMenu != null)
					{
						_mainMenu._commandBar = null;
						_mainMenu.MenuItems.Change -= new System.EventHandler(this.MenuItems_Change);
					}
					
					_mainMenu = value;
					
					if (_mainMenu != null)
					{
						_mainMenu._commandBar = this;
						_mainMenu.MenuItems.Change += new System.EventHandler(this.MenuItems_Change);
					}
					
					this.Invalidate();
				}
			}
			catch(Exception ex)
			{
				// Exceptions from the swap are passed to GenerateException together with the name
				// of this member.
				DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "set Menu", ex);
			}
		}
	}
		
	/// <summary>
	/// Shortcut for "CmdBar.Menu.MenuItems"
	/// </summary>
	public MenuItemCollection MenuItems
	{
		// Dereferences Menu directly, so a NullReferenceException is thrown while Menu is null.
		get { return this.Menu.MenuItems; }
	}

	private Color BorderColor
	{
		get {return _cmdBarBorderColor;}
		set {_cmdBarBorderColor = value;}
	}

    private Color BgColor
	{
		get {return _cmdBarBgColor;}
		set 
		{
			_cmdBarBgColor = value;
			// Copied into BackColor because ReCreateImage fills the background from BackColor, not
			// from this field.
			this.BackColor = _cmdBarBgColor;
		}
	}

	private Color PressedColor
	{
		get {return _cmdBarPressedColor;}
		set {_cmdBarPressedColor = value;}
	}

	private Color DisabledColor
	{
		get {return _cmdBarDisabledColor;}
		set {_cmdBarDisabledColor = value;}
	}

	private int BorderSize
	{
		get {return _borderSize;}
		set {_borderSize = value;}
	}
	#endregion

	#region Events
	
	//Define the event implementation.
	internal event System.EventHandler MenuItemChange;
	
	#endregion	
	
	#region Event handling
		
	/// <summary>
	/// Marks the layout stale, queues a repaint and forwards the original sender to MenuItemChange
	/// listeners with empty event args.
	/// </summary>
	private void MenuItems_Change(object sender, System.EventArgs e)
	{
		try
		{
			_needCalculateItems = true;
			this.Invalidate();
			
			// Skipped when no listener has subscribed.
			if (MenuItemChange != null)
			{
				// Invokes the delegates.
				MenuItemChange(sender, System.EventArgs.Empty);
			} 
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.HandleException(this, "MenuItems_Change", ex);
		}
	}
	#endregion

	#region Constructors
	
    /// <summary>
    /// Order matters: the colors are set before _initDrawing because SetColorKey reads the
    /// transparency color. The Menu setter runs after _needCalculateItems is cleared and sets it
    /// back to true, so the first paint computes the layout.
    /// </summary>
    public CommandBar()
    {
      try
      {
      
		// -1 means no item has been pressed yet.
		_lastCmdItem = -1;
      
      	//set the border size to be at least 1
		_borderSize = 1;
		
		_arrowsize = 8;
			
		_cmdBarBorderColor = Color.Black;
		_cmdBarBgColor = System.Drawing.Color.Silver;
		_cmdBarPressedColor = System.Drawing.Color.White;
		_cmdBarDisabledColor = System.Drawing.Color.Gray;
		_cmdBarImageTransparanceColor = Color.Magenta;

		this.BackColor = _cmdBarBgColor;

		// CmdBar is default of Width 640, Height 43
		this.Width = 640;
		this.Height = 43;
		
      	_initDrawing();
      	
      	_needCalculateItems = false;  
      	_tpsAlg = new TpsAlgorithms();
      	
      	this.Menu = new MainMenu();

		this.Name = "CmdBar";
		
      }
      catch (Exception ex)
      {
   		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "CommandBar", ex);
      }
    }
    #endregion
    
    #region Public methods
	   
    #endregion

	#region Private methods
		
	
	/// <summary>
	/// Hit-tests with the same walk DrawCmdBarItems uses. Example: Width 640, items 100, 100 (dock
	/// offset 340) and 100: the second item spans 440–540, so X=450 returns its Index, leftCorner
	/// 440 and argsItem.X 10. The hit rectangle covers the full height. A miss returns -1 with
	/// leftCorner 0.
	/// </summary>
	private int GetIndexPressed(MouseEventArgs e, out MouseEventArgs argsItem, out int leftCorner)
	{
		int itemLeftCorner = 0;
		Rectangle cmdBarRec;
		argsItem = null;
		
		try
		{
			foreach (MenuItem item in _mainMenu.MenuItems)
			{
				itemLeftCorner += item._offsetLeft;
				
				cmdBarRec = new Rectangle(itemLeftCorner, 0, item.Width, this.Height);
				if (cmdBarRec.Contains(e.X, e.Y))
				{
					argsItem = new MouseEventArgs(MouseButtons.None, 1, 
														e.X - itemLeftCorner, e.Y, -1);

					leftCorner = itemLeftCorner;
					return item.Index;
				}
				itemLeftCorner += item.Width;
			}
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "GetIndexPressed", ex);
		}
		
		leftCorner = 0;
		argsItem = null;
		return -1;
	}
		
	/// <summary>
	/// Gives the first DockToRight item all the leftover width as _offsetLeft, which pushes it and
	/// every item after it against the right edge. With widths 100, 100 (docked) and 100 on a 640
	/// bar, the total is 300, so the offset is 340 and the items start at 0, 440 and 540. If the
	/// items are wider than the bar, the offset is negative.
	/// </summary>
	private void ResizeCmdBarItems()
	{
		try
		{
			if (_mainMenu == null)
				return;
					
			_needCalculateItems = false;
			int dockedIndex = -1;
			int leftLength = 0;
			int rightLength = 0;
			bool dockedRight = false;
			for (int i = 0; i < _mainMenu.MenuItems.Count; i++)
			{
				MenuItem item = _mainMenu.MenuItems[i];
				// Resets every offset so that an item docked in an earlier layout does not keep a
				// stale gap.
				item._offsetLeft = 0;
				if (dockedRight)
					rightLength += item.Width;
				else
					leftLength += item.Width;

				// Only can be true once.
				if (item.DockToRight && !dockedRight)
				{
					// The docked item's own width has already been added to leftLength; only the
					// items after it go into rightLength. Both sums add up to the total width.
					dockedRight = true;
					dockedIndex = i;
				}
			}	
			
			// There is leftover space dock to right is enabled
			if (dockedIndex != -1)
			{
				_mainMenu.MenuItems[dockedIndex]._offsetLeft = Width - leftLength - rightLength;
			}
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "ResizeCmdBarItems", ex);
		}
	}

    private void _initDrawing()
    {
      try
      {
		this._solidBrush = new System.Drawing.SolidBrush(Color.Black);
		this._pen = new System.Drawing.Pen(Color.Black);		

  		this.Font = TpsFont.CommandBarFont;
  		// A 9pt bold font of the same family, used when the normal font needs more than two rows.
  		this._smallerFont = new System.Drawing.Font(this.Font.Name, 9, FontStyle.Bold);
  		
  		this._imageAttribute = new ImageAttributes();
  		
  		//special key color is transparent, 
  		_imageAttribute.SetColorKey(this._cmdBarImageTransparanceColor, this._cmdBarImageTransparanceColor);
  	}
      catch (Exception ex)
      {
   		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "_initDrawing", ex);
      }
    }
    
    /// <summary>
    /// Paints the whole bar into the given graphics: the background, a border one pixel smaller
    /// than the client area (a pen rectangle reaches X+Width and Y+Height), then the items.
    /// </summary>
    private void ReCreateImage(System.Drawing.Graphics g)
    {
    	try
    	{
      	//have to draw the border right and bottom to not draw outside the clientRectangle
		System.Drawing.Rectangle border = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, 
				this.ClientRectangle.Width - 1, this.ClientRectangle.Height -1);
		
		//draw the background
		this._solidBrush.Color = this.BackColor;
		g.FillRectangle(_solidBrush, this.ClientRectangle);
		
		//draw the border
		this._pen.Color = this._cmdBarBorderColor;
		g.DrawRectangle(_pen, border);
		// Have to check this in onPaint otherwise below stuff wont be painted.
		if (this._needCalculateItems)
			ResizeCmdBarItems();                     
		
		this.DrawCmdBarItems(g);
     
   	}
    	catch (Exception ex)
    	{
      		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "ReCreateImage", ex);
    	}
    }
    
    /// <summary>
    /// x is the item's left corner from GetIndexPressed; it is passed to the popup with the item's
    /// width. PopUp is raised before the form is shown.
    /// </summary>
    private void OpenMenu(int index, int x)
    {
    	try
		{
			Point p = new Point(x, 0);
			MenuFrm frm = new MenuFrm(this, _mainMenu.MenuItems[index], p, true, _mainMenu.MenuItems[index].Width); 
			frm.Font = this.Font;
			_mainMenu.MenuItems[index].PerformPopUp();
			
			frm.Show();
			// Subscribed after Show; MenuLostFocus removes this subscription again and closes the
			// form.
			frm.LostFocus += new EventHandler(MenuLostFocus);
			_menu = frm;
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "OpenMenu", ex);
		}
	}
    
    /// <summary>
    /// Called both by the popup's LostFocus and directly by OnMouseDown. Setting _menu to null
    /// first turns a second call for the same popup into a trace message only.
    /// </summary>
    private void MenuLostFocus(object sender, EventArgs e)
    {
    	try
		{
			if (_menu != null)
			{
				_menu = null;
				MenuFrm frm = (MenuFrm)sender;
				frm.LostFocus -= new EventHandler(MenuLostFocus);
				// Lets OnMouseDown skip reopening when the click that closed the popup landed on
				// its own header.
				_menuFormClosing = true;
				
				// Only the item pressed last is unpressed and invalidated.
				if (_lastCmdItem >= 0)
					this.UnPressButton(_lastCmdItem);
					
				frm.Close();
				frm.Dispose();
			}
			else
			{
				DRAVEVIO.Robotics.Diagnostics.Trace.WriteInternalDRAVEVIO(String.Format("[CommandBar] Menu already closed .... [{0}]\n", 
				System.Environment.TickCount));
			}
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.HandleException(this, "MenuLostFocus", ex);
		}
	}

    
    /// <summary>
    /// Clears Pressed on every item whose Toggle is false, so toggled items stay down. It
    /// invalidates only if something changed and resets _lastCmdItem even when there is no menu.
    /// </summary>
    private void UnPressAllButtons()
    {
    	try
    	{
			bool redraw = false;
			_lastCmdItem = -1;
			if (_mainMenu == null)
			return;
			
			for(int i=0;i<_mainMenu.MenuItems.Count;i++)
			{
				MenuItem item = _mainMenu.MenuItems[i];
				if (!item.Toggle && item.Pressed)
				{
					item.Pressed = false;
					redraw = true;
				}
			}
			
			if (redraw)
			this.Invalidate();
						
		}
    	catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "UnPressAllButtons", ex);
		}
    }
    
    /// <summary>
    /// Recomputes the item's left edge as the sum of Width + _offsetLeft over earlier items plus
    /// its own offset (for the third item above: 100 + 440 = 540) and invalidates only that
    /// rectangle.
    /// </summary>
    private void UnPressButton(int index)
    {
   		try
    	{
			int itemLeftCorner = 0;
			MenuItem item = _mainMenu.MenuItems[index];
			item.Pressed =  false;
			
			// Calculate indent offset
			for (int i = 0; i < index; i++)
			{
				itemLeftCorner +=  _mainMenu.MenuItems[i].Width + _mainMenu.MenuItems[i]._offsetLeft;
			}
			
			// Account for right-dock offset of item that we are unpressing
			itemLeftCorner += item._offsetLeft;
			
			Rectangle cmdBarRec;
			cmdBarRec = new Rectangle(itemLeftCorner, 0, item.Width, this.Height);
			Invalidate(cmdBarRec);				
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "UnPressButton", ex);
		}
    }

		
	

    #endregion
   
   #region Overrides
   protected override void Dispose (bool disposing)
   {
   	try
   	{
   		// The guard keeps a second Dispose call from disposing the shared drawing objects twice.
   		if (!this.IsDisposed)
   		{
   			if (disposing)
			{		
				// Releases pressed state before the brush, pen, font and image attributes owned by
				// this control are disposed.
				this.UnPressAllButtons();
				
				this._solidBrush.Dispose();
				
				this._pen.Dispose();
				
				this._smallerFont.Dispose();
				
				this._imageAttribute.Dispose();
				
			}
			base.Dispose (disposing);
		}
   		
   	}
   	catch(Exception ex)
   	{
   		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "Dispose", ex);
   	}
   }
   
  	//Event handler for double buffering
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    /// <summary>
    /// Builds a new client-sized bitmap on every paint, draws into it and copies it to the screen
    /// in one step; the bitmap and its graphics are disposed in finally.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
		
		Bitmap bmp = null;
		Graphics g = null;
		try
		{
			//will get a number overflow error sometimes if width / height is < 1
			if (this.ClientSize.Width == 0 || this.ClientSize.Height == 0)
			{
				// The Bitmap constructor rejects zero dimensions, so a 1x1 buffer stands in while
				// the control has no size.
				bmp = new Bitmap(1, 1);
			}
			else
			{
				bmp = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			}
			
			//get te graphics object from the buffer image
			g = Graphics.FromImage(bmp);
			
			//paint the buffer
			_menuFormClosing = false;
			// Any repaint ends the window in which a header click counts as closing the popup.
			ReCreateImage(g);
        
			e.Graphics.DrawImage(bmp, 0, 0);
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.HandleException(this, "OnPaint", ex);
		}
		finally
		{
			if (bmp != null)
			{
				bmp.Dispose();
				bmp = null;
			}
			
			if (g != null)
			{
				g.Dispose();
				g = null;
			}
		}
    }
        
    
    /// <summary>
    /// Any click on the bar first closes an open popup. Clicks outside all items go to the base
    /// class, and disabled items are ignored.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
    	try
    	{
			if (_menu != null)
				this.MenuLostFocus(_menu, EventArgs.Empty);
				
			MouseEventArgs argsItem;
			int leftCorner;	
			
      		//Calculate which item was pressed
			int index = this.GetIndexPressed(e, out argsItem, out leftCorner);
			if (index == -1)
			{
				base.OnMouseDown (e);
				return;
			}
			
			MenuItem item = _mainMenu.MenuItems[index];
			if (!item.Enabled)
				return;
				
			//if the command has a CommandBar.Behaviour.Toggle property, we have to switch it on or off
			if (item.Pressed)
			{
				item.Pressed = false;
				
				switch (item.Behaviour)
				{
					case CommandBar.Behaviour.Menu:
					{
						// Standard behaviour.
  						this.UnPressAllButtons();
  						this.Refresh();
						break;
					}
					
					case CommandBar.Behaviour.Toggle:
						this.Refresh();
						item.PerformClick();
						break;
				}
			}				
				
			else if (item.Text.Length != 0 || item.Image != null)
			{
					
				if (!item.Enabled)
					return;
					
				switch (item.Behaviour)
				{

					case CommandBar.Behaviour.Command:
					{
					    // Command items only show as pressed here; the click fires on mouse-up.
					    this.UnPressAllButtons();
						item.Pressed = true;
						this.Refresh();
						
						break;
					}
						
					case CommandBar.Behaviour.Menu:
					{
						// Trick since Popup-Menu clicks close the menu without
						// setting any Focus events.
						// when the popup form is open, close it if you click on
						// the same header.
						if (_lastCmdItem == index && _menuFormClosing)
						{
							_menuFormClosing = false;
							return;
						}
						this.UnPressAllButtons();
						item.Pressed = true;
  						// Click is raised before the popup opens, at the item's left corner.
  						item.PerformClick();
						this.OpenMenu(index, leftCorner);
						this.Refresh();
						
						break;
					}
					
					case CommandBar.Behaviour.Toggle:
					{
						this.UnPressAllButtons();
						item.Pressed = true;
						this.Refresh();
						item.PerformClick();
						break;
					}

				}
			}//if Text.Length != 0 || Image != null
		
			// Recorded after UnPressAllButtons has reset it to -1.
			_lastCmdItem = index;
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.HandleException(this, "OnMouseDown", ex);
		}
    }
    
    
    
    /// <summary>
    /// A Command click fires only if the button is released over a pressed Command item. After
    /// that, the last item is unpressed if it is a Command item, so a press that is dragged off the
    /// item ends without a click.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
    	try
    	{
			MouseEventArgs argsItem;
			int leftCorner;	
			
			//Calculate which item was pressed
			int index = this.GetIndexPressed(e, out argsItem, out leftCorner);
        	if (index == -1)
			{
				base.OnMouseUp (e);
			}
			else
			{
				MenuItem item = _mainMenu.MenuItems[index];
				if (item.Pressed)
				{
					switch (item.Behaviour)
					{
						case CommandBar.Behaviour.Command:
						{   
							item.Pressed = false;
							this.UnPressAllButtons();
							item.PerformClick();               
							this.Refresh();
							break;
						}
					}//switch behaviour
				}//if item pressed
			}
			
			if(_lastCmdItem > -1)
			{
				if(_mainMenu.MenuItems[_lastCmdItem].Behaviour == CommandBar.Behaviour.Command)
				{
					UnPressButton(_lastCmdItem);
					this.Refresh();
				}
			}
  			
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.HandleException(this, "OnMouseUp", ex);
		}
    }
    
    protected override void OnEnabledChanged(System.EventArgs e)
    {
    	try
    	{
			base.OnEnabledChanged (e);
			// Repaints because text and arrows switch to the disabled color while the bar is
			// disabled.
			Invalidate();
		}
		catch(Exception ex)
		{
			DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.HandleException(this, "OnEnabledChanged", ex);
		}
    }

   #endregion

	#region Drawing methods
		
	/// <summary>
	/// Walks the items left to right, adding each _offsetLeft before drawing. It stores each item's
	/// left edge and height for the popup, then draws the pressed frame, the indicator, the image
	/// and the wrapped text.
	/// </summary>
	private void DrawCmdBarItems(System.Drawing.Graphics g)
    {
		try
		{
			int itemLeftCorner = 0;
    		
    		if (_mainMenu == null)
				return;
			
			if (_mainMenu.MenuItems.Count > 0)
			{
				
				Rectangle itemNameRect = new Rectangle(0, 0, 0, ClientRectangle.Height);
    			
				for (int i= 0; i < _mainMenu.MenuItems.Count; i++)
				{
					MenuItem item = _mainMenu.MenuItems[i];
					itemLeftCorner += item._offsetLeft;

					//draw the header body
					int itemX = itemLeftCorner;
					int itemY = ClientRectangle.Y;
					int itemWidth = item.Width;
					int itemHeight = ClientRectangle.Height;
					int verticalArrowMenu = itemY + _arrowsize / 2;
				
					// Used to show "popup" menu.
					item._left = itemLeftCorner;
					item._height = itemHeight;
					
					switch (item.Behaviour)
					{
						case CommandBar.Behaviour.Command:
						{
							if (item.Pressed)
							{
								//fill the inside rect
								_solidBrush.Color = BorderColor;
								// A full fill in the border color with a smaller fill inside it
								// leaves a frame _borderSize wide; with size 1 on a 100x43 item,
								// the inner fill is 98x41 at y 1.
								g.FillRectangle(_solidBrush, itemX, itemY, itemWidth, itemHeight);
                                        
								_solidBrush.Color = PressedColor;
								g.FillRectangle(_solidBrush, itemX + _borderSize, itemY + _borderSize,
										itemWidth - (_borderSize * 2), itemHeight - (_borderSize * 2));
 							}
							break;
						}
						
						case CommandBar.Behaviour.Menu:
						{
							if (item.Pressed)
							{
								//fill the inside rect
								_solidBrush.Color = this._cmdBarBorderColor;
								g.FillRectangle(_solidBrush, itemX, itemY, itemWidth, itemHeight);
                                        
								//the inner rectangle is bigger vertically to extands above the border
								_solidBrush.Color = PressedColor;
								// The Menu fill starts at y 0 and is _borderSize shorter, so there
								// is no top frame: 98x42 for the same item.
								g.FillRectangle(_solidBrush, itemX + _borderSize, itemY, 
										itemWidth - (_borderSize * 2), itemHeight - _borderSize);
									
								// The triangle spans from 24 to 8 pixels left of the item's right
								// edge and from y 4 to 12 with the default size 8; pressed items
								// point down, unpressed items point up.
								DrawMenuIndicator(g, new Point(itemX + itemWidth - this._arrowsize, verticalArrowMenu), false, item.Enabled);
							}
							else
							{
							DrawMenuIndicator(g, new Point(itemX + itemWidth - this._arrowsize, verticalArrowMenu), true, item.Enabled);
							}
							break;
						}
						
						case CommandBar.Behaviour.Toggle:
						{
							if (item.Pressed)
							{
							//fill the inside rect
							_solidBrush.Color = BorderColor;
							g.FillRectangle(_solidBrush, itemX, itemY, itemWidth, itemHeight);
                            
							_solidBrush.Color = PressedColor;
							g.FillRectangle(_solidBrush, itemX + _borderSize, itemY + _borderSize,
									itemWidth - (_borderSize * 2), itemHeight - (_borderSize * 2));
							DrawMenuIndicator(g, new Point(itemX + itemWidth - this._arrowsize, verticalArrowMenu), false, item.Enabled);
							}
							else
							{
							DrawMenuIndicator(g, new Point(itemX + itemWidth - this._arrowsize, verticalArrowMenu), true, item.Enabled);
							}
							break;
						}	
					}//switch 
					
					if (item.Image != null)
					{
						Image theImage;
						// ImageSelected replaces Image only while the item is pressed and
						// ImageSelected is set.
						if (item.Pressed && item.ImageSelected != null)
						{
							theImage = item.ImageSelected;
						}
						else
						{
							theImage = item.Image;
						}
						
						// Centered horizontally within the item and vertically within the whole
						// control height.
						Rectangle dest_rect = new Rectangle(
								itemX + (itemWidth - theImage.Width) / 2, 
								(Height - theImage.Height) / 2, theImage.Width, theImage.Height);
		    			
						g.DrawImage(theImage, dest_rect, 0, 0, theImage.Width, theImage.Height, 
									GraphicsUnit.Pixel, _imageAttribute);
					}
					
			    	itemNameRect.X = itemLeftCorner;
			    	// The text area excludes the indicator space at the right.
			    	itemNameRect.Width = (itemWidth - this._arrowsize);
			    	
			    	// Use algorithm to calculate text to fit width.
					ArrayList listRes = new ArrayList();
					SizeF textSize = _tpsAlg.TpsMeasureString(item.Text, this.Font, itemNameRect, g, ref listRes);
					bool fontMadeSmallerToFit = false;
			    	// TpsMeasureString fills listRes with one entry per row. More than two rows,
			    	// or this exact text, causes the text to be measured again with the smaller
			    	// font.
			    	if (listRes.Count > 2 || item.Text.Equals("Boot-Anwendung starten"))
			    	{
			    		listRes.Clear();
			    		textSize = _tpsAlg.TpsMeasureString(item.Text, this._smallerFont, itemNameRect, g, ref listRes);
			    		fontMadeSmallerToFit = true;
			    	}
			    	
			    	
			    	// Offset rect to middle of command item.
  			     	itemNameRect.Y = (itemHeight - (int) textSize.Height) / 2;
  			     	// Centering example: item height 43 and text height 30 give Y 6.
  			     	DrawText(g, itemNameRect, listRes, textSize, i, itemWidth, fontMadeSmallerToFit);
    				
			    	// Only the width is added here; the next item's offset is added at the top of
			    	// the loop.
			    	itemLeftCorner += itemWidth;

				}//for each item
			} // if menu > 0
		}
    	catch(Exception ex)
    	{
    		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "DrawCmdBarItems", ex);
    	}
    } // DrawCmdBarItems
    
    /// <summary>
    /// This method draws the text that is inside each CmdBar item.
    /// </summary>
    /// <param name="g">Graphics object</param>
    /// <param name="rect">rectangle</param>
    /// <param name="textArrList">Arraylist containing each string</param>
    /// <param name="size">Size struct</param>
    /// <param name="i">Item index</param>
    /// <param name="width">Width of item</param>
    /// <param name="fontMadeSmallerToFit">smaller font was used to make text fit</param>
    private void DrawText(System.Drawing.Graphics g, Rectangle rect, ArrayList textArrList, SizeF size, int i, int width, bool fontMadeSmallerToFit)
    {
      	try
    	{
			// Running total of row heights; each row is drawn below the one before.
			int length = 0;
    		// Offset rect to the middle of item. 
    		int itemStartX = (width - (int) size.Width) / 2;
    		// Text wider than the item starts at its left edge instead of a negative offset.
    		if (itemStartX < 0)
    			itemStartX = 0;
    			
    		// if cmdbar disabled or item disabled, draw with special color
    		if (this.Enabled && _mainMenu.MenuItems[i].Enabled)
    			this._solidBrush.Color = this.ForeColor;
    		else
    			this._solidBrush.Color = this._cmdBarDisabledColor;

    		// Each entry holds one row's text and its measured size.
    		foreach(MeasureStringItem item in textArrList)
    		{
    			// use smaller font here if needed
    				
    			if (fontMadeSmallerToFit)
    			{
    				// The font must be the one used for measuring, or the row heights and
    				// centering will not match.
    				g.DrawString(item.text, this._smallerFont, this._solidBrush, rect.X + itemStartX, rect.Y + length);
    			}
    			else
    			{
    				g.DrawString(item.text, this.Font, this._solidBrush, rect.X + itemStartX, rect.Y + length);
    			}
    			
    			//get the length for the next row
    			length += (int) item.size.Height;
    		}
    	}
    	catch(Exception ex)
    	{
    		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "DrawText", ex);
    	}
    } // DrawText	
    

    
    /// <summary>
    /// draw menuindicator
    /// </summary>
    /// <param name="g"></param>
    /// <param name="startPoint"></param>
    /// <param name="up"></param>
    /// <param name="itemEnabled"></param>
    private void DrawMenuIndicator(System.Drawing.Graphics g, Point startPoint, bool up, bool itemEnabled)
    {
    	// Builds a triangle whose right corner is at startPoint. With up false, the base lies
    	// along startPoint.Y and the tip lies _arrowsize below it; with up true, the base moves
    	// down and the tip sits at startPoint.Y.
    	try
    	{
			// Structure of container that draws the triangular arrow
			// starting from point starPoint.
			Point[] arrowPoints = new Point[3];
			Point arrowRight = new Point(startPoint.X, startPoint.Y);
			Point arrowLeft = new Point(startPoint.X - this._arrowsize * 2, startPoint.Y);
			Point arrowMiddle = new Point(startPoint.X - this._arrowsize, startPoint.Y + this._arrowsize);
			
			//how the arrow shoud be aligned
			if(up)
			{
				arrowRight.Y = startPoint.Y + this._arrowsize;
				arrowLeft.Y = startPoint.Y + this._arrowsize;
				arrowMiddle.X = startPoint.X - this._arrowsize;
				arrowMiddle.Y = startPoint.Y;
			}
			
			arrowPoints[0] = arrowRight;
			arrowPoints[1] = arrowLeft;
			arrowPoints[2] = arrowMiddle;
			
			//if the cmdBar, or the item is disabled, draw the arrow with special color
			if (this.Enabled && itemEnabled)
				this._solidBrush.Color = this._cmdBarBorderColor;
			else
				this._solidBrush.Color = this._cmdBarDisabledColor;
				
			// Filled in the border color while both the bar and the item are enabled, otherwise in
			// the disabled color.
			g.FillPolygon(this._solidBrush, arrowPoints);
		}
    	catch(Exception ex)
    	{
    		DRAVEVIO.Robotics.Tps.Resources.ExceptionHandler.GenerateException(this, "DrawMenuIndicator", ex);
    	}
    }
    
    #endregion
  }
}
