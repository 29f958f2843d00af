/*
 * Event data naming a bib and a stage type, with a settable Tag. BibInteger is parsed from the bib
 * once at construction and stays 0 for a non-numeric bib.
 */
using System;

namespace evdaro.Communication.Timing
{
    public class StageEventArgs : EventArgs
    {
        public StageEventArgs(string bib, StageTypes type)
        {
            Bib = bib;
            if (int.TryParse(Bib, out var bibi))
            {
                BibInteger = bibi;
            }
            Type = type;
        }

        public StageTypes Type { get; set; }

        public string Bib { get; set; }

        public int BibInteger { get; set; }

        private object _tag;
        public object Tag
        {
            get => this._tag; set => this._tag = value;
        }
    }
}
