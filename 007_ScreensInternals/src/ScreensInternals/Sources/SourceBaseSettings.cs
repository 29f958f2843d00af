/*
 * Common source settings: an enabled flag, on by default, and a display name.
 */
using System.Text.Json.Serialization;
using evdaro.Wpf;

namespace ScreensInternals.Sources;

[Serializable]
public abstract class SourceBaseSettings
{
    public bool Enabled { get; set; } = true;

    public string Name { get; set; } = "New Source";
}
