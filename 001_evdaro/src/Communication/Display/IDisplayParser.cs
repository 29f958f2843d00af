using evdaro.Competition;

namespace evdaro.Communication.Display;

public interface IDisplayParser
{
    string GetString(string line);

    /// <summary>
    /// Null rank or bib means that field is absent from the output.
    /// </summary>
    string GetString(int? rank, int? bib, Time time, Precision precision);
}
