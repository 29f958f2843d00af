/*
 * Reads CPU, GPU, network and processor details from the registered ISystemInfo service and stores
 * them as one object inside a single-element array on the output node. Nothing is written when the
 * service is absent.
 */
using System.Text.Json.Nodes;
internal sealed class Hardware : DiagnosticCollector
{
    public Hardware(JsonObject output) : base(output)
    {
    }

    public override void Collect()
    {
        // Because `as` is used, a missing service and a service of another type both give null and
        // end the method early.
        var systemInfo = ServiceLocator.Instance.GetService(typeof(ISystemInfo)) as ISystemInfo;

        if (systemInfo == null)
        {
            return;
        }

        var value = new JsonObject();

        value.AddText(StringDecoder.Decode(StringTable.Get(44772), 60445), systemInfo.CpuId);
        value.AddText(StringDecoder.Decode(StringTable.Get(44729), 61424), systemInfo.GpuName);
        value.AddText(StringDecoder.Decode(StringTable.Get(44625), 57893), systemInfo.NetworkAddress);
        value.Add(StringDecoder.Decode(StringTable.Get(41230), 59941), systemInfo.MacAddresses);
        value.Add(StringDecoder.Decode(StringTable.Get(44678), 62020), systemInfo.ProcessorCount);
        value.Add(StringDecoder.Decode(StringTable.Get(40186), 58438), systemInfo.ProcessorSpeed);

        OutputNode.Add(StringDecoder.Decode(StringTable.Get(44833), 58318), new JsonObject[] { value });
    }
}
