/*
 * Settings for a caller-driven FDS MLED board: serial line framing with STX and LF, ISO-8859-1
 * text, brightness and an optional default color tag. Columns follow the module count, so 3
 * modules give 8 big and 16 small columns.
 */
namespace evdaro.Communication.Display.Mled;

[Serializable]
public class FdsMledDisplaySettings : DisplaySettings, IFdsSettings
{
    public int BigRows => ModulesVertical;
    public int BigColumns => (int)((float)ModulesHorizontal / 3 * 8);
    public int SmallColumns => BigColumns * 2;
    public int ModulesHorizontal { get; set; } = 3;
    public int ModulesVertical { get; set; } = 1;
    public MledBrightness Brightness { get; set; } = MledBrightness.Bright;
    public MledColor? DefaultColor { get; set; }

    public FdsMledDisplaySettings()
    {
        this.Encoding = "ISO-8859-1";
        this.Layer = Layer.Serial;
        this.Serialization = Serialization.Lines;
        //8-Bit character framing: Start of Text
        this.LineBegin = new List<byte> {0x02}; //[Start-of-Text]

        //8-Bit character framing: Line Feed
        this.LineEnd = new List<byte> { 0x0A }; //[Line-Feed]
    }
}
