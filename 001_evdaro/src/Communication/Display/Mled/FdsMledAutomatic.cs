/*
 * Refreshes an FDS MLED board from a background thread started in the constructor, not on caller
 * requests. Each pass builds framed lines for Settings.Mode, or gets them from the subclass
 * through GetCustomLines, and sends them when they changed or a second has passed. The loop wakes
 * every 100 ms, or at once after SignalChange, so callers update Settings and signal rather than
 * send.
 */
using System.Threading;
using evdaro.Communication;
using evdaro.Extensions;

namespace evdaro.Communication.Display.Mled;

public abstract class FdsMledAutomatic : Display
{
    private readonly AutomaticMledDisplaySettings settings;
    public AutomaticMledDisplaySettings Settings => this.settings;
    /// <summary>
    /// Starts signaled so the first wait returns at once and the board is drawn immediately.
    /// </summary>
    private readonly AutoResetEvent signalHandler = new AutoResetEvent(true);

    public FdsMledAutomatic(AutomaticMledDisplaySettings settings) : base(settings)
    {
        this.settings = settings;

        var thread = new Thread(Run) { IsBackground = true };
        thread.Start();
    }

    /// <summary>
    /// Does nothing: all output comes from the Run loop.
    /// </summary>
    public override void SendWhenNeeded(string line)
    {
    }

    private void Run(object data)
    {
        DateTime _lastDate = DateTime.MinValue;
        string _lastText = "";

        while (true)
        {
            try
            {
                // The timeout keeps the clock and the one-second repeat running even without
                // signals.
                signalHandler.WaitOne(TimeSpan.FromMilliseconds(100));
                DateTime now = DateTime.Now;
                string lines = "";

                string mc = "";
                switch (this.Settings.Mode)
                {
                    case MledMode.Clear:

                        for(int y = 1; y <= 3; y++)
                        {
                            var line = "".TrimPad(this.Settings.BigColumns, TextAlignment.Left);  
                            lines += GetLine(y, line);
                        }

                        break;
                    case MledMode.Test:
                        mc = "";
                        for (int i = 0; i < this.Settings.BigColumns; i++)
                        {
                            // Columns cycle through the digits 1 to 9 and then 0, each behind the
                            // color tag of that number, so 10 columns read 1234567890.
                            int x = (i + 1) % 10;
                            mc += FdsMledLine.StartColor((MledColor)x) + x;
                        }
                        lines += GetLine(1, mc);
                        break;
                    case MledMode.Clock:
                        lines += GetLine(1,
                            FdsMledLine.StartColor(this.Settings.DefaultColor) +
                            now.ToString(now.Second % 2 == 0
                                ? "HH mm"
                                : "HH:mm").TrimPad(this.Settings.BigColumns, TextAlignment.Center));
                        break;
                    case MledMode.Custom:
                        lines = GetCustomLines();
                        break;
                    case MledMode.Text:
                        var texts = (this.Settings.Text??"").Split(System.Environment.NewLine).ToList();
                        // Exactly two lines of Text go to rows 2 and 3 at SmallColumns width. Any
                        // other count shows only the first line, on row 1 at BigColumns width.
                        if(texts.Count == 2)
                        {
                        lines += GetLine(2, FdsMledLine.StartColor(this.Settings.DefaultColor) +  texts[0].TrimPad(this.Settings.SmallColumns, TextAlignment.Center));
                        lines += GetLine(3, FdsMledLine.StartColor(this.Settings.DefaultColor) + texts[1].TrimPad(this.Settings.SmallColumns, TextAlignment.Center));
                        }
                        else
                        {
                             lines += GetLine(1, (texts.FirstOrDefault()??"").TrimPad(this.Settings.BigColumns, TextAlignment.Center));
                        }
                        break;
                    default:
                        // The general catch below swallows this exception, so an unknown mode
                        // simply retries on every pass.
                        throw new ArgumentOutOfRangeException();
                }

                // Only Custom can leave this empty; the other modes always add framed lines.
                if (lines.IsNullOrEmpty()) continue;

                if (now.Subtract(_lastDate).TotalSeconds >= 1 || lines != _lastText)
                {
                    _lastDate = now;
                    _lastText = lines;
                    // The last-sent state updates even while disconnected, so after reconnecting,
                    // unchanged content waits for the one-second repeat.
                    if (this.ConnectionState == ConnectionState.Connected)
                        this.SendPlain(lines);
                }

                Thread.Sleep(1);
            }
            catch (ThreadAbortException)
            {
                break;
            }
             catch (Exception)
            {
            }
        }
    }

    public string GetLine(int lineNumber, string line)
    {
        FdsMledLine mledLine = new FdsMledLine(this.Settings, lineNumber, line);
        
        return mledLine.GetEncapsuledLine();
    }

    public void SignalChange()
    {
        this.signalHandler.Set();
    }

    /// <summary>
    /// Returns already framed lines for Custom mode; null or empty sends nothing.
    /// </summary>
    public abstract string GetCustomLines();
   
}

/// <summary>
/// The loop reads these settings on every pass, so changes to Mode or Text apply on its next
/// wake-up. Frames use ISO-8859-1 with STX and LF markers.
/// </summary>
[Serializable]
public abstract class AutomaticMledDisplaySettings : DisplaySettings, IFdsSettings
{
    public int BigRows => ModulesVertical;
    public int BigColumns => (int)((float)ModulesHorizontal / 3 * 8);
    public int SmallColumns => BigColumns * 2;
    public int ModulesHorizontal { get; set; } = 3;
    public int ModulesVertical { get; set; } = 1;
    public MledBrightness Brightness { get; set; } = MledBrightness.Bright;
    public MledColor StandbyColor { get; set; } = MledColor.Orange;
    public MledColor? DefaultColor { get; set; }
    public MledMode Mode { get; set; }
    public string Text { get; set; } = "";

    public AutomaticMledDisplaySettings()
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
