using System;
using System.ComponentModel;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms.GraphInternal
{
	/// <summary>
	/// Base class for objects that support and notify of changes made to property values
	/// Mainly to notify the user control that the graphics inside it has changed
	/// </summary>
	public abstract class ViComponent : INotifyPropertyChanged
	{
		#region Fields

		private Graph m_controlRef;
		
		#endregion

		#region Properties

		/// <summary>
		/// returns the reference to the user control this item was added to
		/// </summary>
		internal Graph GraphControl
		{
			get {return this.m_controlRef;}
			set {this.m_controlRef = value;}
		}

		/// <summary>
		/// Allows access to a pen that can (over)write by the external class.
		/// </summary>
		protected internal System.Drawing.Pen InternalPen
		{
			// Returns the graph's pen, which is the same object for every component, so set its
			// properties before each use. Throws until GraphControl is set.
			get 
			{
				if (this.m_controlRef == null)
					throw new System.InvalidOperationException("Prooerty ControlRef must be set before accesing this property");
				return this.m_controlRef._sharedPen;
			}
		}
		
		/// <summary>
		/// Allows access to a brush that can (over)write by the external class.
		/// </summary>
		protected internal System.Drawing.SolidBrush InternalBrush
		{
			// The same applies to the brush: it is shared through the graph and cannot be used
			// before GraphControl is set.
			get 
			{
				if (this.m_controlRef == null)
					throw new System.InvalidOperationException("Prooerty ControlRef must be set before accesing this property");
				return this.m_controlRef._brush;
			}
		}
		#endregion

		#region Events

		// Define the event declaration.
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Invokes the PropertyChanged(delegate) and then performs a
		/// callback to the containing control (so a recalculation of the graphics inside the
		/// control can be done if needed)
		/// </summary>
		protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Copy to a temporary variable for thread safety
        	PropertyChangedEventHandler handler = PropertyChanged;
        
			// Subscribers are notified first, then the graph through SubComponentChanged. A
			// component not attached to a graph only raises the event.
			if (handler != null)
		        handler(this, e);
			
			// call internal method of containing control - helps the control
			// keep track of its items
			if (this.m_controlRef != null)
				this.m_controlRef.SubComponentChanged(this, e.PropertyName);
		}

		#endregion
	}
}
