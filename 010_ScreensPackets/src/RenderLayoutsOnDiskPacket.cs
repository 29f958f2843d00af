/*
 * Describes layouts under a working directory as a three-level tree: each layout file lists its
 * elements, and each element lists its properties by name and type. Every list starts empty rather
 * than null. Each ToString prints a name and its child count as a one-line summary.
 */
using System;
using System.Collections.Generic;

namespace Screens.Packets
{
    [Serializable]
    public class RenderLayoutsOnDiskPacket
    {
        public string WorkingDirectory { get; set; }
        
        public List<RenderLayoutOnDisk> Layouts { get; set; } = new List<RenderLayoutOnDisk>();

        public override string ToString()
        {
            // For example, a directory holding three layouts prints "dir => 3 Layouts".
            return string.Format("{0} => {1} Layouts", WorkingDirectory, Layouts.Count);
        }
    }
	
	/// <summary>
	/// One layout file and the elements it contains.
	/// </summary>
	[Serializable]
    public class RenderLayoutOnDisk
    {
        public string Filename { get; set; }

        public List<RenderLayoutOnDiskElement> Elements { get; set; } = new List<RenderLayoutOnDiskElement>();

        public override string ToString()
        {
            return string.Format("{0} => {1} Elements", Filename, Elements.Count);
        }
    }
	
	/// <summary>
	/// An element whose type is given as a string, plus its properties.
	/// </summary>
	[Serializable]
    public class RenderLayoutOnDiskElement
    {
        public string ElementName { get; set; }
        
        public string ElementType { get; set; }

        public List<RenderLayoutOnDiskProperty> Properties { get; set; } = new List<RenderLayoutOnDiskProperty>();

        public override string ToString()
        {
            return string.Format("{0} ({1}) => {2} Properties", ElementName, ElementType, Properties.Count);
        }
    }
	
	/// <summary>
	/// The leaf level: property name and type, both plain strings; ToString gives "Name (Type)".
	/// </summary>
	[Serializable]
    public class RenderLayoutOnDiskProperty
    {
        public string PropertyName { get; set; }

        public string PropertyType { get; set; }

        public override string ToString()
        {
            return PropertyName + " (" + PropertyType + ")";
        }
    }


}
