/*
 * Holds a decimal as invariant-culture text and checks it against Minimum and Maximum. At run
 * time, out-of-range values are shown in red rather than rejected. Writes to Text are refused, so
 * every change goes through Value, which reformats the text, revalidates it and raises
 * PropertyChanged. Clicking opens a numeric pad from CreateProvider. The Closing handler parses
 * and range-checks the entry and keeps the pad open with a message on error, and the Closed
 * handler disposes the pad.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using DRAVEVIO.Robotics.Tps.Resources;

namespace DRAVEVIO.Robotics.Tps.Windows.Forms
{
	/// <summary>
	/// Summary description for NumEditor.
	/// </summary>
	public class NumEditor : DataEditor
	{
		decimal _minValue;
		decimal _maxValue;
		bool _showPoint;

		public NumEditor() : base()
		{
			this._minValue		= decimal.MinValue;
			this._maxValue		= decimal.MaxValue;
			this._showPoint		= true;
		}
		
		public virtual decimal Value
		{
			get
			{
				// Empty text is replaced by "0". Text that fails to parse is also reset to "0",
				// and 0 is returned.
				decimal value = 0.0m;
				try
				{
					if(Text == string.Empty)
						base.Text = "0";
					value = Convert.ToDecimal(Text, CultureInfo.InvariantCulture);
				}
				catch(Exception)
				{
					base.Text = "0";
				}
				return value;
			}
			set
			{
				// Compares strings, not numbers, so the decimal scale counts: with Text "1.5",
				// assigning 1.50m produces "1.50" and still updates and notifies. Out-of-range
				// values are stored and marked invalid. Only when WINAPIProcess.DesignMode is true
				// does the setter throw, and by then the text has already changed.
				if(this.Text != value.ToString(CultureInfo.InvariantCulture))
				{
					base.Text = value.ToString(CultureInfo.InvariantCulture);
					ValidValue = _isValidValue(this.Text);
					if(ValidValue == false && WINAPIProcess.DesignMode == true)
						throw(new ArgumentOutOfRangeException("Value", string.Format("Value '{0}' is out of range. It should be between '{1}' and '{2}'.", value, _minValue, _maxValue)));
					OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				}
			}
		}
		
		public override string Text
		{
			get { return base.Text; }
			set
			{
				throw( new InvalidOperationException("Set Text property is not allowed.") );
			}			
		}

		public virtual decimal Minimum
		{
			get { return _minValue; }
			set
			{
				// Raising Minimum above Maximum drags Maximum up with it. With a range of 0..10,
				// setting Minimum to 20 gives 20..20 and notifies both properties. The current
				// Value is then rechecked against the new range.
				if(_minValue != value)
				{
					_minValue = value;
					bool max_changed = false;
					if (_minValue > _maxValue)
					{
						_maxValue = value;
						max_changed = true;
					}
					ValidValue = _isValidValue(Value);
					OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
					if (max_changed)
					{
						OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
					}
				}
			}
		}

		public virtual decimal Maximum
		{
			get { return _maxValue; }
			set
			{
				// Mirrors Minimum: lowering Maximum below Minimum pulls Minimum down to the same
				// value.
				if(_maxValue != value)
				{
					_maxValue = value;
					bool min_changed = false;
					if (_minValue > _maxValue)
					{
						_minValue = value;
						min_changed = true;
					}
					ValidValue = _isValidValue(Value);
					OnPropertyChanged(new PropertyChangedEventArgs("Maximum"));
					if (min_changed)
					{
						OnPropertyChanged(new PropertyChangedEventArgs("Minimum"));
					}
				}
			}
		}
		
		public bool ShowDecimalPoint
		{
			get { return _showPoint; }
			set { _showPoint = value; } 
		}
		
		private bool _isValidValue(string value)
		{
			decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
			bool retVal = _isValidValue(number);
			return retVal;
		}
		
		private bool _isValidValue(decimal value)
		{
			bool retVal = false;
			// Both bounds are inclusive.
			if(value >= _minValue && value <= _maxValue)
			{
				retVal = true;
			}
			return retVal;
		}
		
		private void _setValue(string value)
		{
			decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
			_setValue(number);
		}
		
		/// <summary>
		/// The pad's Closing handler calls this. An out-of-range value throws instead of being
		/// stored, and that handler turns the exception into a message.
		/// </summary>
		private void _setValue(decimal value)
		{
			bool isvalid = _isValidValue(value);
			if(isvalid == true)
			{
				this.Value = value;
			}
			else
			{
				throw(new ArgumentOutOfRangeException("value"));
			}
		}
		
		private void numPadWrapper_Closing(object sender, CancelEventArgs e)
		{
			IEditValueServiceProvider numPad = sender as IEditValueServiceProvider;
			
			// Only an OK result is checked. Any error sets Cancel, so the pad stays open and shows
			// the message over the parent control; a valid value is written through Value.
			if ( numPad != null && numPad.DialogResult == DialogResult.OK )
			{
				string msg = string.Empty;
				try
				{
					decimal value = (decimal)numPad.Value;
					_setValue(value);
				}
				catch (System.FormatException)
				{
					msg = "Entered value is not of correct format.";
				}
				catch (System.OverflowException)
				{
					msg = string.Format("Value is out of range. It should be between '{0}' and '{1}'.", decimal.MinValue.ToString(CultureInfo.InvariantCulture), decimal.MaxValue.ToString(CultureInfo.InvariantCulture));
				}				
				catch (ArgumentOutOfRangeException)
				{
					msg = string.Format("Value is out of range. It should be between '{0}' and '{1}'.", _minValue, _maxValue);
				}
				finally
				{
					if(msg != string.Empty)
					{
						e.Cancel = true;
						numPad.ShowMessage(Parent, msg);
					}
				}				
			}
		}
		
		private void numPadWrapper_Closed(object sender, EventArgs e)
		{
			IEditValueServiceProvider numPad = sender as IEditValueServiceProvider;				
			if ( numPad != null )
				numPad.Dispose();				
		}
		
		protected override void OnClick(EventArgs e)
		{
			base.OnClick (e);
			// Exact-type check, as in DataEditor, so a derived type such as NumericUpDown opens no
			// pad on click.
			if ( this.GetType() == typeof(NumEditor) )
			{
				IEditValueServiceProvider numPad = CreateProvider();
				if ( numPad != null )
				{
					numPad.Closed	+= new EventHandler(numPadWrapper_Closed);
					numPad.Closing	+= new CancelEventHandler(numPadWrapper_Closing);
					// Passes the current Value and whether the decimal point key is offered.
					numPad.EditNumPad(this, Value, _showPoint);
				}
			}
		}
	}
}
