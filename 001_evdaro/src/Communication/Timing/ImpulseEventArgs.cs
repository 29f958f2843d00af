/*
 * Event data for a timing impulse on a channel and for a detected passing of a bib, each with a
 * timestamp, channel name, channel type and bib. The constructors that take a bib also fill
 * BibInteger from it.
 */
using System;
using evdaro.Competition;

namespace evdaro.Communication.Timing
{
    public class ImpulseEventArgs : EventArgs
    {
        private object _tag;
        private bool _flankeIsReleased;
        private ChannelTypes _channelType;

        /// <summary>
        /// Leaves every property at its default, with Bib null and BibInteger 0, for callers that
        /// set properties afterwards.
        /// </summary>
        public ImpulseEventArgs()
        {
            
        }

        public ImpulseEventArgs(string bib, Time timestamp)
        {
            Bib = bib;
            // Bib "42" gives BibInteger 42; a bib such as "A7" or null fails TryParse, and
            // BibInteger stays 0.
            if (int.TryParse(Bib, out var bibi))
            {
                BibInteger = bibi;
            }
            Timestamp = timestamp;
        }

        public Time Timestamp { get; set; }

        public string Channel { get; set; }

        public string Bib { get; set; }

        public int BibInteger { get; set; }

        public bool FlankeIsReleased
        {
            get => this._flankeIsReleased;
            set => this._flankeIsReleased = value;
        }

        public ChannelTypes ChannelType
        {
            get => this._channelType;
            set => this._channelType = value;
        }

        public override string ToString()
        {
            // Prints "On" when FlankeIsReleased is true and "Off" otherwise, after the channel and
            // timestamp.
            return $"{this.Channel} @ {this.Timestamp} {(FlankeIsReleased ? "On" : "Off")}";
        }

        public object Tag
        {
            get => this._tag;
            set => this._tag = value;
        }
    }

    public class PassingEventArgs : EventArgs
    {
        private Time _timestamp;
        private bool _isStoredDetection;
        private ChannelTypes _channelType;

        /// <summary>
        /// BibInteger is parsed once here and is not updated if Bib is set later.
        /// </summary>
        public PassingEventArgs(string bib, Time timestamp)
        {
            Bib = bib;
            if (int.TryParse(Bib, out var bibi))
            {
                BibInteger = bibi;
            }
            Timestamp = timestamp;
        }

        public Time Timestamp
        {
            get => this._timestamp;
            set => this._timestamp = value;
        }

        public string Channel { get; set; }

        public string Bib { get; set; }

        public int BibInteger { get; set; }

        public ChannelTypes ChannelType
        {
            get => this._channelType;
            set => this._channelType = value;
        }

        /// <summary>
        /// Flag to indicate that this passing event was stored on the timing device. Not in realtime.
        /// </summary>
        public bool IsStoredDetection
        {
            get => this._isStoredDetection;
            set => this._isStoredDetection = value;
        }
    }
}
