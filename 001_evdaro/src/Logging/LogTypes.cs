namespace evdaro.Logging;

/// <summary>
/// Implicit numbering; appending keeps the existing values stable.
/// </summary>
public enum LogTypes
{
    Information, Success, Warning, Error, Exception, Raw, Debug, Trace
}
