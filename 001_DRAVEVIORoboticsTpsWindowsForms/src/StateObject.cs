using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Internal object to handle state.
	/// </summary>
	[Editor("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectEditor, IxreLin", typeof(System.Drawing.Design.UITypeEditor))]
	[System.ComponentModel.Design.Serialization.DesignerSerializer("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectSerializer, IxreLin", typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	[TypeConverter("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectConverter, IxreLin")]
	public class StateObject : Dictionary<String, object>
	{
		#region Private Fields
		/// <summary>
		/// The state object value
		/// </summary>
		private object _value;

		/// <summary>
		/// The parent control owner.
		/// </summary>
		internal Control _control;
		#endregion Private Fields

		/// <summary>
		/// A state created without a value holds null, which ToString shows as NULL.
		/// </summary>
		public StateObject()
			: this(null)
		{
		}

		public StateObject(object value)
		{
			_value = value;
			_control = null;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the state object value. If value is null then this is an UndefinedState.
		/// </summary>
		public object Value
		{
			#region Code
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
			#endregion Code
		}

		#endregion Properties

		/// <summary>
		/// Applies each stored key as a property name on the owner; keys that do not name a
		/// property of the owner are skipped, and values are set in dictionary key order.
		/// </summary>
		internal void SetState(Control owner)
		{
			PropertyDescriptorCollection propInfos = TypeDescriptor.GetProperties(owner);
			foreach (String key in this.Keys)
			{
				PropertyDescriptor propInfo = propInfos[key];
				if (propInfo != null)
					propInfo.SetValue(owner, this[key]);
			}
		}

		/// <summary>
		/// Returns the string representation of state object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Double braces print literal braces, so a value of 5 gives "State {5}".
			return String.Format("State {{{0}}}", _value == null ? "NULL" : _value);
		}
	}
}
