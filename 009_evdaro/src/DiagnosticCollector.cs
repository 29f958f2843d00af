using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// One section of the diagnostic report: Collect adds its values to the output node; failures of
/// its parts are kept and written with WriteEntries.
/// </summary>
internal abstract class DiagnosticCollector
{
    private readonly DiagnosticInfoList errors = new DiagnosticInfoList();

    protected DiagnosticCollector(JsonObject output)
    {
        OutputNode = output;
    }

    public JsonObject OutputNode { get; }

    public abstract void Collect();

    protected void AddException(Exception exception)
    {
        errors.Add(CommonHelpers.BuildExceptionReport(exception, bIncludeStackTrace: false));
    }

    protected void WriteEntries(JsonObject node)
    {
        node.AddEntry("errors", errors);
    }
}

/// <summary>
/// The drives of this machine: name, format, size and free space.
/// </summary>
internal sealed class DriveInfoCollector : DiagnosticCollector
{
    public DriveInfoCollector(JsonObject output) : base(output)
    {
    }

    public override void Collect()
    {
        var drives = new DiagnosticInfoList();
        foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady))
        {
            var node = new JsonObject();
            node.AddText("name", drive.Name);
            node.AddText("format", drive.DriveFormat);
            node.Add("size", drive.TotalSize);
            node.Add("free", drive.AvailableFreeSpace);
            drives.Add(node);
        }
        OutputNode.AddEntry("drives", drives);
    }
}

/// <summary>
/// This program: its process and entry assembly.
/// </summary>
internal sealed class AppInfoCollector : DiagnosticCollector
{
    public AppInfoCollector(JsonObject output) : base(output)
    {
    }

    public override void Collect()
    {
        OutputNode.Add("process", CommonHelpers.BuildProcessReport(System.Diagnostics.Process.GetCurrentProcess()));
        var assembly = System.Reflection.Assembly.GetEntryAssembly();
        if (assembly != null)
        {
            OutputNode.Add("assembly", CommonHelpers.BuildAssemblyReport(assembly));
        }
    }
}

/// <summary>
/// Which sections the system report holds (identity, machine, system, hardware, drives, program,
/// network).
/// </summary>
internal class ToggleOptions
{
    public bool IsActive { get; set; }
    public bool LogLocally { get; set; }
    public bool AllowSend { get; set; }
    public bool SendOnSubmit { get; set; }
    public bool ShowUi { get; set; }
    public bool IncludeScreenshot { get; set; }
    public bool AutoRestart { get; set; }
}

/// <summary>
/// How the licence report is written: with the licence details (IsActive), compact, and the
/// counter labels it keeps (all when Tags is empty).
/// </summary>
internal class ReportConfig
{
    public bool IsActive { get; set; }
    public bool IsCompact { get; set; }
    public System.Collections.Generic.List<string> Tags { get; set; }
}
