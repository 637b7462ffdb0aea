namespace DRAVEVIO.Robotics.Tps.Taf
{
	/// <summary>
	/// Interface used by the Tps Views
	/// </summary>
	public interface ITpsViewActivation
	{
	/// <summary>
	/// Activates the Tps View
	/// </summary>
		void Activate();
		/// <summary>
		/// De-activates the Tps View
		/// </summary>
        void Deactivate();
	}
}
