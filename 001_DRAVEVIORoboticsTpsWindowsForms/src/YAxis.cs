using System;
using System.Drawing;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// This is a class for the Y axis in the plot.
	/// </summary>
	public class YAxis : Axis
	{
		/// <summary>
		/// The placement of the axis
		/// (left or right).
		/// </summary>
		private AxisPlacement m_placement;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public YAxis()
		{
			m_placement = AxisPlacement.Left;
		}

		/// <summary>
		/// Initializes a new instance of the YAxis class
		/// with all the specified parameters.
		/// </summary>
		/// <param name="minValue">The minimum double value on the axis</param>
		/// <param name="maxValue">The maximum double value on the axis</param>
		/// <param name="minDateValue">The minimum DateTime value on the axis</param>
		/// <param name="maxDateValue">The maximum DateTime value on the axis</param>
		/// <param name="minTickCount">The minimum ticks visible on the axis</param>
		/// <param name="maxTickCount">The maximum ticks visible on the axis</param>
		/// <param name="minTickColor">The color of the minor ticks</param>
		/// <param name="maxTickColor">The color of the major ticks</param>
		/// <param name="tickLabelColor">The color of the tick Labels</param>
		/// <param name="tickLabelFont">The font of the tick Labels</param>
		/// <param name="tickLabelPrecision">The number of digts after the decimal point in the Labels</param>
		/// <param name="tickLabelFormat">The format of the tick Labels</param>
		/// <param name="tickDateFormat">The date format of the tick Labels</param>
		/// <param name="label">The Y Axis label</param>
		/// <param name="labelColor">The color of the Y Axis label</param>
		/// <param name="labelFont">The font of the Y Axis label</param>
		/// <param name="axisType">The type of axis</param>
		/// <param name="visible">Whether the axis is visible or not</param>
		public YAxis(double minValue, double maxValue, 
			DateTime minDateValue, DateTime maxDateValue, 
			int minTickCount, int maxTickCount, 
			Color minTickColor, Color maxTickColor,
			Color tickLabelColor, Font tickLabelFont,
			int tickLabelPrecision, LabelFormat tickLabelFormat,
			string tickDateFormat,
			string label, Color labelColor, Font labelFont,
			AxisType axisType, bool visible)
			:base(minValue, maxValue, minDateValue, maxDateValue,
			minTickCount, maxTickCount, 
			minTickColor, maxTickColor,
			tickLabelColor, tickLabelFont,
			tickLabelPrecision, tickLabelFormat, tickDateFormat,
			label, labelColor, labelFont,
			axisType, visible)
		{
			m_placement = AxisPlacement.Left;
		}

		/// <summary>
		/// Gets or sets the placement of the axis
		/// (left or right).
		/// </summary>
		internal AxisPlacement Placement
		{
			get
			{
				return m_placement;
			}

			set
			{
				m_placement = value;
			}
		}
	
		/// <summary>
		/// Draws the axis.
		/// </summary>
		/// <param name="g">The Graphics object on which
		/// to draw the axis</param>
		/// <param name="rc">The rectangle in which to draw the axis</param>
		internal override void Draw(Graphics g, Rectangle rc)
		{
			// A hidden axis draws nothing and leaves the stored tick positions unchanged.
			if (!m_bVisible)
				return;

			// Placements other than Left and Right draw nothing.
			if (m_placement == AxisPlacement.Left)
				DrawLeft(g, rc);

			if (m_placement == AxisPlacement.Right)
				DrawRight(g, rc);
		}

		/// <summary>
		/// Draws the Y axis when it is placed on the left of the plot.
		/// </summary>
		/// <param name="g">The Graphics object on which
		/// to draw the axis</param>
		/// <param name="rc">The rectangle in which to draw the axis</param>
		private void DrawLeft(Graphics g, Rectangle rc)
		{
			// First, draw the label of the axis
			DrawLabelLeft(g, ref rc);
			
			int numMajor = m_majorTickCount+1;
			int numMinor = m_minorTickCount+1;
			// Minor and major spacing share a common grid. For example, with rc height 200,
			// m_majorTickCount = 4 and m_minorTickCount = 4, numMajor = 5, numMinor = 5 and
			// numTotal = 25, so minor ticks are 8 px apart and major ticks are 40 px apart.
			int numTotal = numMajor*numMinor;
			int i;

			// Get the height of the labels - we need this for the padding
			int heightLabel = (int)GraphicsHelper.GetLabelSize(g, GetFirstLabel().ToString(), m_tickLabelFont).Height;

			// Now, let's get the max size of all the labels
			// This will be the width of the region in which
			// to draw all the labels
			float labelWidth = this.GetMaxLabelSize(g);

			// Initialise the position of the first minor tick
			float yPos = rc.Top;

			// Calc the separation of the ticks
			float deltaY = (float)(rc.Bottom-rc.Top) / (float)(numTotal);

			// Calc the start and end points of each tick
			float xLeft = rc.X+labelWidth+2;
			// Minor ticks are half the label height long, while major ticks are about a full label
			// height. heightLabel/2 is integer division, so a height of 15 gives 7.
			float xRight = xLeft+(float)(heightLabel/2);

			// Set the colour
			InternalPen.Color = m_minorTickColor;

			// Initialise the tick positions
			m_minorTickYValues = new float[numTotal+1];

			// Draw the minor ticks
			if ((int)m_axisType != (int)AxisType.Log)
			{
				// The array has numTotal+1 slots, but this loop fills only indices 0 to
				// numTotal-1, so the last slot keeps 0.
				for (i=0; i<numTotal; i++)
				{
					m_minorTickYValues[i] = yPos;

					// Only draw the minor tick if the height is not a multiple
					// of the number of minor ticks
					if ((i % numMinor) != 0)
					{
						// Indices that are multiples of numMinor fall on major tick positions,
						// which the major loop draws, so no minor tick is drawn there.
						g.DrawLine(InternalPen,
							(int)xLeft, (int)yPos,
							(int)xRight, (int)yPos);
					}
					
					yPos += deltaY;
				}
			}
			else
			{
				// Only draw one log cycle
				float deltaMajor = (float)(rc.Bottom-rc.Top) / 
					(float)numMajor;
				// Log ticks are measured upward from the bottom edge, while linear ticks run
				// downward from the top.
				float yPosMajor = rc.Bottom;
				float yPosBackup = yPosMajor;
				for (i=0; i<numTotal; i++)
				{
					// Every ninth index marks the start of a decade and draws nothing. It only
					// moves yPosMajor up by one major interval, with i/9 using integer division,
					// so entries at multiples of 9 in m_minorTickYValues stay 0.
					if ((i % 9) == 0)
					{
						yPosMajor = yPosBackup-(deltaMajor*(i/9));
					}
					else
					{
						// In log mode each major interval holds one decade of nine steps, with i%9
						// from 1 to 8 standing for the values 2 to 9. Each tick sits Log10(k+1) of
						// the way up from its major tick. For example, with deltaMajor = 100 and k
						// = 1, it is placed (int)(100*0.301) = 30 px above yPosMajor.
						yPos = yPosMajor-(int)(deltaMajor*System.Math.Log10((i%9)+1));
						m_minorTickYValues[i] = yPos;
						g.DrawLine(InternalPen,
							(int)xLeft, (int)yPos,
							(int)xRight, (int)yPos);
					}
				}
			}

			// Re-calculate the separation of the ticks
			deltaY = (float)(rc.Bottom-rc.Top) / (float)(numMajor);

			// Re-initialise the position of the first tick
			yPos = rc.Top;

			// Re-calc the end point of each tick
			xRight = xLeft+heightLabel-1;

			// Set the colour
			InternalPen.Color = m_majorTickColor;

			// Initialise the tick positions
			m_majorTickYValues = new float[numMajor+1];
		
			// Draw the major ticks
			for (i=0; i<=numMajor; i++)
			{
				// The loop runs numMajor+1 times, covering both the top and bottom edges, so the
				// array must hold numMajor+1 entries.
				m_majorTickYValues[i] = yPos;
				g.DrawLine(InternalPen,
					(int)xLeft, (int)yPos,
					(int)xRight, (int)yPos);
				yPos += deltaY;
			}

			// Draw the axis line
			InternalPen.Color = m_minorTickColor;
			g.DrawLine(InternalPen, 
				(int)xLeft, 
				rc.Top, 
				(int)xLeft, 
				rc.Bottom);

			// Now the axis labels

			// Re-initialise the position of the first label
			yPos = (float)(rc.Bottom)-(float)(heightLabel/2) ;

			// Re-calc the left of each label
			xLeft = rc.X + 2;

			// Set the color
			InternalBrush.Color = m_tickLabelColor;

			// Draw the Labels
            if (m_axisType == AxisType.Inverted)
            {
                // In inverted mode m_labels[numMajor] is drawn at the bottom and m_labels[0] at
                // the top. Both branches read indices 0 to numMajor, so m_labels must hold at
                // least numMajor+1 TickLabel items.
                for (i=numMajor; i >= 0; i--)
                {
                    TickLabel tickLabel = (TickLabel)m_labels[i];
                    string strLabel = tickLabel.Label;
                    // Labels fill the labelWidth column to the left of xLeft + labelWidth + 2,
                    // where the ticks begin, and are right-aligned toward the axis.
                    Rectangle r = new Rectangle((int)xLeft, (int)yPos, (int)labelWidth, heightLabel);
                    r.Offset(-1,0);
                    GraphicsHelper.DrawStringRight(g, InternalBrush, r, strLabel, m_tickLabelFont);
                    yPos -= deltaY;
                }
            }
            else
            {
                // In normal mode m_labels[0] is drawn at the bottom, by the lowest major tick.
                for (i=0; i<=numMajor; i++)
                {
                    TickLabel tickLabel = (TickLabel)m_labels[i];
                    string strLabel = tickLabel.Label;
                    Rectangle r = new Rectangle((int)xLeft, (int)yPos, (int)labelWidth, heightLabel);
                    r.Offset(-1,0);
                    GraphicsHelper.DrawStringRight(g, InternalBrush, r, strLabel, m_tickLabelFont);
                    yPos -= deltaY;
                }
            }
		}

		/// <summary>
		/// Placement of the Y Axis label when the Y
		/// axis is placed on the left of the plot.
		/// </summary>
		/// <param name="g">The Graphics object on which
		/// to draw the axis</param>
		/// <param name="rc">The rectangle in which to draw the axis</param>
		private void DrawLabelLeft(Graphics g, ref Rectangle rc)
		{
			// With an empty label, no title is drawn and rc is not narrowed.
			if (m_label != string.Empty)
			{
				// Get the char size of all the chars
				// We need to create a string array of
				// the label first
				string[] arrayLabel = new string[m_label.Length];
				int i;
				for (i=0; i<m_label.Length; i++)
					arrayLabel[i] = new string(m_label[i],1);
				// Every character is given the height of the first one, so the title is stacked
				// one character per row.
				int heightLabel = (int)GraphicsHelper.GetLabelSize(g, arrayLabel[0], m_labelFont).Height;

				// Calculate the total height of the label
				int totalHeight = heightLabel * m_label.Length;

				// Calculate the padding from the top
				int padding = (rc.Height-totalHeight)/2;
				int maxCharSize = (int)GetMaxCharSize(g, m_label, m_labelFont);
				// The title column is 1.4 times the widest character, with a 0.1 margin on the
				// left.
				Rectangle rect = new Rectangle(rc.X+(int)(0.1*maxCharSize), rc.Y+padding, (int)(1.4*maxCharSize),
					heightLabel);
				InternalBrush.Color = m_labelColor;
				// Now we have each char put into a string array,
				// so we can just use that to draw the string
				for (i=0; i<m_label.Length; i++)
				{
					GraphicsHelper.DrawStringCenter(g, InternalBrush,
						rect, arrayLabel[i], m_labelFont);
					rect.Offset(0, heightLabel);
				}
				// rc is passed by ref so that the ticks and labels drawn afterwards start to the
				// right of the title column.
				rc.X += (int)(1.4*maxCharSize);
				rc.Width -= (int)(1.4*maxCharSize);
			}
		}

		/// <summary>
		/// Draws the Y axis when it is placed on the right of the plot.
		/// </summary>
		/// <param name="g">The Graphics object on which
		/// to draw the axis</param>
		/// <param name="rc">The rectangle in which to draw the axis</param>
		private void DrawRight(Graphics g, Rectangle rc)
		{
			// First, draw the label of the axis
			DrawLabelRight(g, rc);
			
			int numMajor = m_majorTickCount+1;
			int numMinor = m_minorTickCount+1;
			int numTotal = numMajor*numMinor;
			int i;

			// Get the height of the labels - we need this for the padding
			int heightLabel = (int)GraphicsHelper.GetLabelSize(g, GetFirstLabel().ToString(), m_tickLabelFont).Height;

			// Now, let's get the max size of all the labels
			// This will be the width of the region in which
			// to draw all the labels
			float labelWidth = this.GetMaxLabelSize(g);

			// Initialise the position of the first minor tick
			float yPos = rc.Top;

			// Calc the separation of the ticks
			float deltaY = (float)(rc.Bottom-rc.Top) / (float)(numTotal);

			// Calc the start and end points of each tick
			float xLeft = (float)rc.X + (float)(heightLabel/2) + 1;
			float xRight = xLeft+(float)(heightLabel/2);

			// Set the colour
			InternalPen.Color = m_minorTickColor;

			// Initialise the tick positions
			m_minorTickYValues = new float[numTotal+1];

			// Draw the minor ticks
			if (m_axisType != AxisType.Log)
			{
				for (i=0; i<numTotal; i++)
				{
					m_minorTickYValues[i] = yPos;

					// Only draw the minor tick if the height is not a multiple
					// of the number of minor ticks
					if ((i % numMinor) != 0)
					{
						g.DrawLine(InternalPen,
							(int)xLeft, (int)yPos,
							(int)xRight, (int)yPos);
					}
		
					yPos += deltaY;
				}
			}
			else
			{
				// Only draw one log cycle
				float deltaMajor = (float)(rc.Bottom-rc.Top) / 
					(float)numMajor;
				float yPosMajor = rc.Bottom;
				float yPosBackup = yPosMajor;
				for (i=0; i<numTotal; i++)
				{
					if ((i % 9) == 0)
					{
						yPosMajor = yPosBackup-(deltaMajor*(i/9));
					}
					else
					{
						yPos = yPosMajor-(int)(deltaMajor*System.Math.Log10((i%9)+1));
						m_minorTickYValues[i] = yPos;
						g.DrawLine(InternalPen,
							(int)xLeft, (int)yPos,
							(int)xRight, (int)yPos);
					}
				}
			}

			// Re-calculate the separation of the ticks
			deltaY = (float)(rc.Bottom-rc.Top) / (float)(numMajor);

			// Re-initialise the position of the first tick
			yPos = rc.Top;

			// Re-calc the start of each tick
			xLeft = rc.X + 2;

			// Re-calc the end point of each tick
			xRight = xLeft+heightLabel-1;

			// Set the colour
			InternalPen.Color = m_majorTickColor;

			// Initialise the tick positions
			m_majorTickYValues = new float[numMajor+1];
		
			// Draw the major ticks
			for (i=0; i<=numMajor; i++)
			{
				m_majorTickYValues[i] = yPos;
				g.DrawLine(InternalPen,
					(int)xLeft, (int)yPos,
					(int)xRight, (int)yPos);
				yPos += deltaY;
			}

			// Draw the axis line
			InternalPen.Color = m_minorTickColor;
			// The axis line uses the minor tick colour and sits at the right end of the major
			// ticks.
			g.DrawLine(InternalPen, 
				(int)xRight, 
				rc.Top, 
				(int)xRight, 
				rc.Bottom);


			// Now the axis labels

			// Re-initialise the position of the first label
			yPos = (float)(rc.Bottom)-(float)(heightLabel/2);

			// Re-calc the left of each label
			xLeft = xRight + 4;

			// Set the color
			InternalBrush.Color = m_tickLabelColor;

			// Draw the labels
            if (m_axisType == AxisType.Inverted)
            {
                for (i=numMajor; i>=0; i--)
                {
                    TickLabel tickLabel = (TickLabel)m_labels[i];
                    string strLabel = tickLabel.Label;
                    Rectangle r = new Rectangle((int)xLeft, (int)yPos, (int)labelWidth, heightLabel);
                    r.Offset(-1,0);
                    GraphicsHelper.DrawString(g, strLabel, m_tickLabelFont, InternalBrush, r);
                    yPos -= deltaY;
                }
            }
            else
            {
                for (i=0; i<=numMajor; i++)
                {
                    TickLabel tickLabel = (TickLabel)m_labels[i];
                    string strLabel = tickLabel.Label;
                    Rectangle r = new Rectangle((int)xLeft, (int)yPos, (int)labelWidth, heightLabel);
                    r.Offset(-1,0);
                    GraphicsHelper.DrawString(g, strLabel, m_tickLabelFont, InternalBrush, r);
                    yPos -= deltaY;
                }
            }
		}

		/// <summary>
		/// Placement of the Y Axis label when the Y
		/// axis is placed on the right of the plot.
		/// </summary>
		/// <param name="g">The Graphics object on which
		/// to draw the axis</param>
		/// <param name="rc">The rectangle in which to draw the axis</param>
		private void DrawLabelRight(Graphics g, Rectangle rc)
		{
			if (m_label != string.Empty)
			{
				// Get the char size of all the chars
				// We need to create a string array of
				// the label first
				string[] arrayLabel = new string[m_label.Length];
				int i;
				for (i=0; i<m_label.Length; i++)
					arrayLabel[i] = new string(m_label[i],1);
				int heightLabel = (int)GraphicsHelper.GetLabelSize(g, arrayLabel[0], m_labelFont).Height;

				// Calculate the total height of the label
				int totalHeight = heightLabel * m_label.Length;

				// Calculate the padding from the top
				int padding = (rc.Height-totalHeight)/2;
				int maxCharSize = (int)GetMaxCharSize(g, m_label, m_labelFont);
				// The title is placed so that it begins one widest-character width in from
				// rc.Right. DrawLabelRight gets rc by value, so the tick area is not narrowed
				// here, unlike the left side.
				int x = rc.Right - maxCharSize;
				Rectangle rect = new Rectangle (x, rc.Y+padding, (int)(1.5*maxCharSize),
					heightLabel);
				InternalBrush.Color = m_labelColor;
				// Now we have each char put into a string array,
				// so we can just use that to draw the string
				for (i=0; i<m_label.Length; i++)
				{
					GraphicsHelper.DrawStringCenter(g, InternalBrush,
						rect, arrayLabel[i], m_labelFont);
					rect.Offset(0, heightLabel);
				}
			}
		}
	}
}
