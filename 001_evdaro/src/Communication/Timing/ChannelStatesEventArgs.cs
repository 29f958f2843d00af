/*
 * Event data pairing a time of day with one boolean state per channel, plus a free Tag; each
 * property can be replaced after construction.
 */
using System;

namespace evdaro.Communication.Timing
{
    public class ChannelStatesEventArgs : EventArgs
    {
        public ChannelStatesEventArgs(Competition.Time timeOfDay, bool[] channelStates)
        {
            this.TimeOfDay = timeOfDay;
            // The array is kept by reference, so later changes by the caller show in
            // ChannelStates.
            this.ChannelStates = channelStates;
        }

        private Competition.Time _timeOfDay;
        public Competition.Time TimeOfDay
        {
            get => this._timeOfDay;
            set => this._timeOfDay = value;
        }

        private bool[] _channelStates;

        public bool[] ChannelStates
        {
            get => this._channelStates;
            set => this._channelStates = value;
        }

        private object _tag;
        public object Tag
        {
            get => this._tag; set => this._tag = value;
        }
    }
}
