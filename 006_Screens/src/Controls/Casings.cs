namespace Screens.Controls;

/// <summary>
/// Text casing applied to displayed text.
/// </summary>
public enum Casings
{
    AsIs,       // No casing
    Lowercase,  // To Lowercase
    Uppercase   // To Uppercase
}
