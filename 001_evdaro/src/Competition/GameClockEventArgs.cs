// GameClockEventArgs.cs

using System;

namespace evdaro.Competition
{
	public class GameClockEventArgs : EventArgs
	{
		/// <summary>
		/// Callers fill both properties; this class does no calculation.
		/// </summary>
		private Time _time;
		/// <summary>
		/// Whatever the clock says right now. For paused this is confusing.
		/// </summary>
		public Time Time
		{
			get
			{
				return _time;
			}
			set
			{
				_time = value;
			}
		}

		/// <summary>
		/// Holds the display form, which for a running countdown may be one resolution unit above
		/// Time.
		/// </summary>
		private Time _displayTime;
		/// <summary>
		/// How the time wants to be displayed right now. For paused this gets confusing.
		/// </summary>
		public Time TimeForDisplay
		{
			get
			{
				return _displayTime;
			}
			set
			{
				_displayTime = value;
			}
		}
	}
}
