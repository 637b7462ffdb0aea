/*
 * Drives the command bar, its drop-down menus, context menus and the tab control on shown forms.
 * Results are checked three ways: through what the controls draw, through private fields read by
 * name, and through the text that click handlers append. Each MenuItem made by Item appends its
 * text and a space to the shared clicked field, so one string comparison shows both which items
 * fired and in what order. Menu windows are found by their type name. Close disposes any menu
 * still open before the test window, so a failed assertion does not leave a menu behind for the
 * next test.
 */
using System;
using System.Drawing;
using System.Reflection;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using Forms = System.Windows.Forms;
using static DRAVEVIO.Tests.TestControls;

namespace DRAVEVIO.Tests
{
  /// <summary>
  /// Issue 8: the command bar with its menus, the context menu and the tab control, on a shown
  /// form under Xvfb. Clicks go through the controls' protected mouse handlers.
  /// </summary>
  public class Controls8Tests
  {
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so this log starts empty in every
    /// test. A disabled item or a tap on a gap adds nothing to it.
    /// </summary>
    private string clicked = "";

    [Fact]
    public void CommandBarOnATpsFormDrawsItsItemsOpensMenusAndRaisesClicks()
    {
      TpsForm view = new TpsForm();
      Forms.Form window = Show(view);
      try
      {
        // The form's own command bar is read from its private field; while MainMenu has no items
        // it is not shown.
        CommandBar bar = (CommandBar)Field(view, "_cmdBar");
        Assert.False(bar.Visible);
        MenuItem file = Item("File");
        MenuItem open = Item("Open");
        MenuItem save = Item("Save");
        save.Enabled = false;
        file.MenuItems.Add(open);
        file.MenuItems.Add(save);
        file.PopUp += delegate { clicked += "PopUp "; };
        MenuItem close = Item("Close");
        view.MainMenu.MenuItems.Add(file);
        // DoEvents lets the bar handle the change to MainMenu before its visibility and drawing
        // are checked.
        Forms.Application.DoEvents();
        Assert.True(bar.Visible);
        // This is the slot to the right of the first item: x from 130 to 253, inset two pixels top
        // and bottom. It has no dark pixels until a second item, Close, is added, and has none
        // again once Close is removed.
        Rectangle second = new Rectangle(130, 2, 124, bar.Height - 4);
        Assert.Equal(0, DarkPixels(bar, second));
        view.MainMenu.MenuItems.Add(close);
        Forms.Application.DoEvents();
        Assert.NotEqual(0, DarkPixels(bar, second));

        // Tapping File raises its Click before its PopUp, which gives "File PopUp" in the log, and
        // opens its menu. The menu's bottom edge sits on the bar's top edge on screen.
        Tap(bar, 10, 10);
        Forms.Form menu = (Forms.Form)Field(bar, "_menu");
        Assert.Equal(bar.RectangleToScreen(bar.ClientRectangle).Top, menu.Bounds.Bottom);
        // A tap lower in the menu, where the disabled Save row lies, adds nothing to the log and
        // does not close the menu: the bar still holds the same menu form.
        Tap(menu, 10, 40);
        Assert.Same(menu, Field(bar, "_menu"));
        // The top row is Open. Tapping it logs Open, disposes the menu and clears the bar's
        // reference to it.
        Tap(menu, 10, 5);
        Assert.True(menu.IsDisposed);
        Assert.Null(Field(bar, "_menu"));
        // At x = 150 the tap hits Close, which has no sub-items, so it only logs. Once Close is
        // disabled, the same tap logs nothing.
        Tap(bar, 150, 10);
        close.Enabled = false;
        Tap(bar, 150, 10);
        Assert.Equal("File PopUp Open Close ", clicked);

        view.MainMenu.MenuItems.Remove(close);
        Forms.Application.DoEvents();
        Assert.Equal(0, DarkPixels(bar, second));
      }
      finally
      {
        Close(window);
      }
    }

