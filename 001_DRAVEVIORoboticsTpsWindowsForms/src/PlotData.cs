using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{	
	/// <summary>
	/// PlotData represents the display value object.
	/// </summary>
	[Designer("DRAVEVIO.Robotics.Tps.IxreLin.PlotDataDesigner, IxreLin")]
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.PlotDataConverter, IxreLin")]
	public class PlotData: IBindableComponent
	{
		internal Graph _owner;
		private Plot _plot;
		private double[] _xValues;
		private double[] _yValues;
		private BindingContext _context;
		private ControlBindingsCollection _bindingCollection;
		private ISite _site;
		private System.EventHandler _disposed;
		/// <summary>
		/// Default constructor of PlotData
		/// </summary>
		public PlotData():this(new Plot(), null, null)
		{
			_owner = null;
		}
		/// <summary>
		/// [Deprecated] Constructor PlotData
		/// </summary>
		/// <param name="plot"></param>
		/// <param name="xValues"></param>
		/// <param name="yValues"></param>
		/// <param name="noOfPoints"></param>
		[System.Obsolete("PlotData(Plot plot, double[] xValues, double[] yValues, int noOfPoints) has been deprecated; use PlotData(Plot plot, double[] xValues, double[] yValues) instead.", false)]
		public PlotData(Plot plot, double[] xValues, double[] yValues, int noOfPoints)
            :this(plot, xValues, yValues)
		{
		}
		/// <summary>
		/// Constructor of PlotData
		/// </summary>
		/// <param name="plot"></param>
		/// <param name="xValues"></param>
		/// <param name="yValues"></param>
		public PlotData(Plot plot, double[] xValues, double[] yValues)
		{
			_plot = plot;
			_xValues = xValues;
			_yValues = yValues;
			// Each PlotData has its own BindingContext, so the X and Y arrays can be bound like a
			// control's properties.
			_context = new BindingContext();
			_bindingCollection = new ControlBindingsCollection(this);            
			_site = null;
		}
        private void _bindingCollection_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
        }
		/// <summary>
		/// Gets the Plot class object.
		/// </summary>
		public Plot Plot
		{
			get
			{
				return this._plot;
			}
            set
            {
                _plot = value;
            }
		}
        /// <summary>
        /// Gets the XValue array which the x coordinate of the point.
        /// </summary>
		public double[] XValues
        {
            get
            {
				return this._xValues;
			}
			set
			{
                // A null assignment is refused and only a message box is shown, so the previous
                // array stays in place.
                if (value != null)
				    _xValues = value;
                else
                   MessageBox.Show("XValue is null.It will clear all the previous plot.So assign value to XValue", "Warning");
			}
		}
        /// <summary>
        /// Gets the YValue array which the y coordinate of the point.
        /// </summary>
        public double[] YValues
        {
			get
			{
				return this._yValues;
			}
			set
			{
				if (value != null)
					_yValues = value;
				else
					MessageBox.Show("YValue is null.It will clear all the previous plot.So assign value to YValue", "Warning");
			}
		}
        /// <summary>
        /// Gets/sets binding context of this class
        /// </summary>
        BindingContext IBindableComponent.BindingContext
        {
			get { return _context; }
			set { _context = value; }
		}
        /// <summary>
        /// Gets the DataBindings of this class
        /// </summary>
        public ControlBindingsCollection DataBindings
        {
            get { return _bindingCollection; }
        }
        /// <summary>
        /// Dispose event
        /// </summary>
        public event EventHandler Disposed
        {
            add { _disposed += value; }
            remove { _disposed -= value; }
        }
		ISite IComponent.Site
        {
			get { return _site; }
			set { _site = value; }
		}
        /// <summary>
        /// Inform parent who is disposed.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDisposed(EventArgs e)
        {
            // The handler is invoked directly when any are attached.
            if (_disposed != null)
            {
                _disposed(this, e);
            }
        }
        /// <summary>
        /// Dispose function.
        /// </summary>
        public void Dispose()
        {		
		}
        /// <summary>
        /// Override ToString() to display PlotData information in Graph
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            // A binding on a property name is shown as "RapidArray", otherwise whether an array is
            // present. Example: bound X and a plain Y array give "{RapidArray,Array}".
            if (_bindingCollection["XValues"] != null) {
                sb.Append("RapidArray"); 
            }
            else if (_xValues != null) {
                sb.Append("Array");
            }
            else {
                sb.Append("NULL");
            }
            sb.Append(",");
            if (_bindingCollection["YValues"] != null) {
                sb.Append("RapidArray");
            }
            else if (_yValues != null) {
                sb.Append("Array");
            }
            else {
                sb.Append("NULL");
            }
            sb.Append("}");
            return sb.ToString();
        }
    }
}
