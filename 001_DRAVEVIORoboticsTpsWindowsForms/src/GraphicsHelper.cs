using System.Resources;
using System.Drawing;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// GraphicsHelper is class for handling Graphics object with font ratio
	/// </summary>
	internal class GraphicsHelper
	{
        /// <summary>
        /// Font ratio used for all fonts of FlexGraph
        /// </summary>
        protected static float m_fontRatio = 1.0f;
        /// <summary>
        /// Set font ratio for GraphicsHelper
        /// </summary>
        /// <param name="ratio"></param>
        public static void SetFontRatio(double ratio)
        {
            // The ratio is static, so it applies to every graph that draws text through this
            // helper, not to one instance.
            m_fontRatio = (float)ratio;
        }
        /// <summary>
        /// Get current font ratio for GraphicsHelper
        /// </summary>
        /// <returns></returns>
        public static double GetFontRatio()
        {
            return m_fontRatio;
        }
		/// <summary>
		/// Query size that Graphics object needs to draw string with specified font scaled by font ratio
		/// </summary>
		/// <param name="g"></param>
		/// <param name="label"></param>
		/// <param name="font"></param>
		/// <returns></returns>
        public static SizeF GetLabelSize(Graphics g, string label, Font font)
        {
            SizeF sizef;
            // At exactly 1.0 the caller's font is used directly, so no temporary font is created
            // on the common path.
            if (m_fontRatio != 1.0)
            {
                // A scaled copy is built from name, size and style only, so other font settings
                // such as unit or charset are not carried over. Example: a 9pt font with ratio 1.5
                // is measured as 13.5pt.
                using (Font testfont = new Font(font.Name, font.Size * m_fontRatio, font.Style))
                {
                    sizef = g.MeasureString(label, testfont);
                }
            }
            else
            {
                sizef = g.MeasureString(label, font);
            }
            return sizef;
        }
		/// <summary>
		/// Draw string on Graphics object with specified font ratio scaled 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
		/// <param name="brush"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
        public static void DrawString(Graphics g, string str, Font font, SolidBrush brush, float x, float y)
        {
            if (m_fontRatio != 1.0)
            {
                // Each scaled draw allocates and disposes its own font, so a call inside a loop
                // creates one font per string.
                using (Font testfont = new Font(font.Name, font.Size * m_fontRatio, font.Style)) 
                {
                    g.DrawString(str, testfont, brush, x, y);
                }
            }
            else
            {	
                g.DrawString(str, font, brush, x, y);				
            }
        }
		/// <summary>
		/// Draw string on Graphics with specified font ratio scaled with specific rectangle 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
        public static void DrawString(Graphics g, string str, Font font, SolidBrush brush, Rectangle rect)
        {
            if (m_fontRatio != 1.0)
            {
                using (Font testfont = new Font(font.Name, font.Size * m_fontRatio, font.Style))
                {
                    g.DrawString(str, testfont, brush, rect);
                }
            }
            else
            {
                g.DrawString(str, font, brush, rect);
            }
        }
		/// <summary>
		/// Draw string on Graphics with specified font ratio scaled and right-aligned with specific rectangle
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
        public static void DrawStringRight(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            if (m_fontRatio != 1.0)
            {
                using (Font testfont = new Font(font.Name, font.Size * m_fontRatio, font.Style))
                {
                    // Right alignment places the text so it ends at the right edge. Example: rect
                    // X 10, width 100, text width 40 gives x = 70.
                    float x = (float)rect.X + (float)(rect.Width - g.MeasureString(str, testfont).Width);
                    g.DrawString(str, testfont, brush, x, rect.Y);
                }
            }
            else
            {
                float x = (float)rect.X + (float)(rect.Width - g.MeasureString(str, font).Width);
                g.DrawString(str, font, brush, x, rect.Y);
            }
        }
		/// <summary>
		/// Draw string on Graphics with specified font ratio scaled and center-aligned with specific rectangle
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
		public static void DrawStringCenter(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            if (m_fontRatio != 1.0)
            {
                using (Font testfont = new Font(font.Name, font.Size * m_fontRatio, font.Style))
                {
                    // The text is centred horizontally only and its top sits at rect.Y. Example:
                    // rect X 10, width 100, text width 40 gives x = 40.
                    float x = (float)rect.X + (float)(rect.Width - g.MeasureString(str, testfont).Width) / 2f;
                    g.DrawString(str, testfont, brush, x, rect.Y);
                }
            }
            else
            {
                float x = (float)rect.X + (float)(rect.Width - g.MeasureString(str, font).Width) / 2f;
                g.DrawString(str, font, brush, x, rect.Y);
            }
        }
		/// <summary>
		/// Draw unscaled string on Graphics object with specified font 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
		/// <param name="brush"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public static void DrawUnscaledString(Graphics g, string str, Font font, SolidBrush brush, float x, float y)
        {
            // The font ratio is ignored here, for text whose size must not follow the global
            // ratio.
            g.DrawString(str, font, brush, x, y);
		}
		/// <summary>
		/// Draw unscaled string on Graphics object with specified font and with specific rectangle
		/// </summary>
		/// <param name="g"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
		public static void DrawUnscaledString(Graphics g, string str, Font font, SolidBrush brush, Rectangle rect)
        {
            g.DrawString(str, font, brush, rect);
        }
		/// <summary>
		/// Draw unscaled string on Graphics object with specified font and right-aligned with specific rectangle
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
        public static void DrawUnscaledStringRight(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            // The width is measured with the unscaled font, matching the font used to draw.
            float x = (float)rect.X + (float)(rect.Width - g.MeasureString(str, font).Width);
            g.DrawString(str, font, brush, x, rect.Y);	
        }
		/// <summary>
		/// Draw unscaled string on Graphics object with specified font and center-aligned with specific rectangle
		/// </summary>
		/// <param name="g"></param>
		/// <param name="brush"></param>
		/// <param name="rect"></param>
		/// <param name="str"></param>
		/// <param name="font"></param>
        public static void DrawUnscaledStringCenter(Graphics g, SolidBrush brush, Rectangle rect, string str, Font font)
        {
            float x = (float)rect.X + (float)(rect.Width - g.MeasureString(str, font).Width) / 2f;
            g.DrawString(str, font, brush, x, rect.Y);
        }
    }
}
