/*
 * Serial, line-based settings for the alphanumeric board, with ESC and 0x03 line markers. Columns
 * follow the module count: 3 horizontal modules give 8 big and 16 small columns, and 4 give 10,
 * since 10.67 is truncated.
 */
namespace evdaro.Communication.Display.Microgate;

[Serializable]
public class MicroTabAlphaDisplaySettings : DisplaySettings
{
    public int BigRows => ModulesVertical;
    public int BigColumns => (int)((float)ModulesHorizontal / 3 * 8);
    public int SmallColumns => BigColumns * 2;
    public int ModulesHorizontal { get; set; } = 3;
    public int ModulesVertical { get; set; } = 1;


    public MicroTabAlphaDisplaySettings()
    {
        this.Layer = Layer.Serial;
        this.Serialization = Serialization.Lines;
        this.LineBegin = new List<byte> { 0x1b }; //ESC

        this.LineEnd = new List<byte> { 0x03 }; //EOM

    }
}
