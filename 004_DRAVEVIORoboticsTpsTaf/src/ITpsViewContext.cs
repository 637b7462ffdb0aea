namespace DRAVEVIO.Robotics.Tps.Taf
{
	/// <summary>
	/// Interface used by the Tps Views
	/// </summary>
	public interface ITpsViewContext
	{
		/// <summary>
		/// Changes the context of the Tps View.
		/// </summary>
		/// <param name="context"></param>
		void NewContext(object context);
	}
}
