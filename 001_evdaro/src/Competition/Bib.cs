using System.Diagnostics.CodeAnalysis;
using System;
using System.Text.RegularExpressions;

namespace evdaro.Competition;

/// <summary>
/// Represents a bib label, which can contain prefix, integer value, and suffix.
/// Value is stored as original string and parsed on creation.  Value can been modified
/// after creation.
/// Provides compare functionality to sort alphanumeric bib values.
/// </summary>
public class Bib
{
    /// <summary>
    /// Gets the original bib string. Can only be set during parsing of original
    /// bib value.  Can be modified after creation of the Bib class object.
    /// </summary>
    /// <value>
    /// The original bib string.
    /// </value>
    public string OriginalBibString { get; internal set; }

    /// <summary>
    /// Gets the prefix (text that appears before the numeric portion of the bib string).
    /// Is setable after creation of Bib class object.
    /// </summary>
    public string Prefix { get; internal set; }

    /// <summary>
    /// Gets the numeric portion of the bib string as an integer value.
    /// Can be modified after creation (set).
    /// </summary>
    /// <value>
    /// The bib integer.
    /// </value>
    public int BibInteger { get; set; }

    /// <summary>
    /// Gets the suffix (text that appears after the numeric value of the bib string). Can be modified after creation.
    /// </summary>
    /// <value>
    /// The suffix.
    /// </value>
    public string Suffix { get; internal set; }

    /// <summary>
    /// Gets a value indicating whether [was parsed successfully] which states whether the
    /// original bib number string was successfully parsed into a Prefix, BibInteger, and Suffix
    /// </summary>
    /// <value>
    ///   <c>true</c> if [was parsed successfully]; otherwise, <c>false</c>.
    /// </value>
    public bool WasParsedSuccessfully { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="Bib"/> class.
    /// </summary>
    private Bib()
    {
    }

    /// <summary>
    /// The pattern is unanchored, so the first run of digits wins: "A12B34" gives prefix "A", 12
    /// and suffix "B", and the second digit run is dropped.
    /// </summary>
    private static Regex matchRegEx = new Regex(@"(\D*)(\d+)(\D*)");
    /// <summary>
    /// Gets the bib from string.
    /// </summary>
    /// <param name="bib">pass in a string to parse.</param>
    /// <returns>Bib.</returns>
    public static Bib FromString(string bib)
    {
        // Null is stored as an empty string, which fails both parses and yields an unparsed bib.
        if (bib == null)
            bib = "";

        try
        {
            // Plain integers, including signed or space-padded ones such as " -5", take this path
            // and leave Prefix and Suffix null.
            if (Int32.TryParse(bib, out int iValue))
                return new Bib() {
                    OriginalBibString = bib,
                    WasParsedSuccessfully = true,
                    BibInteger = iValue
                };
        }
        catch (Exception)
        {
        }

        try
        {
            // \d also matches non-ASCII digits and digit runs of any length; Int32.Parse then
            // throws, and the catch turns that into an unparsed bib.
            System.Text.RegularExpressions.Match match = matchRegEx.Match(bib);
            if (match.Success)
            {
                return new Bib()
                {
                    OriginalBibString = bib,
                    WasParsedSuccessfully = true,
                    Prefix = match.Groups[1].Value,
                    BibInteger = Int32.Parse(match.Groups[2].Value),
                    Suffix = match.Groups[3].Value
                };
            }
        }
        catch (Exception)
        {
        }

        return new Bib()
        {
            OriginalBibString = bib,
            WasParsedSuccessfully = false
        };
    }


    /// <summary>
    /// Returns a <see cref="System.String" /> that represents the parsed version of the bib number.
    /// This string is generated and may differ from the originalBibString if Prefix, BibInteger, or Suffix were modified
    /// compared to when the OriginalBibString was parsed.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
        // Leading zeros are not kept, so "007" reads back as "7". An unparsed bib reads back as
        // "0".
        return $"{Prefix}{BibInteger}{Suffix}";
    }
}
