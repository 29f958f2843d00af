/*
 * Serializable port source settings: connection settings and an ordered list of fixed-width field
 * mappings, each reporting its latest cut value through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using evdaro.Communication;

namespace ScreensInternals.Sources
{
    [Serializable]
    public class PortSourceSettings : SourceBaseSettings
    {
        public CommunicationSettings Port { get; set; } = new CommunicationSettings();
        public List<PortSourceMappingSettings> Mappings { get; set; } = new List<PortSourceMappingSettings>();
    }

    [Serializable]
    public class PortSourceMappingSettings : INotifyPropertyChanged
    {
        public string Name { get; set; }
        /// <summary>
        /// Zero-based character position where the field starts in a received line; Length is how
        /// many characters it takes.
        /// </summary>
        public int Offset { get; set; }
        public int Length { get; set; }
        public bool Trim { get; set; }

        private string _value;

        public string Value
        {
            get => _value;
            // Set by PortSource for each line, raising PropertyChanged so bound views show the
            // latest value.
            internal set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName]string propertyName=null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public override string ToString()
        {
            // For example "Temp @ 4:6 (Trim: True)".
            return $"{Name} @ {Offset}:{Length} (Trim: {Trim})";
        }
    }
}
