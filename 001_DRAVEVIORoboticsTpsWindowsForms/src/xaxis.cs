namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;

	/// <summary>
	/// This class represents the xAxis functionality for GraphControl. 
	/// This class inherits from Axis.
	/// </summary>
	public class XAxis: Axis
	{
		private  bool m_tickCenterLabels;

		/// <summary>
		/// Constructor doesn't really do anything.
		/// </summary>
		public XAxis()
		{
			m_tickCenterLabels = false;
		}

		/// <summary>
		/// This is the internaaly used constructor for the X-axis.
		/// </summary>
		public XAxis(	double minValue, double maxValue, System.DateTime minDateValue, 
			System.DateTime maxDateValue,int  minTickCount, int majTickCount,
			Color minTickColor, Color majTickColor, Color tickLabelColor,
			Font tickLabelFont, int tickLabelPrecision, LabelFormat tickLabelFormat,
			string tickDateFormat, string label, Color labelColor, Font labelFont,
			AxisType axisType, bool visible, bool tickCenterLabels):
			base(minValue, maxValue,minDateValue,maxDateValue,minTickCount, majTickCount,
			minTickColor, majTickColor,tickLabelColor,
			tickLabelFont, tickLabelPrecision, tickLabelFormat,tickDateFormat,
			label, labelColor, labelFont, axisType, visible)
		{
			m_tickCenterLabels = tickCenterLabels;
		}

		#region ***** Properties *****
		/// <summary>
		/// Create custom axis labels.  These are set when you have only one major
		/// tick along the axis, but want to show what the axis is composed of along
		/// the chart.  This essentially breaks the axis into a start and an end that
		/// can be named with the TickLabels property.
		/// </summary>
		public bool TickCenterLabels
		{
			get{return m_tickCenterLabels;}
			set{
				m_tickCenterLabels = value;
				this.OnPropertyChanged( new PropertyChangedEventArgs("TickCenterLabels"));
			}
		}
		#endregion
		#region ***** Internal Methods *****
		internal override void Draw(Graphics g, Rectangle rc)
		{
			//only show if visible flag is true
			if(!m_bVisible)
				return;

			DrawBottom(g, rc);
		}
		#endregion ***** Internal Methods *****

		#region ***** Private Methods *****

		/// <summary>
		/// This method draws the X axis when the axis is set at the bottom of the graph.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rc"></param>
		private void DrawBottom(System.Drawing.Graphics g, System.Drawing.Rectangle rc)
		{
			// The label must be drawn first, because it reduces rc for the tick and label layout
			// that follows.
			DrawLabelBottom(g, ref rc);

			///////// Variable Declarations ///////////
			int i;
			// There are MajorTickCount + 1 major intervals, each split into MinorTickCount + 1
			// minor steps.
			int majTics = this.m_majorTickCount + 1;
			int minTics = this.m_minorTickCount+1;
			int fullTics = minTics*majTics;
			int fontHeight = (int)GraphicsHelper.GetLabelSize(g,GetFirstLabel().ToString(),m_tickLabelFont).Height;
			float labelWidth = this.GetMaxLabelSize(g);
			float dist = (float)(rc.Right-rc.Left)/(float)fullTics;
			float x = rc.X;
			float y = rc.Y + (float)fontHeight;
			// Minor ticks are half a font height tall, rising from the tick baseline.
			float tickTop = y-(fontHeight/2f);

			/////// Setup the MinorTickXValues array and draw over
			/////// Min Ticks and tick lines
			this.m_minorTickXValues = new float[fullTics+1];
			InternalPen.Color = this.m_minorTickColor;
			if(m_axisType != AxisType.Log)
			{
				InternalPen.Color = this.m_minorTickColor;

				for(i=0;i<fullTics;++i)
				{
					//setup the array before conditionals
					m_minorTickXValues[i] = x;
					//allow tick lines to be rendered on top of min Tick/Line colors
					if(i%minTics!=0)
					{
						g.DrawLine(InternalPen,(int)x,(int)y,(int)x,(int)tickTop);
					}
					x+= dist;
				}
			}
			else
			{
				// On a log axis each major interval is one decade. Minor ticks sit at log10(2..9)
				// of the interval width. For example, a 100 px decade puts "2" at 30 px and "5" at
				// 69 px. Every ninth index starts a new decade. This relies on SetLogProperties
				// having set 8 minor ticks, which makes fullTics 9 per decade.
				float majDist = (float)(rc.Right-rc.Left)/(float)majTics;
				float decadeStartX = x;	//temporarily set x
				float curX = x;	// to to the rc.x
				for(i=0;i<=fullTics;++i)
				{
					if(i%9==0)
					{
						decadeStartX = curX+majDist*(i/9);
					}
					else
					{
						x = decadeStartX+(int)(majDist*Math.Log10((i%9)+1));
						// Decade-start entries of this array are left at 0 on a log axis.
						m_minorTickXValues[i] = x;
						g.DrawLine(InternalPen,(int)x,(int)y,(int)x,(int)tickTop);
					}
				}
			}

			/////// Set up the MajorTickXValues Array and render the Grid lines ///////
			x = rc.X;
			y = rc.Y + (float)fontHeight;
			// Major lines run from the top of the area down to the tick baseline, so they span the
			// whole strip.
			tickTop = rc.Y+1;
			dist = (float)(rc.Right-rc.Left)/(float)majTics;
			this.m_majorTickXValues = new float[majTics+1];
			InternalPen.Color = this.m_majorTickColor;
			for(i=0;i<=majTics;++i)
				{
					//setup the array before conditionals
					m_majorTickXValues[i] = x;
					//allow tick lines to be rendered on top of min Tick/Line colors
					g.DrawLine(InternalPen,(int)x,(int)y,(int)x,(int)tickTop);
					x+= dist;
				}

			/////// Draw top line of the ticks ///////
			InternalPen.Color = this.m_minorTickColor;
			g.DrawLine(InternalPen,rc.Left,rc.Top+fontHeight,rc.Right,rc.Top+fontHeight);

			////// Draw labels ///////
			if(this.m_tickCenterLabels)
			{
				DrawCustomLabels(g,rc,majTics,fullTics,fontHeight,labelWidth);
				return;
			}

			// Labels are centred on each major tick by starting half a label width to the left.
			y = (float)rc.Bottom - fontHeight;
			x = rc.X - labelWidth/2;
			int maxLabel;
			InternalBrush.Color = m_tickLabelColor;
			// No more labels are drawn than there are major tick positions, even if the list is
			// longer.
			maxLabel = Math.Min(this.m_labels.Count-1,majTics);
			if(this.m_axisType == AxisType.Inverted)
			{
				TickLabel tmpLabel;
				string curLabel;
				Rectangle rect;
				// An inverted axis walks the labels from last to first, so the max label lands at
				// the left.
				for(i=maxLabel;i>=0;--i)
				{
					tmpLabel =  (TickLabel)(m_labels[i]);
					curLabel  = tmpLabel.Label;
					rect = new Rectangle((int)x,(int)y,(int)labelWidth,fontHeight);
					// The first label is nudged right so it is not clipped at the left edge.
					if(rect.Left<rc.Left)
						rect.Offset(2,0);

					if(rect.Right>rc.Right)
					{
						// A label that overflows the right edge is shifted back and right-aligned.
						// The +5 lets it extend 5 px past the edge.
						rect.Offset(rc.Right-rect.Right+5,0);
						GraphicsHelper.DrawStringRight(g,
							InternalBrush,
							rect,
							curLabel,
							this.m_tickLabelFont);
					}
					else
					{
						GraphicsHelper.DrawStringCenter(g,
							InternalBrush,
							rect,
							curLabel,
							this.m_tickLabelFont);
					}
					x+= dist;
				}
			}
			else
			{
				TickLabel tmpLabel;
				string curLabel;
				Rectangle rect;
				for(i=0;i<=maxLabel;++i)
				{
					tmpLabel =  ((TickLabel)m_labels[i]);
					curLabel = tmpLabel.Label;
					rect = new Rectangle((int)x,(int)y,(int)labelWidth, fontHeight);
					if(rect.Left<rc.Left)
						rect.Offset(2,0);

					if(rect.Right>rc.Right)
					{
						rect.Offset(rc.Right-rect.Right+5,0);
						GraphicsHelper.DrawStringRight(g,
							InternalBrush,
							rect,
							curLabel,
							this.m_tickLabelFont);
					}
					else
					{
						GraphicsHelper.DrawStringCenter(g,
							InternalBrush,
							rect,
							curLabel,
							this.m_tickLabelFont);
					}
					x+= dist;
				}
			}
		}

		/// <summary>
		/// This method provides custom axis labels when needed.  These
		/// are set when you have only one major tick and/or only one minor tick along
		/// the axis but want to show what the axis is composed of along
		/// the chart.  This essentially breaks the axis into a start and an end that
		/// can be named with the TickLabels property.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rc"></param>
		/// <param name="majTics"></param>
		/// <param name="fullTics"></param>
		/// <param name="fontHeight"></param>
		/// <param name="labelWidth"></param>
		private void DrawCustomLabels(System.Drawing.Graphics g, System.Drawing.Rectangle rc, 
			int majTics, int fullTics, int fontHeight, float labelWidth)
		{
			int i;
			float dist = (float)(rc.Right-rc.Left)/(float)majTics;
			float y = rc.Bottom - fontHeight;
			float x = rc.X - labelWidth/2;
			// Custom labels sit at the midpoint of each major interval, not on the ticks, so at
			// most majTics labels fit.
			x+= dist/2;
			InternalBrush.Color = m_tickLabelColor;
			int maxLabel = Math.Min(this.m_labels.Count,majTics);
			for(i=0;i<maxLabel;++i)
			{
				TickLabel tmpLabel =  ((TickLabel)m_labels[i]);
				string curLabel = tmpLabel.Label;
				Rectangle rect = new Rectangle((int)x,(int)y,(int)labelWidth, fontHeight);
				GraphicsHelper.DrawStringCenter(g,
					InternalBrush,
					rect,
					curLabel,
					this.m_tickLabelFont);
				x+= dist;
			}
		}
		/// <summary>
		/// This method draws the label for the XAxis if the axis is at the bottom of the graph.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="rc"></param>
		private void DrawLabelBottom(System.Drawing.Graphics g, ref System.Drawing.Rectangle rc)
		{
			if(this.m_label != string.Empty)
			{
				SizeF size = GraphicsHelper.GetLabelSize(g,this.m_label, this.m_labelFont);
				int height = (int)size.Height;
				Rectangle rect = new Rectangle(rc.X,rc.Bottom-(int)((double)height*1.1),
					rc.Width,(int)((double)height*1.1));
				float xOffSet = (rect.Width - size.Width)/2;

				InternalBrush.Color = m_labelColor;
				GraphicsHelper.DrawString(g,this.m_label,
					m_labelFont,InternalBrush,
					rect.X+xOffSet-1,rect.Y);


				// The area is shrunk by 1.2× the label height, which is slightly more than the
				// 1.1× box drawn, so the ticks drawn after this stay clear of the label.
				rc.Height-=(int)(1.2*height);
			}
		}
		#endregion ***** Private Methods *****
	}
}
