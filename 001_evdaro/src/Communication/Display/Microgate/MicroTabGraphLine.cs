/*
 * Encodes one graphic-board text command: position, combined font and alignment, text, framing,
 * and a 7-bit additive checksum that MicroTabAlphaLine also uses.
 */
using System.Text;

namespace evdaro.Communication.Display.Microgate;

public class MicroTabGraphLine
{
    private readonly MicroTabGraphFonts font;
    private readonly MicroTabGraphAlignments alignment;

    private MicroTabGraphDisplaySettings _displaySettings;

    public int Y { get; set; }
    public MicroTabGraphFonts Font => this.font;
    public MicroTabGraphAlignments Alignment => this.alignment;
    public int X { get; set; }
    public string Text { get; set; }

  

    string Stx = Encoding.ASCII.GetString(new Byte[] { 0x1b });

    string Etx = Encoding.ASCII.GetString(new Byte[] { 0x03 });
 
 

    public MicroTabGraphLine(MicroTabGraphDisplaySettings settings)
    {
        this._displaySettings = settings;
    }

    public MicroTabGraphLine(MicroTabGraphDisplaySettings settings, int x, int y, string text, MicroTabGraphFonts font, MicroTabGraphAlignments alignment)
    {
        this._displaySettings = settings;
        this.X =x;
        this.Y = y;
        this.font = font;
        this.alignment = alignment;
        this.Text = text;
    }

    /// <summary>
    /// Creates a line of data to be displayed by a microgate Tabellone LED
    /// </summary>
    /// <returns></returns>
    public string GetEncapsuledLine()
    {
        // Each coordinate becomes four raw bytes in the machine's byte order, and each byte is
        // cast straight to a char.
        byte[] xBytes = BitConverter.GetBytes(this.X);
        byte[] yBytes = BitConverter.GetBytes(this.Y);

        byte color = 0;
        
        byte temp = (byte)this.Font;
        // Font and alignment are summed as bytes. Both color and this sum are then interpolated as
        // decimal digits, not as raw bytes.
        temp += (byte)this.Alignment;

        // Text longer than 81 characters is cut.
        string text = this.Text.Substring(0, Math.Min(this.Text.Length, 81));
        
        string data = $"{Stx}@S{new string(xBytes.Select(a=>(char)a).ToArray())}{new string(yBytes.Select(a=>(char)a).ToArray())}{color}{temp}{text}{Etx}";
        var checksum = GetChecksum(data);
        data = $"{data}{(char)checksum}";
        return data;
    }

    /// <summary>
    /// Characters above 0x7F, such as high coordinate bytes, count as their multi-byte UTF-8
    /// sequence here. Only the low seven bits of the byte sum are kept; a sum of 300, for example,
    /// gives 300 &amp; 0x7F = 44.
    /// </summary>
    internal static byte GetChecksum(string a)
    {
        int checksum = 0;
        foreach (byte b in Encoding.UTF8.GetBytes(a))
        {
            checksum += b;
        }

        return (byte)(checksum & 0x7F);
    }

    public string GetInformationLine()
    {
        return $"{X}:{Y}={Text} ({Font}, {Alignment})";
    }
}
