/*
 * Wraps a standard PictureBox that fills this control, exposes its Image and SizeMode with change
 * notification, and forwards its clicks as this control's Click. State handling is delegated to a
 * StateObjectsManager. The only translation is that SelectedStateIndex is shifted by BaseValue in
 * both directions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Summary description for PictureBox.
	/// </summary>
	public class PictureBox : TpsControl, IStatesSupport, INotifyPropertyChanged
	{
		#region variables
		private StateObjectsManager _stateManager;
		
		private System.Windows.Forms.PictureBox _pbInt;
		private int _baseValue;
		#endregion variables
		
		public PictureBox()
		{
			_stateManager = new StateObjectsManager(this);
			_pbInt = new System.Windows.Forms.PictureBox();
			this.Controls.Add(_pbInt);
			_pbInt.Dock = System.Windows.Forms.DockStyle.Fill;
			_baseValue = 0;
			_pbInt.Click += new EventHandler(_pbInt_Click);
		}
		
		#region event handlers
		/// <summary>
		/// Clicks land on the inner picture box that covers this control, so they are re-raised
		/// here. Exceptions from Click handlers go to ExceptionHandler instead of propagating.
		/// </summary>
		private void _pbInt_Click(object sender, EventArgs e)
		{
			try
			{
				this.OnClick(e);
			}
			catch(Exception ex)
			{
				ExceptionHandler.GenerateException(this, "_pbInt_Click", ex);
			}
		}
		
		#endregion event handlers
		
		#region properties
		/// <summary>
		/// Offset added to the manager's state index. Changing it raises no PropertyChanged and
		/// does not touch the stored index.
		/// </summary>
		public int BaseValue
		{
			get { return _baseValue;}
			set { _baseValue = value;}
		}
		
		public Image Image
		{
			get { return _pbInt.Image; }
			set { _pbInt.Image = value; OnPropertyChanged(new PropertyChangedEventArgs("Image"));}
		}
		
		public PictureBoxSizeMode SizeMode
		{
			get { return _pbInt.SizeMode;}
			set 
			{
				_pbInt.SizeMode = value; OnPropertyChanged(new PropertyChangedEventArgs("SizeMode"));
			}
		}
		#endregion properties

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		protected override void Dispose ( bool disposing)
		{
			// Any exception, including one from base.Dispose, is passed to ExceptionHandler rather
			// than thrown.
			try
			{
				if(disposing)
				{
					if(_pbInt != null)
					{
						// Only the click forwarding and the reference are dropped here; this
						// method does not dispose the inner box itself.
						_pbInt.Click -= new EventHandler(_pbInt_Click);
						_pbInt = null;
					}
				}
				base.Dispose (disposing);
			}
			catch(Exception e)
			{
				ExceptionHandler.GenerateException(this, "Dispose", e);
			}
		}
		
		#region IStatesSupport
		public StateObjectsCollection States
		{
			get
			{
				return _stateManager.States;
			}
		}
		
		public StateObject UndefinedState
		{
			get
			{
				return _stateManager.UndefinedState;
			}
			set
			{
				_stateManager.UndefinedState = value;
			}
		}

		public int SelectedStateIndex
		{
			get
			{
				// Shifts the manager's zero-based index by BaseValue: with BaseValue 10, index 2
				// reads as 12, and writing 12 stores 2. A negative index reads as -1 with no
				// shift.
				return _stateManager.SelectedStateIndex < 0 ? -1 : _stateManager.SelectedStateIndex + BaseValue;
			}
			set
			{
				_stateManager.SelectedStateIndex = value - BaseValue;
			}
		}
		public object SelectedStateValue
		{
			get
			{
				return _stateManager.SelectedStateValue;
			}
			set
			{
				_stateManager.SelectedStateValue = value;
			}
		}
		
		public bool AllowMultipleStates
		{
			get
			{
				return _stateManager.AllowMultipleStates;
			}
			set
			{
				_stateManager.AllowMultipleStates = value;
			}
		}
		
		#endregion IStatesSupport
		
		#region INotifyPropertyChanged Members
		/// <summary>
		/// Raised when Image or SizeMode is set.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this, e);
		}
		#endregion //INotifyPropertyChanged Members
	}
}
