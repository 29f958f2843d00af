using System;
using evdaro.Competition;

namespace evdaro.Competition
{

	/// <summary>
	/// For countups, this always starts at 0. It's either a stopwatch (coming up)
	/// or a countdown, which is set at construction. No need for a "StartingAt" property
	/// </summary>
	[Obsolete]
	public class GameClockOLD
	{

		#region Properties
		/// <summary>
		/// _startTime null means stopped; _pauseTime non-null means paused. Every state check reads
		/// these two fields, so Start, Stop, Pause and Resume must set both together.
		/// </summary>
		private bool _isCountdown = false;
		private Time _originalCountdown;
		private Time _stopValue;
		private Time _startTime;
		private Time _pauseTime;

		/// <summary>
		/// Whether this is a countdown clock or a stopwatch. Set when starting
		/// either the clock or the countdown.
		/// </summary>
		public bool IsCountdown
		{
			get
			{
				return _isCountdown;
			}
			private set
			{
				_isCountdown = value;
			}
		}

		public enum Resolutions
		{
			Hours, 
			Minutes,
			Seconds
		}

		public Resolutions Resolution { get; set; } =Resolutions.Seconds;
		#endregion
	
		public GameClockOLD()
		{}

		#region Computed Properties

		/// <summary>
		/// True if not in use (Count == 0, and not paused)
		/// </summary>
		public bool IsStopped
		{
			get
			{
				// Only _startTime is checked, so a clock that was paused and then stopped still
				// reads as stopped because Stop clears both fields.
				return _startTime == null;
			}
		}

		/// <summary>
		/// Is running - has been started, and not paused.
		/// </summary>
		public bool IsRunning
		{
			get
			{
				// Running and paused never both hold, because a non-null _pauseTime makes this
				// false.
				return _startTime!=null && _pauseTime==null;
			}
		}

		/// <summary>
		/// Is running, but paused
		/// </summary>
		public bool IsPaused
		{
			get
			{
				return _pauseTime != null;
			}
		}

		/// <summary>
		/// Gets the correct current Clock, depending upon whether it's a countdown or a stopwatch,
		/// and other factors.
		/// </summary>
		public Time CurrentClock
		{
			get
			{
				if (this.IsCountdown)
				{
					return GetCountdownClock();
				}
				else
				{
					return GetStopwatchClock();
				}
			}
		}

