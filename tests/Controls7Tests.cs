/*
 * Exercises list, combo, text and number controls by tapping them on a shown TpsForm and by
 * calling their handlers through reflection. Host puts one control in a new TpsForm window and
 * closes the window after the test. Taps aim at rows, headers and buttons by pixel offsets, or by
 * rectangles read from private fields through TapIn. Other tests use unshown controls to check
 * sorting, item rebuilding from data sources, and value clamping. The editor test also relies on
 * the pendant shell's pop-up forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using Forms = System.Windows.Forms;
using static DRAVEVIO.Tests.TestControls;

namespace DRAVEVIO.Tests
{
  /// <summary>Lists, combo box, text and number editors at work on a shown view (issue 7).</summary>
  public class Controls7Tests
  {
    /// <summary>
    /// Both strings are parsed as invariant doubles, so "12" sorts after "2". A non-numeric text
    /// makes double.Parse throw.
    /// </summary>
    private class NumberComparer : IComparer
    {
      public int Compare(object x, object y)
      {
        return double.Parse((string)x, CultureInfo.InvariantCulture).CompareTo(double.Parse((string)y, CultureInfo.InvariantCulture));
      }
    }

    /// <summary>
    /// Name is a property but Id a field. The data-source tests read Id values back through
    /// ValueMember all the same.
    /// </summary>
    public class Tool
    {
      public int Id;
      public Tool(string name, int id) { Name = name; Id = id; }
      public string Name { get; set; }
    }

    /// <summary>A window holding a TpsForm view with the control at 0,0 (the whole window).</summary>
    private class Host : IDisposable
    {
      public readonly Forms.Form Window;

      public Host(Forms.Control control, int width, int height)
      {
        TpsForm view = new TpsForm();
        // The size is set before the control is added. BringToFront and Refresh make it the top
        // control and paint it before any tap.
        control.Size = new Size(width, height);
        view.Controls.Add(control);
        control.BringToFront();
        Window = TestControls.Show(view);
        control.Refresh();
      }

      public void Dispose()
      {
        Window.Close();
        Window.Dispose();
      }
    }

    /// <summary>
    /// Taps 5 px inside the top-left corner of a rectangle held in a private field.
    /// </summary>
    private static void TapIn(Forms.Control control, string rectangleField)
    {
      Rectangle r = (Rectangle)Field(control, rectangleField);
      Tap(control, r.X + 5, r.Y + 5);
    }

    private static ListView TwelveRegisters()
    {
      ListView list = new ListView();
      list.View = Forms.View.Details;
      list.Columns.Add(new ColumnHeader("Name"));
      list.Columns.Add(new ColumnHeader("Value"));
      for (int i = 1; i <= 12; i++)
      {
        ListViewItem item = new ListViewItem("reg" + i);
        item.ImageIndex = 0;
        // i * 7 % 13 for i = 1 to 12 gives 7, 1, 8, 2, 9, 3, 10, 4, 11, 5, 12, 6: each of 1 to 12
        // once, so reg2 holds 1 and reg11 holds 12.
        item.SubItems.Add((i * 7 % 13).ToString());
        list.Items.Add(item);
      }
      return list;
    }

    [Fact]
    public void ListViewSelectsSortsPagesAndChecksByTaps()
    {
      ListView list = TwelveRegisters();
      // Items use ImageIndex 0, so one 16×16 image is supplied.
      list.SmallImageList = new Forms.ImageList();
      list.SmallImageList.Images.Add(new Bitmap(16, 16));
      list.Columns[1].HeaderSorter = new NumberComparer();
      int activated = 0, column = -1, scopes = 0, checkedIndex = -1;
      Forms.CheckState newState = Forms.CheckState.Indeterminate;
      list.ItemActivate += delegate { activated++; };
      list.ColumnClick += delegate(object s, Forms.ColumnClickEventArgs e) { column = e.Column; };
      list.ScopeChange += delegate { scopes++; };
      list.ItemCheck += delegate(object s, Forms.ItemCheckEventArgs e) { checkedIndex = e.Index; newState = e.NewValue; };
      using (new Host(list, 400, 200))
      {
        // Rows of 32 px start under the 25 px header and 1 px padding.
        Tap(list, 50, 26 + 32 + 5);
        // y 63 falls in the second row (58 to 89), so index 1 is selected and ItemActivate fires.
        Assert.Equal(1, list.SelectedIndex);
        Assert.Equal(1, activated);

        // Values 1..12: numbers, so 12 comes last (as text it would follow 1).
        Tap(list, 150, 10);
        Assert.Equal(1, column);
        Assert.Equal("1", list.Items[0].SubItems[1].Text);
        Assert.Equal("12", list.Items[11].SubItems[1].Text);
        // Selection follows the item: reg2 (value 1) moves to the top and stays selected.
        Assert.Equal("reg2", list.SelectedItem.Text);
        Tap(list, 150, 10);
        Assert.Equal("12", list.Items[0].SubItems[1].Text);
        Assert.Equal("1", list.Items[11].SubItems[1].Text);

        // Five rows fit; page down keeps one row of overlap.
        TapIn(list, "_destRectPageDown");
        Assert.Equal(4, list.CurrentScrollIndex);
        Assert.Equal(1, scopes);

        list.CheckBoxes = true;
        list.Refresh();
        // The first visible row is index 4 after the page down. Tapping its check box raises
        // ItemCheck with the new Checked state.
        Tap(list, 50, 26 + 5);
        Assert.Equal(4, checkedIndex);
        Assert.Equal(Forms.CheckState.Checked, newState);
        Assert.True(list.Items[4].Checked);
      }
    }

    [Fact]
    public void ListViewInSmallIconSelectsTheItemInTheTappedCellOnly()
    {
      ListView list = new ListView();
      list.View = Forms.View.SmallIcon;
      list.Columns.Add(new ColumnHeader("A"));
      list.Columns.Add(new ColumnHeader("B"));
      for (int i = 0; i < 4; i++)
        list.Items.Add(new ListViewItem("item" + i));
      using (new Host(list, 640, 200))
      {
        // Two cells of 100 px from x 3, the scroll buttons far right; the second row starts at
        // y 1 + 32.
        Tap(list, 150, 1 + 32 + 5);
        Assert.Equal(3, list.SelectedIndex);
        Tap(list, 300, 1 + 32 + 5);
        Assert.Equal(3, list.SelectedIndex);
      }
    }

    [Fact]
    public void ListViewSortsTextBothWaysAndOrdersTiesByTheFirstColumn()
    {
      ListView list = new ListView();
      list.View = Forms.View.Details;
      list.Columns.Add(new ColumnHeader("Name"));
      list.Columns.Add(new ColumnHeader("Value"));
      list.Columns[1].HeaderSorter = new CaseInsensitiveComparer(CultureInfo.InvariantCulture);
      foreach (string[] row in new string[][] { new[] { "b", "2" }, new[] { "C", "2" }, new[] { "a", "10" } })
      {
        ListViewItem item = new ListViewItem(row[0]);
        item.SubItems.Add(row[1]);
        list.Items.Add(item);
      }
      // Sorting by the first column is case-insensitive, since "C" sits between "b" and "a" both
      // ways.
      list.Sorting = SortOrder.Descending;
      list.Sort();
      Assert.Equal("C b a", Texts(list));
      list.Sorting = SortOrder.Ascending;
      list.Sort();
      Assert.Equal("a b C", Texts(list));
      using (new Host(list, 400, 200))
      {
        // By the value column as text ("10" before "2"); b and C tie there and stay ascending.
        Tap(list, 150, 10);
        Assert.Equal("a b C", Texts(list));
        Tap(list, 150, 10);
        // Descending by value puts "2" before "10". The tie between b and C still keeps ascending
        // name order.
        Assert.Equal("b C a", Texts(list));
      }
    }

    [Fact]
    public void ListViewSubItemSetThroughTheIndexerReplacesTheEntry()
    {
      ListViewItem item = new ListViewItem("x");
      ListViewSubItem sub = new ListViewSubItem();
      sub.Text = "y";
      // Setting index 0 replaces the first entry instead of adding one, and the item's Text
      // follows it.
      item.SubItems[0] = sub;
      Assert.Equal(1, item.SubItems.Count);
      Assert.Equal("y", item.Text);
    }

    private static string Texts(ListView list)
    {
      List<string> texts = new List<string>();
      foreach (ListViewItem item in list.Items)
        texts.Add(item.Text);
      return string.Join(" ", texts.ToArray());
    }

    [Fact]
    public void ListViewCounterShowsTheVisibleRangeOfAll()
    {
      ListView list = TwelveRegisters();
      list.ShowNumberOfItems = true;
      using (new Host(list, 400, 200))
      {
        // The counter is one-based: rows 0 to 4 read "1 to 5", and from TopItemIndex 9 the last
        // three rows read "10 to 12".
        Assert.Equal("1 to 5 of 12", Field(list, "_listCounter"));
        list.TopItemIndex = 9;
        list.Refresh();
        Assert.Equal("10 to 12 of 12", Field(list, "_listCounter"));
      }
    }

    [Fact]
    public void ListBoxSelectsAndScrollsByTaps()
    {
      ListBox box = new ListBox();
      for (int i = 0; i < 10; i++)
        box.Items.Add(new ListBoxItem("tool" + i, i * 10));
      int changes = 0;
      box.SelectedIndexChanged += delegate { changes++; };
      using (new Host(box, 300, 150))
      {
        // The list has no header, so y 38 lands in row 1, whose item carries value 10.
        Tap(box, 30, 1 + 32 + 5);
        Assert.Equal(1, box.SelectedIndex);
        Assert.Equal(10, box.SelectedValue);
        Assert.Equal(1, changes);
        // Scrolling down moves one row, unlike the ListView page down.
        TapIn(box, "_destRectScrollDown");
        Assert.Equal(1, box.CurrentScrollIndex);
      }
    }

    [Fact]
    public void ComboBoxOpensItsMenuBelowOrAboveAndTakesTheTappedItem()
    {
      foreach (int top in new int[] { 40, 400 })
      {
        ComboBox box = new ComboBox();
        box.DataSource = new List<Tool> { new Tool("wobj0", 10), new Tool("wobj1", 11), new Tool("wobj2", 12) };
        box.DisplayMember = "Name";
        box.ValueMember = "Id";
        int changes = 0;
        box.SelectedIndexChanged += delegate { changes++; };
        using (Host host = new Host(box, 200, 40))
        {
          box.Top = top;
          // The press is sent straight to OnMouseDown at 20,10. The menu is then read from the
          // private _menu field.
          Call(box, "OnMouseDown", new Forms.MouseEventArgs(Forms.MouseButtons.Left, 1, 20, 10, 0));
          Forms.Form menu = (Forms.Form)Field(box, "_menu");
          menu.Refresh();
          Point boxOnScreen = box.PointToScreen(Point.Empty);
          // Near the top, the menu opens under the box. Lower down, its bottom meets the box's top
          // on screen.
          if (top == 40)
            Assert.Equal(boxOnScreen.Y + box.Height, menu.Top);
          else
            Assert.Equal(boxOnScreen.Y, menu.Bottom);
          int rowHeight = (int)Field(menu, "_itemHeight");
          // The tap lands in the middle of the second menu row, selecting index 1 and closing the
          // menu.
          Tap(menu, 20, 1 + rowHeight + rowHeight / 2);
          Assert.False(box.DroppedDown);
          Assert.Equal(1, box.SelectedIndex);
          Assert.Equal("wobj1", box.SelectedItem.ToString());
          Assert.Equal(11, box.SelectedValue);
          Assert.Equal(1, changes);
        }
      }
    }

    [Fact]
    public void ComboBoxKeepsItsSelectedItemWhenItemsAreInsertedOrSortedIn()
    {
      ComboBox box = new ComboBox();
      box.Items.Add("b");
      box.Items.Add("c");
      box.SelectedIndex = 0;
      // Inserting before the selection shifts the selected index so "b" stays selected.
      box.Items.Insert(0, "a");
      Assert.Equal("b", box.SelectedItem);
      box.Sorted = true;
      box.SelectedIndex = 2;
      // Sorted, the items are a, b, c with c at 2. Adding "a0" sorts it in before b, so c moves to
      // 3 and stays selected.
      box.Items.Add("a0");
      Assert.Equal(3, box.SelectedIndex);
      Assert.Equal("c", box.SelectedItem);
    }

    [Fact]
    public void DataSourceHelperBuildsItemsFromMembersAndKeepsTheSelection()
    {
      Forms.BindingSource source = new Forms.BindingSource();
      source.Add(new Tool("t0", 0));
      source.Add(new Tool("t1", 1));
      ComboBox box = new ComboBox();
      box.DataSource = source;
      box.DisplayMember = "Name";
      // The items stay empty while only DisplayMember is set. They are built once ValueMember is
      // set too.
      Assert.Equal(0, box.Items.Count);
      box.ValueMember = "Id";
      Assert.Equal("t1", box.Items[1].ToString());
      Assert.Equal(1, ((ComboBoxItem)box.Items[1]).Value);
      box.SelectedIndex = 1;
      // Adding to the BindingSource rebuilds the items to three while keeping index 1 and its
      // value.
      source.Add(new Tool("t2", 2));
      Assert.Equal(3, box.Items.Count);
      Assert.Equal(1, box.SelectedIndex);
      Assert.Equal(1, box.SelectedValue);

      // An element of another type without the members shows itself and has no value.
      ListBox list = new ListBox();
      list.DataSource = new ArrayList { new Tool("t0", 0), "loose" };
      list.DisplayMember = "Name";
      list.ValueMember = "Id";
      // The string lacks Name and Id, so its item shows the string itself and has a null Value.
      Assert.Equal("loose", list.Items[1].Text);
      Assert.Null(((ListBoxItem)list.Items[1]).Value);
      list.DataSource = source;
      list.SelectedIndex = 1;
      source.Add(new Tool("t3", 3));
      Assert.Equal(1, list.SelectedIndex);
      Assert.Equal(1, list.SelectedValue);
    }

    [Fact]
    public void TextBoxScrollsItsLinesAndMovesTheCaretToATap()
    {
      TextBox box = new TextBox();
      box.ScrollBars = Forms.ScrollBars.Vertical;
      int scopes = 0;
      box.ScopeChanged += delegate { scopes++; };
      using (new Host(box, 500, 100))
      {
        box.Text = "line one\nline two\nline three\nline four\nline five\nline six\nline seven\nline eight";
        box.Refresh();
        // Scrolling down one line raises ScopeChanged once and makes the second line the top row.
        TapIn(box, "_destRectScrollDown");
        Assert.Equal(1, scopes);
        Assert.Equal(1, Field(box, "_currentScrollIndex"));
        box.CaretVisible = true;
        // Right of the top row's text ("line two"): the caret goes to the row's end.
        Tap(box, 250, 5);
        box.Refresh();
        Assert.Equal(16, box.SelectionStart);
        // The caret's bar control, reached through private fields, is visible and placed right of
        // the left edge.
        Forms.Control caret = (Forms.Control)Field(Field(box, "_caret"), "_bar");
        Assert.True(caret.Visible);
        Assert.True(caret.Left > 3);

        // Dragged back from the anchor, then forward past it: the selection starts at the anchor.
        Call(box, "OnMouseDown", new Forms.MouseEventArgs(Forms.MouseButtons.Left, 1, 40, 5, 0));
        int anchor = box.SelectionStart;
        // Moving left of the anchor and then right past it leaves the selection starting at the
        // anchor and running to 16.
        Call(box, "OnMouseMove", new Forms.MouseEventArgs(Forms.MouseButtons.Left, 0, 5, 5, 0));
        Call(box, "OnMouseMove", new Forms.MouseEventArgs(Forms.MouseButtons.Left, 0, 250, 5, 0));
        Assert.Equal(anchor, box.SelectionStart);
        Assert.Equal(16 - anchor, box.SelectionLength);
      }
    }

    [Fact]
    public void NumericUpDownStepsWithinItsRangeWithTheIncrementsDecimals()
    {
      NumericUpDown upDown = new NumericUpDown();
      upDown.Maximum = 10;
      upDown.Increment = 0.5m;
      upDown.Value = 9;
      using (new Host(upDown, 160, 40))
      {
        // The spin buttons are found as the child whose type is named Spin. Taps at y 5 step up,
        // and taps at y 35 step down.
        Forms.Control spin = null;
        foreach (Forms.Control child in upDown.Controls)
          if (child.GetType().Name == "Spin")
            spin = child;
        Tap(spin, 20, 5);
        Assert.Equal("9.5", upDown.Text);
        // 9.5 plus 0.5 twice would pass the maximum, so the value stops at 10. It shows one
        // decimal, as 0.5 has.
        Tap(spin, 20, 5);
        Tap(spin, 20, 5);
        Assert.Equal("10.0", upDown.Text);
        Tap(spin, 20, 35);
        Assert.Equal(9.5m, upDown.Value);
        upDown.Value = 0.2m;
        // 0.2 minus 0.5 would fall below the minimum, and the value comes out as 0.0.
        Tap(spin, 20, 35);
        Assert.Equal("0.0", upDown.Text);
      }
    }

    [Fact]
    public void NumEditorAndNumericUpDownKeepValuesToTheirRange()
    {
      NumEditor editor = new NumEditor();
      editor.Maximum = 10;
      Color valid = editor.ForeColor;
      // The value 12 is kept above the maximum of 10 and shown in red. Raising the maximum to 20
      // restores the normal colour.
      editor.Value = 12;
      Assert.Equal(Color.Red, editor.ForeColor);
      editor.Maximum = 20;
      Assert.Equal(valid, editor.ForeColor);
      // A minimum above the maximum lifts the maximum to match.
      editor.Minimum = 30;
      Assert.Equal(30, editor.Maximum);

      NumericUpDown upDown = new NumericUpDown();
      upDown.Value = 50;
      upDown.Maximum = 40;
      // Lowering the maximum below the value clamps the value. A minimum of 45 above the maximum
      // of 40 then raises both the value and the maximum to 45.
      Assert.Equal(40, upDown.Value);
      upDown.Minimum = 45;
      Assert.Equal(45, upDown.Value);
      Assert.Equal(45, upDown.Maximum);
    }

    [Fact]
    public void NumEditorAndDataEditorEditTheirValueInTheShellsForm()
    {
      // The pendant shell's assembly is loaded from the working folder, as on the pendant.
      string folder = Environment.CurrentDirectory;
      // The working folder points at the test assembly's folder while the editors run, and the
      // finally block restores it.
      Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Controls7Tests).Assembly.Location);
      NumEditor editor = new NumEditor();
      editor.Minimum = 0;
      editor.Maximum = 10;
      editor.Value = 5;
      editor.ShowDecimalPoint = false;
      try
      {
        using (Host host = new Host(editor, 160, 40))
        {
          // Clicking the editor puts its input pad into the window as Controls[0].
          Call(editor, "OnClick", EventArgs.Empty);
          TpsForm pad = (TpsForm)host.Window.Controls[0];
          Forms.TextBox input = Input(pad);
          Assert.Equal("5", input.Text);
          Forms.KeyPressEventArgs point = new Forms.KeyPressEventArgs('.');
          // With ShowDecimalPoint off, a typed point is marked Handled, keeping it out of the
          // input.
          Call(input, "OnKeyPress", point);
          Assert.True(point.Handled);
          // An out-of-range 12 leaves the pad open after OK. An in-range 7 closes it and becomes
          // the Value.
          input.Text = "12";
          pad.MainMenu.MenuItems[0].PerformClick();
          Assert.Same(host.Window, pad.Parent);
          input.Text = "7";
          pad.MainMenu.MenuItems[0].PerformClick();
          Assert.Null(pad.Parent);
          Assert.Equal(7, editor.Value);

          DataEditor data = new DataEditor();
          data.Text = "tool0";
          host.Window.Controls[0].Controls.Add(data);
          Call(data, "OnClick", EventArgs.Empty);
          TpsForm form = (TpsForm)host.Window.Controls[0];
          Input(form).Text = "tool1";
          // The second menu item cancels and leaves the text. The first accepts the new text.
          form.MainMenu.MenuItems[1].PerformClick();
          Assert.Equal("tool0", data.Text);
          Call(data, "OnClick", EventArgs.Empty);
          form = (TpsForm)host.Window.Controls[0];
          Input(form).Text = "tool1";
          form.MainMenu.MenuItems[0].PerformClick();
          Assert.Equal("tool1", data.Text);
        }
      }
      finally
      {
        Environment.CurrentDirectory = folder;
      }
    }

    /// <summary>
    /// Returns the form's first direct TextBox child, or null if there is none.
    /// </summary>
    private static Forms.TextBox Input(TpsForm form)
    {
      foreach (Forms.Control control in form.Controls)
        if (control is Forms.TextBox)
          return (Forms.TextBox)control;
      return null;
    }
  }
}
