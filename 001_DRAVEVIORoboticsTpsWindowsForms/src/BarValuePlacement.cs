namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	#region Enumerations

	/// <summary>
	/// Defines how the value is placed on the bar in the PlotBar control
	/// </summary>
	public enum BarValuePlacement
	{
		/// <summary>
		/// None means no value label is drawn on the bar.
		/// </summary>
		None,
		Left,
		Right,
		Top,
		Bottom,
		Center,
		BarEnd
	}

	#endregion Enumerations
}