		/// <summary>
		/// Gets the correct current Clock For display, depending upon whether it's a countdown or a stopwatch,
		/// and other factors. See GetCountdownClockForDisplay.
		/// </summary>
		public Time CurrentClockForDisplay
		{
			get
			{
				if (this.IsCountdown)
				{
					return GetCountdownClockForDisplay();
				}
				else
				{
					return GetStopwatchClock();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the stop or elapsed Time, depending upon the current status
		/// </summary>
		/// <returns>Time passed since start (back from current time, unless stopped or paused)</returns>
		private Time GetStopwatchClock()
		{
			if (this.IsRunning)
			{
				return Clock.Now - _startTime;
			}
			else if (this.IsPaused)
			{
				return _pauseTime - _startTime;
			}
			else // stopped
			{
				return _stopValue;
			}
		}

		/// <summary>
		/// Gets the countdown clock, based on whether paused, etc.
		/// </summary>
		/// <param name="now">optional time, if you want to make it fixed</param>
		/// <returns>The returned time as of <i>now</i> - not the current time.
		/// (unless that parameter is left blank, in which case it IS the current time.)</returns>
		private Time GetCountdownClock(Time now = null)
		{
			if (now == null)
			{
				now = Clock.Now;
			}

			if (this.IsRunning || this.IsPaused)
			{
				// skip stopped - that doesn't make sense on a countdown

				Time clockTime;
				if (this.IsRunning)
				{
					// Elapsed time since start; the countdown value is then the original amount
					// minus this.
					clockTime = now - _startTime;
				}
				else if (this.IsPaused)
				{
					clockTime = _pauseTime - _startTime;
				}
				else // stopped
				{
					clockTime = _stopValue;
				}

				// subtract from what we're counting down
				clockTime = _originalCountdown - clockTime;

				// don't go negative
				if (clockTime.Value < 0)
				{
					clockTime.Value = 0;
				}

				return clockTime;	// countdown - returned time is time left
			}
			else // stopped
			{
				// A stopped countdown shows whatever was passed to Stop, which may be null.
				return _stopValue;
			}
		}

		/// <summary>
		/// Same as GetCountdownClock. In reality we are typically driven by an underlying clock with resolution
		/// no greater than 1 (might be more precise). In that situation we need to truncate the display.
		/// We do that HERE. We must make sure that we add 1 whenever the underlying clock is at .001 or more,
		/// regardless of truncation. In other words Time.Seconds(1) should == "0:01" approx. for one second (or .9 precisely).
		/// At the absolute 0 point (after which the underlying clock goes into negatives - because it counts up) we need to 
		/// stop at "0:00".
		/// </summary>
		/// <param name="now">optional time, if you want to make it fixed</param>
		/// <returns>The returned time as of <i>now</i> - not the current time.
		/// (unless that parameter is left blank, in which case it IS the current time.)</returns>
		private Time GetCountdownClockForDisplay(Time now = null)
		{
			if (now == null)
			{
				now = Clock.Now;
			}

			var baseTime = this.GetCountdownClock(now);

			// truncate ms if running 
			// - we do this by adding 1 
			// note: if you want an int, use GetCountdownClock
			if (_startTime != null && _startTime < now && baseTime.Value > 0)
			{
				Time one;

				// ok for this we need an interval with a max period of whatever resolution we're using
				switch(this.Resolution)
				{
					case Resolutions.Hours:
						one = Time.FromSeconds(60*60); 
						break;
					case Resolutions.Minutes:
						one = Time.FromSeconds(60);
						break;
					case Resolutions.Seconds:
						one = Time.FromSeconds(1);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				baseTime += one;
			}

			return baseTime;
		}
		
		/// <summary>
		/// Starts a stopwatch (up counting)
		/// </summary>
		/// <param name="baseTime">Optional Base Time, if you already count up to something before starting this one.
		/// (For example in rowing it can be used to continue from split to split, or could be used in Swimming if you
		/// want to treat the split as a sum-split.
		/// </param>
		public virtual void StartStopwatch(Time baseTime = null)
		{
			this.IsCountdown = false;	// not counting down

			var now = Clock.Now;
			// Moving the start back by baseTime makes the elapsed time begin at baseTime. For
			// example, a base of 90 s reads 1:30 right after the start.
			if (baseTime != null)
			{
				now = now - baseTime;
			}

			_startTime = now;
			_pauseTime = null;
		}

		/// <summary>
		/// Starts the clock counting down
		/// </summary>
		/// <param name="countdown">The amount to start counting down FROM. If countdown==null then start at the stop value (a little clunky I know.)</param>
		public virtual void StartCountdown(Time countdown = null)
		{

			this.IsCountdown = true; // counting down

			// With no argument, the countdown restarts from the last value given to Stop.
			if (countdown == null)
			{
				countdown = _stopValue;
			}
			_originalCountdown = countdown;
			_startTime = Clock.Now;
			_pauseTime = null;
		}

		/// <summary>
		/// Stops (permanently) the clock at the given Time
		/// </summary>
		public virtual void Stop(Time stopTime=null)
		{
			_stopValue = stopTime;
			_startTime = null;
			_pauseTime = null;
		}

		/// <summary>
		/// Pauses the clock - but only if it's running.
		/// </summary>
		public virtual void Pause(Time pauseTime = null)
		{
			if (this.IsRunning)
			{
				// The pauseTime argument is ignored; the current clock time is always used.
				_pauseTime = Clock.Now;
			}
		}


		/// <summary>
		/// Resumes the clock - but only if it is currently paused.
		/// </summary>
		public virtual void Resume(Time resumeTime = null)
		{

			if (this.IsPaused)
			{
				// Shifts the start forward by the length of the pause, so elapsed time carries on
				// from where it stopped. Started at 10, paused at 25 and resumed at 40, the new
				// start is 25 and 15 s have elapsed.
				_startTime = Clock.Now - (_pauseTime - _startTime);
				_pauseTime = null;
			}
		}

		/// <summary>
		/// Returns a string summarizing the clock status
		/// </summary>
		public string StatusString
		{
			get
			{

				// Order matters: stopped is checked first, and since running and paused cover
				// every started state, "Counting down" is never reached.
				if (this.IsStopped)
				{
					return "Stopped";
				}
				else if (this.IsPaused)
				{
					return "Paused";
				}
				else if (this.IsRunning)
				{
					return "Running";
				}
				else if (this.IsCountdown)
				{
					return "Counting down";
				}

				return "?";
			}
		}

		#endregion

	}
}
