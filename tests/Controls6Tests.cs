/*
 * Tests Tps controls placed in a TpsForm that is hosted by a plain Form, checking how they draw,
 * click, change state and raise events. Show adds the controls, shows the view inside _window and
 * pumps messages. Draw gives a Bitmap whose pixels Count and GetPixel inspect. Mouse builds an X
 * button event by hand and sends it through libX11 to the control's X window, which it finds
 * through Mono's internal XplatUIX11 and Hwnd types. It then pumps the message loop so the control
 * handles the event before the test asserts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using DRAVEVIO.Robotics.Tps.Drawing;
using DRAVEVIO.Robotics.Tps.Globalization;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using Forms = System.Windows.Forms;
using static DRAVEVIO.Tests.TestControls;
using RapidString = DRAVEVIO.Robotics.Controllers.RapidDomain.String;

namespace DRAVEVIO.Tests
{
  /// <summary>
  /// Issue 6: the form, buttons, boxes, labels, pictures and states, on a TpsForm shown under
  /// Xvfb. Clicks are real X button events sent to the control's window, so Mono delivers them
  /// as it delivers a user's (and keeps them from disabled controls).
  /// </summary>
  public class Controls6Tests : IDisposable
  {
    /// <summary>
    /// _window hosts the view, which a fresh test instance creates new for each test. Dispose
    /// closes both.
    /// </summary>
    private readonly Forms.Form _window = new Forms.Form();
    private readonly TpsForm _view = new TpsForm();

    public Controls6Tests()
    {
      _window.ClientSize = new Size(640, 480);
    }

    public void Dispose()
    {
      _window.Close();
      _window.Dispose();
      _view.Dispose();
    }

    /// <summary>Puts the controls on the view (at 0,0 for DrawToBitmap) and shows it.</summary>
    private void Show(params Forms.Control[] controls)
    {
      foreach (Forms.Control control in controls)
        _view.Controls.Add(control);
      // ShowMe makes _window the view's Parent. The later DoEvents lets showing and painting
      // finish before any drawing is read.
      _view.ShowMe(_window);
      _window.Show();
      Forms.Application.DoEvents();
    }

    /// <summary>
    /// The struct matches Xlib's XButtonEvent layout with 64-bit pointers and longs. Its size is
    /// that of the whole XEvent union, so XSendEvent reads a full event.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 192)]
    private struct XButtonEvent
    {
      [FieldOffset(0)] public int Type;
      [FieldOffset(32)] public IntPtr Window;
      [FieldOffset(56)] public long Time;
      [FieldOffset(64)] public int X;
      [FieldOffset(68)] public int Y;
      [FieldOffset(84)] public int Button;
      [FieldOffset(88)] public int SameScreen;
    }

    [DllImport("libX11.so.6")]
    private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XButtonEvent e);

    [DllImport("libX11.so.6")]
    private static extern int XSync(IntPtr display, bool discard);

    /// <summary>
    /// _time is static, so event times keep rising across every Mouse call in the process.
    /// </summary>
    private static long _time;

    /// <summary>
    /// Presses (down) or releases the left button at 5,5 in the control, a second after the last
    /// event (so two clicks are not taken for a double click).
    /// </summary>
    private static void Mouse(Forms.Control control, bool down)
    {
      Assembly swf = typeof(Forms.Control).Assembly;
      // Mono's X display handle and the X client window behind the control's handle are read
      // through non-public members by reflection.
      IntPtr display = (IntPtr)swf.GetType("System.Windows.Forms.XplatUIX11")
        .GetField("DisplayHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      object hwnd = swf.GetType("System.Windows.Forms.Hwnd").GetMethod("ObjectFromHandle")
        .Invoke(null, new object[] { control.Handle });
      XButtonEvent e = new XButtonEvent();
      // X's ButtonPress and ButtonRelease event codes, chosen by down.
      e.Type = down ? 4 : 5;
      e.Time = _time += 1000;
      e.Window = (IntPtr)hwnd.GetType().GetProperty("ClientWindow").GetValue(hwnd, null);
      e.X = e.Y = 5;
      // Button 1 is the left button, and SameScreen is set true.
      e.Button = e.SameScreen = 1;
      // With propagate false and an empty mask, the event goes straight to the control's client
      // window. XSync then flushes it to the server.
      XSendEvent(display, e.Window, false, IntPtr.Zero, ref e);
      XSync(display, false);
      // Ten short waits with DoEvents give Mono time to read the event from X and dispatch it to
      // the control.
      for (int i = 0; i < 10; i++)
      {
        System.Threading.Thread.Sleep(10);
        Forms.Application.DoEvents();
      }
    }

    /// <summary>
    /// A click is a press and then a release. Their times are a second apart, through Mouse.
    /// </summary>
    private static void Click(Forms.Control control)
    {
      Mouse(control, true);
      Mouse(control, false);
    }

    /// <summary>How many pixels of the colour lie in the columns from x to x + width.</summary>
    private static int Count(Bitmap bitmap, Color colour, int x, int width)
    {
      int n = 0;
      for (int i = x; i < x + width; i++)
        for (int y = 0; y < bitmap.Height; y++)
          if (bitmap.GetPixel(i, y).ToArgb() == colour.ToArgb())
            n++;
      return n;
    }

    private static Bitmap Filled(Color colour, int size)
    {
      Bitmap bitmap = new Bitmap(size, size);
      using (Graphics g = Graphics.FromImage(bitmap))
        g.Clear(colour);
      return bitmap;
    }

    /// <summary>
    /// nameValues alternates property name and value. An odd count makes the last name's value read
    /// past the array and throw.
    /// </summary>
    private static StateObject State(object value, params object[] nameValues)
    {
      StateObject state = new StateObject(value);
      for (int i = 0; i < nameValues.Length; i += 2)
        state.Add((string)nameValues[i], nameValues[i + 1]);
      return state;
    }

    /// <summary>
    /// The first CloseMe is cancelled by the Closing handler, so Parent stays. The second,
    /// uncancelled, detaches the view and raises Closed once. Load is raised once, and the
    /// DialogResult set beforehand survives closing.
    /// </summary>
    [Fact]
    public void TpsFormLoadsOnShowMeAndClosesOnCloseMeUnlessCancelled()
    {
      List<string> events = new List<string>();
      bool cancel = true;
      _view.Load += delegate { events.Add("Load"); };
      _view.Closing += delegate(object s, CancelEventArgs e) { events.Add("Closing"); e.Cancel = cancel; };
      _view.Closed += delegate { events.Add("Closed"); };
      Show();
      Assert.Same(_window, _view.Parent);
      _view.DialogResult = Forms.DialogResult.OK;
      _view.CloseMe();
      Assert.Same(_window, _view.Parent);
      cancel = false;
      _view.CloseMe();
      Assert.Null(_view.Parent);
      Assert.Equal(new[] { "Load", "Closing", "Closing", "Closed" }, events);
      Assert.Equal(Forms.DialogResult.OK, _view.DialogResult);
    }

    [Fact]
    public void ButtonShowsTextAndImageLooksPressedWhileDownAndClicks()
    {
      Button button = new Button();
      button.Text = "Go";
      button.Image = Filled(Color.Red, 40);
      int clicks = 0;
      button.Click += delegate { clicks++; };
      Show(button);
      Bitmap up = Draw(button);
      // This pixel lies within the drawn image, and some pixels carry the text colour.
      Assert.Equal(Color.Red.ToArgb(), up.GetPixel(52, 17).ToArgb());
      Assert.True(Count(up, button.ForeColor, 0, button.Width) > 0);
      Mouse(button, true);
      // While pressed, the corner pixel takes DRAVEVIO_BG_Head_W. After release it is white again,
      // and Click has fired once.
      Assert.Equal(TpsControl.DRAVEVIO_BG_Head_W.ToArgb(), Draw(button).GetPixel(1, 1).ToArgb());
      Mouse(button, false);
      Assert.Equal(Color.White.ToArgb(), Draw(button).GetPixel(1, 1).ToArgb());
      Assert.Equal(1, clicks);
    }

    /// <summary>Red greys to 76 and blue to 29; magenta stays see-through.</summary>
    [Fact]
    public void ADisabledButtonShowsItsCurrentImageInGrey()
    {
      // A magenta image with a red square in its middle.
      Button button = new Button();
      Bitmap image = Filled(Color.Magenta, 40);
      using (Graphics g = Graphics.FromImage(image))
        g.FillRectangle(Brushes.Red, 10, 10, 20, 20);
      button.Image = image;
      button.Enabled = false;
      Show(button);
      Bitmap grey = Draw(button);
      // Grey 76 and 29 match luma weights of 0.299 and 0.114 applied to 255.
      Assert.Equal(Color.FromArgb(76, 76, 76).ToArgb(), grey.GetPixel(70, 35).ToArgb());
      Assert.Equal(Color.White.ToArgb(), grey.GetPixel(52, 17).ToArgb());
      // Setting a new image while the button is disabled greys that image too.
      button.Image = Filled(Color.Blue, 40);
      Assert.Equal(Color.FromArgb(29, 29, 29).ToArgb(), Draw(button).GetPixel(70, 35).ToArgb());
    }

    [Fact]
    public void TpsControlInvertsAnImage()
    {
      // Inverting red (255,0,0) gives cyan (0,255,255).
      Assert.Equal(Color.Cyan.ToArgb(), TpsControl.InvertImageUnSafe(Filled(Color.Red, 4)).GetPixel(1, 1).ToArgb());
    }

    [Fact]
    public void ButtonTakesTheStateMatchingItsBoundRapidString()
    {
      Button button = new Button();
      Bitmap image = Filled(Color.Blue, 40);
      button.States.Add(State("stop", "Text", "Stopped"));
      // One state sets Text, BackColor and Image together. AllowMultipleStates must be on for
      // states to apply.
      button.States.Add(State("run", "Text", "Running", "BackColor", Color.Green, "Image", image));
      button.AllowMultipleStates = true;
      Show(button);
      // The RapidString "run" matches the second state's value "run", so index 1 is selected and
      // all three properties are applied.
      button.SelectedStateValue = new RapidString("run");
      Assert.Equal(1, button.SelectedStateIndex);
      Assert.Equal("Running", button.Text);
      Assert.Same(image, button.Image);
      Bitmap look = Draw(button);
      Assert.Equal(Color.Green.ToArgb(), look.GetPixel(5, 5).ToArgb());
      Assert.Equal(Color.Blue.ToArgb(), look.GetPixel(52, 17).ToArgb());
    }

    [Fact]
    public void StateObjectsManagerMatchesExactQuotedBooleanOrFallsBackToTheUndefinedState()
    {
      TpsLabel label = new TpsLabel();
      label.States.Add(State(1, "Text", "one"));
      label.States.Add(State(new RapidString("auto"), "Text", "automatic"));
      label.States.Add(State(true, "Text", "on"));
      label.UndefinedState = State(null, "Text", "unknown");
      Show(label);
      label.SelectedStateValue = 1;
      // With AllowMultipleStates still off, setting a value applies no state and Text stays empty.
      Assert.Equal("", label.Text);
      label.AllowMultipleStates = true;
      label.SelectedStateValue = 1;
      Assert.Equal("one", label.Text);
      // A plain string matches the state whose value is a RapidString of the same text.
      label.SelectedStateValue = "auto";
      Assert.Equal("automatic", label.Text);
      // RapidString "True" matches the boolean true state at index 2.
      label.SelectedStateValue = new RapidString("True");
      Assert.Equal("on", label.Text);
      Assert.Equal(2, label.SelectedStateIndex);
      // A value that matches no state applies UndefinedState. The index becomes -1 and the value
      // null.
      label.SelectedStateValue = 7;
      Assert.Equal("unknown", label.Text);
      Assert.Equal(-1, label.SelectedStateIndex);
      Assert.Null(label.SelectedStateValue);
    }

    [Fact]
    public void CheckBoxAndRadioButtonToggleOnClickAndRaiseTheirEvents()
    {
      CheckBox checkBox = new CheckBox();
      RadioButton radio = new RadioButton();
      radio.Location = new Point(0, 100);
      int checkStateChanges = 0, checkedChanges = 0;
      checkBox.CheckStateChanged += delegate { checkStateChanges++; };
      radio.CheckedChanged += delegate { checkedChanges++; };
      Show(checkBox, radio);
      Click(checkBox);
      Assert.True(checkBox.Checked);
      Click(checkBox);
      Assert.False(checkBox.Checked);
      Assert.Equal(2, checkStateChanges);
      // A second click on a checked radio button leaves it checked and raises CheckedChanged no
      // more.
      Click(radio);
      Click(radio);
      Assert.True(radio.Checked);
      Assert.Equal(1, checkedChanges);
    }

    /// <summary>Three states cycle unchecked, checked, indeterminate; Checked takes the box out of the third.</summary>
    [Fact]
    public void AThreeStateCheckBoxReportsCheckedAndLeavesIndeterminateOnChecked()
    {
      CheckBox checkBox = new CheckBox();
      Call(checkBox, "set_ThreeState", true);
      List<bool> reported = new List<bool>();
      checkBox.PropertyChanged += delegate(object s, PropertyChangedEventArgs e) { reported.Add(checkBox.Checked); };
      Show(checkBox);
      // Five clicks go checked, indeterminate, unchecked, checked, indeterminate. Only the three
      // changes to Checked are reported, so indeterminate counts as Checked true and raises
      // nothing.
      for (int i = 0; i < 5; i++)
        Click(checkBox);
      Assert.Equal(Forms.CheckState.Indeterminate, Field(checkBox, "m_CheckState"));
      Assert.Equal(new[] { true, false, true }, reported);
      // Setting Checked to true while it already reads true still moves the state from
      // indeterminate to Checked.
      checkBox.Checked = true;
      Assert.Equal(Forms.CheckState.Checked, Field(checkBox, "m_CheckState"));
    }

    [Fact]
    public void RadioButtonsInOneParentExcludeEachOtherOnly()
    {
      RadioButton first = new RadioButton(), second = new RadioButton(), other = new RadioButton();
      second.Location = new Point(0, 40);
      GroupBox group = new GroupBox();
      group.Location = new Point(0, 80);
      group.Controls.Add(other);
      Show(first, second, group);
      // other sits in the GroupBox, so checking first and then second never unchecks it. Only
      // siblings with the same parent exclude each other.
      Click(other);
      Click(first);
      Assert.True(first.Checked);
      Click(second);
      Assert.True(second.Checked);
      Assert.False(first.Checked);
      Assert.True(other.Checked);
    }

    [Fact]
    public void DisabledControlsIgnoreClicks()
    {
      Button button = new Button();
      CheckBox checkBox = new CheckBox();
      RadioButton radio = new RadioButton();
      Switch sw = new Switch();
      Forms.Control[] controls = { button, checkBox, radio, sw };
      int clicks = 0;
      for (int i = 0; i < controls.Length; i++)
      {
        // Controls are stacked 80 px apart so each click lands on its own control.
        controls[i].Location = new Point(0, 80 * i);
        controls[i].Enabled = false;
        controls[i].Click += delegate { clicks++; };
      }
      Show(controls);
      foreach (Forms.Control control in controls)
        Click(control);
      Assert.Equal(0, clicks);
      Assert.False(checkBox.Checked || radio.Checked || sw.Checked);
    }

    [Fact]
    public void LedShowsItsValueAndSwitchTogglesOnClick()
    {
      Led led = new Led();
      Switch sw = new Switch();
      sw.Location = new Point(0, 50);
      sw.OnValue = "on";
      sw.OffValue = "off";
      led.OnImage = Filled(Color.Red, 32);
      List<object> values = new List<object>();
      led.ValueChanged += delegate { values.Add(led.Value); };
      Show(led, sw);
      // Before any value, the OnImage is not drawn.
      Assert.Equal(0, Count(Draw(led), Color.Red, 0, 32));
      // RapidString "1" turns the Led on, and its whole 32×32 OnImage (1024 red pixels) is drawn.
      led.Value = new RapidString("1");
      Assert.True(led.Checked);
      Assert.Equal(32 * 32, Count(Draw(led), Color.Red, 0, 32));
      // Clicking the Led does not toggle it. Only setting Value does, so ValueChanged fires twice,
      // for "1" and for 0.
      Click(led);
      Assert.True(led.Checked);
      led.Value = 0;
      Assert.False(led.Checked);
      Assert.Equal(2, values.Count);
      // Each click on the Switch toggles Checked, and Value follows OnValue or OffValue.
      Click(sw);
      Assert.True(sw.Checked);
      Assert.Equal("on", sw.Value);
      Click(sw);
      Assert.Equal("off", sw.Value);
    }

    [Fact]
    public void TpsLabelDrawsItsTextAlignedInATpsFontAndTakesStates()
    {
      TpsLabel label = new TpsLabel();
      label.Size = new Size(200, 24);
      label.Text = "Speed";
      label.Font = TpsFont.Font10;
      Show(label);
      label.TextAlignment = ContentAlignment.TopRight;
      Bitmap right = Draw(label);
      // With TopRight alignment in a 200 px label, no text pixels fall in the left 100 columns.
      Assert.Equal(0, Count(right, label.ForeColor, 0, 100));
      Assert.True(Count(right, label.ForeColor, 100, 100) > 0);
      label.States.Add(State("1", "TextAlignment", ContentAlignment.TopLeft, "Text", "Slow"));
      label.AllowMultipleStates = true;
      // The integer 1 matches the state whose value is the string "1", and that state sets both
      // alignment and text.
      label.SelectedStateValue = 1;
      Bitmap left = Draw(label);
      Assert.Equal("Slow", label.Text);
      Assert.True(Count(left, label.ForeColor, 0, 100) > 0);
      Assert.Equal(0, Count(left, label.ForeColor, 100, 100));
    }

    /// <summary>The pop-up is shared by all labels, also by labels made after it.</summary>
    [Fact]
    public void ATruncatedTpsLabelShowsItsWholeTextWhilePressed()
    {
      TpsLabel label = new TpsLabel();
      label.Text = "A label text far too long for the label";
      int downs = 0;
      label.MouseDown += delegate { downs++; };
      Show(label);
      // The first click makes the pop-up. The label added afterwards and the second press check
      // that the pop-up still shows while pressed.
      Click(label);
      _view.Controls.Add(new TpsLabel());
      Mouse(label, true);
      Forms.Form popUp = null;
      // The pop-up is identified as a visible form holding one control whose text is the label's
      // full text.
      foreach (Forms.Form form in Forms.Application.OpenForms)
        if (form.Visible && form.Controls.Count == 1 && form.Controls[0].Text == label.Text)
          popUp = form;
      Assert.NotNull(popUp);
      Mouse(label, false);
      Assert.False(popUp.Visible);
      // Each of the two presses raises MouseDown once.
      Assert.Equal(2, downs);
    }

    [Fact]
    public void GroupBoxPictureBoxAndTitlePanelShowTitlesAndImages()
    {
      GroupBox group = new GroupBox();
      group.Size = new Size(200, 60);
      group.Title = "Axes";
      PictureBox picture = new PictureBox();
      picture.Location = new Point(0, 100);
      picture.Size = new Size(40, 40);
      picture.Image = Filled(Color.Red, 10);
      picture.States.Add(State("big", "SizeMode", Forms.PictureBoxSizeMode.StretchImage));
      picture.AllowMultipleStates = true;
      TpsCtrlTitlePanel title = new TpsCtrlTitlePanel();
      title.Location = new Point(0, 200);
      title.Size = new Size(200, 24);
      title.Title = "Program editor";
      title.Icon = Filled(Color.Blue, 16);
      Show(group, picture, title);
      Bitmap box = Draw(group);
      // The group's title strip uses DRAVEVIO_BG_Head_B, and the title text is drawn in the
      // parent's fore colour.
      Assert.True(Count(box, TpsControl.DRAVEVIO_BG_Head_B, 0, 200) > 0);
      Assert.True(Count(box, group.Parent.ForeColor, 0, 200) > 0);
      // The picture is drawn by its first child control, so that child is the one read.
      Forms.Control inner = picture.Controls[0];
      // Unstretched, the 10×10 image gives exactly 100 red pixels.
      Assert.Equal(100, Count(Draw(inner), Color.Red, 0, 40));
      picture.SelectedStateValue = "big";
      // The state switches SizeMode to StretchImage. The image then fills the 40×40 child, about
      // 1600 pixels.
      Assert.True(Count(Draw(inner), Color.Red, 0, 40) > 1000);
      Bitmap strip = Draw(title);
      // The icon is drawn near the strip's left edge, and black title text appears from column 20
      // on.
      Assert.Equal(Color.Blue.ToArgb(), strip.GetPixel(10, 8).ToArgb());
      Assert.True(Count(strip, Color.Black, 20, 180) > 0);
      title.Title = "A title far too long to fit in the strip of the panel";
      Assert.EndsWith("...", title.Text);

      // Shortened, the title fits beside the icon; pressed, its last line, too wide only by its
      // last character, is split off before it.
      using (Graphics g = title.CreateGraphics())
      {
        title.Width = (int)g.MeasureString("WORK OBJECT ", TpsFont.CaptionFont).Width + 31;
        title.Title = "WORK OBJECT W";
        Assert.True(g.MeasureString(title.Text, TpsFont.CaptionFont).Width <= title.Width - 20, title.Text);
      }
      Tap(title, 5, 5);
      Assert.Equal(new[] { "WORK OBJECT ", "W" }, (string[])Field(title, "_strTitleArr"));
    }

    [Fact]
    public void TpsIconHasEachImageAndTpsFontFollowsTheCulture()
    {
      // Every public static property of TpsIcon must yield an Image, and every one of TpsFont a
      // Font.
      foreach (PropertyInfo icon in typeof(TpsIcon).GetProperties(BindingFlags.Public | BindingFlags.Static))
        Assert.True(icon.GetValue(null, null) is Image, icon.Name);
      foreach (PropertyInfo font in typeof(TpsFont).GetProperties(BindingFlags.Public | BindingFlags.Static))
        Assert.True(font.GetValue(null, null) is Font, font.Name);
      Assert.Equal(12f, TpsFont.Font12b.Size);
      Assert.True(TpsFont.Font12b.Bold);
      string culture = System.Globalization.CultureInfo.CurrentUICulture.Name;
      try
      {
        // Switching to Japanese changes the fonts' underlying names. The finally block restores
        // the previous culture so the default Tahoma holds for the last check and for other tests.
        TpsCultureInfo.SetLanguage("ja");
        Assert.Equal("MS Gothic", TpsFont.Font12b.OriginalFontName);
        Assert.Equal("Courier New", TpsFont.RapidFont.OriginalFontName);
      }
      finally
      {
        TpsCultureInfo.SetLanguage(culture);
      }
      Assert.Equal("Tahoma", TpsFont.Font12b.OriginalFontName);
    }
  }
}
