namespace evdaro.Competition;

using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using evdaro.Ntp;

/// <summary>
/// Clock that ensures local clock is in sync with cloud
/// </summary>
public static class Clock
{
    /// <summary>
    /// Returns current time from clock, adjusted for any differers between 
    /// internet clocked sync'd time and local clock
    /// </summary>
    /// <value>
    /// The current clock.
    /// </value>
    public static Time TimeNow
    {
        get
        {
            // The TimeSpan offset stays zero until Set runs, so no sync check is needed here:
            // local 10:00:05 with a 5 s offset reads 10:00:00.
            return Time.FromDateTime(DateTime.Now - (TimeSpanDifferenceToComputerClock));
        }
    }

    /// <summary>
    /// Gets the date time now.
    /// Returns current DateTime, adjusted for any differers between 
    /// internet clocked sync'd time and local clock
    /// </summary>
    /// <value>
    /// The date time now.
    /// </value>
    public static System.DateTime DateTimeNow
    {
        get
        {
            return System.DateTime.Now - (TimeSpanDifferenceToComputerClock);
        }
    }

    /// <summary>
    /// Gets the date time offset now.
    /// Returns current DateTime, adjusted for any differers between 
    /// internet clocked sync'd time and local clock
    /// </summary>
    /// <value>
    /// The date time offset now.
    /// </value>
    public static System.DateTimeOffset DateTimeOffsetNow
    {
        get
        {
            return System.DateTimeOffset.Now - (TimeSpanDifferenceToComputerClock);
        }
    }

    /// <summary>
    /// Gets the now.
    /// </summary>
    /// <value>
    /// The now.
    /// </value>
    public static Time Now
    {
        get
        {
            var now = Time.FromDateTime(DateTime.Now);

            // if this machine never synced to NTP server, 
            // just use current time
            if (TimeDifferenceToComputerClock == null)
                return now;

            // otherwise, compensate for this machine sync with NTP
            return now - TimeDifferenceToComputerClock;
        }
    }

    /// <summary>
    /// current difference from Computer clock to current time
    /// </summary>
    public static TimeSpan TimeSpanDifferenceToComputerClock = TimeSpan.Zero;

    /// <summary>
    /// Gets computer clock.
    /// </summary>
    /// <value>
    /// The computer clock.
    /// </value>
    public static Time TimeDifferenceToComputerClock = null;

    /// <summary>
    /// Gets the time difference to current clock.
    /// </summary>
    /// <value>
    /// The time difference to current clock.
    /// </value>
    public static Time TimeDifferenceToCurrentClock = null;

    /// <summary>
    /// The ntp server
    /// can be changed if it's not returning enough data for whatever reason
    /// pools can give different servers each time, so these are not suggested to be used
    /// try time.windows.com, europe, or pool.ntp.org
    /// </summary>
    public static string _ntpServer = null;

    /// <summary>
    /// Gets the time difference to computer clock.
    /// </summary>
    /// <param name="syncTime">The sync time.</param>
    /// <returns>Time.</returns>
    public static Time GetTimeDifferenceToCurrentTime(Time syncTime)
    {
        return Now - syncTime;
    }

    /// <summary>
    /// Sets the specified synchronize time.
    /// </summary>
    /// <param name="syncTime">The synchronize time.</param>
    public static void Set(Time syncTime)
    {
        // This must run before the next line. Now still applies the previous offset here, so this
        // difference is measured against the previously corrected clock.
        TimeDifferenceToCurrentClock = GetTimeDifferenceToCurrentTime(syncTime);
        // Raw local time is used so that a repeated Set replaces the offset instead of stacking
        // onto the earlier one.
        TimeDifferenceToComputerClock = Time.FromDateTime(DateTime.Now) - syncTime;
        TimeSpanDifferenceToComputerClock = TimeDifferenceToComputerClock.ToTimeSpan();
    }

    /// <summary>
    /// Sets clock given DateTime
    /// </summary>
    /// <param name="syncTime"></param>
    public static void Set(DateTime syncTime)
    {
        // Only the two computer-clock offsets change here; TimeDifferenceToCurrentClock keeps
        // whatever value it had.
        TimeSpanDifferenceToComputerClock = System.DateTime.Now.Subtract(syncTime);
        TimeDifferenceToComputerClock = Time.FromTimeSpan(TimeSpanDifferenceToComputerClock);
    }

    /// <summary>
    /// Resets this instance.
    /// </summary>
    public static void Reset()
    {
        // Clearing the Time offset makes IsLocallySynced false and makes Now fall back to raw
        // local time. TimeDifferenceToCurrentClock is left as it is.
        TimeDifferenceToComputerClock = null;
        TimeSpanDifferenceToComputerClock = TimeSpan.Zero;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is locally synced.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is locally synced; otherwise, <c>false</c>.
    /// </value>
    public static bool IsLocallySynced
    {
        get
        {
            return TimeDifferenceToComputerClock != null;
        }
    }

    /// <summary>
    /// Syncs the local windows clock
    /// </summary>
    public static void SyncWindows()
    {
        evdaro.Environment.SyncWindows();
    }

    /// <summary>
    /// Returns a Time object containing the date/time from the Internet
    /// </summary>
    /// <param name="ntpServer"></param>
    /// <returns></returns>
    public static async Task<DateTimeOffset?> GetTimeFromInternetAsync(
        string ntpServer = null)
    {
        {
            //may not be the most accurate, based off computers clock which can drift
            //and be off by multiple seconds.
            //consider if you need higher precision to use 
            //http://tools.ietf.org/html/rfc5905
            //for full RFC 5905 details

            try
            {
                if (ntpServer == null)
                {
                    // A null argument uses the cached server, or else the default pool, and caches
                    // that choice. An explicit server is never cached.
                    ntpServer = _ntpServer ?? "0.pool.ntp.org";

                    _ntpServer = ntpServer;
                }

                NtpClient client = new NtpClient();
                client.Connect(ntpServer, 2000);

                // This only returns the corrected time; none of the stored offsets change here.
                return DateTimeOffset.Now.Add(TimeSpan.FromMilliseconds(client.LocalClockOffset));
            }
            catch (Exception)
            {
                // Any failure, such as an unreachable server, returns null rather than throwing.
                return null;
            }
        }
    }
}