    [Fact]
    public void ContextMenuShownOnAControlRaisesPopUpAndTheChosenItemsClick()
    {
      TpsForm view = new TpsForm();
      TpsLabel label = new TpsLabel();
      label.Bounds = new Rectangle(10, 40, 300, 200);
      view.Controls.Add(label);
      Forms.Form window = Show(view);
      try
      {
        ContextMenu contextMenu = new ContextMenu();
        contextMenu.MenuItems.Add(Item("Copy"));
        contextMenu.MenuItems.Add(Item("Paste"));
        contextMenu.PopUp += delegate { clicked += "PopUp "; };
        label.ContextMenu = contextMenu;
        // The point is in the label's coordinates; the menu's top-left lands on that point
        // translated to the screen.
        contextMenu.Show(label, new Point(20, 10));
        Forms.Form menu = OpenMenu();
        Assert.Equal(label.PointToScreen(new Point(20, 10)), menu.Location);
        // Five pixels above the menu's bottom edge is the last row, Paste. The log shows PopUp,
        // raised when the menu opened, followed only by Paste's Click.
        Tap(menu, 10, menu.Height - 5);
        Assert.True(menu.IsDisposed);
        Assert.Equal("PopUp Paste ", clicked);
      }
      finally
      {
        Close(window);
      }
    }

    [Fact]
    public void TabControlSelectsTheClickedTabShowsItsPageAndRemovesPages()
    {
      TpsForm view = new TpsForm();
      TabControl tabs = new TabControl();
      tabs.Bounds = new Rectangle(10, 30, 300, 200);
      view.Controls.Add(tabs);
      TabPage one = new TabPage("One");
      TabPage two = new TabPage("Two");
      one.Controls.Add(new Button());
      two.Controls.Add(new Button());
      string changes = "";
      // Every change of SelectedIndex appends the new index, so the final strings record both the
      // selections and their order.
      tabs.SelectedIndexChanged += delegate { changes += tabs.SelectedIndex + " "; };
      // Only the first page changes the selection, to 0. Pages added after it, through either
      // AddTabPage or TabPages.Add, leave index 0 selected.
      tabs.AddTabPage(one);
      tabs.TabPages.Add(two);
      tabs.AddTabPage(new TabPage("Three"));
      Forms.Form window = Show(view);
      try
      {
        // This is a point inside the page area, in the tab control's coordinates; the page
        // GetChildAtPoint returns there is the one being shown.
        Point inPages = new Point(50, 100);
        Assert.Same(one, tabs.GetChildAtPoint(inPages));
        // Each page keeps its tab button in the private field _tab, and tapping that button
        // selects its page.
        Tap((Forms.Control)Field(two, "_tab"), 5, 5);
        Assert.Equal(1, tabs.SelectedIndex);
        Assert.Same(two, tabs.GetChildAtPoint(inPages));

        // Removing the selected page returns it and detaches it from the control. It also raises
        // SelectedIndexChanged twice, first with -1 and then with 0, which appears in the log as
        // "-1 0".
        Assert.Same(two, tabs.RemoveTabPage(1));
        Assert.Equal(2, tabs.TabPages.Count);
        Assert.Null(two.Parent);
        Assert.Equal(0, tabs.SelectedIndex);
        Assert.Same(one, tabs.GetChildAtPoint(inPages));
        Assert.Equal("0 1 -1 0 ", changes);

        // Removing a page before the selected one leaves only the newly selected tab marked.
        Func<TabPage, Forms.Control> tab = page => (Forms.Control)Field(page, "_tab");
        // Re-added at index 2 and selected by its tab, two logs "2 ". Removing page one at index 0
        // then selects index 0, now page Three, and logs "0 ". So two's tab turns Silver and
        // Three's turns White.
        tabs.TabPages.Add(two);
        Tap(tab(two), 5, 5);
        tabs.TabPages.RemoveAt(0);
        Assert.Equal(Color.Silver, tab(two).BackColor);
        Assert.Equal(Color.White, tab(tabs.TabPages[0]).BackColor);

        // Clearing takes every page and tab away; a page added then is selected.
        tabs.TabPages.Clear();
        // After Clear the log gains a single "-1 " and nothing lies under the point. Adding one
        // afterwards logs "0 ", and its tab is White.
        Assert.Null(tabs.GetChildAtPoint(inPages));
        Assert.Null(tab(two).Parent);
        tabs.TabPages.Add(one);
        Assert.Equal(Color.White, tab(one).BackColor);
        Assert.Equal("0 1 -1 0 2 0 -1 0 ", changes);
      }
      finally
      {
        Close(window);
      }
    }

