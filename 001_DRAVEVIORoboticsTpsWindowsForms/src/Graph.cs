/*
 * Draws a Windows Forms chart of several series as lines, symbols, bars or filled areas against an
 * X axis and left and right Y axes, with a title, a legend and grids. Data arrives either through
 * AddPoint, which appends one column per call to the shared x and y matrices, or through bound
 * PlotData objects that EndInit prepares and Activate reads into zero-padded matrices with a real
 * point count per series. A full repaint first auto-scales the axes, then shrinks m_plotRectangle
 * step by step for the title, legend and axes, and finally draws the plot area. A repaint clipped
 * exactly to that rectangle redraws only the plot area. The shared brush and pen are recolored by
 * every drawing step, and sub-components report changes through SubComponentChanged, which
 * repaints and raises PropertyChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
    /// <summary>
    /// Graph control that draws line, symbol, bar and area plots.
    /// </summary>
    [Designer("DRAVEVIO.Robotics.Tps.IxreLin.GraphDesigner, IxreLin")]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("DRAVEVIO.Robotics.Tps.IxreLin.DataBindingSerializer, IxreLin", typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    public class Graph : TpsControl, INotifyPropertyChanged, ISupportInitialize, ITpsNotify
    {
        /// <summary>
        /// Area left for the plot after a full repaint has taken the title, legend and axes out of
        /// the client area. Operate invalidates it, and RecreateImage takes its plot-only path when
        /// the paint clip equals it exactly, so that path reuses the layout of the last full paint.
        /// </summary>
        private System.Drawing.Rectangle m_plotRectangle = Rectangle.Empty;
        /// <summary>
        /// Areas the axes took in the last full paint; Operate adds them to the invalidated region
        /// when an axis flags itself for redraw.
        /// </summary>
        private System.Drawing.Rectangle m_xAxisRectangle = Rectangle.Empty;
        private System.Drawing.Rectangle m_yLeftAxisRectangle = Rectangle.Empty;
        private System.Drawing.Rectangle m_yRightAxisRectangle = Rectangle.Empty;
        private System.Drawing.Rectangle m_titleRectangle = Rectangle.Empty;
        private System.Drawing.Rectangle m_legendRectangle = Rectangle.Empty;

        /// <summary>
        /// Fill color of the plot area only, separate from BackColor, which fills the rest of the
        /// control; it is also passed to each plot's SetSymbol.
        /// </summary>
        private System.Drawing.Color m_plotBackground = System.Drawing.Color.Linen;
        
        /// <summary>
        /// Number of default series made in the constructor. c_DefaultColors has exactly this many
        /// entries, so the two must change together. Plotters can later replace the plot array with
        /// one of another length, and m_maxPlots then follows that length.
        /// </summary>
        private const int MaxPlots = 12;   
        private const int c_ScrollWidth = 10;
 
        /// <summary>
        /// Brush and pen shared by every drawing step. Each step sets the color before use, so no
        /// step may rely on a color left by an earlier one. Steps that change the pen width save
        /// and restore it, because the width would otherwise carry over into later draws.
        /// </summary>
        internal SolidBrush _brush;
        internal Pen _sharedPen;

        /// <summary>
        /// Bound series; EndInit collects their binding sources and Activate reads their arrays
        /// into m_xVals and m_yValues.
        /// </summary>
        private PlotData[] _plotDatas;
        /// <summary>
        /// Real point count of each series when the data came from Activate, where shorter series
        /// are padded with zeros up to the longest one. The drawing loops read it per series, so
        /// padding columns are not drawn. It is null when data came from AddPoint, and then every
        /// series uses m_numberOfPoints.
        /// </summary>
        private int[] _noOfPoints;
        private List<BindingSource> _sources;
        /// <summary>
        /// Set once Activate has read the bound data; later Activate calls do nothing until
        /// UpdateValues or EndInit clears it.
        /// </summary>
        private bool _init;

        private XAxis m_xAxis;
        private YAxis m_yLeftAxis;
        private YAxis m_yRightAxis;
        private int m_plotCount;
        
        private bool m_xAutoScale = true;
        private bool m_yLeftAutoScale = true;
        
        private Grid m_majorGrid;
        private Grid m_minorGrid;
        /// <summary>
        /// True while auto-scaling sets axis limits. SubComponentChanged checks it, so the change
        /// reports raised by SetMin and SetMax do not each start another repaint.
        /// </summary>
        private bool m_bScaling = false;
        private Title m_Title;
        private Legend m_Legend;

        /// <summary>
        /// Legend labels and their visibility flags. SetLegendLabels refills them from m_Plots
        /// before every legend draw and reallocates them when the plot count changes.
        /// </summary>
        private string[] m_SeriesLabels;
        private bool[] m_SeriesLabelsVisible;

        /// <summary>
        /// Set by SuspendLayout and cleared by ResumeLayout; while it is set, OnPaint draws
        /// nothing.
        /// </summary>
        private bool m_bLayoutSuspended = false;

        private Color[] c_DefaultColors = {
            Color.Red, Color.RoyalBlue, Color.Purple, Color.Turquoise, Color.Magenta, Color.Aqua,
            Color.CadetBlue, Color.LightSlateGray, Color.Orange, Color.Black, Color.DarkKhaki, Color.Green
        };

        private string[] m_XLabels = null;
     
        /// <summary>
        /// Number of columns in m_yValues, the stored points per series. It is set together with
        /// m_plotCount whenever the y matrix changes.
        /// </summary>
        private int m_numberOfPoints;

        /// <summary>
        /// X values indexed [row, point]. The matrix holds either a single row shared by all series
        /// (generated, or from AddPoint with one x value) or one row per series, and the drawing
        /// code maps each series to a row.
        /// </summary>
        private double[,] m_xVals;
        /// <summary>
        /// Y values indexed [series, point]. NaN marks a missing point: line drawing leaves a gap
        /// there, and area drawing repeats the previous vertex.
        /// </summary>
        private double[,] m_yValues;


        /// <summary>
        /// Style of each series (type, color, Y axis index, alarms, symbol), indexed like the rows
        /// of m_yValues. The constructor fills it with default line plots.
        /// </summary>
        private Plot[] m_Plots;
        

        private IntPtr m_hPen = IntPtr.Zero;
        private IntPtr m_hOldPen = IntPtr.Zero;
        private IntPtr m_hDC = IntPtr.Zero;
        private IntPtr m_hWnd = IntPtr.Zero;
        private Rectangle m_rcDraw = Rectangle.Empty;
        /// <summary>
        /// Length of m_Plots. It caps m_plotCount, so a y matrix with more rows than plots draws
        /// only its first rows.
        /// </summary>
        private int m_maxPlots = MaxPlots;
        /// <summary>
        /// Scale for fixed pixel sizes such as the outer margin, taken in the constructor as the
        /// auto-scale height divided by 96.
        /// </summary>
        private double m_AutoScaleRatio = 1d;



        /// <summary>
        /// Re-entry guard. It is set while OnPaint or Operate is working, so a paint requested
        /// meanwhile returns at once instead of nesting.
        /// </summary>
        private bool m_bRefreshing;

        private Image m_backgroundImage = null;
        private Image m_plotBackgroundImage = null;

        private PropertyChangedEventHandler _propertyChanged;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="Graph"/> class.
        /// </summary>
        public Graph()
        {
            // The shared pen and brush are created first. Every draw method recolors them, so
            // their initial colors matter only until the first paint.
            _sharedPen = new System.Drawing.Pen(System.Drawing.Color.Black);
            _brush = new System.Drawing.SolidBrush(this.BackColor);

            // Creates the title, legend, grids and axes. The Y axes are assigned through their
            // property setters, which also give them left and right placement.
            InitializeDefaultVariables();

            InitializeComponent();

            m_yRightAxis.Visible = false;

            // Twelve default line series named "Label 1" to "Label 12", each colored from
            // c_DefaultColors at the same index.
            m_Plots = new Plot[MaxPlots];
          
            for (int i = 0; i < MaxPlots; i++)
            {
                m_Plots[i] = new Plot("Label " + (i + 1), PlotType.Line, c_DefaultColors[i]);
            }

            Height = 200;
            Width = 230;

            // Each sub-component gets a back reference to this control. The property setters for
            // them repeat this when a component is replaced.
            m_Title.GraphControl = this;
            m_Legend.GraphControl = this;
            m_majorGrid.GraphControl = this;
            m_minorGrid.GraphControl = this;
            m_xAxis.GraphControl = this;
            m_yLeftAxis.GraphControl = this;
            m_yRightAxis.GraphControl = this;
            

            // Legend label arrays start with the same default names; SetLegendLabels overwrites
            // them from m_Plots on every full repaint.
            m_SeriesLabels = new string[MaxPlots];
            m_SeriesLabelsVisible = new bool[MaxPlots];
            for (int i = 0; i < MaxPlots; i++)
            {
                m_SeriesLabels[i] = "Label " + (i + 1);
                m_SeriesLabelsVisible[i] = true;
            }

            // Ratio of the auto-scale height to 96. A height of 120 gives 1.25, which turns the
            // 8-pixel margin in RecreateImage into 10 pixels.
            m_AutoScaleRatio = this.AutoScaleDimensions.Height / 96d;
            // Bound data has not been read yet, so the first Activate call will load it.
            _init = false;
        }

        #region Painting and Control Overrides

        /// <summary>
        /// Left empty because RecreateImage fills the whole client area with BackColor itself, so
        /// erasing here first would paint the background twice.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Paints through a PaintBuffer: the graph is drawn into the buffer's Graphics and then
        /// flushed in one step. Nothing is drawn while layout is suspended or while a paint or
        /// Operate is already in progress, so a paint raised during those steps is dropped rather
        /// than nested.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_bLayoutSuspended || m_bRefreshing)
            {
                return;
            }

            // RecreateImage catches drawing exceptions itself, so the flag is also cleared after a
            // failed draw.
            m_bRefreshing = true;
            PaintBuffer buffer = new PaintBuffer(e, this.ClientRectangle);
            RecreateImage(buffer.Graphics, e.ClipRectangle);
            buffer.Flush();
            m_bRefreshing = false;
        }

        /// <summary>
        /// Draws the whole graph, or only the plot area, into the buffered graphics.
        /// </summary>
        /// <param name="gBuffered">The buffered graphics.</param>
        /// <param name="clipRect">The clip rectangle.</param>
        private void RecreateImage(System.Drawing.Graphics gBuffered, Rectangle clipRect)
        {
            // A paint clipped exactly to the plot rectangle, which Operate requests when no axis
            // needs redrawing, repaints only the plot area and keeps the layout from the last full
            // paint. Any other clip repaints everything in a fixed order: background,
            // auto-scaling, title, legend, axes and plots. The order matters because each drawing
            // step shrinks m_plotRectangle for the next one.
            try
            {
                Rectangle clientRect = this.ClientRectangle;
                if (clipRect == m_plotRectangle)
                {
                    DrawPlots(gBuffered);
                }
                else
                {
                    _brush.Color = this.BackColor;
                    gBuffered.FillRectangle(_brush, clientRect);

                    // Auto-scaling runs before any axis is drawn, so tick labels and axis sizes
                    // come from the new limits.
                    ApplyAutoScaling();

                    Rectangle r = clientRect;
                    if (m_backgroundImage != null)
                    {
                        gBuffered.DrawImage(m_backgroundImage, r, new Rectangle(0, 0, m_backgroundImage.Width, m_backgroundImage.Height), GraphicsUnit.Pixel);
                    }

                    // Layout restarts from the full client area on every full repaint. An 8-pixel
                    // margin times the DPI ratio is taken off each side, so a 230 by 200 client
                    // area at ratio 1 starts with a 214 by 184 plot rectangle.
                    m_plotRectangle = r;
                    m_plotRectangle.Inflate((int)(-8d * m_AutoScaleRatio), (int)(-8d * m_AutoScaleRatio));

                    // Title.Draw shrinks m_plotRectangle through the ref argument. The title area
                    // is recovered as the height that was removed, measured from the old top.
                    int titleTop = m_plotRectangle.Y;
                    int oldHeight = m_plotRectangle.Height;
                    m_Title.Draw(gBuffered, ref m_plotRectangle);
                    if (m_Title.Visible && m_Title.Text != string.Empty)
                    {
                        m_titleRectangle = new Rectangle(m_plotRectangle.X, titleTop, m_plotRectangle.Width, oldHeight - m_plotRectangle.Height);
                    }
                    else
                    {
                        m_titleRectangle = Rectangle.Empty;
                    }

                    // Legend labels and colors are refreshed from m_Plots before the legend draws
                    // and takes its own space out of the rectangle.
                    SetLegendLabels();
                    m_Legend.Draw(gBuffered, ref m_plotRectangle, m_AutoScaleRatio);
                    m_legendRectangle = m_Legend.LegendRectangle;

                    // The Y axes must be drawn first. DrawYAxis sets the final plot rectangle and
                    // m_yLeftAxisRectangle, and DrawXAxis uses the bottom of that rectangle to
                    // place the X axis.
                    DrawYAxis(gBuffered);
                    DrawXAxis(gBuffered);

                    // When there are no x values yet, they are generated evenly over the current X
                    // axis range. Auto-scaling has already run by then, so generated values do not
                    // change the axis in this pass.
                    if (m_xVals == null)
                    {
                        GenerateXValues();
                    }

                    DrawPlots(gBuffered);

                    // The plot clip is cleared before base.OnPaint, so Paint event handlers draw
                    // on the whole control using the buffered Graphics.
                    gBuffered.ResetClip();
                    base.OnPaint(new PaintEventArgs(gBuffered, clipRect));
                }
            }
            catch (Exception ex)
            {
                // Any exception during drawing is shown inside the control as a white area with a
                // red cross and the exception text, instead of leaving the paint handler.
                // A failure inside DrawPlots leaves its plot-area clip set, so it is reset first.
                gBuffered.ResetClip();
                _brush.Color = Color.White;
                gBuffered.FillRectangle(_brush, this.ClientRectangle);

                float oldWidth = _sharedPen.Width;
                _sharedPen.Color = Color.Red;
                gBuffered.DrawLine(_sharedPen, 0, 0, this.ClientRectangle.Width, this.Height);
                gBuffered.DrawLine(_sharedPen, 0, this.Height, this.ClientRectangle.Width, 0);
                _sharedPen.Width = oldWidth;

                _brush.Color = Color.Black;
                gBuffered.DrawString(ex.ToString(), Font, _brush, clipRect);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        private int ColorToWin32(Color clr)
        {
            return (clr.B << 16) + (clr.G << 8) + clr.R;
        }

        private void DrawRectangle(IntPtr hDC, Rectangle r)
        {
            int[] points = new int[12];
            points[0] = r.Left;
            points[1] = r.Top;
            points[2] = r.Right;
            points[3] = r.Top;
            points[4] = r.Right;
            points[5] = r.Bottom;
            points[6] = r.Left;
            points[7] = r.Bottom;
            points[8] = r.Left;
            points[9] = r.Top;
            points[10] = r.Right;
            points[11] = r.Bottom;
            Windows.Polyline(hDC, points, points.Length >> 1);
        }

        /// <summary>
        /// Every resize repaints at once, because the whole layout depends on the client size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Refresh();
        }

        /// <summary>
        /// Releases the designer container, the shared pen and brush, and the binding sources
        /// collected by EndInit. Each field is set to null after disposal, so a second call with
        /// disposing true disposes nothing more of them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                if (_brush != null)
                {
                    _brush.Dispose();
                    _brush = null;
                }

                if (_sharedPen != null)
                {
                    _sharedPen.Dispose();
                    _sharedPen = null;
                }

                if (_sources != null)
                {
                    foreach (BindingSource bindingSource in _sources)
                    {
                        bindingSource.Dispose();
                    }
                    _sources = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Besides setting the font, passes its size relative to 9 points to
        /// GraphicsHelper.SetFontRatio; a 12-point font gives a ratio of about 1.33.
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                GraphicsHelper.SetFontRatio(base.Font.Size / 9d);
            }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public Title Title
        {
            get { return m_Title; }
            set
            {
                // A replacement title is linked back to this control before the repaint, like the
                // grids, legend and axes in the setters below.
                m_Title = value;
                m_Title.GraphControl = this;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>The color of the background.</value>
        public Color PlotBackgroundColor
        {
            get { return m_plotBackground; }
            set 
            { 
                m_plotBackground = value; 
                this.Refresh(); 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [X axis auto scale].
        /// </summary>
        /// <value><c>true</c> if [X axis auto scale]; otherwise, <c>false</c>.</value>
        public bool XAxisAutoScale
        {
            // Read only by ApplyXAxisAutoScaling. Changing it does not repaint, so it takes effect
            // on the next full paint or Operate.
            get { return m_xAutoScale; }
            set { m_xAutoScale = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Y left axis auto scale].
        /// </summary>
        /// <value><c>true</c> if [Y left axis auto scale]; otherwise, <c>false</c>.</value>
        public bool YLeftAxisAutoScale
        {
            // Checked by ApplyAutoScaling before the left Y axis is fitted to the data. Like
            // XAxisAutoScale, it takes effect on the next full paint or Operate.
            get { return m_yLeftAutoScale; }
            set { m_yLeftAutoScale = value; }
        }

        /// <summary>
        /// Gets or sets the major grid.
        /// </summary>
        /// <value>The major grid.</value>
        public Grid MajorGrid
        {
            get { return m_majorGrid; }
            set
            {
                m_majorGrid = value;
                m_majorGrid.GraphControl = this;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the minor grid.
        /// </summary>
        /// <value>The minor grid.</value>
        public Grid MinorGrid
        {
            get { return m_minorGrid; }
            set
            {
                m_minorGrid = value;
                m_minorGrid.GraphControl = this;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the legend.
        /// </summary>
        /// <value>The legend.</value>
        public Legend Legend
        {
            get { return m_Legend; }
            set
            {
                m_Legend = value;
                m_Legend.GraphControl = this;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the X labels.
        /// </summary>
        /// <value>The X labels.</value>
        public string[] XLabels
        {
            get { return m_XLabels; }
            set
            {
                // A non-empty array switches the X axis to custom labels, and each TickLabel pairs
                // index i with the i-th string. A null or empty array switches the axis back to
                // its default labels and lets it rebuild them.
                m_XLabels = value;
                if ((m_XLabels != null) && (m_XLabels.Length > 0))
                {
                    ArrayList labels = new ArrayList(m_XLabels.Length);
                    for (int i = 0; i < m_XLabels.Length; i++)
                    {
                        labels.Add(new TickLabel(i, m_XLabels[i]));
                    }

                    m_xAxis.TickLabelFormat = LabelFormat.Custom;
                    m_xAxis.Labels = labels;
                }
                else
                {
                    m_xAxis.TickLabelFormat = LabelFormat.Default;
                    m_xAxis.UpdateLabels();
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// Raw x matrix, set by Activate. Setting it neither repaints nor checks its shape against
        /// YValues.
        /// </summary>
        internal double[,] XSeriesValues
        {
            get { return m_xVals; }
            set { m_xVals = value; }
        }

        internal double[,] YValues
        {
            get { return m_yValues; }
            set 
            { 
                // Setting the y matrix recomputes the series count, capped at m_maxPlots, and the
                // points per series from its two dimensions. A null value leaves both counts
                // unchanged.
                m_yValues = value;
                if (m_yValues != null)
                {
                    m_plotCount = Math.Min(m_yValues.GetLength(0), m_maxPlots);
                    m_numberOfPoints = m_yValues.GetLength(1);
                }
            }
        }

        /// <summary>
        /// Gets or sets the X axis.
        /// </summary>
        /// <value>The X axis.</value>
        public XAxis XAxis
        {
            get { return m_xAxis; }
            set
            {
                m_xAxis = value;
                m_xAxis.GraphControl = this;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the Y axis.
        /// </summary>
        /// <value>The Y axis.</value>
        public YAxis YLeftAxis
        {
            get { return m_yLeftAxis; }
            set
            {
                m_yLeftAxis = value;
                m_yLeftAxis.GraphControl = this;
                // The left axis is always forced to left placement, whatever placement the given
                // axis had.
                m_yLeftAxis.Placement = AxisPlacement.Left;
                this.Refresh();
            }
        }

        /// <summary>
        /// Private, so only code inside the class can replace the right axis; it is forced to right
        /// placement.
        /// </summary>
        private YAxis YRightAxis
        {
            get { return m_yRightAxis; }
            set
            {
                m_yRightAxis = value;
                m_yRightAxis.GraphControl = this;
                m_yRightAxis.Placement = AxisPlacement.Right;
                this.Refresh();
            }
        }

        /// <summary>
        /// Bound series. Setting this only stores the array; Activate reads the data later.
        /// </summary>
        public PlotData[] Plots
        {
            get { return _plotDatas; }
            set { _plotDatas = value; }
        }

        /// <summary>
        /// Replacing the plot array sets m_maxPlots to its length, caps m_plotCount again against
        /// the current y matrix, and repaints. With 3 plots and a 5-row y matrix, only the first 3
        /// rows are drawn. A null array sets m_maxPlots to 0.
        /// </summary>
        internal Plot[] Plotters
        {
            get { return m_Plots; }
            set
            {
                m_Plots = value;
                if (m_Plots != null)
                {
                    m_maxPlots = m_Plots.Length;
                }
                else
                {
                    m_maxPlots = 0;
                }

                if (m_yValues != null)
                {
                    m_plotCount = Math.Min(m_yValues.GetLength(0), m_maxPlots);
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        /// <value>The background image.</value>
        public Image BackgroundImage
        {
            get { return m_backgroundImage; }
            set
            {
                m_backgroundImage = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the plot background image.
        /// </summary>
        /// <value>The plot background image.</value>
        public Image PlotBackgroundImage
        {
            get { return m_plotBackgroundImage; }
            set
            {
                m_plotBackgroundImage = value;
                this.Refresh();
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Operate
        /// </summary>
        public void Operate()
        {
            // Applies new data without a full repaint. It fits the axes again and then invalidates
            // only the plot area, unless an axis flagged itself for redraw, in which case the axis
            // areas are added. m_bRefreshing is set while scaling, so any paint raised by the axis
            // changes is skipped, and the Invalidate at the end causes the single real paint.
            Rectangle r = m_plotRectangle;
            m_bRefreshing = true;

            // X values are generated first so the X axis fit below has values to work with.
            // Generated values span the current axis range, so the fit leaves that range
            // unchanged.
            if (m_xVals == null)
            {
                GenerateXValues();
            }

            ApplyAutoScaling();

            m_bRefreshing = false;

            // If any axis wants a redraw, the X axis band is added across the full control width,
            // and each flagged Y axis adds its own rectangle. The resulting region is then wider
            // than the plot rectangle and no longer matches it exactly.
            if ((m_xAxis.m_bRedraw) || (m_yLeftAxis.m_bRedraw) || (m_yRightAxis.m_bRedraw))
            {
                m_xAxis.m_bRedraw = false;

                Rectangle ra = m_xAxisRectangle;
                ra.X = 0;
                ra.Width = this.Width;

                r = Rectangle.Union(r, ra);
            }
            if (m_yLeftAxis.m_bRedraw)
            {
                m_yLeftAxis.m_bRedraw = false;
                r = Rectangle.Union(r, m_yLeftAxisRectangle);
            }
            if (m_yRightAxis.m_bRedraw)
            {
                m_yRightAxis.m_bRedraw = false;
                r = Rectangle.Union(r, m_yRightAxisRectangle);
            }

            Invalidate(r);
        }
        
        /// <summary>
        /// Appends one point to every series, with a single x value shared by all of them. Each
        /// call allocates matrices one column wider and copies all existing values, so adding n
        /// points one at a time costs time proportional to n squared. Example: AddPoint(5, {1, 2})
        /// on an empty graph gives x [[5]] and y [[1], [2]]. A following AddPoint(6, {3}) gives x
        /// [[5, 6]] and y [[1, 3], [2, 0]].
        /// </summary>
        public void AddPoint(double xValue, double[] yValues)
        {
            // A null y array adds nothing, and the x value is dropped with it.
            if (yValues == null)
            {
                return;
            }

            // If y values exist but no x values, evenly spaced x values are first generated, one
            // per existing point, and the new x is appended after them. With no data at all, the x
            // matrix starts as a single cell.
            if (m_xVals == null)
            {
                GenerateXValues();
                if (m_xVals == null)
                {
                    m_xVals = new double[1, 1];
                    m_xVals[0, 0] = xValue;
                }
                else
                {
                    double[,] newXVals = new double[m_xVals.GetLength(0), m_xVals.GetLength(1) + 1];

                    for (int i = 0; i < m_xVals.GetLength(0); i++)
                    {
                        for (int j = 0; j < m_xVals.GetLength(1); j++)
                        {
                            newXVals[i, j] = m_xVals[i, j];
                        }
                    }

                    // Only row 0 receives the new x. When the x matrix has several rows (from the
                    // array overload or Activate), the other rows get 0 in the new column.
                    newXVals[0, m_xVals.GetLength(1)] = xValue;

                    m_xVals = newXVals;
                }
            }
            else
            {
                double[,] newXVals = new double[m_xVals.GetLength(0), m_xVals.GetLength(1) + 1];

                for (int i = 0; i < m_xVals.GetLength(0); i++)
                {
                    for (int j = 0; j < m_xVals.GetLength(1); j++)
                    {
                        newXVals[i, j] = m_xVals[i, j];
                    }
                }

                newXVals[0, m_xVals.GetLength(1)] = xValue;

                m_xVals = newXVals;
            }

            // The first point fixes the number of series at the length of yValues. Later calls
            // keep that row count, so extra values are ignored and missing ones stay 0.
            if (m_yValues == null)
            {
                m_yValues = new double[yValues.Length, 1];
              
                for (int i = 0; i < yValues.Length; i++)
                {
                    m_yValues[i, 0] = yValues[i];
                }
            }
            else
            {
                double[,] newYValues = new double[m_yValues.GetLength(0), m_yValues.GetLength(1) + 1];

                int noOfPlots = Math.Min(m_yValues.GetLength(0), yValues.Length);

                for (int i = 0; i < m_yValues.GetLength(0); i++)
                {
                    for (int j = 0; j < m_yValues.GetLength(1); j++)
                    {
                        newYValues[i, j] = m_yValues[i, j];
                    }
                }

                for (int i = 0; i < noOfPlots; i++)
                {
                    newYValues[i, m_yValues.GetLength(1)] = yValues[i];
                }

                m_yValues = newYValues;
            }
            // The counts are refreshed so the next paint sees the new column. This method does not
            // repaint by itself; Operate fits the axes again and invalidates.
            m_plotCount = Math.Min(m_yValues.GetLength(0), m_maxPlots);
            m_numberOfPoints = m_yValues.GetLength(1);
        }

        /// <summary>
        /// Adds a point.
        /// </summary>
        /// <param name="xValues">The x values.</param>
        /// <param name="yValues">The y values.</param>
        public void AddPoint(double[] xValues, double[] yValues)
        {
            // make sure that the yValues are != null, otherwise stop here
            if (yValues == null)
            {
                return;
            }

            // Same column append as the single-x overload, but with one x value per row. The first
            // call fixes the x row count at xValues.Length, which may differ from the y row count.
            // Later calls write at most that many x values and leave the rest of the new column at
            // 0.
            if (m_xVals == null)
            {
                // If y values exist without x values, GenerateXValues creates a single row, so
                // this and every later call write only their first x value, into row 0.
                GenerateXValues();
                if (m_xVals == null)
                {
                    // Example: AddPoint({1, 2}, {10, 20}) on an empty graph gives x [[1], [2]] and
                    // y [[10], [20]], so series 0 and 1 each use their own x row.
                    m_xVals = new double[xValues.Length, 1];

                    for (int i = 0; i < xValues.Length; i++)
                    {
                        m_xVals[i, 0] = xValues[i];
                    }
                }
                else
                {
                    double[,] newXVals = new double[m_xVals.GetLength(0), m_xVals.GetLength(1) + 1];

                    int noOfPlots = Math.Min(m_xVals.GetLength(0), xValues.Length);

                    for (int i = 0; i < m_xVals.GetLength(0); i++)
                    {
                        for (int j = 0; j < m_xVals.GetLength(1); j++)
                        {
                            newXVals[i, j] = m_xVals[i, j];
                        }
                    }

                    for (int i = 0; i < noOfPlots; i++)
                    {
                        newXVals[i, m_xVals.GetLength(1)] = xValues[i];
                    }

                    m_xVals = newXVals;
                }
            }
            else
            {
                double[,] newXVals = new double[m_xVals.GetLength(0), m_xVals.GetLength(1) + 1];

                int noOfPlots = Math.Min(m_xVals.GetLength(0), xValues.Length);

                for (int i = 0; i < m_xVals.GetLength(0); i++)
                {
                    for (int j = 0; j < m_xVals.GetLength(1); j++)
                    {
                        newXVals[i, j] = m_xVals[i, j];
                    }
                }

                for (int i = 0; i < noOfPlots; i++)
                {
                    newXVals[i, m_xVals.GetLength(1)] = xValues[i];
                }

                m_xVals = newXVals;
            }


            if (m_yValues == null)
            {
                m_yValues = new double[yValues.Length, 1];

                for (int i = 0; i < yValues.Length; i++)
                {
                    m_yValues[i, 0] = yValues[i];
                }
            }
            else
            {
                double[,] newYValues = new double[m_yValues.GetLength(0), m_yValues.GetLength(1) + 1];

                int noOfPlots = Math.Min(m_yValues.GetLength(0), yValues.Length);

                for (int i = 0; i < m_yValues.GetLength(0); i++)
                {
                    for (int j = 0; j < m_yValues.GetLength(1); j++)
                    {
                        newYValues[i, j] = m_yValues[i, j];
                    }
                }

                for (int i = 0; i < noOfPlots; i++)
                {
                    newYValues[i, m_yValues.GetLength(1)] = yValues[i];
                }

                m_yValues = newYValues;
            }

            m_plotCount = Math.Min(m_yValues.GetLength(0), m_maxPlots);
            m_numberOfPoints = m_yValues.GetLength(1);
        }

        /// <summary>
        /// Adds the point.
        /// </summary>
        /// <param name="xValue">The X value.</param>
        /// <param name="yValues">The Y values.</param>
        public void AddPoint(DateTime xValue, double[] yValues)
        {
            // A DateTime is stored as its Ticks, the count of 100-nanosecond intervals, so the X
            // axis range and generated x values are in ticks as well.
            AddPoint(xValue.Ticks, yValues);
        }

        /// <summary>
        /// Adds the point.
        /// </summary>
        /// <param name="xValue">The X values.</param>
        /// <param name="yValues">The Y values.</param>
        public void AddPoint(DateTime[] xValue, double[] yValues)
        {
            // Each DateTime becomes its Ticks value before the array overload appends the column.
            double[] xValues = new double[xValue.Length];
            for (int i = 0; i < xValues.Length; i++)
            {
                xValues[i] = xValue[i].Ticks;
            }
            AddPoint(xValues, yValues);
        }

        /// <summary>
        /// Hides the base SuspendLayout. Besides suspending layout, it sets m_bLayoutSuspended so
        /// OnPaint draws nothing until ResumeLayout; Activate wraps its data loading in this pair.
        /// </summary>
        public void SuspendLayout()
        {
            m_bLayoutSuspended = true;
            base.SuspendLayout();
        }

        /// <summary>
        /// Clears the flag and resumes layout, performing any pending layout at once. It does not
        /// repaint, so a paint must be requested separately, as Activate does with Invalidate.
        /// </summary>
        public void ResumeLayout()
        {
            m_bLayoutSuspended = false;
            base.ResumeLayout(true);
        }

        /// <summary>
        /// Drops all data, bound or added, so the next paint shows an empty plot area; the plot
        /// styles and axis limits are kept. Because _plotDatas is cleared too, a later UpdateValues
        /// has no bound series to read until Plots is set again.
        /// </summary>
        public void Clear()
        {
            _plotDatas = null;
            _noOfPoints = null;
            m_xVals = null;
            m_yValues = null;
            this.Refresh();
        }

        #endregion
        #region Private & Internal Methods and Event Processing

        /// <summary>
        /// Initializes the default variables.
        /// </summary>
        private void InitializeDefaultVariables()
        {
            // Builds fresh sub-components. The X axis is stored directly, while the two Y axes go
            // through their setters, which link them to this control, set their placement and
            // request a repaint.
            m_majorGrid = new Grid();
            m_minorGrid = new Grid();
            m_Title = new Title(string.Empty, TpsFont.Font8, Color.Black, false);
            m_Legend = new Legend(LegendSymbol.Circle, LegendPlacement.Bottom, TpsFont.Font8, Color.Black, false);
            m_xAxis = new XAxis();
            YLeftAxis = new YAxis();
            YRightAxis = new YAxis();

            _plotDatas = null;
            _noOfPoints = null;
            _sources = null;
        }

        /// <summary>
        /// Subs the component changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="propertyName">Name of the property.</param>
        internal void SubComponentChanged(object sender, string propertyName)
        {
            // Receives a change report about a sub-component. Title, legend and grid changes
            // always repaint. Axis changes repaint only outside auto-scaling, so limits set during
            // a paint or Operate do not each trigger another repaint. The type match is exact, so
            // a subclass of these types skips the repaint. PropertyChanged is raised on every
            // call, with the sub-component rather than the graph as sender.
            Type senderType = sender.GetType();
            if (senderType == typeof(Legend)
                 || senderType == typeof(Grid) || senderType == typeof(Title))
            {
                this.Refresh();
            }
            else if (senderType == typeof(XAxis) || senderType == typeof(YAxis))
            {
                if (!m_bScaling)
                {
                    this.Refresh();
                }
            }

            if (_propertyChanged != null)
            {
                _propertyChanged(sender, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Fits the X axis when that is enabled, then fits the left Y axis to the visible series on
        /// axis index 0. The right axis is not auto-scaled here.
        /// </summary>
        private void ApplyAutoScaling()
        {
            ApplyXAxisAutoScaling();

            if (m_yLeftAutoScale && m_yLeftAutoScale)
            {
                double min, max;
                GetYMinMax(0, out min, out max);
                ApplyYAxisAutoScaling(m_yLeftAxis, min, max);
            }
        }

        /// <summary>
        /// Scans the visible series assigned to the given Y axis index and skips NaN values. If
        /// nothing qualifies, min stays double.MaxValue and max stays double.MinValue, so min is
        /// greater than max. ApplyYAxisAutoScaling treats that as no data and leaves the axis
        /// alone.
        /// </summary>
        private void GetYMinMax(int axis, out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;

            if (m_plotCount > 0 && m_yValues != null)
            {
                for (int i = 0; i < m_plotCount; i++)
                {
                    if (m_Plots[i].Visible && m_Plots[i].YAxisIndex == axis)
                    {
                        for (int j = 0; j < m_numberOfPoints; j++)
                        {
                            if (!double.IsNaN(m_yValues[i, j]))
                            {
                                min = Math.Min(m_yValues[i, j], min);
                                max = Math.Max(m_yValues[i, j], max);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets an axis range that starts at zero for non-negative data, and otherwise at a
        /// rounded-down negative value; its length is the data span rounded up by CalcRange.
        /// Example: data 3..37 gives 0..40. Data -12..25 gives min -15 (CalcRange(12) = 15), span
        /// 40 and CalcRange(40) = 45, so max is 30. All-zero data gives min -1 and max -1 +
        /// CalcRange(2) = 1.5.
        /// </summary>
        private void ApplyYAxisAutoScaling(Axis axis, double min, double max)
        {
            // max == min: special case max = min = 0 and min = max
            if (m_plotCount > 0 && m_yValues != null && min <= max)
            {
                // Keeps SubComponentChanged from repainting for each SetMax and SetMin below.
                m_bScaling = true;

                if (min >= 0)
                {
                    min = 0;
                }
                else
                {
                    min = -CalcRange(-min);
                }

                double diff = max - min;

                if (diff == 0)
                {
                    min--;
                    diff = 2;
                }

                max = CalcRange(diff) + min;

                axis.SetMax(max);
                axis.SetMin(min);

                m_bScaling = false;
            }
        }

        /// <summary>
        /// Rounds a positive range up to a rounder value. The leading digit, found through log10,
        /// becomes the next whole digit if the remainder exceeds one half, and otherwise the digit
        /// plus one half. So 37 gives 40, 32 gives 35, 30 gives 35, 35 gives 35 and 0.37 gives 0.4.
        /// The result is never below the input. Zero or negative input gives 0.
        /// </summary>
        private double CalcRange(double range)
        {
            if (range <= 0)
                return 0;
            else
            {
                double lg = Math.Floor(Math.Log10(range));
                double e = Math.Pow(10, lg);
                double m = Math.Floor(range / e);

                if (((range / e) - m) > 0.5)
                {
                    m++;
                }
                else
                {
                    m += 0.5;
                }

                return (m * e);
            }

        }

        /// <summary>
        /// Fits the X axis exactly to the smallest and largest x in the whole matrix, with no
        /// rounding. Each branch orders SetMin and SetMax by whether the new max exceeds the
        /// current min, so the axis never holds a max at or below its min between the two calls,
        /// provided it held max above min before. Values that are all zero get the range -1..1.
        /// </summary>
        private void ApplyXAxisAutoScaling()
        {
            if (m_xAutoScale && m_xVals != null)
            {
                m_bScaling = true;
                // find max and min x
                double min = double.MaxValue;
                double max = double.MinValue;
                for (int i = 0; i < m_xVals.GetLength(0); i++)
                {
                    for (int j = 0; j < m_xVals.GetLength(1); j++)
                    {
                        min = Math.Min(m_xVals[i, j], min);
                        max = Math.Max(m_xVals[i, j], max);
                    }
                }

                if (min != max)
                {
                    if (max > m_xAxis.MinValue)
                    {
                        m_xAxis.SetMax(max);
                        m_xAxis.SetMin(min);
                    }
                    else
                    {
                        m_xAxis.SetMin(min);
                        m_xAxis.SetMax(max);
                    }
                }
                else if (max == 0d)
                {
                    if (1 > m_xAxis.MinValue)
                    {
                        m_xAxis.MaxValue = 1;
                        m_xAxis.MinValue = -1;
                    }
                    else
                    {
                        m_xAxis.MinValue = -1;
                        m_xAxis.MaxValue = 1;
                    }
                }
                else
                {
                    // All x values are equal and non-zero, so 10 % is added on each side: 50 gives
                    // 45..55, -50 gives -55..-45.
                    if (max + 0.1 * Math.Abs(max) > m_xAxis.MinValue)
                    {
                        m_xAxis.SetMax(max + 0.1 * Math.Abs(max));
                        m_xAxis.SetMin(min - 0.1 * Math.Abs(min));
                    }
                    else
                    {
                        m_xAxis.SetMin(min - 0.1 * Math.Abs(min));
                        m_xAxis.SetMax(max + 0.1 * Math.Abs(max));
                    }
                }

                m_bScaling = false;
            }
        }

        /// <summary>
        /// Takes both Y axes out of the plot rectangle. The top shrinks by half a label height so
        /// the top tick label has room, and the bottom loses half a label plus the X axis height.
        /// The left axis then takes its width from the left side and the right axis its width from
        /// the right side, both with the same height. Example: label height 14 and X axis height 20
        /// turn top 8 and height 184 into top 15 and height 157.
        /// </summary>
        private void DrawYAxis(System.Drawing.Graphics g)
        {
            SizeF sz = GraphicsHelper.GetLabelSize(g, m_yLeftAxis.Labels[0].ToString(), m_yLeftAxis.LabelFont);
            int h = (int)sz.Height;

            int xh = m_xAxis.GetAxisSize(g);

            m_plotRectangle.Y += (h / 2);
            m_plotRectangle.Height -= (h / 2 + xh);

            int w = m_yLeftAxis.GetAxisSize(g);
            int height = m_plotRectangle.Height;

            Rectangle r = new Rectangle(m_plotRectangle.X, m_plotRectangle.Y, w, height);

            m_yLeftAxis.Draw(g, r);

            m_plotRectangle.X += r.Width;
            m_plotRectangle.Width -= r.Width;

            m_yLeftAxisRectangle = r;

            w = m_yRightAxis.GetAxisSize(g);
            r = new Rectangle((m_plotRectangle.Right - w), m_plotRectangle.Y, w, height);

            m_yRightAxis.Draw(g, r);
            m_yRightAxisRectangle = r;

            m_plotRectangle.Width -= r.Width;
        }

        /// <summary>
        /// Places the X axis two pixels below the bottom of the Y axes and spans the final plot
        /// width, so it must run after DrawYAxis in the same paint.
        /// </summary>
        private void DrawXAxis(System.Drawing.Graphics g)
        {         
            int h = m_xAxis.GetAxisSize(g);

            Rectangle r = new Rectangle(m_plotRectangle.X, m_yLeftAxisRectangle.Bottom + 2, m_plotRectangle.Width, h);

            m_xAxis.Draw(g, r);
            m_xAxisRectangle = r;
        }

        /// <summary>
        /// The axes' tick positions are already pixel coordinates and are drawn as lines across the
        /// whole plot rectangle. Minor lines go first so major lines are drawn over them.
        /// Horizontal lines come from whichever Y axes are visible. The pen width is restored at
        /// the end, but the color stays at the major grid color.
        /// </summary>
        private void DrawGrids(System.Drawing.Graphics g)
        {
            float oldWidth = _sharedPen.Width;
            _sharedPen.Color = m_minorGrid.Color;
            _sharedPen.Width = m_minorGrid.LineThickness;
            if (m_minorGrid.HorizontalVisible)
            {
                if (m_yLeftAxis.Visible && m_yLeftAxis.MinorTickYValues != null)
                {
                    foreach (float val in m_yLeftAxis.MinorTickYValues)
                    {
                        float y = val;
                        g.DrawLine(_sharedPen, m_plotRectangle.Left, (int)y, m_plotRectangle.Right, (int)y);
                    }
                }

                if (m_yRightAxis.Visible && m_yRightAxis.MinorTickYValues != null)
                {
                    foreach (float val in m_yRightAxis.MinorTickYValues)
                    {
                        float y = val;
                        g.DrawLine(_sharedPen, m_plotRectangle.Left, (int)y, m_plotRectangle.Right, (int)y);
                    }
                }
            }

            if (m_minorGrid.VerticalVisible && m_xAxis.MinorTickXValues != null)
            {
                foreach (float val in m_xAxis.MinorTickXValues)
                {
                    float x = val;
                    g.DrawLine(_sharedPen, (int)x, m_plotRectangle.Top, (int)x, m_plotRectangle.Bottom);
                }
            }

            _sharedPen.Color = m_majorGrid.Color;
            _sharedPen.Width = m_majorGrid.LineThickness;
            if (m_majorGrid.HorizontalVisible)
            {
                if (m_yLeftAxis.Visible && m_yLeftAxis.MajorTickYValues != null)
                {
                    foreach (float val in m_yLeftAxis.MajorTickYValues)
                    {
                        float y = val;
                        g.DrawLine(_sharedPen, m_plotRectangle.Left, (int)y, m_plotRectangle.Right, (int)y);
                    }
                }

                if (m_yRightAxis.Visible && m_yRightAxis.MajorTickYValues != null)
                {
                    foreach (float val in m_yRightAxis.MajorTickYValues)
                    {
                        float y = val;
                        g.DrawLine(_sharedPen, m_plotRectangle.Left, (int)y, m_plotRectangle.Right, (int)y);
                    }
                }
            }
            if (m_majorGrid.VerticalVisible && m_xAxis.MajorTickXValues != null)
            {
                foreach (float val in m_xAxis.MajorTickXValues)
                {
                    float x = val;
                    g.DrawLine(_sharedPen, (int)x, m_plotRectangle.Top, (int)x, m_plotRectangle.Bottom);
                }
            }
            _sharedPen.Width = oldWidth;
        }

        /// <summary>
        /// Copies each plot's name and visibility into the legend arrays and reallocates them when
        /// the plot count has changed. The legend receives these same array instances, which are
        /// refilled in place on later paints.
        /// </summary>
        private void SetLegendLabels()
        {
            m_Legend.SeriesColors = GetSeriesColors();

            if (m_Plots != null)
            {
                if (m_SeriesLabels.Length != m_maxPlots)
                {
                    m_SeriesLabels = new string[m_maxPlots];
                    m_SeriesLabelsVisible = new bool[m_maxPlots];
                }

                for (int i = 0; i < m_maxPlots; i++)
                {
                    m_SeriesLabelsVisible[i] = m_Plots[i].Visible;
                    m_SeriesLabels[i] = m_Plots[i].Name;
                }
            }

            m_Legend.LabelsVisible = m_SeriesLabelsVisible;
            m_Legend.Labels = m_SeriesLabels;

        }

        /// <summary>
        /// One color per plot slot; with a null plot array, every entry keeps the default Color
        /// value.
        /// </summary>
        private Color[] GetSeriesColors()
        {
            Color[] colors = new Color[m_maxPlots];
            if (m_Plots != null)
            {
                for (int i = 0; i < m_maxPlots; i++)
                {
                    colors[i] = m_Plots[i].Color;
                }
            }
            return colors;
        }

        /// <summary>
        /// Draws the plot area inside a clip one pixel wider and taller than the rectangle.
        /// Graphics.DrawRectangle puts the right and bottom edges at X + Width and Y + Height,
        /// which would fall just outside an exact clip. Areas are drawn first, bars next and lines
        /// last, so lines and symbols stay visible over filled shapes. The previous clip is
        /// restored before returning.
        /// </summary>
        private void DrawPlots(System.Drawing.Graphics g)
        {
            Rectangle rBounds = m_plotRectangle;
            Region oldRegion = g.Clip;
            Rectangle clipRect = rBounds;
            clipRect.Height++;
            clipRect.Width++;

            g.Clip = new Region(clipRect);

            Rectangle r = m_plotRectangle;
            _brush.Color = m_plotBackground;
            g.FillRectangle(_brush, r);
            if (m_plotBackgroundImage != null)
            {
                g.DrawImage(m_plotBackgroundImage, m_plotRectangle, new Rectangle(0, 0, m_plotBackgroundImage.Width, m_plotBackgroundImage.Height), GraphicsUnit.Pixel);
            }

            // The plot frame uses the X axis tick label color.
            _sharedPen.Color = m_xAxis.TickLabelColor;
            g.DrawRectangle(_sharedPen, r);

            DrawGrids(g);

            // Scale factors are pixels per axis unit: a 200-pixel-wide plot with X from 0 to 50
            // gives 4 pixels per unit. yScaleFactor holds one factor for each Y axis and is
            // indexed by a plot's YAxisIndex.
            if (m_xVals != null && m_yValues != null)
            {
                float xScaleFactor = (rBounds.Right - rBounds.Left) / (float)(m_xAxis.MaxValue - m_xAxis.MinValue);
                float[] yScaleFactor = {
                    (rBounds.Bottom - rBounds.Top) / (float)(m_yLeftAxis.MaxValue - m_yLeftAxis.MinValue),
                    (rBounds.Bottom - rBounds.Top) / (float)(m_yRightAxis.MaxValue - m_yRightAxis.MinValue)
                };

                // The plain path runs only when all three axes are Normal. Any Inverted or Log
                // axis sends every series through the Custom methods, which switch on each axis
                // type.
                if (m_xAxis.AxisType == AxisType.Normal && m_yLeftAxis.AxisType == AxisType.Normal && m_yRightAxis.AxisType == AxisType.Normal)
                {
                    // area plots
                    DrawAreaPlots(g, rBounds, xScaleFactor, yScaleFactor, m_xAxis.TickCenterLabels);

                    DrawBarPlots(g, rBounds, xScaleFactor, yScaleFactor);

                    DrawLinePlots(g, rBounds, xScaleFactor, yScaleFactor, m_xAxis.TickCenterLabels);
                }
                else
                {
                    if (m_xAxis.AxisType == AxisType.Log)
                    {
                        // For a log X axis the factor is pixels per decade: a 300-pixel plot from
                        // 1 to 1000 spans three decades, which gives 100 pixels per decade.
                        xScaleFactor = (rBounds.Right - rBounds.Left) / (float)(Math.Log10(m_xAxis.MaxValue) - Math.Log10(m_xAxis.MinValue));
                    }

                    if (m_yLeftAxis.AxisType == AxisType.Log)
                    {
                        yScaleFactor[0] = (rBounds.Bottom - rBounds.Top) / (float)(Math.Log10(m_yLeftAxis.MaxValue) - Math.Log10(m_yLeftAxis.MinValue));
                    }

                    if (m_yRightAxis.AxisType == AxisType.Log)
                    {
                        yScaleFactor[1] = (rBounds.Bottom - rBounds.Top) / (float)(Math.Log10(m_yRightAxis.MaxValue) - Math.Log10(m_yRightAxis.MinValue));
                    }

                    // area plots
                    DrawCustomAreaPlots(g, rBounds, xScaleFactor, yScaleFactor, m_xAxis.TickCenterLabels);

                    DrawCustomBarPlots(g, rBounds, xScaleFactor, yScaleFactor);

                    DrawCustomLinePlots(g, rBounds, xScaleFactor, yScaleFactor, m_xAxis.TickCenterLabels);

                }
            }

            g.Clip = oldRegion;
            m_plotRectangle = rBounds;
        }

        /// <summary>
        /// Draws every visible series that is neither Bar nor Area as segments, symbols or both, on
        /// Normal axes. A point maps to X + xScale * (x - Xmin) and to Bottom - yScale * (y - Ymin)
        /// on the series' own Y axis. Series with a high or low alarm go through DrawAlarmLine,
        /// which colors each part of a segment by the band it lies in. The finally block restores
        /// the pen width even if drawing throws.
        /// </summary>
        private void DrawLinePlots(System.Drawing.Graphics g, Rectangle plotRectangle, float xScaleFactor, float[] yScaleFactor, bool center)
        {
            double x_start;
            double y_start;
            float oldWidth = _sharedPen.Width;
            try
            {
                // The point count is limited by the width of the x matrix; with bound data, each
                // series then uses its own count from _noOfPoints.
                int noOfPts = Math.Min(m_xVals.GetLength(1), m_numberOfPoints);
                if (noOfPts > 0)
                {
                    // calculate the center offset
                    double xOffset = 0;
                    // Centering shifts every point right by half the average x spacing, so points
                    // sit in the middle of their label slots. The spacing is (last - first) /
                    // (points - 1) for each x row, and minDiff keeps the largest. Example: x from
                    // 0 to 10 over 11 points at 20 pixels per unit gives a 10-pixel offset.
                    if (center)
                    {
                        double minDiff = 0;
                        for (int i = 0; i < m_xVals.GetLength(0); i++)
                        {
                            minDiff = Math.Max(minDiff, (m_xVals[i, (m_numberOfPoints - 1)] - m_xVals[i, 0])
                                / (m_numberOfPoints - 1));
                        }
                        if (minDiff > 0)
                        {
                            xOffset = (xScaleFactor * minDiff / 2F);
                        }
                    }
                    float yScale;
                    // draw the line plots
                    int iPoint = 0;
                    int markerWidth = 0;
                    int markerHeight = 0;
                    // The marker half-sizes set below center each symbol bitmap on its point.
                    Image c_SymbolBitmap = null;
                    double[] yStart = { m_yLeftAxis.MinValue, m_yRightAxis.MinValue };
                    bool notNan = true;
                    int xRow = 0;
                    for (int plot = 0; plot < m_plotCount; plot++)
                    {
                        if (_noOfPoints != null)
                        {
                            noOfPts = _noOfPoints[plot];
                        }

                        notNan = true;

                        // Bar and Area series are drawn by their own methods, so this loop handles
                        // only Line, Symbols and the other symbol types.
                        if (m_Plots[plot].Visible && m_Plots[plot].PlotType != PlotType.Bar && m_Plots[plot].PlotType != PlotType.Area)
                        {
                            if (m_Plots[plot].PlotType != PlotType.Line)
                            {
                                // The symbol bitmap is prepared against the plot background color
                                // before it is drawn.
                                m_Plots[plot].SetSymbol(m_plotBackground);
                                c_SymbolBitmap = m_Plots[plot].SymbolBitmap;
                                if (c_SymbolBitmap != null)
                                {
                                    markerWidth = c_SymbolBitmap.Width / 2;
                                    markerHeight = c_SymbolBitmap.Height / 2;
                                }
                            }

                            x_start = plotRectangle.X + xScaleFactor * (m_xVals[xRow, 0] - m_xAxis.MinValue);
                            yScale = yScaleFactor[m_Plots[plot].YAxisIndex];
                            // Each series uses the scale and minimum of its own Y axis through
                            // YAxisIndex, 0 for left and 1 for right.
                            y_start = plotRectangle.Bottom - yScale * (m_yValues[plot, 0] - yStart[m_Plots[plot].YAxisIndex]);

                            double x0 = x_start + xOffset;
                            double y0 = y_start;

                            Point p0 = new Point((int)x0, (int)y0);

                            if (m_Plots[plot].PlotType != PlotType.Line)
                            {
                                Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                g.DrawImage(m_Plots[plot].SymbolBitmap, point0.X, point0.Y);
                            }

                            // Without alarms, the pen takes the plot color and width once for the
                            // whole series.
                            if (!m_Plots[plot].LowAlarmEnable && !m_Plots[plot].HighAlarmEnable)
                            {

                                _sharedPen.Color = m_Plots[plot].Color;
                                _sharedPen.Width = m_Plots[plot].LineWidth;
                                // A NaN point advances x but keeps the previous y, and clears
                                // notNan, so neither the segment into it nor the segment out of it
                                // is drawn; the next valid point gets only its symbol. For y
                                // values 1, NaN, 3, no segment is drawn and symbols appear at 1
                                // and 3.
                                for (iPoint = 1; iPoint < noOfPts; iPoint++)
                                {
                                    Point p1 = new Point((int)x0, (int)y0);
                                    x0 = xOffset + plotRectangle.X + xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                    if (double.IsNaN(m_yValues[plot, iPoint]))
                                    {
                                        notNan = false;
                                    }
                                    else
                                    {
                                        y0 = plotRectangle.Bottom - yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                        p0 = new Point((int)x0, (int)y0);
                                        if (notNan)
                                        {
                                            if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                            {
                                                Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                                g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                            }

                                            if (m_Plots[plot].PlotType != PlotType.Symbols)
                                            {
                                                g.DrawLine(_sharedPen, p1.X, p1.Y, p0.X, p0.Y);
                                            }
                                        }
                                        else
                                        {
                                            if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                            {
                                                Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                                g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                            }
                                        }
                                        notNan = true;
                                    }
                                }
                            }
                            else
                            {
                                // Alarm limits become pixel rows on the series' Y axis. A disabled
                                // low limit goes one row below the plot and a disabled high limit
                                // one row above it, so no point inside the plot counts as beyond
                                // them, and that side is drawn in the plot color.
                                int lowAlarmPos;
                                if (m_Plots[plot].LowAlarmEnable)
                                {
                                    lowAlarmPos = plotRectangle.Bottom - (int)(yScale * (m_Plots[plot].LowAlarmValue - yStart[m_Plots[plot].YAxisIndex]));
                                }
                                else
                                {
                                    lowAlarmPos = plotRectangle.Bottom + 1;
                                }

                                int highAlarmPos;
                                if (m_Plots[plot].HighAlarmEnable)
                                {
                                    highAlarmPos = plotRectangle.Bottom - (int)(yScale * (m_Plots[plot].HighAlarmValue - yStart[m_Plots[plot].YAxisIndex]));
                                }
                                else
                                {
                                    highAlarmPos = plotRectangle.Top - 1;
                                }

                                Color lineColor = m_Plots[plot].Color;
                                // PenInfo carries only a color and a width; DrawAlarmLine applies
                                // them to the shared pen for every piece it draws.
                                PenInfo plotPen = new PenInfo(lineColor, m_Plots[plot].LineWidth);
                                PenInfo lowPen = new PenInfo(m_Plots[plot].LowAlarmColor, m_Plots[plot].LineWidth);
                                PenInfo highPen = new PenInfo(m_Plots[plot].HighAlarmColor, m_Plots[plot].LineWidth);

                                for (iPoint = 1; iPoint < noOfPts; iPoint++)
                                {
                                    Point p1 = new Point((int)x0, (int)y0);
                                    x0 = xOffset + plotRectangle.X + xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                    if (double.IsNaN(m_yValues[plot, iPoint]))
                                    {
                                        notNan = false;
                                    }
                                    else
                                    {
                                        y0 = plotRectangle.Bottom - yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                        p0 = new Point((int)x0, (int)y0);
                                        if (notNan)
                                        {
                                            if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                            {
                                                Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                                g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                            }

                                            if (m_Plots[plot].PlotType != PlotType.Symbols)
                                            {
                                                DrawAlarmLine(g, plotPen, lowPen, highPen, p1, p0, lowAlarmPos, highAlarmPos, AxisType.Normal);
                                            }
                                        }
                                        else
                                        {
                                            if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                            {
                                                Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                                g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                            }
                                        }
                                        notNan = true;
                                    }
                                }
                            }
                        }
                        // xRow selects the x row. Series i uses row i, and every series beyond
                        // the last row reuses that last row. With one row (generated, or from
                        // AddPoint with a single x) all series share row 0. With 3 rows and 5
                        // series the rows are 0, 1, 2, 2, 2. It also advances for hidden, bar and
                        // area series.
                        xRow = Math.Min(xRow + 1, (m_xVals.GetLength(0) - 1));
                    }
                }
            }
            finally
            {
                _sharedPen.Width = oldWidth;
            }
        }

        /// <summary>
        /// Same drawing as DrawLinePlots, but each coordinate is computed for its axis type.
        /// Inverted measures x from the right edge and y from the top edge, and Log uses log10 of
        /// the value minus log10 of the axis minimum. Inside the loop, values of zero or less on a
        /// log axis are drawn at the left or bottom edge. Example: a log X axis from 1 to 1000 at
        /// 100 pixels per decade puts x = 10 100 pixels from the left.
        /// </summary>
        private void DrawCustomLinePlots(System.Drawing.Graphics g, Rectangle plotRectangle, float xScaleFactor, float[] yScaleFactor, bool center)
        {
            double x_start = plotRectangle.X;
            double y_start = plotRectangle.Bottom;
            int noOfPts = Math.Min(m_xVals.GetLength(1), m_numberOfPoints);
            if (noOfPts > 0)
            {
                // calculate the center offset
                double xOffset = 0;
                if (center)
                {
                    double minDiff = 0;
                    for (int i = 0; i < m_xVals.GetLength(0); i++)
                    {
                        minDiff = Math.Max(minDiff, (m_xVals[i, (m_numberOfPoints - 1)] - m_xVals[i, 0])
                            / (m_numberOfPoints - 1));
                    }
                    if (minDiff > 0)
                    {
                        xOffset = (xScaleFactor * minDiff / 2F);
                    }
                }
                float yScale;
                // draw the line plots
                int iPoint = 0;
                int markerWidth = 0;
                int markerHeight = 0;
                Image c_SymbolBitmap = null;
                bool notNan = true;
                double[] yStart = { m_yLeftAxis.MinValue, m_yRightAxis.MinValue };
                // axisTypes is indexed by YAxisIndex like yStart, so each series follows the type
                // of its own Y axis.
                AxisType[] axisTypes = { m_yLeftAxis.AxisType, m_yRightAxis.AxisType };
                int xRow = 0;
                for (int plot = 0; plot < m_plotCount; plot++)
                {

                    if (_noOfPoints != null)
                    {
                        noOfPts = _noOfPoints[plot];
                    }

                    notNan = true;

                    if (m_Plots[plot].Visible && m_Plots[plot].PlotType != PlotType.Bar && m_Plots[plot].PlotType != PlotType.Area)
                    {
                        if (m_Plots[plot].PlotType != PlotType.Line)
                        {
                            m_Plots[plot].SetSymbol(m_plotBackground);
                            c_SymbolBitmap = m_Plots[plot].SymbolBitmap;
                            if (c_SymbolBitmap != null)
                            {
                                markerWidth = c_SymbolBitmap.Width / 2;
                                markerHeight = c_SymbolBitmap.Height / 2;
                            }
                        }

                        switch (m_xAxis.AxisType)
                        {
                            case AxisType.Normal:
                                x_start = plotRectangle.X + xScaleFactor * (m_xVals[xRow, 0] - m_xAxis.MinValue);
                                break;
                            case AxisType.Inverted:
                                x_start = plotRectangle.Right - xScaleFactor * (m_xVals[xRow, 0] - m_xAxis.MinValue);
                                break;
                            case AxisType.Log:
                                if (m_xVals[xRow, 0] > 0)
                                {
                                    x_start = plotRectangle.X + (float)(xScaleFactor * (Math.Log10(m_xVals[xRow, 0]) - Math.Log10(m_xAxis.MinValue)));
                                }
                                break;
                            default: break;
                        }

                        yScale = yScaleFactor[m_Plots[plot].YAxisIndex];
                        switch (axisTypes[m_Plots[plot].YAxisIndex])
                        {
                            case AxisType.Normal:
                                y_start = plotRectangle.Bottom - yScale * (m_yValues[plot, 0] - yStart[m_Plots[plot].YAxisIndex]);
                                break;
                            case AxisType.Inverted:
                                y_start = plotRectangle.Top + yScale * (m_yValues[plot, 0] - yStart[m_Plots[plot].YAxisIndex]);
                                break;
                            case AxisType.Log:
                                if (m_yValues[plot, 0] > 0)
                                {
                                    y_start = plotRectangle.Bottom - yScale * (Math.Log10(m_yValues[plot, 0]) - Math.Log10(yStart[m_Plots[plot].YAxisIndex]));
                                }
                                break;
                            default: break;
                        }

                        double x0 = x_start + xOffset;
                        double y0 = y_start;

                        Point p0 = new Point((int)x0, (int)y0);

                        if (m_Plots[plot].PlotType != PlotType.Line)
                        {
                            Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                            g.DrawImage(m_Plots[plot].SymbolBitmap, point0.X, point0.Y);
                        }

                        if (!m_Plots[plot].LowAlarmEnable && !m_Plots[plot].HighAlarmEnable)
                        {

                            _sharedPen.Color = m_Plots[plot].Color;
                            _sharedPen.Width = m_Plots[plot].LineWidth;
                            for (iPoint = 1; iPoint < noOfPts; iPoint++)
                            {
                                Point p1 = new Point((int)x0, (int)y0);
                                switch (m_xAxis.AxisType)
                                {
                                    case AxisType.Normal:
                                        x0 = xOffset + plotRectangle.X + xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                        break;
                                    case AxisType.Inverted:
                                        x0 = xOffset + plotRectangle.Right - xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                        break;
                                    case AxisType.Log:
                                        if (m_xVals[xRow, iPoint] > 0)
                                            x0 = plotRectangle.X + xScaleFactor * (Math.Log10(m_xVals[xRow, iPoint]) - Math.Log10(m_xAxis.MinValue));
                                        else x0 = plotRectangle.X;
                                        break;
                                    default: break;
                                }

                                if (double.IsNaN(m_yValues[plot, iPoint]))
                                {
                                    notNan = false;
                                }
                                else
                                {
                                    switch (axisTypes[m_Plots[plot].YAxisIndex])
                                    {
                                        case AxisType.Normal:
                                            y0 = plotRectangle.Bottom - yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                            break;
                                        case AxisType.Inverted:
                                            y0 = plotRectangle.Top + yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                            break;
                                        case AxisType.Log:
                                            if (m_yValues[plot, iPoint] > 0)
                                            {
                                                y0 = plotRectangle.Bottom - yScale * (Math.Log10(m_yValues[plot, iPoint]) - Math.Log10(yStart[m_Plots[plot].YAxisIndex]));
                                            }
                                            else
                                            {
                                                y0 = plotRectangle.Bottom;
                                            }
                                            break;
                                        default: break;
                                    }
                                    p0 = new Point((int)x0, (int)y0);
                                    if (notNan)
                                    {
                                        if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                        {
                                            Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                            g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                        }

                                        if (m_Plots[plot].PlotType != PlotType.Symbols)
                                        {
                                            g.DrawLine(_sharedPen, p1.X, p1.Y, p0.X, p0.Y);
                                        }
                                    }
                                    else
                                    {
                                        if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                        {
                                            Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                            g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                        }
                                    }
                                    notNan = true;
                                }
                            }
                        }
                        else
                        {
                            // Alarm rows follow the axis type. On an Inverted axis larger values
                            // lie lower on screen, so DrawAlarmLine receives the axis type and
                            // mirrors its comparisons. On a log axis, an alarm limit of zero or
                            // less keeps the disabled default row.
                            int lowAlarmPos = plotRectangle.Bottom + 1;
                            if (m_Plots[plot].LowAlarmEnable)
                            {
                                switch (axisTypes[m_Plots[plot].YAxisIndex])
                                {
                                    case AxisType.Normal:
                                        lowAlarmPos = plotRectangle.Bottom -
                                            (int)(yScale * (m_Plots[plot].LowAlarmValue - yStart[m_Plots[plot].YAxisIndex]));
                                        break;
                                    case AxisType.Inverted:
                                        lowAlarmPos = plotRectangle.Top +
                                            (int)(yScale * (m_Plots[plot].LowAlarmValue - yStart[m_Plots[plot].YAxisIndex]));
                                        break;
                                    case AxisType.Log:
                                        if (m_Plots[plot].LowAlarmValue > 0)
                                        {
                                            lowAlarmPos = plotRectangle.Bottom -
                                                (int)(yScale * (Math.Log10(m_Plots[plot].LowAlarmValue) - Math.Log10(yStart[m_Plots[plot].YAxisIndex])));
                                        }
                                        break;
                                    default: break;
                                }
                            }
                            int highAlarmPos = plotRectangle.Top - 1;
                            if (m_Plots[plot].HighAlarmEnable)
                            {
                                switch (axisTypes[m_Plots[plot].YAxisIndex])
                                {
                                    case AxisType.Normal:
                                        highAlarmPos = plotRectangle.Bottom -
                                            (int)(yScale * (m_Plots[plot].HighAlarmValue - yStart[m_Plots[plot].YAxisIndex]));
                                        break;
                                    case AxisType.Inverted:
                                        highAlarmPos = plotRectangle.Top +
                                            (int)(yScale * (m_Plots[plot].HighAlarmValue - yStart[m_Plots[plot].YAxisIndex]));
                                        break;
                                    case AxisType.Log:
                                        if (m_Plots[plot].HighAlarmValue > 0)
                                        {
                                            highAlarmPos = plotRectangle.Bottom -
                                                (int)(yScale * (Math.Log10(m_Plots[plot].HighAlarmValue) - Math.Log10(yStart[m_Plots[plot].YAxisIndex])));
                                        }
                                        break;
                                    default: break;
                                }
                            }

                            Color lineColor = m_Plots[plot].Color;
                            PenInfo plotPen = new PenInfo(lineColor, m_Plots[plot].LineWidth);
                            PenInfo lowPen = new PenInfo(m_Plots[plot].LowAlarmColor, m_Plots[plot].LineWidth);
                            PenInfo highPen = new PenInfo(m_Plots[plot].HighAlarmColor, m_Plots[plot].LineWidth);

                            for (iPoint = 1; iPoint < noOfPts; iPoint++)
                            {
                                Point p1 = new Point((int)x0, (int)y0);
                                switch (m_xAxis.AxisType)
                                {
                                    case AxisType.Normal:
                                        x0 = xOffset + plotRectangle.X + xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                        break;
                                    case AxisType.Inverted:
                                        x0 = xOffset + plotRectangle.Right - xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                        break;
                                    case AxisType.Log:
                                        if (m_xVals[xRow, iPoint] > 0)
                                            x0 = plotRectangle.X + xScaleFactor * (Math.Log10(m_xVals[xRow, iPoint]) - Math.Log10(m_xAxis.MinValue));
                                        else x0 = plotRectangle.X;
                                        break;
                                    default: break;
                                }

                                if (double.IsNaN(m_yValues[plot, iPoint]))
                                {
                                    notNan = false;
                                }
                                else
                                {
                                    switch (axisTypes[m_Plots[plot].YAxisIndex])
                                    {
                                        case AxisType.Normal:
                                            y0 = plotRectangle.Bottom - yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                            break;
                                        case AxisType.Inverted:
                                            y0 = plotRectangle.Top + yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                            break;
                                        case AxisType.Log:
                                            if (m_yValues[plot, iPoint] > 0)
                                            {
                                                y0 = plotRectangle.Bottom - yScale * (Math.Log10(m_yValues[plot, iPoint]) - Math.Log10(yStart[m_Plots[plot].YAxisIndex]));
                                            }
                                            else
                                            {
                                                y0 = plotRectangle.Bottom;
                                            }
                                            break;
                                        default: break;
                                    }
                                    p0 = new Point((int)x0, (int)y0);
                                    if (notNan)
                                    {
                                        if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                        {
                                            Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                            g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                        }

                                        if (m_Plots[plot].PlotType != PlotType.Symbols)
                                        {
                                            DrawAlarmLine(g, plotPen, lowPen, highPen, p1, p0, lowAlarmPos, highAlarmPos, axisTypes[m_Plots[plot].YAxisIndex]);
                                        }
                                    }
                                    else
                                    {
                                        if (m_Plots[plot].PlotType != PlotType.Line && c_SymbolBitmap != null)
                                        {
                                            Point point0 = new Point(p0.X - markerWidth, p0.Y - markerHeight);
                                            g.DrawImage(c_SymbolBitmap, point0.X, point0.Y);
                                        }
                                    }
                                    notNan = true;
                                }
                            }
                        }
                    }
                    // Same x row stepping as in DrawLinePlots.
                    xRow = Math.Min(xRow + 1, (m_xVals.GetLength(0) - 1));
                }
            }
        }

        /// <summary>
        /// Fills each visible Area series on Normal axes as a solid polygon in the plot color, from
        /// its points down to the bottom edge of the plot. Later fills cover earlier ones where
        /// they overlap. Example: 3 points give 5 vertices: the bottom under the last point, the
        /// bottom under the first point, then the three points.
        /// </summary>
        private void DrawAreaPlots(System.Drawing.Graphics g, Rectangle plotRectangle, float xScaleFactor, float[] yScaleFactor, bool center)
        {
            double x_start;
            double y_start;
            int noOfPts = Math.Min(m_xVals.GetLength(1), m_numberOfPoints);
            if (noOfPts > 0)
            {
                // calculate the center offset
                double xOffset = 0;
                if (center)
                {
                    double minDiff = 0;
                    for (int i = 0; i < m_xVals.GetLength(0); i++)
                    {
                        minDiff = Math.Max(minDiff, (m_xVals[i, (m_numberOfPoints - 1)] - m_xVals[i, 0])
                            / (m_numberOfPoints - 1));
                    }
                    if (minDiff > 0)
                    {
                        xOffset = (xScaleFactor * minDiff / 2F);
                    }
                }

                float yScale;

                double[] yStart = { m_yLeftAxis.MinValue, m_yRightAxis.MinValue };

                // The polygon starts on the bottom edge below the last point, then below the
                // first point, then one vertex per point. Closing back to the first vertex fills
                // down to the bottom edge, not down to zero.
                // Series are filled from last to first, so series 0 ends up on top.
                for (int plot = m_plotCount - 1; plot >= 0; plot--)
                {
                    // Series i uses x row i, or the last row, as in DrawLinePlots.
                    int xRow = Math.Min(plot, m_xVals.GetLength(0) - 1);
                    if (_noOfPoints != null)
                    {
                        noOfPts = _noOfPoints[plot];
                    }

                    // One vertex per point of this series only, so padding is not filled.
                    Point[] pt = new Point[noOfPts + 2];

                    if (m_Plots[plot].Visible && m_Plots[plot].PlotType == PlotType.Area)
                    {
                        x_start = plotRectangle.X + 1 + xScaleFactor * (m_xVals[xRow, 0] - m_xAxis.MinValue);
                        yScale = yScaleFactor[m_Plots[plot].YAxisIndex];
                        y_start = plotRectangle.Bottom - yScale * (m_yValues[plot, 0] - yStart[m_Plots[plot].YAxisIndex]);

                        Color c = m_Plots[plot].Color;

                        double x0 = x_start + xOffset;
                        double y0 = y_start;

                        pt[2] = new Point((int)x0, (int)y0);

                        for (int iPoint = 1; iPoint < noOfPts; iPoint++)
                        {
                            x0 = xOffset + plotRectangle.X + xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                            // A NaN point repeats the previous vertex, so the outline runs
                            // straight from the last valid point to the next one.
                            if (double.IsNaN(m_yValues[plot, iPoint]))
                            {
                                pt[iPoint + 2] = pt[iPoint + 1];
                            }
                            else
                            {
                                y0 = plotRectangle.Bottom - yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                pt[iPoint + 2] = new Point((int)x0, (int)y0);
                            }
                        }
                        // The first two vertices lie on the bottom edge below the series' own
                        // last and first points, so a shorter series is not filled to the corner.
                        pt[0] = new Point(pt[noOfPts + 1].X, plotRectangle.Bottom);
                        pt[1] = new Point(pt[2].X, plotRectangle.Bottom);
                        _brush.Color = c;
                        g.FillPolygon(_brush, pt);
                    }
                }
            }
        }

        /// <summary>
        /// Area fill for Inverted or Log axes. The polygon is built as in DrawAreaPlots, with the
        /// per-type coordinates of DrawCustomLinePlots. The two closing vertices stay on the bottom
        /// edge even on an Inverted Y axis.
        /// </summary>
        private void DrawCustomAreaPlots(System.Drawing.Graphics g, Rectangle plotRectangle, float xScaleFactor, float[] yScaleFactor, bool center)
        {
            double x_start = plotRectangle.X;
            double y_start = plotRectangle.Bottom;
            int noOfPts = Math.Min(m_xVals.GetLength(1), m_numberOfPoints);
            if (noOfPts > 0)
            {
                // calculate the center offset
                double xOffset = 0;
                if (center)
                {
                    double minDiff = 0;
                    for (int i = 0; i < m_xVals.GetLength(0); i++)
                    {
                        minDiff = Math.Max(minDiff, (m_xVals[i, (m_numberOfPoints - 1)] - m_xVals[i, 0])
                            / (m_numberOfPoints - 1));
                    }
                    if (minDiff > 0)
                    {
                        xOffset = (xScaleFactor * minDiff / 2F);
                    }
                }

                float yScale;

                double[] yStart = { m_yLeftAxis.MinValue, m_yRightAxis.MinValue };
                AxisType[] axisTypes = { m_yLeftAxis.AxisType, m_yRightAxis.AxisType };
                for (int plot = (m_plotCount - 1); plot >= 0; plot--)
                {
                    int xRow = Math.Min(plot, m_xVals.GetLength(0) - 1);
                    if (_noOfPoints != null)
                    {
                        noOfPts = _noOfPoints[plot];
                    }
                    Point[] pt = new Point[noOfPts + 2];

                    if (m_Plots[plot].Visible && m_Plots[plot].PlotType == PlotType.Area)
                    {
                        switch (m_xAxis.AxisType)
                        {
                            case AxisType.Normal:
                                x_start = plotRectangle.X + xScaleFactor * (m_xVals[xRow, 0] - m_xAxis.MinValue);
                                break;
                            case AxisType.Inverted:
                                x_start = plotRectangle.Right - xScaleFactor * (m_xVals[xRow, 0] - m_xAxis.MinValue);
                                break;
                            case AxisType.Log:
                                if (m_xVals[xRow, 0] > 0)
                                    x_start = plotRectangle.X + (float)(xScaleFactor * (Math.Log10(m_xVals[xRow, 0]) - Math.Log10(m_xAxis.MinValue)));
                                break;
                            default: break;
                        }

                        yScale = yScaleFactor[m_Plots[plot].YAxisIndex];
                        switch (axisTypes[m_Plots[plot].YAxisIndex])
                        {
                            case AxisType.Normal:
                                y_start = plotRectangle.Bottom - yScale * (m_yValues[plot, 0] - yStart[m_Plots[plot].YAxisIndex]);
                                break;
                            case AxisType.Inverted:
                                y_start = plotRectangle.Top + yScale * (m_yValues[plot, 0] - yStart[m_Plots[plot].YAxisIndex]);
                                break;
                            case AxisType.Log:
                                if (m_yValues[plot, 0] > 0)
                                {
                                    y_start = plotRectangle.Bottom - yScale * (Math.Log10(m_yValues[plot, 0]) - Math.Log10(yStart[m_Plots[plot].YAxisIndex]));
                                }
                                break;
                            default: break;
                        }

                        Color c = m_Plots[plot].Color;

                        double x0 = x_start + xOffset;
                        double y0 = y_start;

                        pt[2] = new Point((int)x0, (int)y0);

                        for (int iPoint = 1; iPoint < noOfPts; iPoint++)
                        {
                            switch (m_xAxis.AxisType)
                            {
                                case AxisType.Normal:
                                    x0 = xOffset + plotRectangle.X + xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                    break;
                                case AxisType.Inverted:
                                    x0 = xOffset + plotRectangle.Right - xScaleFactor * (m_xVals[xRow, iPoint] - m_xAxis.MinValue);
                                    break;
                                case AxisType.Log:
                                    if (m_xVals[xRow, iPoint] > 0)
                                        x0 = plotRectangle.X + xScaleFactor * (Math.Log10(m_xVals[xRow, iPoint]) - Math.Log10(m_xAxis.MinValue));
                                    else x0 = plotRectangle.X;
                                    break;
                                default: break;
                            }

                            if (double.IsNaN(m_yValues[plot, iPoint]))
                            {
                                pt[iPoint + 2] = pt[iPoint + 1];
                            }
                            else
                            {
                                switch (axisTypes[m_Plots[plot].YAxisIndex])
                                {
                                    case AxisType.Normal:
                                        y0 = plotRectangle.Bottom - yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                        break;
                                    case AxisType.Inverted:
                                        y0 = plotRectangle.Top + yScale * (m_yValues[plot, iPoint] - yStart[m_Plots[plot].YAxisIndex]);
                                        break;
                                    case AxisType.Log:
                                        if (m_yValues[plot, iPoint] > 0)
                                        {
                                            y0 = plotRectangle.Bottom - yScale * (Math.Log10(m_yValues[plot, iPoint]) - Math.Log10(yStart[m_Plots[plot].YAxisIndex]));
                                        }
                                        else
                                        {
                                            y0 = plotRectangle.Bottom;
                                        }
                                        break;
                                    default: break;
                                }
                                pt[iPoint + 2] = new Point((int)x0, (int)y0);
                            }
                        }
                        // The first two vertices lie on the bottom edge below the series' own
                        // last and first points, so a shorter series is not filled to the corner.
                        pt[0] = new Point(pt[noOfPts + 1].X, plotRectangle.Bottom);
                        pt[1] = new Point(pt[2].X, plotRectangle.Bottom);
                        _brush.Color = c;
                        g.FillPolygon(_brush, pt);
                    }
                }
            }
        }

        /// <summary>
        /// Draws Bar series as grouped rectangles, one group per x step within the X axis range.
        /// The step is the average spacing of x row 0, the number of groups is the axis span
        /// divided by that step, and iOffset is the index of the point at the axis minimum.
        /// Example: 11 points at x 0..10 with an axis from 2 to 8 give step 1, 6 groups and offset
        /// 2, so points 2 to 7 are drawn.
        /// </summary>
        private void DrawBarPlots(System.Drawing.Graphics g, Rectangle plotRectangle, float xScaleFactor, float[] yScaleFactor)
        {
            int nBars = m_xAxis.MajorTickCount + 1;
            double x_start = m_xVals[0, 0];
            double x_stop = m_xVals[0, m_numberOfPoints - 1];
            int iOffset = 0;

            double step = (x_stop - x_start);

            if (m_numberOfPoints > 1)
            {
                step = (x_stop - x_start) / (m_numberOfPoints - 1);
                if (step > 0)
                {
                    nBars = (int)((m_xAxis.MaxValue - m_xAxis.MinValue) / step);
                    iOffset = (int)((m_xAxis.MinValue - x_start) / step);
                }
            }

            if (nBars > 0)
            {
                int plots = 0;
                _sharedPen.Color = System.Drawing.Color.Black;
                for (int plot = 0; plot < m_plotCount; plot++)
                {
                    if (m_Plots[plot].PlotType == PlotType.Bar)
                    {
                        plots++;
                    }
                }

                if (plots > 0)
                {
                    // The plot width is split among all groups and all Bar series, hidden ones
                    // included, and the bar width is rounded up. Visible bars in a group sit side
                    // by side in series order, each one pixel narrower than its slot. Example: 200
                    // pixels, 6 groups and 2 bar series give 17-pixel slots.
                    int barWidth = (int)(Math.Ceiling((plotRectangle.Right - plotRectangle.Left) / ((float)(nBars * plots))));
                    int x, y, yPlot;

                    // yAxis holds the pixel row of the value 0 on each Y axis, Bottom + scale *
                    // min. With Bottom 200, 2 pixels per unit and min -10, the zero row is 180.
                    int[] yAxis = { 
                                    (int)(plotRectangle.Bottom + yScaleFactor[0] * m_yLeftAxis.MinValue),
                                    (int)(plotRectangle.Bottom + yScaleFactor[1] * m_yRightAxis.MinValue)
                                  };

                    for (int iBar = 0; iBar < nBars; iBar++)
                    {
                        // Groups before the first stored point are skipped, and the loop stops at
                        // the last stored point.
                        if (iBar + iOffset >= 0)
                        {
                            if (iBar + iOffset >= m_numberOfPoints)
                            {
                                break;
                            }

                            int iPlot = 0;
                            for (int plot = 0; plot < m_plotCount; plot++)
                            {
                                if (m_Plots[plot].PlotType == PlotType.Bar && m_Plots[plot].Visible)
                                {
                                    x = plotRectangle.X + (int)(xScaleFactor * (step * iBar)) + barWidth * iPlot;
                                    // Bars grow up from the zero row: with the numbers above, a
                                    // value of 15 gives height 30 and top 150. A negative value
                                    // flips to a bar hanging down from the zero row: -5 gives
                                    // height 10 and top 180. NaN, or a value that rounds to zero,
                                    // gives a 1-pixel bar, and a top within 2 pixels of the bottom
                                    // edge is lifted by 2 pixels so it stays visible.
                                    if (double.IsNaN(m_yValues[plot, iBar + iOffset]))
                                    {
                                        y = 0;
                                    }
                                    else
                                    {
                                        y = (int)(yScaleFactor[m_Plots[plot].YAxisIndex] * m_yValues[plot, iBar + iOffset]);
                                    }

                                    yPlot = yAxis[m_Plots[plot].YAxisIndex] - y;
                                    if ((plotRectangle.Bottom - yPlot) <= 2)
                                    {
                                        yPlot -= 2;
                                    }

                                    if (y == 0)
                                    {
                                        y = 1;
                                    }
                                    if (y < 0)
                                    {
                                        y = -y;
                                        yPlot -= y;
                                    }

                                    _brush.Color = m_Plots[plot].Color;
                                    g.FillRectangle(_brush, x, yPlot, barWidth - 1, y);
                                    g.DrawRectangle(_sharedPen, x, yPlot, barWidth - 1, y);
                                    iPlot++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bar drawing for Inverted or Log axes. Groups, widths and offsets are computed as in
        /// DrawBarPlots, but the baseline and the extent of each bar depend on the left Y axis
        /// type.
        /// </summary>
        private void DrawCustomBarPlots(System.Drawing.Graphics g, Rectangle plotRectangle, float xScaleFactor, float[] yScaleFactor)
        {
            int nBars = m_xAxis.MajorTickCount + 1;
            double x_start = m_xVals[0, 0];
            double x_stop = m_xVals[0, m_numberOfPoints - 1];
            int iOffset = 0;

            double step = (x_stop - x_start);

            if (m_numberOfPoints > 1)
            {
                step = (x_stop - x_start) / (m_numberOfPoints - 1);
                if (step > 0)
                {
                    nBars = (int)((m_xAxis.MaxValue - m_xAxis.MinValue) / step);
                    iOffset = (int)((m_xAxis.MinValue - x_start) / step);
                }
            }

            if (nBars > 0)
            {
                int plots = 0;
                _sharedPen.Color = System.Drawing.Color.Black;
                for (int plot = 0; plot < m_plotCount; plot++)
                {
                    if (m_Plots[plot].PlotType == PlotType.Bar)
                    {
                        plots++;
                    }
                }

                if (plots > 0)
                {
                    int barWidth = (int)(Math.Ceiling((plotRectangle.Right - plotRectangle.Left) / ((float)(nBars * plots))));
                    int[] yAxis = { plotRectangle.Bottom, plotRectangle.Bottom };

                    int yPlot = yAxis[0];
                    double yAxisBottom;
                    // The baseline follows the left axis type for both axes. Inverted measures the
                    // zero row down from Top, and its bars hang down from there. Log uses the row
                    // of the value 1, where log10 is zero, as Normal uses the row of 0.
                    switch (m_yLeftAxis.AxisType)
                    {
                        case AxisType.Normal:
                            {
                                yAxis[0] = (int)(plotRectangle.Bottom + yScaleFactor[0] * m_yLeftAxis.MinValue);
                                yAxis[1] = (int)(plotRectangle.Bottom + yScaleFactor[1] * m_yRightAxis.MinValue);
                            }
                            break;
                        case AxisType.Inverted:
                            {
                                yAxis[0] = (int)(plotRectangle.Top - yScaleFactor[0] * m_yLeftAxis.MinValue);
                                yAxis[1] = (int)(plotRectangle.Top - yScaleFactor[1] * m_yRightAxis.MinValue);
                            }
                            break;
                        case AxisType.Log:
                            {
                                if (m_yLeftAxis.MinValue > 0)
                                {
                                    yAxis[0] = (int)(plotRectangle.Bottom + yScaleFactor[0] * Math.Log10(m_yLeftAxis.MinValue));
                                }
                                if (m_yRightAxis.MinValue > 0)
                                {
                                    yAxis[1] = (int)(plotRectangle.Bottom + yScaleFactor[1] * Math.Log10(m_yRightAxis.MinValue));
                                }
                            }
                            break;
                        default: break;
                    }

                    int y = 1;
                    for (int iBar = 0; iBar < nBars; iBar++)
                    {
                        if (iBar + iOffset >= 0)
                        {
                            if (iBar + iOffset >= m_numberOfPoints)
                            {
                                break;
                            }

                            int iPlot = 0;
                            for (int plot = 0; plot < m_plotCount; plot++)
                            {
                                if (m_Plots[plot].PlotType == PlotType.Bar && m_Plots[plot].Visible)
                                {
                                    int x = plotRectangle.X + (int)(xScaleFactor * (step * iBar)) + barWidth * iPlot;
                                    if (double.IsNaN(m_yValues[plot, iBar + iOffset]))
                                    {
                                        y = 0;
                                    }
                                    else
                                    {
                                        switch (m_yLeftAxis.AxisType)
                                        {
                                            case AxisType.Normal:
                                                {
                                                    y = (int)(yScaleFactor[m_Plots[plot].YAxisIndex] * m_yValues[plot, iBar + iOffset]);
                                                    yPlot = yAxis[m_Plots[plot].YAxisIndex] - y;
                                                }
                                                break;
                                            case AxisType.Inverted:
                                                {
                                                    y = (int)(yScaleFactor[m_Plots[plot].YAxisIndex] * m_yValues[plot, iBar + iOffset]);
                                                    // On an Inverted axis the bar starts at the zero row
                                                    // and extends down by the scaled value.
                                                    yPlot = yAxis[m_Plots[plot].YAxisIndex];
                                                }
                                                break;
                                            case AxisType.Log:
                                                {
                                                    // On a Log axis the bar spans from the value's row
                                                    // to the baseline row: y is the baseline row minus
                                                    // the value's row, and yPlot comes back to the
                                                    // value's row. Values of zero or less map to the
                                                    // bottom edge.
                                                    if (m_yValues[plot, iBar + iOffset] > 0)
                                                    {
                                                        if (m_Plots[plot].YAxisIndex == 0)
                                                        {
                                                            yAxisBottom = plotRectangle.Bottom - yScaleFactor[0] * (Math.Log10(m_yValues[plot, iBar + iOffset]) - Math.Log10(m_yLeftAxis.MinValue));
                                                        }
                                                        else
                                                        {
                                                            // yAxis index one
                                                            yAxisBottom = plotRectangle.Bottom - yScaleFactor[1] * (Math.Log10(m_yValues[plot, iBar + iOffset]) - Math.Log10(m_yRightAxis.MinValue));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        yAxisBottom = plotRectangle.Bottom;
                                                    }
                                                    y = yAxis[m_Plots[plot].YAxisIndex] - (int)yAxisBottom;
                                                    yPlot = yAxis[m_Plots[plot].YAxisIndex] - y;
                                                }
                                                break;
                                        }

                                        if ((plotRectangle.Bottom - yPlot) <= 2)
                                        {
                                            yPlot -= 2;
                                        }
                                    }

                                    // Height adjustments as in DrawBarPlots: a zero height becomes
                                    // 1, and a negative height is flipped to extend the other way
                                    // from yPlot.
                                    if (y == 0)
                                    {
                                        y = 1;
                                    }
                                    if (y < 0)
                                    {
                                        y = -y;
                                        yPlot -= y;
                                    }

                                    _brush.Color = m_Plots[plot].Color;
                                    g.FillRectangle(_brush, x, yPlot, barWidth - 1, y);
                                    g.DrawRectangle(_sharedPen, x, yPlot, barWidth - 1, y);
                                    iPlot++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a segment from point1 to point2 in up to three pieces: beyond the low alarm row in
        /// the low color, between the rows in the plot color, and beyond the high alarm row in the
        /// high color. Crossing points come from Interpolate at the alarm row. On a Normal or Log
        /// axis larger values have smaller rows, so beyond low means Y &gt; lowAlarm; on an
        /// Inverted axis every comparison is mirrored. The using block restores the shared pen
        /// width afterwards.
        /// </summary>
        private void DrawAlarmLine(System.Drawing.Graphics graphics, PenInfo plotPen, PenInfo lowPen, PenInfo highPen, System.Drawing.Point point1, System.Drawing.Point point2, int lowAlarm, int highAlarm, AxisType axisType)
        {
            int interpolated;
            int lowAlarmPoint;
            int highAlarmPoint;

            using (GraphicsWrap wrap = new GraphicsWrap(graphics, _sharedPen))
            {
                if (axisType != AxisType.Inverted)
                {
                    // Example with lowAlarm 150 and highAlarm 50: a segment from row 170 to row
                    // 100 crosses only the low row. It is drawn in the low color up to row 150 and
                    // in the plot color from there to row 100.
                    if (point1.Y > lowAlarm && point2.Y > lowAlarm)
                    {
                        wrap.DrawLine(lowPen, point1.X, point1.Y, point2.X, point2.Y);
                    }
                    else if (point1.Y > lowAlarm && point2.Y <= lowAlarm && point2.Y >= highAlarm)
                    {
                        interpolated = Interpolate(point1, point2, lowAlarm);
                        wrap.DrawLine(lowPen, point1.X, point1.Y, interpolated, lowAlarm);
                        wrap.DrawLine(plotPen, interpolated, lowAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y > lowAlarm && point2.Y < highAlarm)
                    {
                        lowAlarmPoint = Interpolate(point1, point2, lowAlarm);
                        highAlarmPoint = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(lowPen, point1.X, point1.Y, lowAlarmPoint, lowAlarm);
                        wrap.DrawLine(plotPen, lowAlarmPoint, lowAlarm, highAlarmPoint, highAlarm);
                        wrap.DrawLine(highPen, highAlarmPoint, highAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y <= lowAlarm && point1.Y >= highAlarm && point2.Y > lowAlarm)
                    {
                        interpolated = Interpolate(point1, point2, lowAlarm);
                        wrap.DrawLine(plotPen, point1.X, point1.Y, interpolated, lowAlarm);
                        wrap.DrawLine(lowPen, interpolated, lowAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y <= lowAlarm && point2.Y <= lowAlarm && point1.Y >= highAlarm && point2.Y >= highAlarm)
                    {
                        wrap.DrawLine(plotPen, point1.X, point1.Y, point2.X, point2.Y);
                    }
                    else if (point1.Y <= lowAlarm && point1.Y >= highAlarm && point2.Y < highAlarm)
                    {
                        interpolated = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(plotPen, point1.X, point1.Y, interpolated, highAlarm);
                        wrap.DrawLine(highPen, interpolated, highAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y < highAlarm && point2.Y > lowAlarm)
                    {
                        lowAlarmPoint = Interpolate(point1, point2, lowAlarm);
                        highAlarmPoint = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(highPen, point1.X, point1.Y, highAlarmPoint, highAlarm);
                        wrap.DrawLine(plotPen, lowAlarmPoint, lowAlarm, highAlarmPoint, highAlarm);
                        wrap.DrawLine(lowPen, lowAlarmPoint, lowAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y < highAlarm && point2.Y <= lowAlarm && point2.Y >= highAlarm)
                    {
                        interpolated = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(highPen, point1.X, point1.Y, interpolated, highAlarm);
                        wrap.DrawLine(plotPen, interpolated, highAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y < highAlarm && point2.Y < highAlarm)
                    {
                        wrap.DrawLine(highPen, point1.X, point1.Y, point2.X, point2.Y);
                    }
                }
                else // inverted axis
                {
                    if (point1.Y < lowAlarm && point2.Y < lowAlarm)
                    {
                        wrap.DrawLine(lowPen, point1.X, point1.Y, point2.X, point2.Y);
                    }
                    else if (point1.Y < lowAlarm && point2.Y >= lowAlarm && point2.Y <= highAlarm)
                    {
                        interpolated = Interpolate(point1, point2, lowAlarm);
                        wrap.DrawLine(lowPen, point1.X, point1.Y, interpolated, lowAlarm);
                        wrap.DrawLine(plotPen, interpolated, lowAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y < lowAlarm && point2.Y > highAlarm)
                    {
                        lowAlarmPoint = Interpolate(point1, point2, lowAlarm);
                        highAlarmPoint = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(lowPen, point1.X, point1.Y, lowAlarmPoint, lowAlarm);
                        wrap.DrawLine(plotPen, lowAlarmPoint, lowAlarm, highAlarmPoint, highAlarm);
                        wrap.DrawLine(highPen, highAlarmPoint, highAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y >= lowAlarm && point1.Y <= highAlarm && point2.Y < lowAlarm)
                    {
                        interpolated = Interpolate(point1, point2, lowAlarm);
                        wrap.DrawLine(plotPen, point1.X, point1.Y, interpolated, lowAlarm);
                        wrap.DrawLine(lowPen, interpolated, lowAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y >= lowAlarm && point2.Y >= lowAlarm && point1.Y <= highAlarm && point2.Y <= highAlarm)
                    {
                        wrap.DrawLine(plotPen, point1.X, point1.Y, point2.X, point2.Y);
                    }
                    else if (point1.Y >= lowAlarm && point1.Y <= highAlarm && point2.Y > highAlarm)
                    {
                        interpolated = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(plotPen, point1.X, point1.Y, interpolated, highAlarm);
                        wrap.DrawLine(highPen, interpolated, highAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y > highAlarm && point2.Y < lowAlarm)
                    {
                        lowAlarmPoint = Interpolate(point1, point2, lowAlarm);
                        highAlarmPoint = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(highPen, point1.X, point1.Y, highAlarmPoint, highAlarm);
                        wrap.DrawLine(plotPen, lowAlarmPoint, lowAlarm, highAlarmPoint, highAlarm);
                        wrap.DrawLine(lowPen, lowAlarmPoint, lowAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y > highAlarm && point2.Y >= lowAlarm && point2.Y <= highAlarm)
                    {
                        interpolated = Interpolate(point1, point2, highAlarm);
                        wrap.DrawLine(highPen, point1.X, point1.Y, interpolated, highAlarm);
                        wrap.DrawLine(plotPen, interpolated, highAlarm, point2.X, point2.Y);
                    }
                    else if (point1.Y > highAlarm && point2.Y > highAlarm)
                    {
                        wrap.DrawLine(highPen, point1.X, point1.Y, point2.X, point2.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the x at which the line through the two points reaches row y, truncated to int.
        /// Example: from (0, 100) to (10, 50), row 80 gives 0 + (-20 * 10) / -50 = 4. DrawAlarmLine
        /// calls it only for segments that cross that row, so the two Y values differ there.
        /// </summary>
        private int Interpolate(Point point1, Point point2, int y)
        {
            return point1.X + (int)((double)((y - point1.Y) * (point2.X - point1.X)) / (point2.Y - point1.Y));
        }

        /// <summary>
        /// Creates a single x row shared by all series, spacing the existing number of points
        /// evenly from the X axis minimum to its maximum. Example: an axis from 0 to 100 with 5
        /// points gives 0, 25, 50, 75 and 100. Without y values, m_xVals stays null.
        /// </summary>
        private void GenerateXValues()
        {
            if (m_yValues == null)
            {
                return;
            }

            int noOfPoints = m_yValues.GetLength(1);
            m_xVals = new double[1, noOfPoints];
            double step = (m_xAxis.MaxValue - m_xAxis.MinValue) / (noOfPoints - 1);
            for (int i = 0; i < noOfPoints; i++)
            {
                m_xVals[0, i] = m_xAxis.MinValue + step * i;
            }
        }

        private void GetYValues(ref object[] values)
        {
            double x = (double)values[0];
            int index = -1;
            double diff = double.MaxValue;
            double oldDiff = double.MaxValue;

            if (m_xVals.GetLength(0) == m_plotCount)
            {
                for (int i = 0; i < m_plotCount; i++)
                {
                    index = -1;
                    diff = double.MaxValue;
                    oldDiff = double.MaxValue;
                    for (int j = 0; j < m_xVals.GetLength(1); j++)
                    {
                        diff = Math.Abs(x - m_xVals[i, j]);
                        if (diff < oldDiff)
                        {
                            index = j;
                            oldDiff = diff;
                        }
                    }
                    if (index != -1)
                    {
                        values[0] = m_xVals[0, index];
                        try
                        {
                            values[i + 1] = m_yValues[i, index];
                        }
                        catch
                        {
                            // nothing
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < m_xVals.GetLength(1); i++)
                {
                    diff = Math.Abs(x - m_xVals[0, i]);
                    if (diff < oldDiff)
                    {
                        index = i;
                        oldDiff = diff;
                    }
                }
                if (index != -1)
                {
                    values[0] = m_xVals[0, index];
                    for (int i = 0; i < m_yValues.GetLength(0); i++)
                    {
                        try
                        {
                            values[i + 1] = m_yValues[i, index];
                        }
                        catch
                        {
                            // nothing
                        }
                    }
                }
            }
        }
        #endregion

        #region PenInfo
        /// <summary>
        /// Color and width for one alarm band; as a struct, each holder has its own copy.
        /// </summary>
        struct PenInfo
        {
            public Color Color;
            public float Width;

            public PenInfo(Color color, float width)
            {
                Color = color;
                Width = width;
            }
        }
        #endregion

        #region GraphicsWrap
        /// <summary>
        /// Draws lines with the shared pen set to each line's color and width, and puts back the
        /// pen's original width on Dispose; the color is not restored.
        /// </summary>
        class GraphicsWrap : IDisposable
        {
            private Graphics _graphics;
            private Pen _pen;
            private float _oriWidth;

            public GraphicsWrap(Graphics graphics, Pen pen)
            {
                _graphics = graphics;
                _pen = pen;
                _oriWidth = pen.Width;
            }

            public void DrawLine(PenInfo penInfo, int x1, int y1, int x2, int y2)
            {
                _pen.Width = penInfo.Width;
                _pen.Color = penInfo.Color;
                _graphics.DrawLine(_pen, x1, y1, x2, y2);
            }

            public void Dispose()
            {
                _pen.Width = _oriWidth;
            }
        }
        #endregion
        #region ISupportInitialize Members

        /// <summary>
        /// Runs after designer initialization. For every binding of every PlotData whose source is
        /// a BindingSource, it keeps the source for Dispose and Activate, suspends it, and sets
        /// both update modes to Never, so values are read only when Activate calls ReadValue.
        /// Clearing _init lets the next Activate read the data.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            _sources = new List<BindingSource>();
            _init = false;
            if (_plotDatas != null && _plotDatas.Length > 0)
            {
                foreach (PlotData plotData in _plotDatas)
                {
                    foreach (System.Windows.Forms.Binding b in plotData.DataBindings)
                    {
                        BindingSource bindingSource = b.DataSource as BindingSource;
                        if (bindingSource != null)
                        {
                            _sources.Add(bindingSource);
                            bindingSource.SuspendBinding();
                            b.DataSourceUpdateMode = DataSourceUpdateMode.Never;
                            b.ControlUpdateMode = ControlUpdateMode.Never;
                        }
                    }
                }
            }

            RegisterNotification();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Reads all bound series into the matrices once, and later calls return early until
        /// UpdateValues clears _init. First, every binding source whose runtime type name is
        /// ArrayBindingSource has its UpdateList method run through reflection; the method is
        /// looked up on the first such source. Then each binding is read, and every series must
        /// have non-null X and Y arrays of equal length, or ArgumentNullException or
        /// NotSupportedException is thrown.
        /// </summary>
        public void Activate()
        {
            if (!_init)
            {
                // Locks on the control itself, the same monitor that the synchronized
                // PropertyChanged accessors use.
                lock (this)
                {
                    _init = true;

                    Type arrayBindingSource = null;
                    System.Reflection.MethodInfo methodInfo = null;

                    if (_plotDatas != null && _plotDatas.Length > 0)
                    {
                        if (_sources != null)
                        {
                            foreach (BindingSource bindingSource in _sources)
                            {
                                if (bindingSource.GetType().Name == "ArrayBindingSource")
                                {
                                    if (arrayBindingSource == null)
                                    {
                                        arrayBindingSource = bindingSource.GetType();
                                        methodInfo = arrayBindingSource.GetMethod("UpdateList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                                    }

                                    if (methodInfo != null)
                                    {
                                        methodInfo.Invoke(bindingSource, new object[0]);
                                    }
                                }
                            }
                        }
                        try
                        {
                            // Painting stays off while the data is replaced. The finally block
                            // resumes layout and invalidates even when a check throws; _init stays
                            // true in that case, so another read needs UpdateValues.
                            this.SuspendLayout();

                            int noOfData = _plotDatas.Length;
                            int maxXValues = int.MinValue;

                            // find out the maximum number of x values for the plot
                            _noOfPoints = new int[noOfData];
                            for (int i = 0; i < noOfData; i++)
                            {
                                PlotData data = _plotDatas[i];

                                foreach (System.Windows.Forms.Binding b in data.DataBindings)
                                {
                                    // ReadValue pushes the current source value into the PlotData,
                                    // since automatic updates were turned off in EndInit.
                                    b.ReadValue();
                                }

                                if (data.XValues == null)
                                {
                                    throw new ArgumentNullException("XValues", string.Format("Array of plot '{0}' cannot be null", i));
                                }

                                if (data.YValues == null)
                                {
                                    throw new ArgumentNullException("YValues", string.Format("Array of plot '{0}' cannot be null", i));
                                }

                                if (data.XValues.Length != data.YValues.Length)
                                {
                                    throw new NotSupportedException("Arrays of X and Y must have the same length");
                                }

                                int noOfXValues = data.XValues.Length;
                                _noOfPoints[i] = noOfXValues;
                                maxXValues = Math.Max(maxXValues, noOfXValues);
                            }

                            // The matrices are as wide as the longest series; shorter rows are
                            // padded with zeros, and _noOfPoints keeps each real length. Example:
                            // series of 3 and 5 points give 2 by 5 matrices, with row 0 ending in
                            // two zeros and _noOfPoints {3, 5}. Each PlotData's Plot becomes the
                            // style for its row, with its own x row.
                            Plot[] plots = new Plot[noOfData];
                            double[,] xVals = new double[noOfData, maxXValues];
                            double[,] yVals = new double[noOfData, maxXValues];

                            for (int i = 0; i < noOfData; i++)
                            {
                                PlotData data = _plotDatas[i];

                                plots[i] = data.Plot;

                                for (int j = 0; j < maxXValues; j++)
                                {
                                    if (j < data.XValues.Length && j < _noOfPoints[i])
                                    {
                                        xVals[i, j] = data.XValues[j];
                                        yVals[i, j] = data.YValues[j];
                                    }
                                    else
                                    {
                                        xVals[i, j] = 0;
                                        yVals[i, j] = 0;
                                    }
                                }
                            }

                            // Setting Plotters makes m_maxPlots the series count, and setting
                            // YValues recomputes the series and point counts from the new matrix.
                            this.Plotters = plots;
                            this.XSeriesValues = xVals;
                            this.YValues = yVals;

                            // Any XLabels binding on the graph is stopped and removed after the
                            // data has been read.
                            System.Windows.Forms.Binding b1 = this.DataBindings["XLabels"];
                            if (b1 != null)
                            {
                                b1.ControlUpdateMode = ControlUpdateMode.Never;
                                this.DataBindings.Remove(b1);
                            }
                        }
                        finally
                        {
                            this.ResumeLayout();
                            this.Invalidate();
                        }
                    }
                }
            }
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// The accessors are synchronized on the instance, matching the lock taken in Activate.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { _propertyChanged += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { _propertyChanged -= value; }
        }


        #endregion

        /// <summary>
        /// Raises PropertyChanged with the graph as sender, unlike SubComponentChanged, which
        /// passes the sub-component.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, e);
            }
        }

        #region ITpsNotify Members

        /// <summary>
        /// Forces a fresh read of the bound data by clearing _init before calling Activate.
        /// </summary>
        public void UpdateValues()
        {
            _init = false;
            Activate();
        }

        /// <summary>
        /// Only a true notification triggers a new read; false is ignored.
        /// </summary>
        void ITpsNotify.Notify(bool value)
        {
            if (value)
            {
                UpdateValues();
            }
        }

        #endregion

        /// <summary>
        /// Creates the component container that Dispose releases, and sets DPI-based auto-scaling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
    }
}
