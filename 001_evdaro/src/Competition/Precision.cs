namespace evdaro.Competition;

/// <summary>
/// Ordered from coarsest to finest, so comparing values compares precision.
/// </summary>
public enum Precision
{
    Seconds,
    Tenths,
    Hundredths,
    Thousandths,
    Tenthousandths
}
