/*
 * Talks to a transponder decoder over a semicolon-separated line protocol and turns its passings
 * into passing or impulse events. On each new connection it sends the protocol version and the
 * push mode. In push mode, passings arrive without being asked for. Otherwise, each "PASSINGS"
 * count reply triggers a request for the range not yet received, tracked through lastPassings and
 * overallPassings. Each passing line is split into fields and raised as an impulse if it is a
 * marker, otherwise as a passing.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.Raceresult;
using evdaro.Competition;
using evdaro.Extensions;

#nullable disable
namespace evdaro.Communication.Timing.Raceresult;

public class RaceresultDecoderTiming : Timing
{
    #region Properties

    private RaceresultDecoderTimingSettings settings;
    private DateTime lastPacket;
    /// <summary>
    /// Total count last reported by the decoder, compared with lastPassings, the number of the
    /// newest passing parsed.
    /// </summary>
    private int overallPassings;
    private int lastPassings;

    public RaceresultDecoderTimingSettings Settings
    {
      get => settings;
      set => settings = value;
    }

    #endregion


    #region Constructor and Destructor

    public RaceresultDecoderTiming(RaceresultDecoderTimingSettings settings): base(settings)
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


    #region Methods
    // --------------------------- Outgoing
    // none

    // -------------------------- Incoming
    public override void OnConnectionStateChanged(ConnectionStateChangedEventArgs e)
    {
      // An outgoing connection and a client connecting in are set up the same way.
      if (e.ConnectionState == ConnectionState.Connected)
      {
        HandleConnection();
      }
      base.OnConnectionStateChanged(e);
    }

    public override void OnClientConnectionStateChanged(ClientConnectionStateChangedEventArgs e)
    {
      if (e.ConnectionState == ConnectionState.Connected)
      {
        HandleConnection();
      }
      base.OnClientConnectionStateChanged(e);
    }

    private void HandleConnection()
    {
      // An empty ForceProtocol falls back to "2.6"; the next command sends 1 or 0 for
      // UsePushPassings.
      SendEncapsulated("SETPROTOCOL;" + (Settings.ForceProtocol.IsNullOrEmpty() ? "2.6" : Settings.ForceProtocol));
      SendEncapsulated($"SETPUSHPASSINGS;{(Settings.UsePushPassings == true ? 1 : 0)};0");
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
      ParseLine(e.Line);
      base.OnLineReceived(e);
    }

    public override bool ParseLine(string line)
    {
      var parts = line.Split(new[] { ";" }, StringSplitOptions.None);
      // Lines without ';' are ignored and do not update lastPacket.
      if (parts.Length == 1)
      {
        return false;
      }

      lastPacket = DateTime.Now;

      if (parts[0] == "PASSINGS")
      {
        if (!Settings.UsePushPassings)
        {
          // parts[1] must be an integer, or Int32.Parse throws.
          overallPassings = Int32.Parse(parts[1]);
          int passingsMissing = overallPassings - lastPassings;
          // A count below lastPassings restarts from the first passing; e.g. lastPassings 10 and a
          // count of 4 request "1:4".
          if (passingsMissing < 0)
          {
            lastPassings = 0;
            passingsMissing = overallPassings;
          }
          if (passingsMissing > 0)
          {
            // Requests the missing range; e.g. lastPassings 10 and a count of 15 send "11:15".
            SendEncapsulated((lastPassings + 1).ToString() + ":" + overallPassings.ToString());
          }
        }
      }
      else
      {
        if (parts.Length < 6)
        {
          return false;
        }
        // A leading "#P" shifts every following field by one.
        int index = parts[0].Trim() == "#P" ? 1 : 0;
        int num = 0;
        if (int.TryParse(parts[index++], out num))
        {
          // Keeping the passing number lets the next count request start right after it.
          lastPassings = num;
          string tag = parts[index++];
          string channelId = parts[index++];
          var time = Time.ParseTimeOfDay(parts[index++]);
          string reserved = parts[index++];
          string flag = parts[index++];
          string resultKind = parts.Length > index ? parts[index++] : "";
          string passingIsInvalid = parts.Length > index ? parts[index++] : "";
          // index moves past one field whose value is not kept.
          RaceResult.GetPart(parts, index);
          index++;
          string passingId = parts.Length > index ? parts[index++] : "";
          string loopId = parts.Length > index ? parts[index++] : "";
          // Fields missing at the end of a short line read as empty, so passingIsStored is false
          // when absent.
          bool passingIsStored = (parts.Length > index ? parts[index++] : "") == "1";

          // A passing is a marker when flag is "1" and the result kind is "0", or when its tag
          // equals MarkerBib as text (99999 by default).
          if ((flag == "1" && resultKind == "0") || Settings.MarkerBib.ToString() == tag)
          {
            ImpulseEventArgs iea = new ImpulseEventArgs("", time);
            // The channel is derived from the passing and loop ids, with DefaultImpulseChannel as
            // the fallback.
            iea.Channel = RaceResult.GetMarkerChannel(passingId, loopId, Settings.DefaultImpulseChannel);
            OnImpulseReceived(iea);
          }
          else
          {
            PassingEventArgs pea = new PassingEventArgs(tag, time);
            pea.Channel = RaceResult.GetPassingsChannel(passingId, loopId, Settings.DefaultPassingChannel);
            pea.IsStoredDetection = passingIsStored;
            OnPassingReceived(pea);
          }

          return true;
        }
      }

      return
        false;
    }

    #endregion
  }


[System.Serializable]
  public class RaceresultDecoderTimingSettings : TimingSettings
  {
    public static string DefaultRecordingChannels = "F M ChannelId-LoopId";
    public static string DefaultBibChannels = "F ChannelId-LoopId";

    /// <summary>
    /// Defaults connect as a TCP client to port 3601 with CR LF line ends.
    /// </summary>
    public static TimingSettings GetDefaultSettings()
    {
      return new RaceresultDecoderTimingSettings()
      {
        Serialization = Serialization.Lines,
        Layer = Layer.TcpClient,
        TcpClient = new Tcp.TcpClientSettings()
        {
          RemoteHost = "IpOfDecoder", RemotePort = 3601
        },
        LineEnd = new() { 13, 10 },
      };
    }

    #region Properties

    // none

    #endregion


    #region Constructor and Destructor

    public RaceresultDecoderTimingSettings()
    {
    }

    #endregion
    #region Properties
    public int MarkerBib { get; set; } = 99999;
    /// <summary>
    /// True by default, so no range requests are sent unless this is switched off.
    /// </summary>
    public bool UsePushPassings { get; set; } = true;
    public string ForceProtocol { get; set; } = "";
    public string DefaultPassingChannel { get; set; } = "";
    public string DefaultImpulseChannel { get; set; } = "";
    #endregion
  }
