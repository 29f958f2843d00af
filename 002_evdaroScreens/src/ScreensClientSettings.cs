/*
 * Holds the client options: the ports to connect, single-visible mode, the preview polling
 * interval in seconds, and the layout name prefix. Defaults are single-visible on, 5 seconds and
 * no prefix.
 */
using System;
using System.Collections.Generic;

namespace evdaro.Screens
{
    [Serializable]
    public class ScreensClientSettings
    {
        public bool ShowOnAirInPreviewControl { get; set; }
        public List<ScreensPortSettings> Ports { get; set; } = new List<ScreensPortSettings>();


        public bool OnlySingleLayoutVisible { get; set; } = true;
        public bool ShowImmediately { get; set; } = true;

        public int RequestPreviewIntervalSeconds { get; set; } = 5;

        public string LayoutNamePrefix { get; set; } = "";
    }
}