    /// <summary>
    /// Which item a point hits: bar items by their widths, the first DockToRight item and those
    /// after it pushed to the right edge, nothing in the gap; menu rows by their height, a
    /// separator taking only its padding.
    /// </summary>
    [Fact]
    public void APointHitsTheItemLaidOutUnderIt()
    {
      // The bar sits on a window with a 640-pixel-wide client area; the tap at x = 639 hitting
      // Last shows the bar reaches that far.
      CommandBar bar = new CommandBar();
      Forms.Form window = new Forms.Form();
      window.ClientSize = new Size(640, 480);
      window.Controls.Add(bar);
      window.Show();
      try
      {
        MenuItem left = Item("Left");
        left.Width = 100;
        MenuItem right = Item("Right");
        right.Width = 100;
        right.DockToRight = true;
        MenuItem last = Item("Last");
        last.Width = 50;
        bar.MenuItems.Add(left);
        bar.MenuItems.Add(right);
        bar.MenuItems.Add(last);
        Forms.Application.DoEvents();
        // Left covers x 0 to 99, so 99 hits it and 100 falls in the gap. Right and Last, 150
        // pixels together, are pushed to the right edge: Right spans 490 to 589 and Last spans 590
        // to 639. So 489 hits nothing, 490 hits Right and 639 hits Last.
        Tap(bar, 99, 20);
        Tap(bar, 100, 20);
        Tap(bar, 489, 20);
        Tap(bar, 490, 20);
        Tap(bar, 639, 20);
        Assert.Equal("Left Right Last ", clicked);

        clicked = "";
        left.MenuItems.Add(Item("A"));
        left.MenuItems.Add(new MenuItem("-"));
        left.MenuItems.Add(Item("B"));
        Tap(bar, 10, 10);
        Forms.Form menu = (Forms.Form)Field(bar, "_menu");
        // The test takes the menu's height as two item rows plus 10 pixels for the separator, so
        // row is one item row's height; for example, a height of 70 gives a row of 30.
        int row = (menu.Height - 10) / 2;
        // At row + 10 the tap still lands on the separator, which clicks nothing and leaves the
        // menu open; one pixel lower it hits B.
        Tap(menu, 10, row + 10);
        Assert.False(menu.IsDisposed);
        Tap(menu, 10, row + 11);
        Assert.Equal("Left B ", clicked);
      }
      finally
      {
        Close(window);
      }
    }

    /// <summary>Scrolled past a separator, the rows are those of the items shown.</summary>
    [Fact]
    public void AScrolledMenuHitsTheItemShownUnderThePoint()
    {
      TpsForm view = new TpsForm();
      TpsLabel label = new TpsLabel();
      view.Controls.Add(label);
      Forms.Form window = Show(view);
      try
      {
        ContextMenu contextMenu = new ContextMenu();
        contextMenu.MenuItems.Add(new MenuItem("-"));
        // A separator and fifteen items give a menu that scrolls, as the scroll index read below
        // shows.
        for (int i = 1; i <= 15; i++)
          contextMenu.MenuItems.Add(Item("I" + i));
        contextMenu.Show(label, Point.Empty);
        Forms.Form menu = OpenMenu();
        menu.Refresh();
        // This tap near the bottom-right corner scrolls by one, which moves the separator out of
        // view: _currentScrollIndex becomes 1.
        Tap(menu, menu.Width - 26, menu.Height - 20);
        Assert.Equal(1, Field(menu, "_currentScrollIndex"));
        // A tap half of _menuHeight down must hit I1, the first item now shown, rather than a row
        // counted from the scrolled-off separator.
        Tap(menu, 10, (int)Field(menu, "_menuHeight") / 2);
        Assert.Equal("I1 ", clicked);
      }
      finally
      {
        Close(window);
      }
    }

