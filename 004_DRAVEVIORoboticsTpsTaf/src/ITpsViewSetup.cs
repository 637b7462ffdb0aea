namespace DRAVEVIO.Robotics.Tps.Taf
{
	/// <summary>
	/// Interface used by the Tps Views
	/// </summary>
	public interface ITpsViewSetup
	{
		/// <summary>
		/// Called by the Tps when the Tps View is installed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		bool Install( object sender, object data );
		/// <summary>
		/// Called by the Tps whrn the Tps View is uninstalled
		/// </summary>
		void Uninstall();
	}
}
