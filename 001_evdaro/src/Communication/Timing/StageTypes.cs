namespace evdaro.Communication.Timing;

/// <summary>
/// Start comes first, so its implicit value is 0.
/// </summary>
public enum StageTypes
{
    Start, Finish
}
