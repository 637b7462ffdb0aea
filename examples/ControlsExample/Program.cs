/*
 * Builds a sample pendant view and shows it inside a plain Windows Forms window. CreateView
 * creates a TpsForm with a title, icon, size and main menu, then creates each control, placing it
 * with absolute bounds in its container's client coordinates. The picture, graph and bar graph go
 * into the group box and tab pages; all other controls are added to the view in one AddRange at
 * the end. Main creates the host window, places the view in it through ShowMe, and then starts the
 * message loop.
 */
using System;
using System.Drawing;
using DRAVEVIO.Robotics.Tps.Drawing;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace ControlsExample
{
  /// <summary>
  /// A pendant view: a TpsForm holding one of each control, shown in a 640 x 480 window.
  /// </summary>
  public class Program
  {
    public static TpsForm CreateView()
    {
      TpsForm view = new TpsForm();
      view.Text = "Controls";
      view.Icon = TpsIcon.Info;
      view.Size = new Size(640, 480);
      // "File" must be added first, because the next line reaches it as MenuItems[0] to give it an
      // "Open" submenu; "Close" becomes a second top-level entry.
      view.MainMenu.MenuItems.Add(new MenuItem("File"));
      view.MainMenu.MenuItems[0].MenuItems.Add(new MenuItem("Open"));
      view.MainMenu.MenuItems.Add(new MenuItem("Close"));

      // The first row sits at y = 40, each control starting 5 px after the one before: the button
      // spans 5 to 105, the check box 110 to 230, and so on up to the label at 540 to 635, inside
      // the 640 px width.
      Button button = new Button();
      button.Text = "Button";
      button.Bounds = new Rectangle(5, 40, 100, 40);
      CheckBox checkBox = new CheckBox();
      checkBox.Text = "CheckBox";
      checkBox.Checked = true;
      checkBox.Bounds = new Rectangle(110, 40, 120, 36);
      RadioButton radio = new RadioButton();
      radio.Text = "Radio";
      radio.Checked = true;
      radio.Bounds = new Rectangle(235, 40, 100, 36);
      Led led = new Led();
      led.Text = "Led";
      led.Bounds = new Rectangle(340, 40, 90, 36);
      Switch sw = new Switch();
      sw.Text = "Switch";
      sw.Bounds = new Rectangle(435, 40, 100, 36);
      TpsLabel label = new TpsLabel();
      label.Text = "TpsLabel";
      label.Bounds = new Rectangle(540, 40, 95, 30);

      GroupBox group = new GroupBox();
      group.Text = "GroupBox";
      group.Bounds = new Rectangle(5, 85, 150, 90);
      PictureBox picture = new PictureBox();
      picture.Image = TpsIcon.Login;
      // These bounds are relative to the group box, so the picture appears at (15, 110) in the
      // view.
      picture.Bounds = new Rectangle(10, 25, 40, 40);
      group.Controls.Add(picture);
      TpsCtrlTitlePanel title = new TpsCtrlTitlePanel();
      title.Title = "Title panel";
      title.Bounds = new Rectangle(160, 85, 150, 40);

      ListView listView = new ListView();
      listView.Bounds = new Rectangle(315, 85, 320, 130);
      listView.View = System.Windows.Forms.View.Details;
      listView.Columns.Add(new ColumnHeader("Name"));
      listView.Columns.Add(new ColumnHeader("Value"));
      // The widths 160 + 150 = 310 fit inside the list view's 320 px width.
      listView.Columns[0].Width = 160;
      listView.Columns[1].Width = 150;
      // This adds eight rows, "reg1" to "reg8", whose values are ten times the index; for example,
      // i = 3 gives "reg3" with "30".
      for (int i = 1; i <= 8; i++)
      {
        ListViewItem item = new ListViewItem("reg" + i);
        item.SubItems.Add((i * 10).ToString());
        listView.Items.Add(item);
      }
      ListBox listBox = new ListBox();
      listBox.Bounds = new Rectangle(5, 180, 150, 90);
      listBox.Items.Add(new ListBoxItem("tool0", 0));
      listBox.Items.Add(new ListBoxItem("tool1", 1));
      ComboBox comboBox = new ComboBox();
      comboBox.Bounds = new Rectangle(160, 130, 150, 40);
      comboBox.Items.Add(new ComboBoxItem("wobj0", 0));
      comboBox.Items.Add(new ComboBoxItem("wobj1", 1));
      // This is set after both items are added, so that index 0 exists.
      comboBox.SelectedIndex = 0;

      TextBox textBox = new TextBox();
      textBox.Text = "TextBox";
      textBox.Bounds = new Rectangle(160, 175, 150, 40);
      NumericUpDown upDown = new NumericUpDown();
      // Maximum is set before Value, so that 42 already lies inside the range when it is assigned.
      upDown.Maximum = 100;
      upDown.Value = 42;
      upDown.Bounds = new Rectangle(160, 220, 150, 40);
      NumEditor numEditor = new NumEditor();
      numEditor.Value = 3.5m;
      numEditor.Bounds = new Rectangle(5, 275, 150, 40);
      DataEditor dataEditor = new DataEditor();
      dataEditor.Text = "DataEditor";
      dataEditor.Bounds = new Rectangle(160, 265, 150, 40);

      TabControl tabs = new TabControl();
      tabs.Bounds = new Rectangle(315, 220, 320, 215);
      tabs.AddTabPage(new TabPage("Graph"));
      tabs.AddTabPage(new TabPage("Bar"));
      Graph graph = new Graph();
      graph.Dock = System.Windows.Forms.DockStyle.Fill;
      double[] x = new double[20];
      double[] y = new double[20];
      for (int i = 0; i < x.Length; i++)
      {
        x[i] = i;
        // The curve stays between 10 and 90; for example, i = 0 gives 50, and i = 5 gives about 50
        // + 40 × 0.995 ≈ 89.8.
        y[i] = 50 + 40 * Math.Sin(i / 3.0);
      }
      graph.Plots = new PlotData[] { new PlotData(new Plot("speed", PlotType.Line, Color.Blue), x, y) };
      graph.UpdateValues();
      // Page 0 is "Graph" because it was added first; the bar graph goes on page 1, "Bar".
      tabs.TabPages[0].Controls.Add(graph);
      BarGraph bar = new BarGraph();
      bar.Maximum = 100;
      bar.Value = 70;
      bar.Dock = System.Windows.Forms.DockStyle.Fill;
      tabs.TabPages[1].Controls.Add(bar);
      tabs.SelectedIndex = 0;

      ContextMenu contextMenu = new ContextMenu();
      contextMenu.MenuItems.Add(new MenuItem("Copy"));
      listView.ContextMenu = contextMenu;

      // Only controls placed directly on the view are listed; the picture, graph and bar graph are
      // already held by their containers.
      view.Controls.AddRange(new System.Windows.Forms.Control[] { button, checkBox, radio, led, sw, label,
        group, title, listView, listBox, comboBox, textBox, upDown, numEditor, dataEditor, tabs });
      return view;
    }

    [STAThread]
    public static void Main()
    {
      System.Windows.Forms.Form window = new System.Windows.Forms.Form();
      window.Text = "ControlsExample";
      window.ClientSize = new Size(640, 480);
      // The view is placed in the window before Application.Run starts the message loop and shows
      // the window.
      CreateView().ShowMe(window);
      System.Windows.Forms.Application.Run(window);
    }
  }
}