    /// <summary>
    /// A menu is kept inside its caller: a command bar menu opens above the bar and is moved left
    /// at the bar's right edge; a context menu at a control's corner is moved back inside it.
    /// </summary>
    [Fact]
    public void AMenuNearTheEdgeStaysInsideItsCaller()
    {
      TpsForm view = new TpsForm();
      TpsLabel label = new TpsLabel();
      label.Bounds = new Rectangle(10, 40, 300, 200);
      view.Controls.Add(label);
      MenuItem right = Item("Right");
      right.Width = 60;
      right.DockToRight = true;
      right.MenuItems.Add(new MenuItem("A long entry for a narrow item"));
      view.MainMenu.MenuItems.Add(right);
      Forms.Form window = Show(view);
      try
      {
        CommandBar bar = (CommandBar)Field(view, "_cmdBar");
        // The Right item sits against the bar's right edge. Its long entry makes the menu wider
        // than the 60-pixel item, so the menu is shifted left until its right edge meets the bar's
        // right edge, and it opens above the bar.
        Tap(bar, bar.Width - 10, 10);
        Forms.Form menu = (Forms.Form)Field(bar, "_menu");
        Rectangle onScreen = bar.RectangleToScreen(bar.ClientRectangle);
        Assert.True(menu.Width > 60);
        Assert.Equal(onScreen.Right, menu.Bounds.Right);
        Assert.Equal(onScreen.Top, menu.Bounds.Bottom);
        // Tapping the same item while its menu is open closes the menu.
        Tap(bar, bar.Width - 10, 10);
        Assert.True(menu.IsDisposed);

        ContextMenu contextMenu = new ContextMenu();
        contextMenu.MenuItems.Add(new MenuItem("Copy"));
        // At (290, 190) in a 300 by 200 label the menu would cross the label's right and bottom
        // edges. It is moved back until its right and bottom edges meet the label's.
        contextMenu.Show(label, new Point(290, 190));
        menu = OpenMenu();
        onScreen = label.RectangleToScreen(label.ClientRectangle);
        Assert.Equal(onScreen.Right, menu.Bounds.Right);
        Assert.Equal(onScreen.Bottom, menu.Bounds.Bottom);
      }
      finally
      {
        Close(window);
      }
    }

    /// <summary>
    /// A selection outside the pages is -1; removing an index that is not there removes nothing;
    /// removing the last page leaves no selection.
    /// </summary>
    [Fact]
    public void TabSelectionStaysWithinThePages()
    {
      TabControl tabs = new TabControl();
      TabPage one = new TabPage("One");
      tabs.AddTabPage(one);
      tabs.AddTabPage(new TabPage("Two"));
      // Index 2 is past the two pages, so the selection reads -1; selecting 0 afterwards works.
      tabs.SelectedIndex = 2;
      Assert.Equal(-1, tabs.SelectedIndex);
      tabs.SelectedIndex = 0;
      // RemoveTabPage(2) returns null and leaves both pages in place. Removing page 1 while page 0
      // is selected keeps 0, and removing the last page resets the selection to -1.
      Assert.Null(tabs.RemoveTabPage(2));
      Assert.Equal(2, tabs.TabPages.Count);
      tabs.RemoveTabPage(1);
      Assert.Equal(0, tabs.SelectedIndex);
      Assert.Same(one, tabs.RemoveTabPage(0));
      Assert.Equal(-1, tabs.SelectedIndex);
      Assert.Equal(0, tabs.TabPages.Count);
    }

    /// <summary>
    /// Every item built here logs its own text and a space into clicked when its Click fires.
    /// </summary>
    private MenuItem Item(string text)
    {
      MenuItem item = new MenuItem(text);
      item.Click += delegate { clicked += text + " "; };
      return item;
    }

    private static void Close(Forms.Form window)
    {
      // OpenForms is copied first because disposing a form removes it from the collection being
      // enumerated. Menu forms a test left open are disposed before the test window closes.
      foreach (Forms.Form form in new System.Collections.ArrayList(Forms.Application.OpenForms))
        if (form != window && form.GetType().Name == "MenuFrm")
          form.Dispose();
      window.Close();
      window.Dispose();
    }

    private static Forms.Form OpenMenu()
    {
      // DoEvents lets a just-shown menu appear in OpenForms. The first menu form not yet disposed
      // is returned, or null when there is none.
      Forms.Application.DoEvents();
      foreach (Forms.Form form in Forms.Application.OpenForms)
        if (form.GetType().Name == "MenuFrm" && !form.IsDisposed)
          return form;
      return null;
    }

    private static int DarkPixels(Forms.Control control, Rectangle area)
    {
      int dark = 0;
      // The control's OnPaint is called straight into a bitmap of its size, then pixels with
      // brightness below 0.4 inside area are counted. Area must lie within the control, because
      // GetPixel throws for points outside the bitmap.
      using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
      {
        using (Graphics g = Graphics.FromImage(bitmap))
          Call(control, "OnPaint", new Forms.PaintEventArgs(g, control.ClientRectangle));
        for (int x = area.Left; x < area.Right; x++)
          for (int y = area.Top; y < area.Bottom; y++)
            if (bitmap.GetPixel(x, y).GetBrightness() < 0.4f)
              dark++;
      }
      return dark;
    }
  }
}
