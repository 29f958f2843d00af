/*
 * Receives passings from a data exporter that connects in as a client, either as JSON objects or
 * as semicolon-separated lines, and raises them as impulses or passings. ParseLine sends any line
 * wrapped in braces to ParseJson and splits the rest on ';'. Both paths decide between a marker
 * impulse and a passing. They pick the channel from the timing point name or from the passing and
 * loop ids, as UseTimingPointAsChannel selects.
 */
using System;
using System.Globalization;
using System.Text.Json;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Raceresult;
using evdaro.Competition;
using evdaro.Extensions;

#nullable disable
namespace evdaro.Communication.Timing.Raceresult;

public class RaceresultRawDataExporterTiming : Timing
{
  #region Properties

  private RaceresultRawDataExporterTimingSettings settings;
  private DateTime lastPacket;

  public RaceresultRawDataExporterTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }

  #endregion


  #region Constructor and Destructor

  public RaceresultRawDataExporterTiming(RaceresultRawDataExporterTimingSettings settings): base(settings)
  {
    this.Settings = settings;
  }

  #endregion


  #region Properties Senders

  // none

  #endregion


  #region Properties Receivers
  public override bool SupportsFlanke => false;

  #endregion

  private CultureInfo cInvariant = new CultureInfo("en-US");
  #region Methods
  // ----------------  Outgoing

  // ----------------  Incoming
  public override void OnLineReceived(LineReceivedEventArgs e)
  {
    ParseLine(e.Line);
    base.OnLineReceived(e);
  }

  public override bool ParseLine(string line)
  {
    // Only a line that both starts with '{' and ends with '}' is treated as JSON.
    if (line.StartsWith("{") && line.EndsWith("}"))
    {
      return ParseJson(line);
    }

    var parts = line.Split(new[] { ";" }, StringSplitOptions.None);
    // Lines without ';' are ignored and leave lastPacket unchanged.
    if (parts.Length == 1)
    {
      return false;
    }

    lastPacket = DateTime.Now;

    // ----------------  Fields:
    int index = 0;
    int n = 0;
    // A non-numeric first field makes the line return false.
    if (int.TryParse(parts[index++], out n))
    {
      string bib = parts[index++];
      string busy = parts[index++];
      string time = parts[index++];
      decimal resultDecimal;
      Time resultTime;
      // Both '.' and ',' become the current culture's decimal separator, so "3723.5" and "3723,5"
      // both give 3723.5 seconds. Text that does not parse as a number, such as a clock time, goes
      // to ParseTimeOfDay.
      if (decimal.TryParse(time.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out resultDecimal))
      {
        resultTime = Time.FromSeconds(resultDecimal);
      }
      else
      {
        resultTime =Time.ParseTimeOfDay(time);
      }
      // Lines need at least six fields. From resultKind on, missing fields read as empty, and the
      // two bare increments skip fields 7 and 8.
      string invalid = parts[index++];
      string detection = parts[index++];
      string resultKind = parts.Length > index ? parts[index++] : "";
      index++;
      index++;

      string passingId = parts.Length > index ? parts[index++] : "";
      string loopId = parts.Length > index ? parts[index++] : "";
      bool passingIsStored = false;

      string timingPointName = parts.Length > index ? parts[index++] : "";
      // A line is a marker when detection is "1" and resultKind is "0", or when the bib equals
      // MarkerBib as text.
      if ((detection == "1" && resultKind == "0") || Settings.MarkerBib.ToString() == bib)
      {
        ImpulseEventArgs iea = new ImpulseEventArgs("", resultTime);
        // With UseTimingPointAsChannel, a marker at timing point "Finish" goes to channel
        // "MFinish", while passings there use "Finish".
        iea.Channel = Settings.UseTimingPointAsChannel ? "M"+timingPointName : RaceResult.GetMarkerChannel(passingId, loopId, Settings.DefaultImpulseChannel);
        OnImpulseReceived(iea);
      }
      else
      {
        PassingEventArgs pea = new PassingEventArgs(bib, resultTime);
        pea.Channel = Settings.UseTimingPointAsChannel ? timingPointName : RaceResult.GetPassingsChannel(passingId, loopId, Settings.DefaultPassingChannel);
        pea.IsStoredDetection = passingIsStored;
        OnPassingReceived(pea);
      }

      return true;
    }

    return false;
  }

  public bool ParseJson(string jsonString)
  {
    try
    {
      // System.Text.Json matches property names case-sensitively by default, so JSON keys must
      // match the property names below exactly.
      var record = System.Text.Json.JsonSerializer.Deserialize<RawDataRecord>(jsonString);
      if (record?.Passing != null)
      {
        // Here marker status comes only from Passing.IsMarker; MarkerBib is not consulted.
        if (record.Passing.IsMarker)
        {
          // Time is read as decimal seconds.
          ImpulseEventArgs iea = new ImpulseEventArgs("", Time.FromSeconds(record.Time));
          iea.Channel = Settings.UseTimingPointAsChannel ? "M" + record.TimingPoint : RaceResult.GetMarkerChannel(record.Passing.Channel, record.Passing.LoopID, Settings.DefaultImpulseChannel);
          OnImpulseReceived(iea);
        }
        else
        {
          PassingEventArgs pea = new PassingEventArgs(record.Bib.ToString(), Time.FromSeconds(record.Time));
          pea.Channel = Settings.UseTimingPointAsChannel ? record.TimingPoint : RaceResult.GetPassingsChannel(record.Passing.Channel, record.Passing.LoopID, Settings.DefaultPassingChannel);
          pea.IsStoredDetection = false;
          OnPassingReceived(pea);
        }

        return true;
      }
    }
    catch (Exception)
    {
    }

    // Reached when the JSON has no Passing object or when an exception was thrown inside the try.
    return false;
  }

  [Serializable]
  private class RawDataPosition
  {
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double Altitude { get; set; }
    public string Flag { get; set; }
  }

  /// <summary>
  /// Nested passing object; ParseJson reads its IsMarker, Channel and LoopID.
  /// </summary>
  [Serializable]
  private class RawDataPassing
  {
    public string Transponder { get; set; }
    public RawDataPosition Position { get; set; }
    public int Hits { get; set; }
    public int RSSI { get; set; }
    public double Battery { get; set; }
    public int Temperature { get; set; }
    public int WUC { get; set; }
    public int LoopID { get; set; }
    public int Channel { get; set; }
    public string InternalData { get; set; }
    public int StatusFlags { get; set; }
    public string DeviceID { get; set; }
    public string DeviceName { get; set; }
    public int OrderID { get; set; }
    public int Port { get; set; }
    public bool IsMarker { get; set; }
    public int FileNo { get; set; }
    public int PassingNo { get; set; }
    public int Customer { get; set; }
    public DateTime Received { get; set; }
    public DateTime UTCTime { get; set; }
  }

  /// <summary>
  /// Shape of one JSON record; ParseJson reads Bib, TimingPoint, Time and Passing.
  /// </summary>
  [Serializable]
  private class RawDataRecord
  {
    public int ID { get; set; }
    public int Bib { get; set; }
    public string TimingPoint { get; set; }
    public double Result { get; set; }
    public decimal Time { get; set; }
    public bool Invalid { get; set; }
    public RawDataPassing Passing { get; set; }
  }
  #endregion
}

[System.Serializable]
public class RaceresultRawDataExporterTimingSettings : TimingSettings
{
  #region Properties
  public int MarkerBib { get; set; } = 99999;
  public string DefaultPassingChannel { get; set; } = "";
  public string DefaultImpulseChannel { get; set; } = "";

  /// <summary>
  /// When true, channels come from the timing point name instead of the passing and loop ids.
  /// </summary>
  public bool UseTimingPointAsChannel { get; set; } = false;
 

  /// <summary>
  /// Defaults listen as a TCP server on local port 3602 with CR LF line ends.
  /// </summary>
  public static TimingSettings GetDefaultSettings()
  {
    return new RaceresultRawDataExporterTimingSettings()
    {
      Serialization = Serialization.Lines,
      Layer = Layer.TcpServer,
      TcpServer = new Tcp.TcpServerSettings()
      {
        LocalPort = 3602
      },
      LineEnd = new() { 13, 10 },
    };
  }

  #endregion

  #region Constructor and Destructor

  public RaceresultRawDataExporterTimingSettings()
  {
  }

  #endregion
}
