/*
 * Combines several timing connections into one event source: each added port gets handlers
 * attached, and each port event is raised again on this object's matching event. The second
 * constructor builds one port per settings object through ITiming.Create. Forwarded heartbeat,
 * channel state, impulse, runtime, total time and speed events keep the port as sender. Passing
 * events pass the sender cast to Timing, and stage events are raised with this object as sender.
 * The public On methods use this object as sender, except the impulse and passing overloads, which
 * take an explicit source or null.
 */
using evdaro.Extensions;

namespace evdaro.Communication.Timing;

public class MultipleTiming : MultipleCommunication
{
    public MultipleTiming()
    {
    }

    /// <summary>
    /// Each settings object must match a registered type in ITiming.Create; ports are added in the
    /// order given.
    /// </summary>
    public MultipleTiming(IEnumerable<ITimingSettings> multipleTimingSettings, List<Type> registeredTimingTypes)
    {
        foreach (var timingSettings in multipleTimingSettings)
        {
            var port = ITiming.Create(timingSettings, registeredTimingTypes);
            AddPort(port);
        }
    }

    public ITimingSettings DefaultTimingSettings => null;

    public void AddPort(ITiming port)
    {
        // Guards against attaching the handlers twice, which would deliver every event twice.
        if (Ports.Contains(port))
        {
            return;
        }

        port.ImpulseReceived += Port_ImpulseReceived;
        port.RuntimeReceived += Port_RuntimeReceived;
        port.TotaltimeReceived += Port_TotaltimeReceived;
        port.ChannelStatesReceived += Port_ChannelStatesReceived;
        port.HeartbeatReceived += Port_HeartbeatReceived;
        port.StageReceived += Port_StageReceived;
        port.PassingReceived += Port_PassingReceived;
        port.SpeedReceived += Port_SpeedReceived;

        // Handlers are attached before the port joins the base collection.
        base.AddPort(port);
    }

    /// <summary>
    /// Takes a Timing rather than an ITiming. After the membership check, the same eight handlers
    /// are detached before the port leaves the base collection.
    /// </summary>
    public void RemovePort(Timing port)
    {
        if (!Ports.Contains(port))
        {
            return;
        }

        port.ImpulseReceived -= Port_ImpulseReceived;
        port.RuntimeReceived -= Port_RuntimeReceived;
        port.TotaltimeReceived -= Port_TotaltimeReceived;
        port.ChannelStatesReceived -= Port_ChannelStatesReceived;
        port.HeartbeatReceived -= Port_HeartbeatReceived;
        port.StageReceived -= Port_StageReceived;
        port.PassingReceived -= Port_PassingReceived;
        port.SpeedReceived -= Port_SpeedReceived;

        base.RemovePort(port);
    }

    private void Port_PassingReceived(object sender, PassingEventArgs e)
    {
        // The cast gives null when the sender is not a Timing.
        OnPassingReceived(sender as Timing, e);
    }

    private void Port_StageReceived(object sender, StageEventArgs e)
    {
        // The port as sender is dropped here, so listeners see this object instead.
        OnStageReceived(e);
    }

    private void Port_HeartbeatReceived(object sender, HeartbeatEventArgs e)
    {
        HeartbeatReceived?.Invoke(sender, e);
    }

    private void Port_ChannelStatesReceived(object sender, ChannelStatesEventArgs e)
    {
        ChannelStatesReceived?.Invoke(sender, e);
    }

    private void Port_ImpulseReceived(object sender, ImpulseEventArgs e)
    {
        ImpulseReceived?.Invoke(sender, e);
    }

    private void Port_RuntimeReceived(object sender, RuntimeEventArgs e) => RuntimeReceived?.Invoke(sender, e);

    private void Port_TotaltimeReceived(object sender, TotaltimeEventArgs e) => TotaltimeReceived?.Invoke(sender, e);

    private void Port_SpeedReceived(object sender, SpeedEventArgs e)
    {
        SpeedReceived?.Invoke(sender, e);
    }

    public event EventHandler<HeartbeatEventArgs> HeartbeatReceived;
    public event EventHandler<ChannelStatesEventArgs> ChannelStatesReceived;
    public event EventHandler<ImpulseEventArgs> ImpulseReceived;
    public event EventHandler<RuntimeEventArgs> RuntimeReceived;
    public event EventHandler<TotaltimeEventArgs> TotaltimeReceived;
    public event EventHandler<StageEventArgs> StageReceived;
    public event EventHandler<PassingEventArgs> PassingReceived;
    public event EventHandler<SpeedEventArgs> SpeedReceived;

    public void OnImpulseReceived(ImpulseEventArgs e)
    {
        // No port source is known, so listeners receive a null sender.
        OnImpulseReceived(null, e);
    }

    public void OnPassingReceived(PassingEventArgs e)
    {
        OnPassingReceived(null, e);
    }

    public void PrintLine(string line)
    {
        // Every port must be a Timing, or Cast throws while the ports are enumerated.
        Ports.Cast<Timing>().ForEach(p => p.PrintLine(line));
    }

    public void OnHeartbeatReceived(HeartbeatEventArgs e)
    {
        HeartbeatReceived?.Invoke(this, e);
    }

    public void OnChannelStatesReceived(ChannelStatesEventArgs e)
    {
        ChannelStatesReceived?.Invoke(this, e);
    }

    public void OnImpulseReceived(Timing source, ImpulseEventArgs e)
    {
        ImpulseReceived?.Invoke(source, e);
    }

    public void OnStageReceived(StageEventArgs e)
    {
        StageReceived?.Invoke(this, e);
    }

    public void OnPassingReceived(Timing source, PassingEventArgs e)
    {
        PassingReceived?.Invoke(source, e);
    }

    public void OnRuntimeReceived(RuntimeEventArgs e)
    {
        RuntimeReceived?.Invoke(this, e);
    }

    public void OnTotaltimeReceived(TotaltimeEventArgs e)
    {
        TotaltimeReceived?.Invoke(this, e);
    }

    public void OnSpeedReceived(SpeedEventArgs e)
    {
        SpeedReceived?.Invoke(this, e);
    }

    public override ICommunicationSettings GetSettings()
    {
        // The combination has no settings of its own, unlike its ports.
        return null;
    }
}
