/*
 * Reads '@'-separated records from a tag reader and turns them into passings and start impulses.
 * Each line is split into time, type, flag and data columns. An "epc" record becomes a passing on
 * channel "F" for the tag after the comma. A "gunStartTime" record becomes an impulse on channel
 * "M". In both cases the time of day comes from ParseAbsoluteTime, which reads it from the text
 * after the '_' in a date-time value.
 */
using System;
using System.Globalization;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Feibot;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.Feibot;

public class FeibotReader : Timing
{
  #region Properties

  private FeibotReaderTimingSettings settings;
  private CultureInfo cInvariant;

  public FeibotReaderTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }

  #endregion


  #region Constructor and Destructor

  public FeibotReader(FeibotReaderTimingSettings settings): base(settings)
  {
    this.Settings = settings;
    this.cInvariant = new CultureInfo("en-US");
  }

  #endregion


  #region Properties Senders

  // none

  #endregion


  #region Properties Receivers

  public override bool SupportsFlanke => false;

  #endregion


  #region Methods
  // ---------------------------- Outgoing
  // none

  // ---------------------------- Incoming
  public override void OnLineReceived(LineReceivedEventArgs e)
  {
    ParseLine(e.Line);
    base.OnLineReceived(e);
  }

  public override bool ParseLine(string line)
  {
    // Protocol: https://www.manualslib.com/manual/1806751/Feibao-Agent-System.html?page=9#manual

    var cols = line.Split(new[] { "@" }, StringSplitOptions.None);
    // Lines with fewer than four columns return false without raising anything.
    if (cols.Length < 4)
    {
      return false;
    }

    string time = cols[0];
    string type = cols[1];
    string countryflag = cols[2];
    string data = cols[3];

    // Type matching ignores case, so "EPC" and "epc" are handled alike.
    if (type.Equals("epc", StringComparison.CurrentCultureIgnoreCase))
    {
      // The data must contain a comma. The text before it is the date-time, and the trimmed text
      // after it is the tag.
      var index = data.IndexOf(",");
      string strtime = data.Substring(0, index);
      DateTime dt;
      Time timing;
      ParseAbsoluteTime(strtime, out dt, out timing);
      PassingEventArgs pea = new PassingEventArgs(data.Substring(index+1).Trim(), timing);
      pea.ChannelType = ChannelTypes.Regular;
      pea.Channel = "F";
      OnPassingReceived(pea);
      return true;
    }

    if (type.Equals("gunStartTime", StringComparison.CurrentCultureIgnoreCase))
    {
      DateTime dt2;
      Time timing2;
      ParseAbsoluteTime(data, out dt2, out timing2);
      ImpulseEventArgs iea = new ImpulseEventArgs();
      iea.Timestamp = timing2;
      iea.Channel = ("M");
      iea.ChannelType = ChannelTypes.Regular;
      OnImpulseReceived(iea);
      return true;
    }

    return false;
  }

  private void ParseAbsoluteTime(string text, out DateTime absoluteTime, out Time timestamp)
  {
    //  2025-06-18_19:07:31.943
    var i = text.IndexOf("_");
    // The part before '_' is split on '-' into year, month and day, each of which must parse as an
    // integer or int.Parse throws.
    var p1 = text.Substring(0, i).Split("-", StringSplitOptions.None);
    absoluteTime = new DateTime(int.Parse(p1[0]), int.Parse(p1[1]), int.Parse(p1[2]));
    // Exactly 12 characters after '_' are read, the length of hh:mm:ss.fff; a shorter tail makes
    // Substring throw.
    var st = text.Substring(i +1, 12);
    timestamp = Time.ParseTimeOfDay(st);
  }
  #endregion
}
