namespace DRAVEVIO.Robotics.Tps.Taf
{
	/// <summary>
	/// This interface is implemented by the Tps. It can then be used by the
	/// Tps Views to in a very convinient way start other Tps Views. It both
	/// allow static and dynamic Taf Views.
	/// </summary>
	public interface ITpsViewLaunchServices
	{
		/// <summary>
		/// For static Tps Views that are always connected to the Tps using proxy
		/// classes (enum).
		/// </summary>
		/// <param name="view"></param>
		/// <param name="initData"></param>
		/// <param name="createNewInstance"></param>
		/// <param name="cookie"></param>
		/// <returns></returns>
		bool LaunchView( FpStandardView view, object initData, bool createNewInstance, out object cookie );
		/// <summary>
		/// For dynamic Tps Views that are only loaded when called for and not 
		/// explicit linked into the Tps
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <param name="controlType"></param>
		/// <param name="initData"></param>
		/// <param name="createNewInstance"></param>
		/// <param name="cookie"></param>
		/// <returns></returns>
		bool LaunchView( string assemblyName, string controlType, object initData, bool createNewInstance, out object cookie );
		/// <summary>
		/// Closes a previously launched Tps View.
		/// </summary>
		/// <param name="cookie"></param>
		void CloseView( object cookie );
	}
}
