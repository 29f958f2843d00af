/*
 * Serializable settings for an HTTP source; HttpSource reads Url and this class's Interval, which
 * hides the base one and defaults to five seconds.
 */
using System;

namespace ScreensInternals.Sources
{
    [Serializable]
    public class HttpSourceSettings : SourceBaseSettings
    {
        public enum Methods
        {
            Get
        }
        public enum Formats
        {
            Json
        }

        public Methods Method { get; set; }
        public string Url { get; set; }
        public Formats ResponseFormat { get; set; }
        public new TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(5);
    }
}
