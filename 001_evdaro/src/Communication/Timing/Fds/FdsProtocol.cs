/*
 * Parses fixed-column text lines from a serial timing device into impulses. A line is ignored if
 * it is too short, does not start with 'T' or has an unknown status character. Each valid line
 * becomes an impulse with bib, channel, time and channel type. That impulse is raised before the
 * base line handler runs.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Serial;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Fds;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.Fds;

public class FdsProtocol : Timing
{
  #region Properties

  private FdsProtocolTimingSettings settings;

  public FdsProtocolTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }

  #endregion


  #region Constructor and Destructor

  public FdsProtocol(FdsProtocolTimingSettings settings): base(settings)
  {
    this.Settings = settings;
  }

  #endregion

  public override bool SupportsFlanke => false;

  #region Methods
  // ------------------------------ Outgoing
  // none

  // ------------------------------ Incoming
  public override void OnLineReceived(LineReceivedEventArgs e)
  {
    GetImpulse(e);
    base.OnLineReceived(e);
  }

  #region FDS
  private bool GetImpulse(LineReceivedEventArgs e)
  {
    // The time field spans columns 16 to 28, so 29 characters is the shortest line that can be
    // read without going out of range.
    if (e.Line.Length < 29)
    {
      return false;
    }

    if (e.Line[0] != 'T')
    {
      return false;
    }

    ChannelTypes type = ChannelTypes.Regular;
    // The second character is a status: '=' marks a duplicate, 'C' a deletion, and 'N', '-', '*'
    // and '+' a regular impulse.
    switch (e.Line[1])
    {
      case 'N':
        type = ChannelTypes.Regular;
        break;
      case '-':
        type = ChannelTypes.Regular;
        break;
      case '*':
        type = ChannelTypes.Regular;
        break;
      case '+':
        type = ChannelTypes.Regular;
        break;
      case '=':
        type = ChannelTypes.Duplicated;
        break;
      case 'C':
        type = ChannelTypes.Deleted;
        break;
      default:
        return false;
    }

    int bib;
    // If columns 3 to 6 don't parse, bib stays 0 and the impulse is raised with bib "0".
    int.TryParse(e.Line.Substring(3, 4), out bib);
    int decoderCode;
    int.TryParse(e.Line.Substring(8, 4), out decoderCode);
    // Columns 13 and 14 hold the channel, trimmed so that " 1" becomes "1".
    var channel = e.Line.Substring(13, 2).Trim();
    var time = Time.ParseTimeOfDay(e.Line.Substring(16, 13));

    ImpulseEventArgs iea = new ImpulseEventArgs();
    iea.Bib = bib.ToString();
    iea.BibInteger = bib;
    iea.Timestamp = time;
    iea.Channel = channel;
    iea.ChannelType = type;

    OnImpulseReceived(iea);

    return false;
  }
  #endregion

  #endregion
}
