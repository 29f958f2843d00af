/*
 * Serializable file source settings: file path, content format defaulting to XML, and a
 * five-second Interval that hides the base one.
 */
using System;

namespace ScreensInternals.Sources
{
    [Serializable]
    public class FileSourceSettings : SourceBaseSettings
    {
        public enum Formats
        {
            Json,
            Xml
        }
        
        public string Filename { get; set; } = "";
        public Formats Format { get; set; } = Formats.Xml;
        public new TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(5);
    }
}
