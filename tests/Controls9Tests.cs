/*
 * Checks Graph and BarGraph by drawing them on shown forms and reading pixels back, and checks
 * axis scaling, tick labels, data binding and designer serialization without drawing. FixedGraph
 * gives most drawing tests a 320 by 240 graph with both axes at 0 to 10, so a value v lands at
 * fraction v / 10. PlotArea finds the plot area by its Linen background, and At turns axis
 * fractions into pixels inside that area. Near and Count then look for an exact colour in a small
 * window, while Dark counts dark pixels for text and titles.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Xunit;
using Forms = System.Windows.Forms;
using static DRAVEVIO.Tests.TestControls;
using Graph = DRAVEVIO.Robotics.Tps.Windows.Forms.Graph;

namespace DRAVEVIO.Tests
{
  /// <summary>Graph and BarGraph on a shown TpsForm under Xvfb, read back with DrawToBitmap.</summary>
  public class Controls9Tests
  {
    /// <summary>
    /// Eleven x values from 0 to 10 match Fill's default count, so series built from them pair
    /// point for point.
    /// </summary>
    private static readonly double[] X = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

    [Fact]
    public void GraphDrawsPlotsGridTitleAndLegend()
    {
      Plot line = new Plot("rising", PlotType.Line, Color.Red);
      line.LineWidth = 2;
      Plot symbols = new Plot("flat", PlotType.Symbols, Color.Blue);
      symbols.Symbol = Symbol.Circle;
      // The red line is y = x; the blue symbols are y = 2 at every x.
      Graph graph = FixedGraph(new PlotData(line, X, X), new PlotData(symbols, X, Fill(2)));
      graph.Title.Text = "Speed";
      graph.Title.Visible = true;
      graph.Legend.Visible = true;
      graph.Legend.Location = LegendPlacement.Right;
      graph.MajorGrid.VerticalVisible = true;
      graph.MajorGrid.Color = Color.Lime;
      using (Forms.Form window = Show(graph))
      using (Bitmap bitmap = Draw(graph))
      {
        Rectangle area = PlotArea(bitmap);
        // With axes of 0 to 10, each fraction is the value divided by 10. So (0.5, 0.5) is the
        // line at (5, 5), (0.3, 0.2) is the symbol at (3, 2), and (0.4, 0.9) is a point on the
        // vertical grid line at x = 4, above both plots.
        Assert.True(Near(bitmap, At(area, 0.5, 0.5), Color.Red), "line through the middle");
        Assert.True(Near(bitmap, At(area, 0.3, 0.2), Color.Blue), "symbol at (3, 2)");
        Assert.True(Near(bitmap, At(area, 0.4, 0.9), Color.Lime), "grid line at x = 4");
        // Red to the right of the plot area is taken as the legend's swatch, and dark pixels more
        // than 8 pixels above the area are taken as the title.
        Assert.True(Count(bitmap, new Rectangle(area.Right + 2, 0, bitmap.Width - area.Right - 2, bitmap.Height), Color.Red) > 0, "legend");
        Assert.True(Dark(bitmap, new Rectangle(0, 0, bitmap.Width, area.Top - 8)) > 0, "title");
      }
    }

    /// <summary>Clear drops the bound series' lengths too, or the added points draw the red cross.</summary>
    [Fact]
    public void AddedPointsAfterClearRepaint()
    {
      Graph graph = new Graph();
      graph.Size = new Size(320, 240);
      graph.Plots = new PlotData[] { new PlotData(new Plot("a", PlotType.Line, Color.Red), X, X) };
      graph.UpdateValues();
      int paints = 0;
      graph.Paint += delegate { paints++; };
      using (Forms.Form window = Show(graph))
      {
        // The paint count is reset after Clear, so paints > 0 shows that the points added
        // afterwards made the graph repaint.
        graph.Clear();
        paints = 0;
        graph.AddPoint(0.0, new double[] { 0 });
        graph.AddPoint(1.0, new double[] { 10 });
        graph.Operate();
        Forms.Application.DoEvents();
        Assert.True(paints > 0);
        // The line from (0, 0) to (1, 10) passes y = 5 at mid-width. With Y autoscaled to 0 to 15,
        // that is 5 / 15, one third of the height.
        using (Bitmap bitmap = Draw(graph))
          Assert.True(Near(bitmap, At(PlotArea(bitmap), 0.5, 5 / 15.0), Color.Red), "Y autoscaled to 0..15");
      }
    }

    /// <summary>A Custom symbol without its bitmap fails inside the plot area: the cross spans the control.</summary>
    [Fact]
    public void PaintErrorDrawsRedCrossOverTheWholeGraph()
    {
      Plot plot = new Plot("custom", PlotType.Symbols, Color.Blue);
      plot.Symbol = Symbol.Custom;
      // The symbol bitmap is never set, so drawing the symbols fails.
      Graph graph = FixedGraph(new PlotData(plot, X, X));
      using (Forms.Form window = Show(graph))
      using (Bitmap bitmap = Draw(graph))
      {
        // For 320 by 240, 6 * 240 / 320 is 4 in integer division, so (6, 4) lies on the diagonal
        // from the control's top-left corner. That point is outside the plot area, which shows the
        // cross covers the whole control.
        Assert.True(Near(bitmap, new Point(6, 6 * graph.Height / graph.Width), Color.Red), "cross at the corner");
        Assert.True(Dark(bitmap, new Rectangle(0, 0, bitmap.Width, 20)) > 0, "message");
      }
    }

    /// <summary>Area series of different lengths: each keeps its own x values and its own end.</summary>
    [Fact]
    public void AreaPlotsOfDifferentLengthsFillTheirOwnSpan()
    {
      // The short series is y = 8 over x 0 to 2; the long one is y = 4 over x 0 to 10.
      Graph graph = FixedGraph(
        new PlotData(new Plot("short", PlotType.Area, Color.Blue), new double[] { 0, 1, 2 }, Fill(8, 3)),
        new PlotData(new Plot("long", PlotType.Area, Color.Red), X, Fill(4)));
      using (Forms.Form window = Show(graph))
      using (Bitmap bitmap = Draw(graph))
      {
        Rectangle area = PlotArea(bitmap);
        // (1, 6) is under the short fill and (8, 2) under the long one. (5, 3) is red because the
        // short series ends at x = 2. (8, 6) and (1, 9) lie above both fills, on the bare Linen
        // background.
        Assert.True(Near(bitmap, At(area, 0.1, 0.6), Color.Blue));
        Assert.True(Near(bitmap, At(area, 0.8, 0.2), Color.Red));
        Assert.True(Near(bitmap, At(area, 0.5, 0.3), Color.Red), "short series closed below its own end");
        Assert.True(Near(bitmap, At(area, 0.8, 0.6), Color.Linen));
        Assert.True(Near(bitmap, At(area, 0.1, 0.9), Color.Linen));
      }
    }

    [Fact]
    public void AutoScalingRoundsTheAxes()
    {
      // Two points give the data range, and the axis is widened to round values: 3 and 37 become 0
      // to 40, -12 and 20 become -15 to 20, and a flat 0 becomes -1 to 1.5.
      Assert.Equal(new[] { 0.0, 40 }, YRange(3, 37));
      Assert.Equal(new[] { -15.0, 20 }, YRange(-12, 20));
      Assert.Equal(new[] { -1.0, 1.5 }, YRange(0, 0));
      Graph graph = new Graph();
      // A single x value of 50 gets an X axis of 45 to 55.
      graph.AddPoint(50.0, new double[] { 1 });
      graph.Operate();
      Assert.Equal(45, graph.XAxis.MinValue, 6);
      Assert.Equal(55, graph.XAxis.MaxValue, 6);
    }

    [Fact]
    public void TickLabelsFollowStepsAndFormat()
    {
      Graph graph = new Graph();
      // A new Y axis runs 0 to 100 with a label every 20.
      Assert.Equal(new[] { "0", "20", "40", "60", "80", "100" }, Labels(graph.YLeftAxis));
      graph.YLeftAxis.MaxValue = 1;
      // One major tick on 0 to 1 gives labels at 0, 0.5 and 1 with two decimals. Using
      // ToString("f2") keeps the expected text in the current culture's format.
      graph.YLeftAxis.MajorTickCount = 1;
      graph.YLeftAxis.TickLabelPrecision = 2;
      Assert.Equal(new[] { 0.0.ToString("f2"), 0.5.ToString("f2"), 1.0.ToString("f2") }, Labels(graph.YLeftAxis));
      graph.YLeftAxis.MinValue = 0.05;
      graph.YLeftAxis.MaxValue = 250;
      // Switching to Log widens the 0.05 to 250 range outward to whole decades, 0.01 to 1000. That
      // gives six labels, with 1.00 third.
      graph.YLeftAxis.AxisType = AxisType.Log;
      Assert.Equal(new[] { 0.01, 1000 }, new[] { graph.YLeftAxis.MinValue, graph.YLeftAxis.MaxValue });
      string[] decades = Labels(graph.YLeftAxis);
      Assert.Equal(6, decades.Length);
      Assert.Equal(1.0.ToString("f2"), decades[2]);
      // On the log axis a minimum of 5 is lowered to the decade below, 1.
      graph.YLeftAxis.MinValue = 5;
      Assert.Equal(1.0, graph.YLeftAxis.MinValue);
      graph.XAxis.TickLabelFormat = LabelFormat.DateTime;
      graph.XAxis.TickDateFormat = "HH:mm";
      // Over two hours, one major tick gives a label every hour.
      graph.XAxis.MajorTickCount = 1;
      graph.XAxis.MinDateValue = new DateTime(2020, 1, 1, 10, 0, 0);
      graph.XAxis.MaxDateValue = new DateTime(2020, 1, 1, 12, 0, 0);
      Assert.Equal(new[] { "10:00", "11:00", "12:00" }, Labels(graph.XAxis));
      // Setting XLabels switches the X axis to Custom, and its labels become those strings.
      graph.XLabels = new[] { "a", "b" };
      Assert.Equal(LabelFormat.Custom, graph.XAxis.TickLabelFormat);
      Assert.Equal(new[] { "a", "b" }, Labels(graph.XAxis));
    }

    /// <summary>Symbols at (2.5, 7.5) on 0..10 axes: normal, inverted X and log Y (1..100) placement.</summary>
    [Fact]
    public void ValuesMapToPixelsByAxisType()
    {
      Plot plot = new Plot("p", PlotType.Symbols, Color.Blue);
      plot.Symbol = Symbol.Square;
      Graph graph = FixedGraph(new PlotData(plot, new double[] { 2.5 }, new double[] { 7.5 }));
      using (Forms.Form window = Show(graph))
      {
        // 2.5 and 7.5 on 0 to 10 axes are fractions 0.25 and 0.75, and inverting X mirrors 0.25 to
        // 0.75. On a log Y axis of 1 to 100, two decades, 7.5 sits at log10(7.5) / 2, about 0.44.
        using (Bitmap bitmap = Draw(graph))
          Assert.True(Near(bitmap, At(PlotArea(bitmap), 0.25, 0.75), Color.Blue));
        graph.XAxis.AxisType = AxisType.Inverted;
        using (Bitmap bitmap = Draw(graph))
          Assert.True(Near(bitmap, At(PlotArea(bitmap), 0.75, 0.75), Color.Blue));
        graph.XAxis.AxisType = AxisType.Normal;
        graph.YLeftAxis.MinValue = 1;
        graph.YLeftAxis.MaxValue = 100;
        graph.YLeftAxis.AxisType = AxisType.Log;
        using (Bitmap bitmap = Draw(graph))
          Assert.True(Near(bitmap, At(PlotArea(bitmap), 0.25, Math.Log10(7.5) / 2), Color.Blue));
      }
    }

    /// <summary>Bars on a log Y axis reach their own values; they rise from the row of 1, or from the bottom when 1 lies below it.</summary>
    [Fact]
    public void BarsOnALogAxisReachTheirValues()
    {
      // Three bars at x 0, 1 and 2 have heights 50, 5 and 50.
      Graph graph = FixedGraph(new PlotData(new Plot("b", PlotType.Bar, Color.Red), new double[] { 0, 1, 2 }, new double[] { 50, 5, 50 }));
      graph.YLeftAxis.MinValue = 1;
      graph.YLeftAxis.MaxValue = 100;
      graph.YLeftAxis.AxisType = AxisType.Log;
      using (Forms.Form window = Show(graph))
      {
        // On log 1 to 100 the middle bar rises from the row of 1, the bottom, to 5. That is
        // log10(5) / 2, about 0.35 of the height, so 0.3 lies inside the bar near x = 1.
        using (Bitmap bitmap = Draw(graph))
          Assert.True(Near(bitmap, At(PlotArea(bitmap), 0.15, 0.3), Color.Red), "second bar up to 5");
        // On 10 to 1000 the value 1 lies below the axis, so the first bar starts at the bottom. 50
        // reaches log10(50 / 10) / 2, about 0.35, so 0.1 lies inside it.
        graph.YLeftAxis.MaxValue = 1000;
        graph.YLeftAxis.MinValue = 10;
        using (Bitmap bitmap = Draw(graph))
          Assert.True(Near(bitmap, At(PlotArea(bitmap), 0.05, 0.1), Color.Red), "first bar up from the bottom to 50");
      }
    }

    /// <summary>A PlotData keeps the binding context it is given, and the graph reads its bindings through it.</summary>
    [Fact]
    public void PlotDataBindsThroughTheContextItIsGiven()
    {
      PlotData data = new PlotData(new Plot(), new double[] { 0, 1 }, new double[] { 0, 0 });
      ((Forms.IBindableComponent)data).BindingContext = new Forms.BindingContext();
      data.DataBindings.Add("YValues", new Source(), "Values");
      Graph graph = new Graph();
      graph.Plots = new PlotData[] { data };
      graph.UpdateValues();
      Assert.Equal(new double[] { 5, 6 }, data.YValues);
    }

    /// <summary>The designer saves what differs from a new plot: a hidden plot, the None symbol.</summary>
    [Fact]
    public void PlotSavesWhatDiffersFromANewPlot()
    {
      Plot plot = new Plot();
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(plot);
      // A new plot serializes neither Visible nor Symbol; after both are changed, each reports a
      // value to save.
      Assert.False(properties["Visible"].ShouldSerializeValue(plot));
      Assert.False(properties["Symbol"].ShouldSerializeValue(plot));
      plot.Visible = false;
      plot.Symbol = Symbol.None;
      Assert.True(properties["Visible"].ShouldSerializeValue(plot));
      Assert.True(properties["Symbol"].ShouldSerializeValue(plot));
    }

    public class Source
    {
      /// <summary>
      /// Returns a new array on every read, holding 5 and 6.
      /// </summary>
      public double[] Values { get { return new double[] { 5, 6 }; } }
    }

    /// <summary>Horizontal fills bottom-up; the value text sits where ValuePlacement says.</summary>
    [Fact]
    public void BarGraphDrawsTheValueAsABar()
    {
      BarGraph bar = new BarGraph();
      bar.Size = new Size(60, 200);
      // In Horizontal orientation the bar fills upward. 25 on the default 0 to 100 range fills a
      // quarter of the 200-pixel height, about rows 150 to 199, so (30, 190) is red and (30, 120)
      // is not.
      bar.Orientation = Forms.Orientation.Horizontal;
      bar.BarColor = Color.Red;
      bar.Value = 25;
      using (Forms.Form window = Show(bar))
      {
        using (Bitmap bitmap = Draw(bar))
        {
          Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 190).ToArgb());
          Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(30, 120).ToArgb());
          Assert.True(Dark(bitmap, new Rectangle(0, 0, 60, 15)) > 0, "value text at the top");
        }
        // With the text moved to the bottom, the top strip has no dark pixels when the outermost
        // pixel is skipped, and the bottom 15 rows do have dark pixels.
        bar.ValuePlacement = BarValuePlacement.Bottom;
        using (Bitmap bitmap = Draw(bar))
        {
          Assert.Equal(0, Dark(bitmap, new Rectangle(1, 1, 58, 15)));
          Assert.True(Dark(bitmap, new Rectangle(0, 185, 60, 15)) > 0, "value text at the bottom");
        }
      }
    }

    [Fact]
    public void BarGraphKeepsValueWithinItsRange()
    {
      BarGraph bar = new BarGraph();
      // Value is clamped to the default range of 0 to 100: 150 becomes 100 and -5 becomes 0.
      bar.Value = 150;
      Assert.Equal(100m, bar.Value);
      bar.Value = -5;
      Assert.Equal(0m, bar.Value);
      // Raising Minimum above Maximum lifts Maximum and Value to it, and lowering Maximum below
      // Minimum pulls Minimum and Value down to it.
      bar.Minimum = 120;
      Assert.Equal(120m, bar.Maximum);
      Assert.Equal(120m, bar.Value);
      bar.Maximum = 10;
      Assert.Equal(10m, bar.Minimum);
      Assert.Equal(10m, bar.Value);
    }

    /// <summary>
    /// Builds an array of count copies of value; the default of 11 matches X.
    /// </summary>
    private static double[] Fill(double value, int count = 11)
    {
      double[] values = new double[count];
      for (int i = 0; i < count; i++)
        values[i] = value;
      return values;
    }

    /// <summary>A 320x240 graph with both axes fixed at 0..10, its plots read.</summary>
    private static Graph FixedGraph(params PlotData[] plots)
    {
      Graph graph = new Graph();
      graph.Size = new Size(320, 240);
      // Autoscaling is off so the ranges stay as set. Only the maxima are set, and the tests rely
      // on the minima being 0.
      graph.XAxisAutoScale = false;
      graph.YLeftAxisAutoScale = false;
      graph.XAxis.MaxValue = 10;
      graph.YLeftAxis.MaxValue = 10;
      graph.Plots = plots;
      graph.UpdateValues();
      return graph;
    }

    private static double[] YRange(double first, double second)
    {
      // A new graph autoscales. Operate applies the two points, at x 0 and 1, so the Y range read
      // back is the one fitted to first and second.
      Graph graph = new Graph();
      graph.AddPoint(0.0, new double[] { first });
      graph.AddPoint(1.0, new double[] { second });
      graph.Operate();
      return new[] { graph.YLeftAxis.MinValue, graph.YLeftAxis.MaxValue };
    }

    private static string[] Labels(Axis axis)
    {
      // Labels is a non-public property of Axis, so it is read through reflection, and each
      // element's text comes from its public Label field.
      IList list = (IList)typeof(Axis).GetProperty("Labels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(axis, null);
      string[] labels = new string[list.Count];
      for (int i = 0; i < list.Count; i++)
        labels[i] = (string)list[i].GetType().GetField("Label").GetValue(list[i]);
      return labels;
    }

    /// <summary>The control at 0,0 of a TpsForm shown on a window (Mono's DrawToBitmap clips to Bounds).</summary>
    private static Forms.Form Show(Forms.Control control)
    {
      TpsForm view = new TpsForm();
      // The control goes onto a new TpsForm, and that form is shown through the shared helper.
      view.Controls.Add(control);
      return TestControls.Show(view);
    }

    /// <summary>The plot area: the bounds of the plot background (Linen).</summary>
    private static Rectangle PlotArea(Bitmap bitmap)
    {
      // Scans every pixel for the exact Linen colour and keeps the extremes. Right and Bottom are
      // the last Linen pixels themselves, so the width is one less than the count of Linen
      // columns. With no Linen pixel, left exceeds right and the rectangle has a negative size.
      int left = bitmap.Width, top = bitmap.Height, right = 0, bottom = 0;
      for (int x = 0; x < bitmap.Width; x++)
        for (int y = 0; y < bitmap.Height; y++)
          if (bitmap.GetPixel(x, y).ToArgb() == Color.Linen.ToArgb())
          {
            left = Math.Min(left, x);
            top = Math.Min(top, y);
            right = Math.Max(right, x);
            bottom = Math.Max(bottom, y);
          }
      return Rectangle.FromLTRB(left, top, right, bottom);
    }

    /// <summary>The pixel of the area at fractions of its width and height, measured from bottom-left.</summary>
    private static Point At(Rectangle area, double x, double y)
    {
      // y is measured up from the bottom: At(area, 0.5, 0.25) on a 200 by 100 area at (10, 20)
      // gives (110, 95).
      return new Point(area.Left + (int)(area.Width * x), area.Bottom - (int)(area.Height * y));
    }

    private static bool Near(Bitmap bitmap, Point p, Color colour)
    {
      // A 5 by 5 window centred on p allows two pixels of rounding either way.
      return Count(bitmap, new Rectangle(p.X - 2, p.Y - 2, 5, 5), colour) > 0;
    }

    private static int Count(Bitmap bitmap, Rectangle r, Color colour)
    {
      int n = 0;
      // The bounds are clamped to the bitmap, so a window near an edge is cut short rather than
      // making GetPixel throw.
      for (int x = Math.Max(r.Left, 0); x < Math.Min(r.Right, bitmap.Width); x++)
        for (int y = Math.Max(r.Top, 0); y < Math.Min(r.Bottom, bitmap.Height); y++)
          if (bitmap.GetPixel(x, y).ToArgb() == colour.ToArgb())
            n++;
      return n;
    }

    private static int Dark(Bitmap bitmap, Rectangle r)
    {
      int n = 0;
      for (int x = Math.Max(r.Left, 0); x < Math.Min(r.Right, bitmap.Width); x++)
        for (int y = Math.Max(r.Top, 0); y < Math.Min(r.Bottom, bitmap.Height); y++)
          if (bitmap.GetPixel(x, y).GetBrightness() < 0.3f)
            n++;
      return n;
    }
  }
}
