/*
 * Reads text lines from a communication port and cuts each into named fixed-width fields. Start
 * builds the port from the Port settings, subscribes to its line event and connects; Stop
 * unsubscribes, disconnects and disposes it, and requires Start to have run first. For each line
 * received while enabled, every mapping takes Length characters from Offset, optionally trims
 * them, and stores the result both in the response's Mappings by name and in the mapping's own
 * Value, which notifies listeners. The new response then replaces Result, raises change
 * notifications and is saved in the RenderManager's globals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using evdaro.Communication;
using evdaro.Extensions;
using ScreensServer.Presentation;

namespace ScreensInternals.Sources;

public class PortSource : SourceBase
{
    private readonly PortSourceSettings _settings;
    private PortSourceResponse _result;
    private CancellationTokenSource _cancellationTokenSource;
    private evdaro.Communication.Communication _port;
    private readonly RenderManager _renderManager;

    public PortSourceSettings Settings => _settings;
    public override SourceBaseSettings BaseSettings => Settings;
    public override SourceBaseData ResultBase => Result;

    public PortSource(PortSourceSettings settings, RenderManager renderManager)
    {
        _settings = settings;
        _renderManager = renderManager;
    }

    public override void Start()
    {
        _cancellationTokenSource = new CancellationTokenSource();

        Port = new evdaro.Communication.Communication(Settings.Port);
        Port.BytesReceived += PortOnBytesReceived;
        Port.LineReceived += PortOnLineReceived;

        Port.Connect();
    }
    
    public override void Stop()
    {
        Port.LineReceived -= PortOnLineReceived;
        Port.Disconnect(false);
        Port.Dispose();
        _cancellationTokenSource.Cancel();
    }

    private void PortOnBytesReceived(object sender, BytesReceivedEventArgs e)
    {
    }

    private void PortOnLineReceived(object sender, LineReceivedEventArgs e)
    {
        if (!Settings.Enabled)
            return;

        var stopwatch = Stopwatch.StartNew();
        var now = DateTime.Now;

        var result = new PortSourceResponse
        {
            UpdatedAt = now,
            Line = e.Line,
            IsSuccess = true
        };

        IDictionary<string, object> expando = (IDictionary<string, object>)result.Mappings;
        foreach (var mapping in Settings.Mappings)
        {
            // Offsets past the line end give a shorter or empty string, not an error; for "AB 123
            // X" with Offset 3 and Length 3 the value is "123".
            var value = new string(e.Line.Skip(mapping.Offset)?.Take(mapping.Length).ToArray());

            value = mapping.Trim ? value?.Trim() : value;
            
            // A mapping name used twice keeps the later value.
            expando[mapping.Name] = value;
            mapping.Value = value;
        }
        
        result.ValueText = $"{e.Line.Length} bytes parsed";

        result.Duration = stopwatch.Elapsed;
        Result = result;
        OnPropertyChanged(nameof(Result));
        OnPropertyChanged(nameof(ResultBase));
        _renderManager.SaveSourceResultInGlobals(this);
    }

    public PortSourceResponse Result                                
    {
        get => _result;
        set => _result = value;
    }

    public evdaro.Communication.Communication Port
    {
        get => _port;
        set => _port = value;
    }

    public void Dispose()
    {
    }
}
