using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// This class is the internal abstract base class for XAxis and YAxis contained
	/// within GraphControl.
	/// </summary>
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.AxisConverter, IxreLin")]
	public abstract partial class Axis : ViComponent
	{
		/// <summary>
		/// The axis that XAxis and YAxis start from: 0 to 100 with 4 major ticks and 1 minor
		/// tick, numeric labels without decimals, black ticks and labels in TpsFont.Font8,
		/// dates today 00:00 to 01:00 shown as HH:mm:ss, no label, visible.
		/// </summary>
		internal Axis()
			: this(0, 100, DateTime.Today, DateTime.Today.AddHours(1), 1, 4,
			Color.Black, Color.Black, Color.Black, TpsFont.Font8, 0, LabelFormat.Default,
			"HH:mm:ss", string.Empty, Color.Black, TpsFont.Font8, AxisType.Normal, true)
		{
		}

		/// <summary>
		/// Constructor for Axis class.  This class is never instantiated directly
		/// but always through a derived class.
		/// </summary>
		internal Axis(double minValue, double maxValue, DateTime minDateValue, 
					DateTime maxDateValue,
			int  minTickCount, int majTickCount,
			Color minTickColor, Color majTickColor,Color tickLabelColor,
			Font tickLabelFont, int tickLabelPrecision, LabelFormat tickLabelFormat,
			string tickDateFormat, string label, Color labelColor, Font labelFont,
			AxisType axisType, bool visible)
		{
			m_minValue = minValue;
			m_maxValue = maxValue;
			this.MinDateValue = minDateValue;
			this.MaxDateValue = maxDateValue;
			m_majorTickCount = majTickCount;
			m_minorTickCount = minTickCount;
			m_majorTickColor = majTickColor;
			m_minorTickColor = minTickColor;
			m_tickLabelColor = tickLabelColor;
			m_labelColor = labelColor;
			m_labelFont = labelFont;
			m_tickLabelFont = tickLabelFont;
			m_tickLabelPrecision = tickLabelPrecision;
			m_label = label;
			m_rectangle = new Rectangle(0,0,10,10);
			this.TickDateFormat = tickDateFormat;
			m_tickLabelFormat = tickLabelFormat;
			m_axisType = axisType;
			m_bVisible = visible;

			m_labels = new ArrayList(6);
			m_bRedraw = false;
			this.UpdateLabels();
		}

		/// <summary>
		/// Override default behavior
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Empty;
		}

		// internal abstract method overriden by inheriting axis classes
		internal abstract void Draw(Graphics g, Rectangle rc);

		// Private and Protected member variables
		private double m_minValue;
		protected internal double m_maxValue;
		
		protected internal double m_minDateValue;
		protected internal double m_maxDateValue;
		protected internal int m_majorTickCount;
		protected internal int m_minorTickCount;
		protected internal Color m_minorTickColor;
		protected internal Color m_majorTickColor;
		protected internal Color m_tickLabelColor;
		protected internal Color m_labelColor;
		protected ArrayList m_labels;

		protected internal Font m_labelFont;
		protected internal Font m_tickLabelFont;
		protected internal LabelFormat m_tickLabelFormat;
		protected internal string m_tickDateFormat;
		protected internal int m_tickLabelPrecision;
		protected internal Rectangle m_rectangle;
		protected internal string m_label;
		protected internal string [] m_propNames;
		protected internal float [] m_minorTickYValues;
		protected internal float [] m_majorTickYValues;
		protected internal float [] m_minorTickXValues;
		protected internal float [] m_majorTickXValues;
		protected internal AxisType m_axisType;
		protected internal bool m_bVisible;
		internal bool m_bRedraw; //flag for repainting

		/// <summary>
		/// This property is recommended for use if TickLabelFormat is set to 
		/// DateTime.  This utilizes the MinValue in DateTime format and returns
		/// the correct graph setting.
		/// </summary>
		public virtual double MinValue
		{
			get{
				if(this.TickLabelFormat == LabelFormat.DateTime)
					return m_minDateValue;
				return m_minValue;
			}
			set{
				if(this.TickLabelFormat == LabelFormat.DateTime)
					m_minDateValue = value;
				else if(DesignMode)
				{
					if(value<m_maxValue)
						m_minValue = value;
					else
						MessageBox.Show("MinValue must be less than MaxValue","Invalid Value");
				}
				else
					m_minValue = value;
				m_bRedraw = true;
				UpdateLabels();
				OnPropertyChanged(new PropertyChangedEventArgs("MinValue"));
			}
		}

		/// <summary>
		/// Used when TickLabelFormat is set to DateTime, the current value is just
		/// converted into a DateTime object and returned.  The minimum value is
		/// only set if the DateTime value provided is less than the MaxDateValue.
		/// </summary>
		public virtual DateTime MinDateValue
		{
			get{
				try
				{
					// Stored ticks outside the DateTime range throw, and the getter then reports
					// the current time.
					return new DateTime((long)m_minDateValue);
				}catch
				{
					return System.DateTime.Now;
				}
				
			}			
			set{
				double val = value.Ticks;
				if(this.DesignMode)
				{
					if(val<m_maxDateValue)
						m_minDateValue = val;
					else
						MessageBox.Show("MinValue must be less than MaxValue","Invalid Value");
				}else
					m_minDateValue = val;
				m_bRedraw = true;
				this.UpdateLabels();
				this.OnPropertyChanged(new PropertyChangedEventArgs("MinDateValue"));
			}
		}

		/// <summary>
		/// This property is recommended for use if TickLabelFormat is set to 
		/// DateTime.  This utilizes the MaxValue in DateTime format and returns
		/// the correct graph setting.
		/// </summary>
		public virtual double MaxValue
		{
			get{
				if(this.TickLabelFormat == LabelFormat.DateTime)
					return m_maxDateValue;
				return m_maxValue;
			}
			set{
				if(this.TickLabelFormat == LabelFormat.DateTime)
					m_maxDateValue = value;
				else if(this.DesignMode)
				{
					if(value>m_minValue)
						m_maxValue = value;
					else
						MessageBox.Show("MaxValue must be greater than MinValue","Invalid Value");
				}else
					m_maxValue = value;
				m_bRedraw = true;
				this.UpdateLabels();
				this.OnPropertyChanged(new PropertyChangedEventArgs("MaxValue"));
			}
		}

		/// <summary>
		/// Used when TickLabelFormat is set to DateTime, the current value is just
		/// converted into a DateTime object and returned.  The maximum value is
		/// only set if the DateTime value provided is greater than the MinDate.
		/// </summary>
		public virtual DateTime MaxDateValue
		{
			get{
				try
				{
					// The double can round past the last tick of DateTime.MaxValue.
					return new DateTime(Math.Min((long)m_maxDateValue, DateTime.MaxValue.Ticks));
				}catch
				{
					return System.DateTime.Now;
				}
				
			}			
			set{
				double val = value.Ticks;
				if(this.DesignMode)
				{
					if(val>m_minDateValue)
						m_maxDateValue = val;
					else
						MessageBox.Show("MaxValue must be greater than MinValue","Invalid Value");
				}else
					m_maxDateValue = val;
				m_bRedraw = true;
				this.UpdateLabels();
				this.OnPropertyChanged(new PropertyChangedEventArgs("MaxDateValue"));
			}
		}

		/// <summary>
		/// Setting the number of major ticks on the axis.  Labels and graph
		/// gridlines are updated based on the reset.
		/// </summary>
		public int MajorTickCount
		{
			get{ return m_majorTickCount; }
			set{
				if(value<0)
					m_majorTickCount = 0;
				else
					m_majorTickCount = value;
				this.UpdateLabels();
				this.OnPropertyChanged(new PropertyChangedEventArgs("MajorTickCount"));
			}
		}

		/// <summary>
		/// Setting the number of minor ticks on the axis.  Labels and graph
		/// gridlines are updated based on the reset.  Minor gridlines and
		/// ticks are not displayed, so the results of setting this property
		/// are not readily apparent.
		/// </summary>
		public int MinorTickCount
		{
			get{ return m_minorTickCount; }
			set{
				if(value<0)
					m_minorTickCount = 0;
				else
					m_minorTickCount = value;
				this.OnPropertyChanged(new PropertyChangedEventArgs("MinorTickCount"));
			}
		}

		/// <summary>
		/// Gets or sets the color of the minor gridline number.
		/// </summary>
		public Color MinorTickColor
		{
			get{ return m_minorTickColor; }
			set{ 
				m_minorTickColor = value;
				OnPropertyChanged( new PropertyChangedEventArgs("MinorTickColor"));
			}
		}

		/// <summary>
		/// Gets or sets the color of the tick labels.
		/// </summary>
		public Color MajorTickColor
		{
			get{ return m_majorTickColor; }
			set{ 
				m_majorTickColor = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("MajorTickColor"));
			}
		}

		/// <summary>
		/// Gets or sets the color of the major gidline number
		/// </summary>
		public Color TickLabelColor
		{
			get{ return m_tickLabelColor; }
			set{ 
				m_tickLabelColor = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("TickLabelColor"));
			}
		}

		/// <summary>
		/// Gets or sets the font used for the axis value labels.
		/// </summary>
		public Font TickLabelFont
		{
			get{ return m_tickLabelFont; }
			set{ 
				m_tickLabelFont = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("TickLabelFont"));
			}
		}

		/// <summary>
		/// Gets or sets the LabelFormat used for the axis.  A setting of
		/// DateTime will expect property DateTimeFormat to also be set.
		/// </summary>
		public LabelFormat TickLabelFormat
		{
			get{return m_tickLabelFormat;}
			set{ 
				m_tickLabelFormat = value;
				this.UpdateLabels();
				this.OnPropertyChanged( new PropertyChangedEventArgs("TickLabelFormat"));
			}
		}

		/// <summary>
		/// Gets or sets the format in which the DateTime labels for an axis are displayed.
		/// A DateTime LabelFormat must be choosen for the axis.  The format applided is 
		/// the same used to format DateTime objects in a .ToString() method.
		/// </summary>
		/// <example> 
		///	A value of MM/dd/yyyy might produce the following
		///	January 5th, 2002 - 01/05/2002
		///	The customization occurs for the subsequent six months based on the MajorTickCount property.
		///	The axis would have seven labels, the first being the minimum value.
		///	Its best to experiment with different possibilitie.
		/// </example>
		public String TickDateFormat
		{
			get{return m_tickDateFormat;}
			set{ 
				m_tickDateFormat = value;
				this.UpdateLabels();
				this.OnPropertyChanged( new PropertyChangedEventArgs("TickDateFormat"));
			}
		}

		/// <summary>
		/// Gets or sets the array containing the axis' value labels.
		/// </summary>
		internal ArrayList Labels
		{
			get{ return m_labels; }
			set{ 
				m_labels = value;
			}
		}

		/// <summary>
		/// Gets or sets the precision value for the axis' value labels.
		/// </summary>
		public int TickLabelPrecision
		{
			get{return	m_tickLabelPrecision;}
			set{ 
				// Precision is capped at 5 with no lower bound, so a negative value reaches the
				// "f" format unchanged.
				m_tickLabelPrecision = Math.Min(value,5);	//Max label precision of 5
				this.UpdateLabels();
				this.OnPropertyChanged( new PropertyChangedEventArgs("TickLabelPrecision"));
			}
		}

		/// <summary>
		/// Gets or sets the axis' label.
		/// </summary>
		public String Label 
		{
			get{ return m_label;}
			set{
				m_label = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("Label"));
			}
		}

		/// <summary>
		/// Gets or sets the font used for the axis' label.
		/// </summary>
		public Font LabelFont 
		{
			get{ return m_labelFont; }
			set{ 
				m_labelFont = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("LabelFont"));
			}
		}

		/// <summary>
		/// Gets or sets the color of the axis' label.
		/// </summary>
		public Color LabelColor 
		{
			get{ return m_labelColor; }
			set{ 
				m_labelColor = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("LabelColor"));
			}
		}

		/// <summary>
		/// Gets or sets the axis' type.
		/// </summary>
		public AxisType AxisType 
		{
			get{return m_axisType;}
			set{
				m_axisType = value;
				if(m_axisType == AxisType.Log)
				{
					SetLogProperties(true);
				}
				else
				{
					SetLogProperties(false);
				}
				this.UpdateLabels();
				this.OnPropertyChanged( new PropertyChangedEventArgs("AxisType"));
			}
		}

		/// <summary>
		/// This property is used to toggle the visibility of axis tick gridlines and labels.  If
		/// the value is false, the axis and its lines will disappear.
		/// </summary>
		public bool Visible
		{
				get{ return m_bVisible; }
				set{ 
					m_bVisible = value;
					m_bRedraw = true;
					this.OnPropertyChanged( new PropertyChangedEventArgs("Visible"));
				}
			}

		#region ***** Internal Accessors *****

		/// <summary>
		/// Gets or sets the array of tick Y values for an axis.
		/// </summary>
		internal float [] MinorTickYValues
		{
			get{ return m_minorTickYValues; }
			set{ 
				m_minorTickYValues = value;
			}
		}

		/// <summary>
		/// Gets or sets the array of tick Y values for an axis.
		/// </summary>
		internal float [] MajorTickYValues
		{
			get{ return m_majorTickYValues; }
			set{ 
				m_majorTickYValues = value;
			}	
		}

		/// <summary>
		/// Gets or sets the array of tick X values.
		/// </summary>
		internal float [] MinorTickXValues
		{
			get{ return m_minorTickXValues; }
			set{ 
				m_minorTickXValues = value;
			}
		}

		/// <summary>
		/// Gets or sets the array of tick X values.
		/// </summary>
		internal float [] MajorTickXValues
		{
			get{ return m_majorTickXValues; }
			set{ 
				m_majorTickXValues = value;
			}
		}

		/// <summary>
		/// This property is used internally in the Graph library. It enables
		/// the Axis to provide the appropriate behavior while being configured
		/// through the Designer.
		/// </summary>
		internal bool DesignMode
		{
			get{ 
				if(GraphControl != null && GraphControl.Site != null && GraphControl.Site.DesignMode)
					return true; 
				return false;
			}
		}

		#endregion

		#region ***** Internal Methods *****
		/// <summary>
		/// In DateTime mode this writes the raw tick value directly and bypasses the designer range
		/// check done by MinDateValue. Otherwise it goes through MinValue.
		/// </summary>
		internal void SetMin(double val)
		{
			if(this.TickLabelFormat == LabelFormat.DateTime)
			{
				m_minDateValue = val;
				m_bRedraw = true;
				this.UpdateLabels();
				this.OnPropertyChanged( new PropertyChangedEventArgs("MinDateValue"));
			}
			else
				this.MinValue = val;
		}

		internal void SetMax(double val)
		{
			if(TickLabelFormat == LabelFormat.DateTime)
			{
				m_maxDateValue = val;
				this.m_bRedraw = true;
				this.UpdateLabels();
				this.OnPropertyChanged(new PropertyChangedEventArgs("MaxDateValue"));
			}
			else
				this.MaxValue = val;
		}

		/// <summary>
		/// This method returns the first tick label of the axis, which
		/// corresponds to the minimum value.
		/// </summary>
		/// <returns></returns>
		protected string GetFirstLabel()
		{
			// Assumes at least one label exists. UpdateLabels skips filling the list while min ≥
			// max, and it stays empty until then.
			return m_labels[0].ToString();

		}

		internal int GetAxisSize(Graphics g)
		{

			int retVal = 0;
			if(!m_bVisible)
				return retVal;

			int labelHeight;
			float labelWidth;

			if(this is XAxis)
			{
				// Reserves 1.2× the axis label height, then two tick-label heights for the tick
				// strip and the label row, plus 3 px.
				if(m_label != "")
					retVal = (int)(1.2*GraphicsHelper.GetLabelSize(g, m_label, m_labelFont).Height);
				retVal +=2*(int)(GraphicsHelper.GetLabelSize(g,GetFirstLabel().ToString(),m_tickLabelFont).Height);
				retVal += 3;
			}
			else
			{
				// A vertical label is measured by its widest single character, which suits text
				// drawn one character per row.
				if(m_label != "")//Allow for label height + padding on the top and bottom
					retVal = (int)(1.4*GetMaxCharSize(g,m_label,m_labelFont));
				labelHeight = (int)(1.0*GraphicsHelper.GetLabelSize(g,GetFirstLabel().ToString(),m_tickLabelFont).Height);
				labelWidth = GetMaxLabelSize(g);
				retVal += (int)labelWidth + labelHeight;
				retVal += 3;
			}
			
			return retVal;
		}

		/// <summary>
		/// Labels are rebuilt only while the numeric max exceeds the numeric min, even in DateTime
		/// mode, so an inverted numeric range leaves the previous labels in place. The list always
		/// holds MajorTickCount + 2 entries: min, the evenly spaced interior ticks, then max.
		/// </summary>
		internal void UpdateLabels()
		{
			if(m_labels != null && m_maxValue>m_minValue)
			{
				if(m_tickLabelFormat == LabelFormat.Numeric)
				{
					string valString;
					// Builds a composite format such as "{0:f2}" from the precision. For example,
					// precision 2 formats 3.14159 as "3.14".
					string precision = string.Format("0:f{0}",this.m_tickLabelPrecision);
					string format = "{"+precision+"}";

					m_labels.Clear();
					// On a log axis the range is snapped to whole decades first, and the tick
					// count is recomputed from that range, before any label value is taken.
					if(m_axisType == AxisType.Log)
						SetLogProperties(true);

					valString = string.Format(format,m_minValue);
					m_labels.Add(new TickLabel(m_minValue,valString));

					//add in the calculated tick marks that will be the labels
					for(int i=1;i<=m_majorTickCount;++i)
					{
						// The interior ticks split the range into MajorTickCount + 1 equal steps.
						// For example, 0..100 with 4 major ticks gives 20, 40, 60, 80.
						double val = ((double)i)*((m_maxValue-m_minValue)/(m_majorTickCount+1));
						val += this.m_minValue;
						if(m_axisType == AxisType.Log)
						{
							// A log tick replaces the linear value with one decade per step above
							// min. For example, min 0.1 gives 1, 10 and so on.
							val = Math.Pow(10,Math.Log10(m_minValue)+(double)i);
						}
						valString = string.Format(format,val);
						m_labels.Add(new TickLabel(val,valString));
					}
					valString = string.Format(format,this.m_maxValue);
					m_labels.Add(new TickLabel(m_maxValue,valString));
				}
				if(m_tickLabelFormat == LabelFormat.DateTime)
				{
					// If the stored tick count cannot form a DateTime, the label falls back to the
					// current time.
					DateTime time = DateTime.Now;
					long curTicks = System.DateTime.Now.Ticks;
					string valString;

					try
					{
						time = new DateTime((long)this.m_minDateValue);
					}catch{}
					m_labels.Clear();
					valString = time.ToString(m_tickDateFormat);
					m_labels.Add(new TickLabel(m_minDateValue,valString));

					//add in the calculated tick marks that will be the labels
					for(int i=1;i<=m_majorTickCount;++i)
					{
						double val = ((double)i)*((m_maxDateValue-m_minDateValue)/(m_majorTickCount+1));
						val += this.m_minDateValue;
						try
						{
							time = new DateTime((long)val);
						}catch
						{
							// When an interior value is out of DateTime range, it is shifted to
							// start from the current time plus the offset from min. This can
							// itself throw if the offset is large.
							time = new DateTime((long)(curTicks+val-m_minDateValue));
						}
						valString = time.ToString(m_tickDateFormat);
						m_labels.Add(new TickLabel(val,valString));
					}
					try
					{
						time = new DateTime(Math.Min((long)this.m_maxDateValue, DateTime.MaxValue.Ticks));
					}catch{}
					valString = time.ToString(m_tickDateFormat);
					m_labels.Add(new TickLabel(m_maxDateValue,valString));
				}
			}
		}

		/// <summary>
		/// This method will return the maximum width value of the labels for the 
		/// YAxis for calculating the width pixel size 
		/// </summary>
		/// <returns></returns>
		protected internal float GetMaxLabelSize(Graphics g)
		{
			float retVal = 0;
			float curVal = 0;
			string label = string.Empty;

			foreach(TickLabel tickLabel in this.m_labels)
			{
				label = tickLabel.Label;
				curVal = GraphicsHelper.GetLabelSize(g,label,m_tickLabelFont).Width;
				if(curVal>retVal)
					retVal = curVal;
			}
			// Adds 10% padding to the widest tick label.
			retVal *= (float)1.1;
			return retVal;
		}
		#endregion ***** Internal Methods *****
		/// <summary>
		/// Gets the maximum character width for specified label relative
		/// to the font provided.  This method is typically utilized to allow
		/// enough space for the Axis label(s).
		/// </summary>
		/// <returns></returns>
		protected internal float GetMaxCharSize(Graphics g, string label, Font font)
		{
			float retVal = 0;
			float curVal = 0;

			for(int i=0;i<label.Length;++i)
			{
				curVal = GraphicsHelper.GetLabelSize(g,label[i].ToString(),font).Width;
				if(curVal>retVal)
					retVal = curVal;
			}
			return retVal;
		}
		/// <summary>
		/// Snaps max up to a power of ten and min down to a power of ten. A min that is not
		/// positive, or not below max, becomes max / 1000. A max that is not positive resets the
		/// range to 0.1..100. The axis then gets 8 minor ticks, which are the 2..9 marks of each
		/// decade, and one major tick per inner decade boundary.
		/// </summary>
		private void SetLogProperties(bool log)
		{
			if(log)
			{
				double val;
				if(m_maxValue>0)		//if greater than zero...
				{
					val = Math.Log10(m_maxValue);
					val = Math.Ceiling(val);
					// If max already sits on a decade, its log is an integer and Ceiling leaves it
					// unchanged, so this check compares against the decade below. For example, max
					// 100: val=2, checkval=10, 100≠10, so max stays Math.Pow(10,2)=100. Max 250:
					// val=3, so max becomes 1000.
					double checkval = Math.Pow(10,val-1);//check new value to last
					if(m_maxValue != checkval) //if the max is not that decade...
					{	//...round to the next higher decade
						m_maxValue = Math.Pow(10,val);
					}

					if((m_minValue>0)&&(m_minValue<m_maxValue))//if min>0 and less than max...
					{
						val = Math.Log10(m_minValue);
						// The rounding to 10 digits absorbs floating error before Floor. For
						// example, min 0.05: log −1.30 floors to −2, and min becomes 0.01; min 5:
						// log 0.70 floors to 0, and min becomes 1.
						checkval = Math.Floor(Math.Round(val,10));
						if(val != checkval) //if the log base 10 of min was not an exact decade...
						{	//...round to the next lower decade
							m_minValue = Math.Pow(10,checkval);
						}
						else
						{
							m_minValue = Math.Pow(10,checkval);
						}
					}
					else
					{	//...set min value to three decades less than max...
						val = Math.Log10(m_maxValue) - 3;
						m_minValue = Math.Pow(10,val);
					}

				}
				else
				{
					m_minValue = 0.1;
					m_maxValue = 100;
				}
				this.m_minorTickCount = 8;
				val = Math.Log10(m_maxValue) - Math.Log10(m_minValue);
				// The decade count minus one gives the inner boundaries. For example, 0.1..100
				// spans 3 decades, which gives 2 major ticks, at 1 and 10.
				this.m_majorTickCount = (int) (val - 1);

				if(Math.Log10(m_minValue)<0)
				m_tickLabelPrecision = (int)Math.Max(m_tickLabelPrecision,Math.Abs(Math.Log10(m_minValue)));
			}
			return;
		}	

	}
}
