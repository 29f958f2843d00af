namespace evdaro.Communication.Display.Daldemex;

/// <summary>
/// Numeric values select the display format and must stay stable.
/// </summary>
public enum DaldemexGazDlineModes
{
    HoursMinutesSeconds = 0,
    HourMinutesSecondsTenth = 1,
    MinutesSecondsHundreths = 2,
    BibRank = 3
}
