/*
 * Result of one port line: the raw line plus an ExpandoObject whose members, keyed by mapping
 * name, hold the cut fields.
 */
using System.Dynamic;

namespace ScreensInternals.Sources
{
    public class PortSourceResponse : SourceBaseData
    {
        private string _line;
        dynamic _mappings = new ExpandoObject();

        public string Line
        {
            get => _line;
            set => _line = value;
        }

        public dynamic Mappings
        {
            get => _mappings;
            set => _mappings = value;
        }
    }
}
