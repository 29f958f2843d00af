/*
 * Gathers allowed and blocked name lists from ILicenseLists and IP addresses from ISystemInfo into
 * one object and adds it to the output node. Each service is optional and is looked up on its own.
 */
using System.Text.Json.Nodes;
internal sealed class Network : DiagnosticCollector
{
    public Network(JsonObject output) 
        : base(output)
    {
    }

    public override void Collect()
    {
        var networkInfo = new JsonObject();
        var lists = ServiceLocator.Instance.GetService(typeof(ILicenseLists)) as ILicenseLists;

        if (lists != null)
        {
            networkInfo.AddEntry(StringDecoder.Decode(StringTable.Get(93635), 60054), lists.AllowedNames);
            networkInfo.AddEntry(StringDecoder.Decode(StringTable.Get(93673), 61700), lists.BlockedNames);
        }

        var systemInfo = ServiceLocator.Instance.GetService(typeof(ISystemInfo)) as ISystemInfo;

        if (systemInfo != null)
        {
            networkInfo.AddEntry(StringDecoder.Decode(StringTable.Get(93517), 62870), systemInfo.IpAddresses);
        }

        // The object is added even when neither service is registered, so it may be empty.
        OutputNode.AddEntry(StringDecoder.Decode(StringTable.Get(93546), 61099), networkInfo);
    }
}
