/*
 * Describes a layout by name and file, the property sets and method calls to apply to its
 * elements, and foreground and background flags. Clone builds new SetPropertyPacket and
 * CallMethodPacket objects, so adding to or removing from the copy's lists leaves the source
 * alone.
 */
using System;
using System.Collections.ObjectModel;

namespace Screens.Packets
{
    [Serializable]
    public class LayoutPacket : BaseLayoutPacket
    {
        /// <summary>
        /// Starts empty; Clone iterates it directly, so it must not be null when Clone runs.
        /// </summary>
        public ObservableCollection<SetPropertyPacket> Properties { get; set; } = new ObservableCollection<SetPropertyPacket>();

        public ObservableCollection<CallMethodPacket> Methods { get; set; } = new ObservableCollection<CallMethodPacket>();

        public string Filename { get; set; }

        public bool IsForegroundLayout { get; set; }

        public bool IsBackgroundLayout { get; set; }

        /// <summary>
        /// Copies Filename, LayoutName and both flags, but BypassHistory stays false; child copies
        /// take only element, name and value fields, so their LayoutName and BypassHistory stay at
        /// defaults.
        /// </summary>
        public LayoutPacket Clone()
        {
            LayoutPacket clone = new LayoutPacket
            {
                Filename = Filename,
                LayoutName = LayoutName,
                IsForegroundLayout = IsForegroundLayout,
                IsBackgroundLayout = IsBackgroundLayout
            };

            foreach (var prop in Properties)
            {
                clone.Properties.Add(new SetPropertyPacket
                {
                    ElementName = prop.ElementName,
                    PropertyName = prop.PropertyName,
                    Value = prop.Value
                });
            }

            foreach (CallMethodPacket method in Methods)
            {
                clone.Methods.Add(new CallMethodPacket
                {
                    ElementName = method.ElementName,
                    MethodName = method.MethodName,
                    Values = method.Values
                });
            }

            return clone;
        }
    }
}
