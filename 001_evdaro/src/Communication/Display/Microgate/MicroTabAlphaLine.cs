/*
 * Models one alphanumeric board command as a row address, a command letter and data. It renders
 * them as ESC, row letter, command, data and 0x03, followed by a checksum taken from
 * MicroTabGraphLine.
 */
using System.Text;

namespace evdaro.Communication.Display.Microgate;

public class MicroTabAlphaLine
{
    private MicroTabAlphaDisplaySettings _displaySettings;
    public int Address { get; set; }
    public string Command { get; set; }
    public string Data { get; set; }
    

    string Stx = Encoding.ASCII.GetString(new Byte[] { 0x1b });

    string Etx = Encoding.ASCII.GetString(new Byte[] { 0x03 });
 
 

    public MicroTabAlphaLine(MicroTabAlphaDisplaySettings settings)
    {
        this._displaySettings = settings;
    }

    public MicroTabAlphaLine(MicroTabAlphaDisplaySettings settings, int address, string command, string data)
    {
        this._displaySettings = settings;
        this.Address = address;
        this.Command = command;
        this.Data = data;
    }

    public static MicroTabAlphaLine CreateString(MicroTabAlphaDisplaySettings settings, int rowNr, int colIndex, string text)
    {
        // Text is cut to 81 characters. The column is written as two digits, so column 5 becomes
        // 05 in front of the text.
        text = text.Substring(0, Math.Min(text.Length, 81));
        return new MicroTabAlphaLine(settings, rowNr, "S",
            $"{colIndex:00}{text}");
    }

    /// <summary>
    /// Creates a line of data to be displayed by a microgate Tabellone LED
    /// </summary>
    /// <returns></returns>
    public string GetEncapsuledLine()
    {
        //linea=in esadecimale 0x41 per linea1... 0x42 per linea2 ...
        char ch = (char)('A' + (Address - 1));
        // Address 1 maps to A and 2 to B. The checksum covers everything from ESC through 0x03 and
        // is appended as a single character.
        var line = $"{Stx}{ch}{Command}{Data}{Etx}";
        var checksum = MicroTabGraphLine.GetChecksum(line);
        line = $"{line}{(char)checksum}";
        return line;
    }

    public string GetInformationLine()
    {
        return $"{Data}: {Command}";
    }
}
