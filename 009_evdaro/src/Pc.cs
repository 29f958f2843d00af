/*
 * Writes total and free memory from ISystemInfo directly onto the output node rather than into a
 * nested object, and writes nothing when that service is not registered.
 */
using System.Text.Json.Nodes;
internal sealed class Pc : DiagnosticCollector
{
    public Pc(JsonObject output) : base(output)
    {
    }

    public override void Collect()
    {
        var systemInfo = ServiceLocator.Instance.GetService(typeof(ISystemInfo)) as ISystemInfo;

        if (systemInfo == null)
        {
            return;
        }

        OutputNode.Add(StringDecoder.Decode(StringTable.Get(90706), 63135), systemInfo.TotalMemory);
        OutputNode.Add(StringDecoder.Decode(StringTable.Get(90644), 58954), systemInfo.FreeMemory);
    }
}
