/*
 * Records the running operating system's platform, version, service pack and 64-bit flag in an
 * operatingSystem object on the output node.
 */
using System.Text.Json.Nodes;
using System;

internal sealed class OperationSystem : DiagnosticCollector
{
    public OperationSystem(JsonObject output) : base(output)
    {
    }

    public override void Collect()
    {
        var operatingSystem = Environment.OSVersion;

        // A null OSVersion leaves the output untouched.
        if (operatingSystem == null)
        {
            return;
        }

        var b = new JsonObject();

        b.Add("platform", operatingSystem.Platform);
        b.Add("version", operatingSystem.Version);
        b.Add("serivce-pack", operatingSystem.ServicePack);
        b.Add("x64", Environment.Is64BitOperatingSystem);
        
        OutputNode.Add("operatingSystem", b);
    }
}
