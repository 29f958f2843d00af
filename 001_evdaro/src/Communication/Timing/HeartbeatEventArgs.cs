/*
 * Event data carrying the time of day of a heartbeat; its Tag can be read anywhere but set only
 * inside the assembly.
 */
namespace evdaro.Communication.Timing;

public class HeartbeatEventArgs : EventArgs
{
    private Competition.Time timeOfDay;
    private object tag;

    public HeartbeatEventArgs(Competition.Time timeOfDay)
    {
        TimeOfDay = timeOfDay;
    }

    public Competition.Time TimeOfDay
    {
        get => this.timeOfDay;
        set => this.timeOfDay = value;
    }

    public object Tag
    {
        get => this.tag;
        internal set => this.tag = value;
    }
}
