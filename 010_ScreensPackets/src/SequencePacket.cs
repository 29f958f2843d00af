/*
 * Groups an ordered, observable list of SequenceLayout entries under a sequence name; the list
 * starts empty.
 */
using System;
using System.Collections.ObjectModel;

namespace Screens.Packets
{
    [Serializable]
    public class SequencePacket
    {
        public ObservableCollection<SequenceLayout> Layouts { get; set; } = new ObservableCollection<SequenceLayout>();
        
        public string SequenceName { get; set; }
    }
}
