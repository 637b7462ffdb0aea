using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// 	The collection of StateObject in current Control
	/// </summary>
	[System.ComponentModel.Editor("DRAVEVIO.Robotics.Tps.IxreLin.StateObjectsCollectionEditor, IxreLin", typeof(System.Drawing.Design.UITypeEditor))]
	public class StateObjectsCollection : CollectionBase
	{
		#region Code
		/// <summary>
		/// The owner given to every state added to this collection, and the control that states are
		/// applied to.
		/// </summary>
		private Control _control;

		/// <summary>
		/// 	Old data within control (fill in OnClear())
		/// </summary>
		private StateObject[] _oldItems;

		/// <summary>
		/// 	Returns a StateObject at this place.
		/// </summary>
		/// <param name = "index">Index</param>
		/// <returns>StateObject</returns>
		public StateObject this[int index]
		{
			#region Code
			get
			{
				return (StateObject)List[index];
			}

			#endregion Code
		}

		/// <summary>
		/// Gets the Control in which the collection will reflect the state.
		/// </summary>
		public Control Control
		{
			get
			{
				return _control;
			}
		}

		/// <summary>
		/// Created only by the manager, which passes in the control that owns the states.
		/// </summary>
		internal StateObjectsCollection(Control control)
		{
			_control = control;
			_oldItems = null;
		}

		/// <summary>
		/// 	Handles after adding an item to the control.
		/// </summary>
		/// <param name = "index">The index of inserted item.</param>
		/// <param name = "value">The inserted item.</param>
		protected override void OnInsertComplete(int index, Object value)
		{
			((StateObject)value)._control = _control;
			// Base clase
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// 	Handles after deleting of an item from the control.
		/// </summary>
		/// <param name = "index">The index of deleted item.</param>
		/// <param name = "value">The deleted item.</param>
		protected override void OnRemoveComplete(int index, Object value)
		{
			((StateObject)value)._control = null;
			// Base clase
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// 	Memorizes the current content of control before clearing.
		/// </summary>
		protected override void OnClear()
		{
			// Memorize the old values so their owner can be reset after clearing.
			_oldItems = new StateObject[List.Count];
			// Base clase
			List.CopyTo(_oldItems, 0);
			// The copy is made before the base call, because OnClearComplete runs after the list
			// is emptied and can no longer reach the removed items.
			base.OnClear();
		}

		/// <summary>
		/// 	Manage the actions after clearing of all items in control.
		/// </summary>
		protected override void OnClearComplete()
		{
			// Resets the owner of every cleared state to match what OnRemoveComplete does for a
			// single removal, then releases the copy.
			if (_oldItems != null)
			{
				foreach (StateObject state in _oldItems)
				{
					state._control = null;
				}
			}
			_oldItems = null;
			// Base clase
			base.OnClearComplete();
		}
		#endregion Code

		/// <summary>
		/// 	The Method for retrieving of index of specific StateObject.
		/// </summary>
		/// <param name = "item">Specifying item fro seeking.</param>
		/// <returns>
		/// -1 if the value is not found in the collection. Otherwise,
		///  the index of the first occurrence of value within the entire collection, if found.
		/// </returns>
		public virtual int IndexOf(StateObject item)
		{
			// Here we find the index for specified item in the list
			return List.IndexOf(item);
		}

		/// <summary>
		/// 	Adds a new StateObject in current list.
		/// </summary>
		/// <param name = "item">StateObject for adding</param>
		/// <returns>
		/// The position into which the new element was inserted.
		/// </returns>
		public virtual int Add(StateObject item)
		{
			// Adding the same StateObject twice stores it twice; OnInsertComplete sets its owner
			// each time.
			return List.Add(item);
		}

		/// <summary>
		/// 	Removes a specific StateObject from list.
		/// </summary>
		/// <param name = "item">Specifying StateObject for removing.</param>
		public virtual void Remove(StateObject item)
		{
			// Check to see if the StateObject is in the list.
			if (List.Contains(item))
			{
				// Remove from list
				List.Remove(item);
			}
		}

		/// <summary>
		/// 	Inserts a StateObject in a specifying place.
		/// </summary>
		/// <param name = "index">Index for a new StateObject</param>
		/// <param name = "item">Specifying StateObject for adding</param>
		public virtual StateObject Insert(int index, StateObject item)
		{
			// Behaves like IList.Insert: an index outside 0..Count throws, and the owner is set
			// once the insert completes.
			List.Insert(index, item);
			return item;
		}
	}
}
