/*
 * Writes timestamped, tab-separated entries to a per-day log file and raises an event for each
 * entry written. The constructor builds the file path, opens an appending auto-flushing writer and
 * makes the first instance the static Default. Every synchronous Log overload ends in
 * Log(LoggingEventArgs), which throttles runs of identical messages before writing and notifying;
 * the async and WriteLine paths skip that throttling. Write failures are swallowed, and a null
 * writer is reopened lazily on the next write. A separate observable list holds sticky entries
 * keyed by LogId.
 */
using System;
using System.IO;
using evdaro.Extensions;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace evdaro.Logging
{
    public class Logging
    {
        /// <summary>
        /// Only the first instance ever constructed becomes Default. The date in the file name is
        /// fixed here, so one instance keeps writing to the same file for its whole lifetime.
        /// </summary>
        public Logging(string filename, string path)
        {
            if (Default == null)
                Default = this;
            logPath = Path.Combine(path, $"{DateTimeOffset.Now:yyyy-MM-dd} {filename}.log");
            Initialize();
        }

        public static Logging Default { get; private set; }

        private StreamWriter? logWriter;
        private string? logPath;
        /// <summary>
        /// After a successful close the field still holds the closed writer, so the null checks in
        /// the write paths do not call Initialize again; only when closing throws is the field
        /// cleared.
        /// </summary>
        public void StopLogging()
        {
            try
            {
                logWriter?.Close();
                logWriter?.Dispose();
            }
            catch (Exception)
            {
                logWriter = null;
            }
        }
        /// <summary>
        /// Opens logPath for appending, and AutoFlush pushes each line to disk at once. On failure
        /// the writer is left null, which every write path treats as a cue to try opening again.
        /// </summary>
        private void Initialize()
        {
            try
            {
                logWriter = new StreamWriter(logPath, true);
                logWriter.AutoFlush = true;
            }
            catch (Exception)
            {
                logWriter = null;
            }
        }

        public void Log(string message)
        {
            Log(new LoggingEventArgs { Message = message });
        }

        public void Log(LogTypes type, string message)
        {
            Log(new LoggingEventArgs() { Type = type, Message = message });
        }

        public void Log(Exception ex)
        {
            Log(ex, ex.Message);
        }

        public void Log(Exception ex, string message)
        {
            Log(new LoggingEventArgs() { Exception = ex, Type = LogTypes.Exception, Message = message });
        }
        public void Log(string message, Exception ex)
        {
            Log(new LoggingEventArgs() { Exception = ex, Type = LogTypes.Exception, Message = message });
        }
        public void LogRaw(string message)
        {
            Log(new LoggingEventArgs() { Type = LogTypes.Raw, Message = message });
        }

        /// <summary>
        /// repeatedCounter counts consecutive entries whose text matches the previous written
        /// entry. ignoredSince marks the start of the current suppression window, which lasts
        /// ignoreRepeatedMessagesForSecs seconds.
        /// </summary>
        private int repeatedCounter = 0;
        private DateTime? ignoredSince = null;
        private int ignoreRepeatedMessagesForSecs = 10;

        public void ResetRepeatedMessages()
        {
            repeatedCounter = 0;
            ignoredSince = null;
        }
        public void Log(LoggingEventArgs e)
        {
            try
            {
                if (logWriter == null)
                {
                    Initialize();
                }

                // Trace for one message sent 13 times: call 1 has no predecessor and resets the
                // counters; calls 2 to 11 bring the counter to 10 and are still written. Call 12
                // reaches 11, opens the window, writes a warning and drops the message. Call 13 is
                // dropped because the counter is above 5 while the window is open.
                if (logPrev != null && logPrev.IsEqual(e))
                {
                    repeatedCounter++;
                    if (repeatedCounter > 10)
                    {
                        if (!ignoredSince.HasValue)
                        {
                            ignoredSince = DateTime.Now;
                            int secs = ignoreRepeatedMessagesForSecs;
                            WriteAndNotify(new LoggingEventArgs() { Message = "Previous messages are sent repeatedly, ignoring for next " + secs.ToString() + "s", Timestamp = e.Timestamp, Type = LogTypes.Warning });
                            return;
                        }
                        else if (ignoredSince.HasValue)
                        {
                            // Once the window has expired it restarts and a second warning is
                            // written. The message itself then falls through and is written as
                            // well.
                            if ((DateTime.Now.Subtract(ignoredSince.Value)).TotalSeconds >= ignoreRepeatedMessagesForSecs)
                            {
                                ignoredSince = DateTime.Now;
                                int secs = ignoreRepeatedMessagesForSecs;
                                WriteAndNotify(new LoggingEventArgs() { Message = "Next message is still sent repeatedly, keep ignoring for next " + secs.ToString() + "s", Timestamp = e.Timestamp, Type = LogTypes.Warning });
                            }
                            else if (repeatedCounter > 5)
                                return;
                        }
                    }
                }
                else
                {
                    // Any different text clears both the counter and the window, so suppression
                    // only applies to an unbroken run.
                    ResetRepeatedMessages();
                }
                // Raw entries are written verbatim with no timestamp columns, and LogOccured is
                // not raised for them.
                if (e.Type == LogTypes.Raw)
                {
                    logWriter?.WriteLine(e.Message);
                    logPrev = e;
                    return;
                }

                // Columns are date, time with milliseconds, UTC offset, type, message and
                // exception message (empty when there is none). The formatted exception follows on
                // its own line or lines.
                logWriter?.WriteLine($"{e.Timestamp:yyyy-MM-dd}\t{e.Timestamp:HH:mm:ss.fff}\t{e.Timestamp:zzz}\t{e.Type}\t{e.Message}\t{e.Exception?.Message ?? ""}");
                if (e.Exception != null)
                    logWriter?.WriteLine(e.Exception.ToFormattedString());
                OnLogOccured(e);
                // logPrev is only updated after a successful write, so an exception thrown by an
                // event handler leaves the previous entry in place for the next comparison.
                logPrev = e;

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Joins the messages down the InnerException chain, so an exception "A" wrapping "B"
        /// yields "A -&gt; B".
        /// </summary>
        private string GetExceptionMsg(Exception a)
        {
            string msg = a.Message;
            if (a.InnerException != null)
                msg = msg + " -> " + GetExceptionMsg(a.InnerException);

            return msg;
        }
        /// <summary>
        /// Used for the suppression warnings. It bypasses the repeat check and leaves logPrev
        /// untouched, so the warning does not break the run of repeats it reports.
        /// </summary>
        private void WriteAndNotify(LoggingEventArgs a)
        {
            try
            {
                if (logWriter == null)
                {
                    Initialize();
                }
                logWriter?.WriteLine($"{a.Timestamp:yyyy-MM-dd}\t{a.Timestamp:HH:mm:ss.fff}\t{a.Timestamp:zzz}\t{a.Type}\t{a.Message}\t{(a.Exception != null ? a.Exception.Message : "")}");
                OnLogOccured(a);
            }
            catch (Exception)
            {

            }
        }
        public async Task LogAsync(string message)
        {
            await LogAsync(new LoggingEventArgs() { Message = message });
        }

        public async Task LogAsync(LogTypes type, string message)
        {
            await LogAsync(new LoggingEventArgs { Type = type, Message = message });
        }

        public async Task LogAsync(Exception ex, string message)
        {
            await LogAsync(new LoggingEventArgs { Exception = ex, Type = LogTypes.Exception, Message = message });
        }

        /// <summary>
        /// Unlike Log, this path applies no repeat suppression and no Raw handling, so Raw entries
        /// still get the timestamp columns. It also does not update logPrev.
        /// </summary>
        public async Task LogAsync(LoggingEventArgs e)
        {
            try
            {
                if (logWriter == null)
                {
                    Initialize();
                }
                if (logWriter != null)
                    await logWriter.WriteLineAsync($"{e.Timestamp:yyyy-MM-dd}\t{e.Timestamp:HH:mm:ss.fff}\t{e.Timestamp:zzz}\t{e.Type}\t{e.Message}\t{(e.Exception != null ? e.Exception.Message : "")}");
                if (e.Exception != null && logWriter != null)
                    await logWriter.WriteLineAsync(e.Exception.ToFormattedString());
                OnLogOccured(e);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The timestamp comes from the current time rather than from an event. With prepend false
        /// the line is written as given, and null becomes an empty line. No event is raised.
        /// </summary>
        public void WriteLine(string line, LogTypes logType = LogTypes.Information, bool prepend = true)
        {
            try
            {
                if (logWriter == null)
                {
                    Initialize();
                }

                logWriter?.WriteLine(prepend ? $"{DateTime.Now:yyyy-MM-dd}\t{DateTime.Now:HH:mm:ss.fff}\t{DateTime.Now:zzz}\t{logType}\t{line}" : line ?? "");
            }
            catch (Exception)
            {

            }
        }

        public event EventHandler<LoggingEventArgs>? LogOccured;

        private void OnLogOccured(LoggingEventArgs a)
        {
            // Handlers run synchronously on the logging thread. Any exception they throw is
            // swallowed by the calling write method.
            LogOccured?.Invoke(this, a);
        }

        LoggingEventArgs? logPrev = null;

        public void AddStickyLog(string logId, string message)
        {
            AddStickyLog(new LoggingEventArgs() { LogId = logId, Message = message });
        }

        public void AddStickyLog(string logId, LogTypes type, string message)
        {
            AddStickyLog(new LoggingEventArgs() { LogId = logId, Type = type, Message = message });
        }

        public void AddStickyLog(string logId, Exception ex, string message)
        {
            AddStickyLog(new LoggingEventArgs() { LogId = logId, Exception = ex, Type = LogTypes.Exception, Message = message });
        }

        public ObservableCollection<LoggingEventArgs> StickyLogs { get; set; } = new ObservableCollection<LoggingEventArgs>();

        public bool IsDebugMode { get; set; } = false;

        /// <summary>
        /// Entries whose LogId is already present are ignored. Because null equals null, at most
        /// one entry with a null LogId can be added through this method.
        /// </summary>
        public void AddStickyLog(LoggingEventArgs e)
        {
            if (StickyLogs.Any(x => x.LogId == e.LogId))
                return;
            StickyLogs.Add(e);
        }

        /// <summary>
        /// Removes the first entry with the given id; an unknown id does nothing.
        /// </summary>
        public void RemoveStickyLog(string logId)
        {
            var item = StickyLogs.FirstOrDefault(x => x.LogId == logId);
            if (item != null)
                StickyLogs.Remove(item);
        }
    }


    public class LoggingEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to the moment the instance is created, not the moment it is written.
        /// </summary>
        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.Now;
        public LogTypes Type { get; set; }
        public string Message { get; set; } = "";
        public Exception? Exception { get; set; }
        public string TimestampString => $"{Timestamp:HH:mm:ss.f}";
        public string MessageWithException => Message + (Exception != null ? " (" + Exception.Message + ")" : "");
        public override string ToString()
        {
            return $"{Timestamp:HH:mm:ss.ff}\t{Type}\t{Message}\t{Exception?.ToString() ?? ""}";
        }

        internal bool IsEqual(LoggingEventArgs a)
        {
            // Only Message is compared, so the same text at Warning and at Error type still counts
            // as a repeat.
            return a.Message == Message;
        }

        /// <summary>
        /// Matches a time of day such as 12:34:56.7890, with a one- or two-digit hour and four
        /// fractional digits. The dot is unescaped, so any separator character is accepted before
        /// the fraction.
        /// </summary>
        static System.Text.RegularExpressions.Regex regexTimeOfDay = new System.Text.RegularExpressions.Regex(@"\d?\d:\d\d:\d\d.\d\d\d\d");
        public evdaro.Competition.Time? TimeWithinText
        {
            get
            {
                // Only the first match in Message is parsed; when there is no match the property
                // returns null.
                var m = regexTimeOfDay.Match(Message);
                if (m.Success)
                    return evdaro.Competition.Time.ParseTimeOfDay(Message.Substring(m.Index, m.Length));
                else
                    return null;
            }
        }

        public string? LogId { get; set; }
    }
}
