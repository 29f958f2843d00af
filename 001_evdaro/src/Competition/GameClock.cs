namespace evdaro.Competition;

using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Clock with countdown functionality. Acts as a count-up-clock if not counting down. 
/// Clock is calculated on the fly each time the current time of the clock is accessed.
/// Current clock can be accessed by calling the `CurrentClock` property. The clock time for display
/// respects the display settings (precision maxes out at seconds, for example, when counting up, but has 
/// higher precision when counting down.)
/// </summary>
public class GameClock : IDisposable
{
    #region public properties

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>
    /// The type.
    /// </value>
    public GameClockTypes Type { get; private set; }

    /// <summary>
    /// Gets the countdown from.
    /// </summary>
    /// <value>
    /// The countdown from.
    /// </value>
    public Time CountdownFrom { get; private set; }

    /// <summary>
    /// Gets the mode.
    /// </summary>
    /// <value>
    /// The mode.
    /// </value>
    public GameClockModes Mode { get; private set; }

    /// <summary>
    /// The resolution of the clock in seconds
    /// </summary>
    private GameClockResolutions _resolution = GameClockResolutions.Seconds; // default seconds

    /// <summary>
    /// Gets or sets the precision.
    /// </summary>
    /// <value>
    /// The precision.
    /// </value>
    public GameClockResolutions Resolution
    {
        get
        {
            return _resolution;
        }
        set
        {
            _resolution = value;
        }
    }

    /// <summary>
    /// The precision for the clock (when in states other than "Running")
    /// </summary>
    private Precision _precisionStopped = Precision.Hundredths;

    /// <summary>
    /// The precision for the clock when running
    /// </summary>
    private Precision _precisionRunning = Precision.Tenths;

    /// <summary>
    /// Gets or sets the precision running.
    /// </summary>
    /// <value>
    /// The precision running.
    /// </value>
    public Precision PrecisionStopped
    {
        get
        {
            return _precisionStopped;
        }
        set
        {
            _precisionStopped = value;
        }
    }

    /// <summary>
    /// Gets or sets the precision running.
    /// </summary>
    /// <value>
    /// The precision running.
    /// </value>
    public Precision PrecisionRunning
    {
        get
        {
            return _precisionRunning;
        }
        set
        {
            _precisionRunning = value;
        }
    }
    #endregion

    #region private properties

    /// <summary>
    /// Gets or sets the task loop.
    /// </summary>
    /// <value>
    /// The task loop.
    /// </value>
    private object _taskLoop;

    /// <summary>
    /// Gets or sets the completed at.
    /// </summary>
    /// <value>
    /// The completed at.
    /// </value>
    private Time _startedAt;

    /// <summary>
    /// Gets or sets the paused at.
    /// </summary>
    /// <value>
    /// The paused at.
    /// </value>
    private Time _pausedAt;

    /// <summary>
    /// Gets or sets the when finished.
    /// </summary>
    /// <value>
    /// The when finished.
    /// </value>
    private Time _whenFinished;

    /// <summary>
    /// Gets or sets the clock changed.
    /// </summary>
    /// <value>
    /// The clock changed.
    /// </value>
    private EventHandler<GameClockChangedEventArgs> _clockChanged;

    /// <summary>
    /// Gets or sets the clock finished.
    /// </summary>
    /// <value>
    /// The clock finished.
    /// </value>
    private EventHandler<GameClockFinishedEventArgs> _clockFinished;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="GameClock"/> class.
    /// </summary>
    private GameClock()
    {
        // Every instance starts its own polling loop on a pool thread. The loop keeps running
        // until Dispose is called, even if the clock is never started.
        _taskLoop = (Task.Run(clockLoop));
    }

