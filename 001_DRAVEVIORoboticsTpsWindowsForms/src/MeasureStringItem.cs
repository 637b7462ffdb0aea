using System.Drawing;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Structure for holding strings and its size
	/// </summary>
	internal class MeasureStringItem
	{
		#region private variables-----------------------
		/// <summary>
		/// Holds one line from TpsMeasureString together with the size measured for it in the same
		/// font.
		/// </summary>
		private string			  _str;
		private SizeF				_size;
		#endregion

		#region construction----------------------------
		/// <summary>
		/// Creates a new MeasureStringItem
		/// </summary>
		public MeasureStringItem()
		{
			// Empty text with zero size describes a line that takes no space.
			_str = "";
			_size = new SizeF(0, 0);
		}
		/// <summary>
		/// Creates a new MeasureStringItem with the given arguments
		/// </summary>
		/// <param name="text">The text</param>
		/// <param name="size">The size</param>
		public MeasureStringItem(string text, SizeF size)
		{
			_str = text;
			_size = size;
		}
		#endregion

		#region public methods--------------------------
		/// <summary>
		/// The text
		/// </summary>
		public string text
		{
			get{return _str;}
			set{_str = value;}
		}

		/// <summary>
		/// The size
		/// </summary>
		public SizeF size
		{
			get{return _size;}
			set{_size = value;}
		}
		#endregion
	}
}
