namespace DRAVEVIO.Robotics.Tps.Taf
{
	/// <summary>
	/// Standard Tps Views that can be launched.
	/// </summary>
	public enum FpStandardView
	{
		/// <summary>
		/// Callers pass these members to ITpsViewLaunchServices.LaunchView. The values follow
		/// declaration order starting at 0, so adding a member in the middle renumbers every member
		/// after it.
		/// </summary>
		RapidEditor,
		Jogging,
		RapidData,
		BackUpRestore,
		LogOff
	}
}