    /// <summary>
    /// clock loop
    /// </summary>
    private void clockLoop()
    {
        // Only countdown clocks raise events from this loop. A count-up clock raises ClockChanged
        // only from Reset, Start, StartAt, StartWith, Stop, Pause and Resume.
        Time lastTime = null;
        while (true)
        {
            if (Type == GameClockTypes.Countdown)
            {
                var now = CurrentClock;
                var display = CurrentClockForDisplay;
                // Finishing calls Stop, so Mode leaves Running and ClockFinished fires once per
                // run rather than on every pass.
                if (Mode == GameClockModes.Running &&
                    now.Value <= 0)
                {
                    // Clock hit zero, clock is finished
                    clockFinished();
                }
                else if (Mode == GameClockModes.Running)
                {
                    // only emit new change event if the display value
                    // is different than the last one
                    if (lastTime == null || display.Value != lastTime.Value)
                        clockChanged(now, display);
                }
                // This is updated on every pass, including while paused or stopped, so resuming at
                // an unchanged display value raises no extra event.
                lastTime = display;
            }

            // Dispose only sets this flag; the loop exits at its next check.
            if (_isDeleted)
                break;

            // The actual wait depends on the OS timer resolution, so passes may be well over 1 ms
            // apart.
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Occurs when [clock changed].
    /// </summary>
    public event EventHandler<GameClockChangedEventArgs> ClockChanged
    {
        add
        {
            // Lock-free subscribe: if another thread replaced the delegate between the read and
            // the exchange, retry with the new value so that neither handler is lost.
            EventHandler<GameClockChangedEventArgs> eh = _clockChanged;
            EventHandler<GameClockChangedEventArgs> eh2;
            do
            {
                eh2 = eh;
                EventHandler<GameClockChangedEventArgs> value2 = (EventHandler<GameClockChangedEventArgs>)Delegate.Combine(eh2, value);
                eh = System.Threading.Interlocked.CompareExchange(ref _clockChanged, value2, eh2);
            }
            while (eh != eh2);
        }
        remove
        {
            // Unsubscribe uses the same retry loop. Removing a handler that was never added leaves
            // the list unchanged.
            EventHandler<GameClockChangedEventArgs> eh = _clockChanged;
            EventHandler<GameClockChangedEventArgs> eh2;
            do
            {
                eh2 = eh;
                EventHandler<GameClockChangedEventArgs> value2 = (EventHandler<GameClockChangedEventArgs>)Delegate.Remove(eh2, value);
                eh = System.Threading.Interlocked.CompareExchange(ref _clockChanged, value2, eh2);
            }
            while (eh != eh2);
        }
    }

    /// <summary>
    /// Clocks the changed.
    /// </summary>
    private void clockChanged()
    {
        // Each property reads Clock.Now separately, so the two values may come from slightly
        // different instants.
        var now = CurrentClock;
        var display = CurrentClockForDisplay;
        clockChanged(now, display);
    }
    private void clockChanged(Time clock, Time clockForDisplay)
    {
        // The null-conditional reads the field once, so a concurrent unsubscribe cannot null it
        // between the check and the call. Handlers run on the polling thread for ticks and on the
        // caller's thread otherwise.
        _clockChanged?.Invoke(this, new GameClockChangedEventArgs()
        {
            Time = clock,
            TimeForDisplay = clockForDisplay
        });
    }

    /// <summary>
    /// Occurs when for a Countdown this is fired when the current clock reaches 0.
    /// </summary>
    public event EventHandler<GameClockFinishedEventArgs> ClockFinished
    {
        add
        {
            EventHandler<GameClockFinishedEventArgs> eh = _clockFinished;
            EventHandler<GameClockFinishedEventArgs> eh2;
            do
            {
                eh2 = eh;
                EventHandler<GameClockFinishedEventArgs> value2 = (EventHandler<GameClockFinishedEventArgs>)Delegate.Combine(eh2, value);
                eh = System.Threading.Interlocked.CompareExchange(ref _clockFinished, value2, eh2);
            }
            while (eh != eh2);
        }
        remove
        {
            EventHandler<GameClockFinishedEventArgs> eh = _clockFinished;
            EventHandler<GameClockFinishedEventArgs> eh2;
            do
            {
                eh2 = eh;
                EventHandler<GameClockFinishedEventArgs> value2 = (EventHandler<GameClockFinishedEventArgs>)Delegate.Remove(eh2, value);
                eh = System.Threading.Interlocked.CompareExchange(ref _clockFinished, value2, eh2);
            }
            while (eh != eh2);
        }
    }

    /// <summary>
    /// Clocks the finished.
    /// </summary>
    private void clockFinished()
    {
        // Passing an explicit time keeps Stop from computing Clock.Now minus the start. Mode
        // becomes Stopped before ClockFinished is raised, so handlers see a stopped clock.
        Stop(new Time());
        _clockFinished?.Invoke(this, new GameClockFinishedEventArgs()
        {
            Time = new Time(),
            TimeForDisplay = new Time()
        });
    }

    private bool _isDeleted = false;

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        // Handlers stay attached; only the polling loop is signalled to end.
        _isDeleted = true;
    }

    #region static methods

    /// <summary>
    /// (static) Creates a countdown clock.
    ///
    /// A Game Clock object can be created and then re-used, repeatedly, to run a countdown clock (from a fixed time).
    ///
    /// If the `startedAt` or `elapsed` parameters are not filled in, the clock will be populated from `CountdownFrom` and ready for use (when started, or re-started) when first created, without further information. If these optional parameters are populated, the clock will be populated and started immediately, from that time.
    ///
    /// Example usage:
    ///
    /// ```
    /// // start timer with ticks (initialized to current time)
    /// var timer = GameClock.CreateCountdown(Time.FromSeconds(120), GameClockResolutions.Seconds, Time.FromTicks(DateTime.Now.Ticks));
    /// timer.ClockChanged += (sender, args) => Console.WriteLine("Time remaining: " + args.Time.GetValue(Precision.Hundredths));
    /// timer.ClockFinished += (sender, args) => Console.WriteLine("Time remaining: 0");
    ///
    /// // create game clock that starts with game already started
    /// var gameClock = GameClock.CreateCountdown(Time.FromSeconds(120), GameClockResolutions.Seconds);
    /// gameClock.ClockChanged += (sender, args) => Console.WriteLine("Time remaining: " + args.Time.GetValue(Precision.Hundredths));
    /// gameClock.ClockFinished += (sender, args) => Console.WriteLine("Time remaining: 0");
    /// gameClock.Reset(); // set game clock to the starting time value when initially creating...
    /// 
    /// // new game (or period) button is pressed
    /// void NewGame()
    /// {
    ///   gameClock.Reset(); // reloads the gameclock back to 120 seconds
    /// }
    ///
    /// // how to check if GameClock has been finished after its been running out:
    /// if (gameClock.CurrentClock.Value <= 0) 
    /// {
    ///  // do something here after clock has "buzzed"
    /// }
    /// ```
    ///
    /// </summary>
    /// <param name="countdownFrom">The required Time object representing the length of time to count down from</param>
    /// <param name="resolution">The required GameClockResolution for display precision for the countdown (ie whether or not to show tenths of seconds as well as seconds). This does not affect internal precision.</param>
    /// <param name="startedAt">An optional Time object (expected to be in ticks) Can be used to represent some precise time that something occurred in the past: ie when a referee pressed the "start counting" button, for purposes of calculating the current display time of a countdown on a scoreboard, for example: the time does not have to be started at "right now", by optionally rewinding the clock to some time in the past to present the time to the GameClock.</param>
    /// <param name="elapsed">An optional Time object represents some amount of time that has elapsed, to pre-set the countdown GameClock ahead without actually needing to wait for some time to pass. ie: for programming a recorded game or simulation.</param>
    public static GameClock CreateCountdown(Time countdownFrom,
        GameClockResolutions resolution,
        Time startedAt = null, Time elapsed = null)
    {
        // The initializer runs after the constructor, so the polling loop is already running when
        // Type and CountdownFrom are set.
        GameClock clock = new GameClock()
        {
            Type = GameClockTypes.Countdown,
            Resolution = resolution,
            CountdownFrom = countdownFrom
        };

        // startedAt takes precedence if both are given. With neither, the clock is left stopped at
        // CountdownFrom.
        if (startedAt != null)
            clock.StartAt(startedAt);
        else if (elapsed != null)
            clock.StartWith(elapsed);
        else
            clock.Reset();

        return clock;
    }

    /// <summary>
    /// (static) Creates a count-up clock, stopped at zero.
    /// </summary>
    public static GameClock CreateStopwatch()
    {
        GameClock clock = new GameClock()
        {
            Type = GameClockTypes.Stopwatch
        };
        clock.Reset();

        return clock;
    }

    #endregion

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public void Reset()
    {
        if (Type == GameClockTypes.Countdown)
        {
            // While stopped, CurrentClock returns _whenFinished directly, so a reset countdown
            // shows its full length.
            _whenFinished = CountdownFrom;
        }
        else
        {
            _whenFinished = new Time();
        }
        Mode = GameClockModes.Stopped;

        // When called from CreateCountdown, this fires before anyone can subscribe, so it reaches
        // no handler.
        clockChanged();
    }

    /// <summary>
    /// Gets the current time of the clock.
    /// </summary>
    /// <value>
    /// The current clock.
    /// </value>
    public Time CurrentClock
    {
        get
        {
            if (Type == GameClockTypes.Countdown)
                return currentClockDown();
            return currentClockUp();
        }
    }

    /// <summary>
    /// Gets the current time of the clock for display, which respects the current Resolution setting.
    /// </summary>
    /// <value>
    /// The current clock.
    /// </value>
    public Time CurrentClockForDisplay
    {
        get
        {
            if (Type == GameClockTypes.Countdown)
                return currentClockDownForDisplay();
            // Count-up clocks get no display rounding; Resolution only affects countdowns.
            return currentClockUp();
        }
    }

    /// <summary>
    /// Currents the clock up.
    /// </summary>
    /// <returns>Time.</returns>
    /// <exception cref="System.ArgumentException"></exception>
    private Time currentClockUp()
    {
        switch (Mode)
        {
            case GameClockModes.Running:
                // _startedAt holds the start instant on the Clock.Now scale, so this
                // difference is the elapsed time.
                return Clock.Now - _startedAt;
            case GameClockModes.Paused:
                // The value is frozen at the pause instant and stays fixed until Resume.
                return _pausedAt - _startedAt;
            case GameClockModes.Stopped:
            case GameClockModes.Finished:
                return _whenFinished;
            default:
                throw new ArgumentException();
        }
    }

    /// <summary>
    /// Currents the clock down.
    /// </summary>
    /// <param name="now">The now.</param>
    /// <returns>Time.</returns>
    /// <exception cref="System.ArgumentException"></exception>
    private Time currentClockDown(Time now = null)
    {
        // The display path passes its own reading, so the raw and rounded values come from one
        // instant.
        if (now == null)
            now = Clock.Now;

        Time time = null;
        switch (Mode)
        {
            case GameClockModes.Running:
                // Example: counting down from 120 s, started at 100 s, with now at 130 s, gives 90
                // s left.
                time = CountdownFrom - ((now - _startedAt));
                break;
            case GameClockModes.Paused:
                time = CountdownFrom - ((_pausedAt - _startedAt));
                break;
            case GameClockModes.Stopped:
            case GameClockModes.Finished:
                return _whenFinished;
            default:
                throw new ArgumentException();
        }

        // An overrun reads 0, never negative, and 0 is what the polling loop tests to finish the
        // clock.
        if (time.Value < 0)
            time.Value = 0;

        return time;
    }

    /// <summary>
    /// Currents the clock down respecting the current `Resolution` the clock is at.
    /// This will return the clock with less precision, and with some extra rounding
    /// when the clock is running.
    /// </summary>
    /// <param name="now">The now.</param>
    /// <returns>Time.</returns>
    private Time currentClockDownForDisplay(Time now = null)
    {
        if (now == null)
            now = Clock.Now;

        // get down value
        var down = currentClockDown(now);

        // the down value needs additional rounding only when the clock is running
        // the rest of the code shows the countdown but respects precision settings 
        // either from what is configured, or overriden (for example, when running here so the
        // current display values are approximated to the nearest value
        if (Mode == GameClockModes.Running)
        {
            // Only a running countdown is shifted up by one resolution unit; paused and stopped
            // values are shown without the shift. Example: 4.3 s left at Seconds resolution
            // becomes 5.3 s before the cut to tenths.
            Time resolutionValue;
            switch (Resolution)
            {
                case GameClockResolutions.Hours:
                    resolutionValue = Time.FromSeconds(3600L);
                    break;
                case GameClockResolutions.Minutes:
                    resolutionValue = Time.FromSeconds(60L);
                    break;
                case GameClockResolutions.Seconds:
                    resolutionValue = Time.FromSeconds(1L);
                    break;
                case GameClockResolutions.Tenths:
                    resolutionValue = Time.FromSeconds(0.1m);
                    break;
                default:
                    // Any other Resolution throws whenever a running countdown is read for
                    // display, including on the polling thread.
                    throw new ArgumentOutOfRangeException();
            }

            // add resolution value
            down += resolutionValue;

            // round down to nearest Tenths
            down = new Time(down.GetValue(Precision.Tenths));
        }

        return down;
    }

    #region start/stop/pause/resume functions

    /// <summary>
    /// Start the clock now
    /// </summary>
    public virtual void Start()
    {
        // Restarting overwrites the start instant, so elapsed time begins again from zero.
        _startedAt = Clock.Now;
        Mode = GameClockModes.Running;

        clockChanged();
    }

    /// <summary>
    /// Start the timer at a particular time
    /// </summary>
    /// <param name="startedAt"></param>
    public virtual void StartAt(Time startedAt)
    {
        if (startedAt == null)
            throw new ArgumentNullException("startedAt");

        // startedAt is later subtracted from Clock.Now, so it must be on that scale. A past
        // instant starts the clock partway through.
        _startedAt = startedAt;
        Mode = GameClockModes.Running;

        clockChanged();
    }

    /// <summary>
    /// Starts the timer as if it already was running since the CurrentTime
    /// when this function was called, with an elapsed time provided.
    /// The Elapsed parameter of Time() is taken as the amount of Time that
    /// has passed on the timer already.
    /// <para />
    /// Useful if you have recorded CurrentTime values and elapsed at that time
    /// and do not need to sync-up with the internal clock
    /// </summary>
    public virtual void StartWith(Time elapsed)
    {
        if (elapsed == null)
            throw new ArgumentNullException("elapsed");

        // Example: 30 s elapsed on a 120 s countdown sets the start 30 s back, so 90 s show as
        // left.
        var startTime = Clock.Now;
        if (elapsed != null)
            startTime -= elapsed;
        _startedAt = startTime;
        Mode = GameClockModes.Running;

        clockChanged();
    }


    /// <summary>
    /// Stops the and optionally a stopTime can be specified, if not 
    /// </summary>
    /// <param name="stopTime">The stop time.</param>
    public virtual void Stop(Time stopTime = null)
    {
        // An explicit stopTime becomes the value that CurrentClock returns while stopped.
        if (stopTime != null)
        {
            _whenFinished = stopTime;
        }
        else
        {
            _whenFinished = CurrentClock;
        }
        Mode = GameClockModes.Stopped;

        clockChanged();
    }

    /// <summary>
    /// Pauses the specified pause time.
    /// </summary>
    /// <param name="pauseTime">The pause time.</param>
    public virtual void Pause(Time pauseTime = null)
    {
        // Pause is ignored unless the clock is running, so a second Pause keeps the first pause
        // instant.
        if (Mode == GameClockModes.Running)
        {
            if (pauseTime != null)
            {
                // pauseTime is an offset from the start, not a clock reading: 30 s pauses at 30 s
                // elapsed, whatever the current time.
                _pausedAt = _startedAt + pauseTime;
            }
            else
            {
                _pausedAt = Clock.Now;
            }
            Mode = GameClockModes.Paused;

            clockChanged();
        }
    }

    /// <summary>
    /// Resumes the specified resume time.
    /// </summary>
    /// <param name="resumeTime">The resume time.</param>
    public virtual void Resume(Time resumeTime = null)
    {
        // Only a paused clock resumes; other modes are left unchanged.
        if (Mode == GameClockModes.Paused)
        {
            // Moves the start forward by the paused span: started at 100 s, paused at 130 s and
            // resumed at 160 s gives a new start of 130 s, which keeps 30 s elapsed. Like
            // pauseTime, resumeTime is an offset from the start, not a clock reading.
            _startedAt = (resumeTime != null ? _startedAt + resumeTime : Clock.Now) - (_pausedAt - _startedAt);
            Mode = GameClockModes.Running;

            clockChanged();
        }
    }
    #endregion
}
