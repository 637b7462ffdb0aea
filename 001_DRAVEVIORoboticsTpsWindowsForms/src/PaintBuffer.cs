using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// PaintBuffer is helper class for using graphics buffer
	/// </summary>
	internal class PaintBuffer
	{
		private Graphics m_bufferedGraphics;
		private Graphics m_targetGraphics;
		private Rectangle m_drawingRectangle;
		private Bitmap m_bitmap;
		/// <summary>
		/// PaintBuffer constructor with PaintEventArgs and Rectangle usually control's client rectangle
		/// </summary>
		/// <param name="e"></param>
		/// <param name="drawingRectangle"></param>
		public PaintBuffer(PaintEventArgs e, Rectangle drawingRectangle)
		{
			m_targetGraphics = e.Graphics;
			m_drawingRectangle = drawingRectangle;
			// An empty or negative rectangle cannot back a bitmap, so drawing then goes straight
			// to the target and Flush does nothing.
			if (m_drawingRectangle.Width > 0 && m_drawingRectangle.Height > 0)
			{
				m_bitmap = new Bitmap(m_drawingRectangle.Width, m_drawingRectangle.Height);
				m_bufferedGraphics = Graphics.FromImage(m_bitmap);
			}
			else
			{
				// With no bitmap, drawing goes straight to the target Graphics and is not
				// buffered.
				m_bufferedGraphics = m_targetGraphics;
			}
		}
		/// <summary>
		/// PaintBuffer constructor with Graphics and Rectangle usually control's client rectangle
		/// </summary>
		/// <param name="g"></param>
		/// <param name="drawingRectangle"></param>
		public PaintBuffer(Graphics g, Rectangle drawingRectangle)
		{
			m_targetGraphics = g;
			m_drawingRectangle = drawingRectangle;
			if (m_drawingRectangle.Width > 0 && m_drawingRectangle.Height > 0)
			{
				m_bitmap = new Bitmap(m_drawingRectangle.Width, m_drawingRectangle.Height);
				m_bufferedGraphics = Graphics.FromImage(m_bitmap);
			}
			else
			{
				m_bufferedGraphics = m_targetGraphics;
			}
		}
		/// <summary>
		/// The graphics in memory which are used as graphics object.
		/// </summary>
		public Graphics Graphics 
		{
			get 
			{
				return m_bufferedGraphics; 
			} 
			set 
			{
				// Replacing this Graphics leaves the bitmap's own Graphics undisposed. Flush would
				// then dispose the replacement instead.
				m_bufferedGraphics = value;
			}
		}
		/// <summary>
		/// Draws the memory graphics to graphics object.
		/// </summary>
		public void Flush()
		{
			// Flush copies the bitmap, then disposes both the buffer Graphics and the bitmap, so
			// this PaintBuffer cannot be used after it returns.
			if (m_bitmap != null && m_targetGraphics != null)
			{
				// The bitmap is drawn at the rectangle's offset, because buffered drawing starts
				// at 0,0 in the bitmap.
				m_targetGraphics.DrawImage(m_bitmap, m_drawingRectangle.X, m_drawingRectangle.Y);
				if (m_bufferedGraphics != m_targetGraphics)
				{
					m_bufferedGraphics.Dispose();
				}
				m_bitmap.Dispose();
			}
		}
		/// <summary>
		/// Draws the memory graphics to the specific graphics object.
		/// </summary>
		/// <param name="targetGraphics"></param>
		public void Flush(Graphics targetGraphics)
		{
			if (m_bitmap != null && targetGraphics != null)
			{
				targetGraphics.DrawImage(m_bitmap, m_drawingRectangle.X, m_drawingRectangle.Y);
				if (m_bufferedGraphics != targetGraphics)
				{
					m_bufferedGraphics.Dispose();
				}
				m_bitmap.Dispose();
			}
		}
	}
}
