/*
 * Abstract base for a single device connection that turns received data into timing events. Each
 * On method raises its event with this connection as sender. The heartbeat, channel state, impulse
 * and stage raisers are virtual; the rest are not. Subclasses override ParseLine or ParseBytes,
 * which return false here, and may override PrintLine, which does nothing here.
 */
using System.ComponentModel;

namespace evdaro.Communication.Timing;

public abstract class Timing : Communication, ITiming, ITimingParser
{
    public Timing(TimingSettings settings, ISynchronizeInvoke dispatcher = null)
        : base(settings, dispatcher)
    {
        // Subclasses also assign their own typed Settings property after this constructor runs.
        Settings = settings;
    }

    public abstract bool SupportsFlanke { get; }

    public virtual void PrintLine(string line)
    {
    }

    public event EventHandler<HeartbeatEventArgs> HeartbeatReceived;

    public virtual void OnHeartbeatReceived(HeartbeatEventArgs e)
    {
        HeartbeatReceived?.Invoke(this, e);
    }

    public event EventHandler<ChannelStatesEventArgs> ChannelStatesReceived;

    public virtual void OnChannelStatesReceived(ChannelStatesEventArgs e)
    {
        ChannelStatesReceived?.Invoke(this, e);
    }

    public event EventHandler<ImpulseEventArgs> ImpulseReceived;

    public virtual void OnImpulseReceived(ImpulseEventArgs e)
    {
        ImpulseReceived?.Invoke(this, e);
    }

    public event EventHandler<StageEventArgs> StageReceived;

    public virtual void OnStageReceived(StageEventArgs e)
    {
        StageReceived?.Invoke(this, e);
    }

    public event EventHandler<PassingEventArgs> PassingReceived;

    public void OnPassingReceived(PassingEventArgs e)
    {
        PassingReceived?.Invoke(this, e);
    }

    public event EventHandler<RuntimeEventArgs> RuntimeReceived;

    public void OnRuntimeReceived(RuntimeEventArgs e)
    {
        RuntimeReceived?.Invoke(this, e);
    }

    public event EventHandler<TotaltimeEventArgs> TotaltimeReceived;

    public void OnTotaltimeReceived(TotaltimeEventArgs e)
    {
        TotaltimeReceived?.Invoke(this, e);
    }

    public event EventHandler<SpeedEventArgs> SpeedReceived;

    public void OnSpeedReceived(SpeedEventArgs e)
    {
        SpeedReceived?.Invoke(this, e);
    }

    public override string ToString()
    {
        // Formats Settings; for a TimingSettings this gives the device name, " @ " and the base
        // description.
        return $"{Settings}";
    }

    public virtual bool ParseLine(string line)
    {
        return false;
    }

    public virtual bool ParseBytes(byte[] bytes)
    {
        return false;
    }
}
