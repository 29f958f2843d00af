/*
 * Event data for results of a bib: RuntimeEventArgs and TotaltimeEventArgs carry a time and a
 * channel type, and SpeedEventArgs carries a decimal speed. Each has a parameterless constructor
 * for setting properties afterwards and one that fills BibInteger by parsing the bib, leaving 0
 * when the bib is not a whole number. Tag on the two time classes can only be written inside the
 * assembly; SpeedEventArgs has no Tag.
 */
using System;
using evdaro.Competition;

namespace evdaro.Communication.Timing
{
    public class RuntimeEventArgs : EventArgs
    {
        private Time _time;
        private ChannelTypes _type;
        private object _tag;

        public RuntimeEventArgs()
        {
            
        }

        /// <summary>
        /// Bib "007" parses to BibInteger 7, so two different bib strings can share one BibInteger.
        /// </summary>
        public RuntimeEventArgs(string bib, Time time, ChannelTypes type)
        {
            Bib = bib;
            if (int.TryParse(Bib, out var bibi))
            {
                BibInteger = bibi;
            }
            Time = time;
            Type = type;
        }

        public Time Time
        {
            get => this._time;
            set => this._time = value;
        }

        public string Bib { get; set; }

        public int BibInteger { get; set; }
        public ChannelTypes Type
        {
            get => this._type;
            set => this._type = value;
        }

        public override string ToString()
        {
            // Yields "Runtime " and the bib, then " @ " followed by the Time's own string form.
            return $"Runtime {this.Bib} @ {this.Time}";
        }

        public object Tag
        {
            get => this._tag;
            internal set => this._tag = value;
        }
    }

    public class TotaltimeEventArgs : EventArgs
    {
        private Time _time;
        private ChannelTypes _type;
        private object _tag;

        public TotaltimeEventArgs()
        {

        }

        public TotaltimeEventArgs(string bib, Time time, ChannelTypes type)
        {
            Bib = bib;
            if (int.TryParse(Bib, out var bibi))
            {
                BibInteger = bibi;
            }
            Time = time;
            Type = type;
        }

        public Time Time
        {
            get => this._time;
            set => this._time = value;
        }

        public string Bib { get; set; }

        public int BibInteger { get; set; }
        public ChannelTypes Type
        {
            get => this._type;
            set => this._type = value;
        }

        public override string ToString()
        {
            // Same layout as the runtime text, with the prefix "Totaltime".
            return $"Totaltime {this.Bib} @ {this.Time}";
        }

        public object Tag
        {
            get => this._tag;
            internal set => this._tag = value;
        }
    }

    public class SpeedEventArgs : EventArgs
    {
        private decimal _speed;
        private string _bib;
        private int _bibInteger;

        public SpeedEventArgs()
        {

        }

        /// <summary>
        /// The speed is stored as given, with no unit or range check.
        /// </summary>
        public SpeedEventArgs(string bib, decimal speed)
        {
            Bib = bib;
            if (int.TryParse(Bib, out var bibi))
            {
                BibInteger = bibi;
            }
            Speed = speed;
        }

        public decimal Speed
        {
            get => this._speed;
            set => this._speed = value;
        }

        public string Bib
        {
            get => this._bib;
            set => this._bib = value;
        }

        public int BibInteger
        {
            get => this._bibInteger;
            set => this._bibInteger = value;
        }

        public override string ToString()
        {
            // Interpolation formats the decimal with the current culture, so the decimal separator
            // can differ between machines.
            return $"Speed {this.Bib} @ {this.Speed}";
        }
    }
}
