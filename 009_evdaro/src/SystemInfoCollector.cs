/*
 * Builds one system-information object from identity fields and a set of optional sub-collectors,
 * then attaches it to the output node. Collect resolves ISystemInfo into a field before
 * CollectIdentity reads it. Each enabled sub-collector receives the same object, so all their keys
 * land side by side in it. Each option flag switches on one sub-collector, and they run in the
 * order listed; a failure in one is recorded and the rest still run.
 */
using System.Text.Json.Nodes;
using System;
using System.Collections.Generic;

internal sealed class SystemInfoCollector : DiagnosticCollector
{
    private ToggleOptions _options;
    private ISystemInfo _systemInfo;

    public SystemInfoCollector(JsonObject output, ToggleOptions options) 
        : base(output)
    {
        _options = options;
    }

    public override void Collect()
    {
        // Without options nothing is collected, not even the identity fields.
        if (_options == null)
        {
            return;
        }

        var info = new JsonObject();

        _systemInfo = ServiceLocator.Instance.GetService(typeof(ISystemInfo)) as ISystemInfo;

        CollectIdentity(info);

        var collectors = new List<DiagnosticCollector>();

        if (_options.LogLocally)
        {
            collectors.Add(new Pc(info));
        }

        if (_options.AllowSend)
        {
            collectors.Add(new OperationSystem(info));
        }

        if (_options.SendOnSubmit)
        {
            collectors.Add(new Hardware(info));
        }

        if (_options.ShowUi)
        {
            collectors.Add(new DriveInfoCollector(info));
        }

        if (_options.IncludeScreenshot)
        {
            collectors.Add(new AppInfoCollector(info));
        }

        if (_options.AutoRestart)
        {
            collectors.Add(new Network(info));
        }

        foreach (var collector in collectors)
        {
            try
            {
                collector.Collect();
            }
            catch (Exception exception)
            {
                AddException(exception);
            }
        }

        // Runs after every sub-collector has finished and before the object is attached.
        WriteEntries(info);

        OutputNode.Add(StringDecoder.Decode(StringTable.Get(43315), 61167), info);
    }

    /// <summary>
    /// Writes machine and user identity only when IsActive is set and ISystemInfo is available. An
    /// exception is recorded, and any fields written before it stay in place.
    /// </summary>
    private void CollectIdentity(JsonObject info)
    {
        if (!_options.IsActive)
        {
            return;
        }

        if (_systemInfo == null)
        {
            return;
        }

        try
        {
            info.AddText(StringDecoder.Decode(StringTable.Get(43957), 58225), _systemInfo.OsVersion);
            info.AddText(StringDecoder.Decode(StringTable.Get(82220), 63053), _systemInfo.MachineName);
            info.AddText(StringDecoder.Decode(StringTable.Get(43802), 58717), _systemInfo.UserName);
            info.AddText(StringDecoder.Decode(StringTable.Get(82122), 62390), _systemInfo.ProcessorName);
            info.AddText(StringDecoder.Decode(StringTable.Get(82361), 60029), _systemInfo.MotherboardSerialNumber);
            info.AddText(StringDecoder.Decode(StringTable.Get(45571), 61056), _systemInfo.BiosSerialNumber);
        }
        catch (Exception exception)
        {
            AddException(exception);
        }
    }
}
