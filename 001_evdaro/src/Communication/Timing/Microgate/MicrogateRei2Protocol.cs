/*
 * Decodes fixed-position records from a timing decoder into impulses. A cursor p walks the record.
 * It checks a start byte and a mode byte, reads the bib and maps the passage number to START, LAPn
 * or STOP. It then reads a ten-digit time of day and raises the impulse.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Timing.Microgate;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.Microgate;

public class MicrogateRei2Protocol : Timing
{
  #region Properties

  private MicrogateRei2ProtocolTimingSettings settings;

  public MicrogateRei2ProtocolTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }

  #endregion


  #region Constructor and Destructor

  public MicrogateRei2Protocol(MicrogateRei2ProtocolTimingSettings settings): base(settings)
  {
    this.Settings = settings;
  }

  #endregion
  public override bool SupportsFlanke => false;

  #region Methods
  // ------------------------- Outgoing
  // none

  // ------------------------- Incoming
  public override void OnLineReceived(LineReceivedEventArgs e)
  {
    GetImpulse(e);
    base.OnLineReceived(e);
  }

  #region Microgate REI2

  private bool GetImpulse(LineReceivedEventArgs e)
  {
    // Records shorter than 50 bytes are ignored; the last field read ends at position 45.
    if (e.Bytes.Length < 50)
    {
      return false;
    }

    int p = 0;

    if (e.Bytes[p++] != 0x10) /*stx*/
    {
      return true;
    }

    p++;
    p++;
    p++;
    p++;

    if (e.Bytes[p++] != 0x4F /*O*/) // seems the decoder is in time mode
    {
      return true;
    }

    p++;
    p++;
    p++;
    p++;
    p++;
    p++;

    int bib;

    // The bib is the text at positions 12 to 16. e.Line and e.Bytes are indexed with the same p,
    // so each character must occupy one byte.
    if (!int.TryParse(e.Line.Substring(p, 5).Trim(), out bib))
    {
      return false;
    }

    p += 5;
    p += 3;
    p += 3;

    String id = "";

    string ChannelName = e.Line.Substring(p, 3).Trim();

    p += 3;
    id = ChannelName;
    string Passage = e.Line.Substring(p, 3).Trim();

    p += 3;
    // The channel name is overwritten by the passage text, so the impulse's channel always comes
    // from the passage field.
    id = Passage;
    int passage;

    // Passage is parsed as decimal and compared with hex literals: 0 gives START, 1 to 240 give
    // LAP1 to LAP240, and 255 gives STOP. Values 241 to 254 and non-numbers keep the trimmed
    // passage text.
    if (int.TryParse(Passage, out passage))
    {
      if (passage == 0x00)
      {
        id = "START";
      }
      else if ((passage >= 0x01) && (passage <= 0xF0))
      {
        id = "LAP" + passage;
      }
      else if (passage == 0xFF)
      {
        id = "STOP";
      }
    }

    if (e.Bytes[p++] != '0')
    {
      return true;
    }

    p++;

    string time = e.Line.Substring(p, 10);
    // Ten digits HHMMSSffff become HH:MM:SS.ffff, e.g. "0905301234" gives "09:05:30.1234"; blanks
    // then turn into zeros.
    time = time.Substring(0, 2) + ":" + time.Substring(2, 2) + ":" + time.Substring(4, 2) + "." + time.Substring(6, 4);
    time = time.Replace(" ", "0");
    Time t1 = Time.ParseTimeOfDay(time);
    p += 10;

    p += 8;

    ImpulseEventArgs iea = new ImpulseEventArgs();
    iea.Bib = bib.ToString();
    iea.BibInteger = bib;
    iea.Timestamp = t1;
    iea.Channel = id;

    OnImpulseReceived(iea);
    return true;
  }
  #endregion

  #endregion
}
