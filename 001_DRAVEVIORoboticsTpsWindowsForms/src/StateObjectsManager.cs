using System;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Internal wrapper to allow grouping of states.
	/// </summary>
	internal class StateObjectsManager : IStatesSupport
	{
		/// <summary>
		/// The collection of states.
		/// </summary>
		private StateObjectsCollection _states;

		/// <summary>
		/// SelectedStateIndex DataSource.
		/// </summary>
		private object _selectedStateValue;

		/// <summary>
		/// index of state in collection for radio button list.
		/// </summary>
		private int _selectedStateIndex;

		/// <summary>
		/// The state applied when no state in the collection is selected.
		/// </summary>
		private StateObject _undefinedState;

		/// <summary>
		/// True to enable updating of indexes, or false to disable it.
		/// </summary>
		private bool _allowMultipleStates;

		/// <summary>
		/// Starts with no selection (index -1), no stored value and no fallback; states are ignored
		/// until AllowMultipleStates is set to true.
		/// </summary>
		public StateObjectsManager(Control control)
		{
			_states = new StateObjectsCollection(control);
			_selectedStateValue = null;
			_selectedStateIndex = -1;
			_undefinedState = null;
			_allowMultipleStates = false;
		}

		#region Public Properties

		/// <summary>
		/// Gets the collection of states.
		/// </summary>
		public StateObjectsCollection States
		{
			get
			{
				return _states;
			}
		}

		/// <summary>
		/// The UndefinedState instance.
		/// </summary>
		public StateObject UndefinedState
		{
			#region Code
			get
			{
				return _undefinedState;
			}
			set
			{
				_undefinedState = value;
			}
			#endregion Code
		}

		/// <summary>
		/// Gets or sets the index of state in collection for radio button list.
		/// </summary>
		public int SelectedStateIndex
		{
			#region Code
			get
			{
				return _selectedStateIndex;
			}
			set
			{
				if (value != _selectedStateIndex)
				{
					// While AllowMultipleStates is false, the assignment is dropped and the index
					// keeps its old value.
					if (_allowMultipleStates)
					{
						// An index outside 0..Count-1 is not rejected; it clears the selection to
						// -1 and applies the fallback state, if one is set.
						if (value >= 0 && value < _states.Count)
						{
							_selectedStateIndex = value;
							_states[_selectedStateIndex].SetState(_states.Control);
						}
						else
						{
							_selectedStateIndex = -1;
							if (_undefinedState != null)
								_undefinedState.SetState(_states.Control);
						}
					}
				}
			}
			#endregion Code
		}

		/// <summary>
		/// Gets or sets the datasource object of control.
		/// </summary>
		public object SelectedStateValue
		{
			#region Code
			get
			{
				return _selectedStateValue;
			}
			set
			{
				// The new value and the stored value are both compared as strings, so values that
				// print the same count as unchanged and no state is re-applied.
				String valueStr = HelperConverter.ConvertStringFromRAB(value);
				String itemValueStr = HelperConverter.GetStringValue(_selectedStateValue);
				if (valueStr != itemValueStr)
				{
					if (_allowMultipleStates)
					{
						for (int i = 0; i < _states.Count; i++)
						{
							StateObject item = _states[i];
							if (item != null)
							{
								String itemValue = HelperConverter.GetStringValue(item.Value);
								// A state matches on equal text, or when CheckForBoolean treats
								// the two strings as the same true/false value; the first match in
								// collection order wins.
								if ((valueStr == itemValue) ||
									HelperConverter.CheckForBoolean(valueStr, itemValue, item.Value))
								{
									// If the matching state is already selected, it is not applied
									// again; the stored value is updated either way.
									if (this.SelectedStateIndex != i)
									{
										this.SelectedStateIndex = i;
									}
									_selectedStateValue = value;
									return;
								}
							}
						}

						// Reached when no state matches; the fallback is applied and the stored
						// value is reset to null, which compares as an empty string.
						this.SelectedStateIndex = -1;
						_selectedStateValue = null;
					}
				}
			}
			#endregion Code
		}

		/// <summary>
		/// Gets or sets the state that allows multiple state.
		/// </summary>
		public bool AllowMultipleStates
		{
			#region Code
			get
			{
				return _allowMultipleStates;
			}
			set
			{
				_allowMultipleStates = value;
			}
			#endregion Code
		}
		#endregion Public Properties

		#region Internal Methods
		internal static String GetStringValue(object value)
		{
			if (value == null)
				return String.Empty;

			if (value is DRAVEVIO.Robotics.Controllers.RapidDomain.String)
			{
				String str = value.ToString();
				// Drops one pair of surrounding double quotes, so a quoted text of "abc" compares
				// equal to abc; a string shorter than two characters is returned as it is.
				if (str.Length >= 2 && str[0] == '\"' && str[str.Length - 1] == '\"')
					return str.Substring(1, str.Length - 2);
				return str;
			}
			return value.ToString();
		}
		#endregion Internal Methods

	}
}
