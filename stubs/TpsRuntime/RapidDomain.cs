// Stand-in for the controller's RAPID string value (DRAVEVIO.Robotics.Controllers.RapidDomain.String)
// that HelperConverter and StateObjectsManager test for.
namespace DRAVEVIO.Robotics.Controllers.RapidDomain
{
	/// <summary>
	/// A RAPID string; its text form is the value in double quotes, as RAPID writes it.
	/// </summary>
	public struct String
	{
		private string _value;

		public String(string value)
		{
			_value = value;
		}

		public string Value
		{
			get { return _value; }
		}

		public override string ToString()
		{
			return "\"" + _value + "\"";
		}
	}
}
