/*
 * Carries the log entry and its time when a log row is double-clicked.
 */
using evdaro.Logging;
using evdaro.Competition;

namespace evdaro.Wpf.Docking
{
    public class TimeDoubleClickedEventArgs
    {
        public LoggingEventArgs Item { get; set; }
        public Time Timestamp { get; set; }
    }
}
