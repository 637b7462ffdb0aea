using DRAVEVIO.Robotics.Tps.Resources;
using System;
using System.Drawing;
using System.Collections;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Algorithms for measuring strings, splitting paragraphs etc
	/// </summary>
	internal class TpsAlgorithms
	{
		#region private constants----------------------
		private const string _THIS = "TpsAlgoritms.cs";
		private const int EXTRA_WIDTH            = 10;
		#endregion

		#region private variables-------------------
		private int _idealPos;
		private int _previousWidth;
		private Font _previousFont;
		private int _previousStringLength;
		#endregion

		#region public members----------------------
		/// <summary>
		/// Method that calculates the actual size needed to draw a string.
		/// Fills the given list with MeasureStringItem objects containing the substrings in the text. If the
		/// text isn't to long, only one element is added to the list.
		/// </summary>
		/// <param name="text">The string to measure</param>
		/// <param name="font">The font to be used when drawing the string</param>
		/// <param name="rectangleToFit">The area the string will be drawn in</param>
		/// <param name="gx">Graphics object</param>
		/// <param name="textArr">Reference to a list to be filled with MeasureStringItem substrings</param>
		/// <returns>The measured size</returns>
		public SizeF TpsMeasureString(
			string text, 
			Font font, 
			Rectangle rectangleToFit,
			Graphics gx,
			ref ArrayList textArr)
		{
			// Returns the widest line and the summed height of all lines. textArr is appended to,
			// not cleared, except in the too-long case, where it is cleared.
			int i               = 0;
			float height        = 0;
			float width         = 0;
			string str          = text;
			string fittedString;
			SizeF size          = new SizeF(0, 0);

			// Reset the FitString cache on every call, so a position found for an earlier text,
			// font or width is never reused.
			_idealPos = 0;
			_previousWidth = -1;
			_previousFont = null;
			_previousStringLength = -1;

			try
			{
				size   = gx.MeasureString(text, font);

				// Are the whole string possible to draw in the rectangle-?
				if((int)size.Width <= rectangleToFit.Width)
				{
					width = size.Width;
					height = size.Height;
					MeasureStringItem tmpStr = new MeasureStringItem(text, size);
					textArr.Add(tmpStr);
					return new SizeF(width, height);
				}

				// i counts the characters removed from str so far. Each pass drops one leading
				// space or one fitted chunk, and advances i by the same amount.
				while(i < text.Length)
				{
					// Remove whitespace at the start of the string
					if(str[0].ToString() == " ")
					{
						str = str.Substring(1);
						// Counting the dropped space keeps i in step with str. Without it, the
						// loop would not stop when str is used up.
						i++;
					}

					size = gx.MeasureString(str, font);

					// This test is strict (<), unlike the truncated <= test for the whole string
					// above.
					if(size.Width < rectangleToFit.Width)
					{
						// Text fits, add rest of text to draw
						i += str.Length;
						MeasureStringItem tmpStr = new MeasureStringItem(str, size);
						textArr.Add(tmpStr);
					}
					else
					{
						// Text didn't fit in rectangle, try to split it
						fittedString = FitString(str, font, rectangleToFit.Width, gx, ref size);

						// Empty means no leading part of str could be placed. The whole text is
						// then returned as one item wider than the rectangle, and lines added
						// earlier are discarded.
						if(fittedString.Length == 0)
						{
							// A 'too long' word was detected.
							// Calculate the size of the whole word
							size = gx.MeasureString(text, font);
							width = size.Width;
							height = size.Height;

							// Add the word...
							MeasureStringItem tmpStr = new MeasureStringItem(text, size);
							textArr.Clear();
							textArr.Add(tmpStr);

							// ...and quit immediately!
							return new SizeF(width, height);
						}
						

						// width holds the widest line so far, while height sums every line.
						if(size.Width > width)
						{
							width = size.Width;
						}

						i += fittedString.Length;
						
						// Remwove the substring from str
						str = str.Remove(0, fittedString.Length);

						MeasureStringItem tmpStr2 = new MeasureStringItem(fittedString, size);
						textArr.Add(tmpStr2);
					}

					height += size.Height;
				}
				return new SizeF(width, height);
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(_THIS, "TpsMeasureString", e);
			}

			// Reached only after a reported exception. textArr may then hold only some of the
			// lines.
			return size;
		}
		#endregion

		#region private member----------------------
		/// <summary>
		/// Method that adjust the width until the string fits or not
		/// </summary>
		/// <param name="text">The string to measure</param>
		/// <param name="font">The font to be used when measuring</param>
		/// <param name="width">Width required</param>
		/// <param name="gx">Graphics object</param>
		/// <param name="size">Reference to a Sizef struct to be filled with the length of the string fitted</param>
		/// <returns>The substring (if any) that fits in the given rectangle</returns>
		private string FitString(string text, Font font, int width, Graphics gx, ref SizeF size)
		{
			// Insert some cashing to speed up this algoritm a little bit
			int pos = text.Length/2;
			// Finds the longest fitting prefix, then backs up to a space so that lines break
			// between words.
			string fit = string.Empty;
			try
			{
				// The earlier position is reused as the starting guess only when the length, width
				// and font name, size and style all match. This branch never updates the cache.
				if((_previousStringLength == text.Length) && (_idealPos != 0) &&
					(_previousWidth == width) && (_previousFont != null) &&
					_previousFont.Name == font.Name &&
					_previousFont.Size == font.Size &&
					_previousFont.Style == font.Style)
				{
					pos = FindPosition(text, _idealPos, width, 0, font, gx, ref size);
				}
				else
				{
					// Use a divide and conquiere algoritm
					pos = FindPosition(text, pos, width, 0, font, gx, ref size);

					// The next chunk of equal length, width and font starts its search here
					// instead of at the middle.
					_idealPos = pos;
					_previousWidth = width;
					_previousFont = font;
					_previousStringLength = text.Length;
				}

				int ws = FindFirstWhitespace(pos, text);

				if(ws < 0)
				{
					fit = "";
				}
				else
				{
					// The space itself is left out. The caller removes fit.Length characters, and
					// the space that then leads the remainder is stripped on the next pass.
					fit = text.Substring(0, ws);
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(_THIS, "FitString", e);
			}
			return fit;
		}

		// Methods that tries to find the substring that fits into the rectangle
		private int FindPosition(string text, int pos, int width, int previousPos, Font font, Graphics gx, ref SizeF size)
		{
			// Finds a prefix length that fits while one more character does not. The jump halves
			// on each call, moving forward after a fit and back otherwise, and becomes 1 near the
			// target. Example, 40 chars, start 20: fits, so 30; too wide, so 25; fits, so 27; then
			// steps of 1.
			try
			{
				string str;

				// A position past the end measures the whole text.
				if(pos > text.Length)
				{
					str = text;
				}
				else
				{
					str = text.Substring(0, pos);
				}

				// step is the size of the previous jump. Halving it is what narrows the search.
				int step = pos - previousPos;
				previousPos = pos;

				if(step < 0)
				{
					step = step * -1;
				}


				size = gx.MeasureString(str, font);

				if((int)size.Width <= width)
				{
					// Check if the next substring fits as well
					if((pos + 1) > text.Length)
					{
						return pos;
					}
					str = text.Substring(0, pos + 1);
					SizeF tmpSize = gx.MeasureString(str, font);

					if((int)tmpSize.Width <= width)
					{
                        // Check if it possible to increase the jump size! - Seems to work well!
                        step = step / 2;
						if(step > 1)
						{
							pos += step;
                        }
                        else
                        {
                            pos += 1;
                        }
                        return FindPosition(text, pos, width, previousPos, font, gx, ref size);
					}
					else
					{
						// This is the substring that fits best
						return pos;
					}
				}
				else
				{
                    // Check if it possible to increase the jump size! - Seems to work well!
                    step = step / 2;
					if(step > 1)
					{
                        pos -= step;
                    }
                    else
                    {
                        pos -= 1;
                    }
					return FindPosition(text, pos, width, previousPos, font, gx, ref size);
				}
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(_THIS, "FindPosition", e);
			}
			// Returned only after a reported exception.
			return -1;
		}

		// Method that searches a string backwards until a white space is found
		private int FindFirstWhitespace(int pos, string str)
		{
			try
			{
				// Only characters before pos are searched, so the result is always below pos.
				str = str.Substring(0, pos);

				for(int i = str.Length - 1; i > -1; i--)
				{
					if(str[i].ToString() == " ")
					{
						return i;
					}
				}

				// With no space, the caller takes pos - 1 characters. For pos 0 this returns -1,
				// and for pos 1 it returns 0; both give an empty fit.
				return str.Length - 1;
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(_THIS, "FindFirstWhitespace", e);
			}
			return -1;
		}
		#endregion

		#region public helpers--------------------
		/// <summary>
		/// Truncates a string by using the 'MeasureString' function of the Graphics object
		/// </summary>
		/// <param name="s">The string that should be truncated</param>
		/// <param name="endString">The string that should be added at the end of the truncated string</param>
		/// <param name="f">The font used when measuring the width of the string</param>
		/// <param name="g">The graphics object to measure the string width with</param>
		/// <param name="width">The given width</param>
		/// <returns>The truncated string with the optional end string</returns>
		public string TruncateSingleString(string s, String endString, Font f, Graphics g, int width)
		{
			// Fits a single line character by character, with no word breaks. endString is counted
			// in every measurement.
			try
			{
				// If the string already fits, there is nothing to do
				if(g.MeasureString(s, f).Width <= width) return s;

				// Calculate an aproximate character pos that _should_ fit
				int charnum = (int)((Single)width / (f.Size * 0.82));
				if(charnum > s.Length) charnum = s.Length;
				if(g.MeasureString(s.Substring(0, charnum) + endString, f).Width < width)
				{
					for(int i = charnum; i <= s.Length; i++)
					{
						// i is the first length that overflows, so i - 1 characters is the longest
						// prefix found to fit. The whole of s is measured too, since it may overflow
						// only on its last character.
						if(g.MeasureString(s.Substring(0, i) + endString, f).Width > width) 
							return s.Substring(0, i - 1) + endString;
					}
				}
				else
				{
					for(int i = charnum - 1; i > 0 ; i--)
					{
						if(g.MeasureString(s.Substring(0, i) + endString, f).Width < width) 
							return s.Substring(0, i) + endString;
					}
				}
				// Reached when shrinking finds no fit. s is returned unchanged, without endString.
				return s;
			}
			catch (Exception e)
			{
				ExceptionHandler.GenerateException(this, "TruncateSingleString", e);
				// Callers must handle null after a reported exception.
				return null;
			}
		}

		/// <summary>
		/// Splits a string into "1-x" smaller strings. Note, SplitString is using the TruncateSingleString-method above!
		/// </summary>
		/// <param name="s">The string that should be splitted</param>
		/// <param name="f">The font used when measuring the width of the string</param>
		/// <param name="g">The graphics object to measure the string width with</param>
		/// <param name="width">The maximum width of each line. This width should fit at least 1 character of the string</param>
		/// <returns>The lines of the split string</returns>
		public string[] SplitString(string s, Font f, Graphics g, int width)
		{
			// Lines break at any character, not only at spaces. Returns null after a reported
			// exception.
			try
			{
				// First, test if the length of the string is smaller than the maximum width
				ArrayList al				= new ArrayList();
				int offset					= 0;
				int arrIndex				= 0;

				// Every line is fitted to width minus EXTRA_WIDTH; a width of 200 is fitted as
				// 190.
				width -= EXTRA_WIDTH;	// NOTE - Why this works I don't know...

				if(g.MeasureString(s, f).Width < width)
				{
					al.Add(s);
					string[] arr1 = new string[1];
					al.CopyTo(arr1);
					return arr1;
				}
		
				// NOTE - The following algorithm (or the TruncateSingleString method used) goes into an endless loop
				//        if the width is smaller than a single character in the string.
				while(offset < s.Length)
				{
					al.Add(TruncateSingleString(s.Substring(offset), "", f, g, width));
					// Advancing by the length of the returned line means the lines join back into
					// s, with no characters dropped or repeated.
					offset += (((string) al[arrIndex]).Length);
					arrIndex++;
				}
				
				// arrIndex equals al.Count here, so the array is sized exactly.
				string[] arr = new string[arrIndex];
				al.CopyTo(arr);
				return arr;
			}
			catch (Exception e)
			{
				ExceptionHandler.GenerateException(this, "SplitString", e);
				return null;
			}
		}
		#endregion
	}
}
