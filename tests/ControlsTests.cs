/*
 * Puts one of each control kind on a single form, each 200 by 60 at the top-left, and shows it. It
 * then renders every control with its children to a bitmap and checks that each draws more than
 * one colour. Controls that need content to draw anything get it first: list items, a selected
 * combo entry, a plot, a bar value, a tab page, an image, a title, a number and a menu item.
 */
using System;
using System.Drawing;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using Forms = System.Windows.Forms;

namespace DRAVEVIO.Tests
{
  public class ControlsTests
  {
    /// <summary>
    /// A TpsForm holding one of each control, shown in a window under Xvfb. The controls lie at
    /// 0,0 because Mono's DrawToBitmap clips to the control's Bounds in its parent's coordinates.
    /// </summary>
    [Fact]
    public void EachControlOnAShownFormPaints()
    {
      // A 32 by 32 bitmap with a blue disc gives the picture box an image of more than one colour.
      Bitmap picture = new Bitmap(32, 32);
      using (Graphics g = Graphics.FromImage(picture))
        g.FillEllipse(Brushes.Blue, 4, 4, 24, 24);
      ListView listView = new ListView();
      listView.View = Forms.View.Details;
      listView.Columns.Add(new ColumnHeader("Name"));
      listView.Items.Add(new ListViewItem("reg1"));
      ListBox listBox = new ListBox();
      listBox.Items.Add(new ListBoxItem("tool0", 0));
      ComboBox comboBox = new ComboBox();
      comboBox.Items.Add(new ComboBoxItem("wobj0", 0));
      comboBox.SelectedIndex = 0;
      Graph graph = new Graph();
      graph.Plots = new PlotData[] { new PlotData(new Plot("p", PlotType.Line, Color.Blue),
        new double[] { 0, 1, 2 }, new double[] { 1, 3, 2 }) };
      graph.UpdateValues();
      BarGraph bar = new BarGraph();
      bar.Value = 50;
      TabControl tabs = new TabControl();
      tabs.AddTabPage(new TabPage("Tab"));
      PictureBox pictureBox = new PictureBox();
      pictureBox.Image = picture;
      TpsCtrlTitlePanel title = new TpsCtrlTitlePanel();
      title.Title = "Title";
      NumericUpDown upDown = new NumericUpDown();
      upDown.Value = 42;
      CommandBar commandBar = new CommandBar();
      commandBar.MenuItems.Add(new MenuItem("Menu"));
      Forms.Control[] controls = {
        new Button(), new CheckBox(), new RadioButton(), new Led(), new Switch(), new TpsLabel(),
        new GroupBox(), pictureBox, title, listView, listBox, comboBox, new TextBox(), upDown,
        new NumEditor(), new DataEditor(), tabs, graph, bar, commandBar };
      TpsForm view = new TpsForm();
      foreach (Forms.Control control in controls)
      {
        // Empty texts become "Text" so there is a caption to draw; NumEditor keeps the text it
        // already has.
        if (control.Text.Length == 0 && !(control is NumEditor))
          control.Text = "Text";
        control.Size = new Size(200, 60);
        view.Controls.Add(control);
      }
      Forms.Form window = TestControls.Show(view);
      try
      {
        foreach (Forms.Control control in controls)
          using (Bitmap bitmap = Draw(control))
            Assert.True(HasTwoColours(bitmap), control.GetType().Name + " paints one colour only");
      }
      finally
      {
        window.Close();
        window.Dispose();
      }
    }

    /// <summary>The control and, over it, its children (Mono's DrawToBitmap leaves them out).</summary>
    private static Bitmap Draw(Forms.Control control)
    {
      // DrawToBitmap paints the control itself. Each visible child with a non-zero size is drawn
      // the same way, recursively, and laid over it at its Location, so nested children appear
      // too. Zero-sized children are skipped because a Bitmap cannot have zero width or height.
      Bitmap bitmap = new Bitmap(control.Width, control.Height);
      control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
      using (Graphics g = Graphics.FromImage(bitmap))
        foreach (Forms.Control child in control.Controls)
          if (child.Visible && child.Width > 0 && child.Height > 0)
            using (Bitmap childBitmap = Draw(child))
              g.DrawImage(childBitmap, child.Location);
      return bitmap;
    }

    private static bool HasTwoColours(Bitmap bitmap)
    {
      // Compares every pixel with the top-left one and stops at the first that differs.
      Color first = bitmap.GetPixel(0, 0);
      for (int x = 0; x < bitmap.Width; x++)
        for (int y = 0; y < bitmap.Height; y++)
          if (bitmap.GetPixel(x, y) != first)
            return true;
      return false;
    }
  }
}
