namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// A tick value together with its label text.
	/// </summary>
	internal struct TickLabel
	{
		public double Value;
		public string Label;

		/// <summary>
		/// Both fields are stored exactly as given, and nothing checks the label against the value.
		/// </summary>
		public TickLabel(double tickValue, string label)
		{
			Value = tickValue;
			Label = label;
		}
	}
}
