/*
 * Handles an '@'-separated text protocol from a timing system that connects in as a client.
 * ParseLine answers "Pong" messages with an acknowledgement. For "Store" messages it raises a
 * passing for each record and then acknowledges the batch. The settings class defaults to a TCP
 * server on local port 3097.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.MyLaps;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.MyLaps;

public class MyLapsTimingScoring : Timing
{
  #region Properties
  private MyLapsTimingScoringTimingSettings settings;

  public MyLapsTimingScoringTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }

  #endregion


  #region Constructor and Destructor
  public MyLapsTimingScoring(MyLapsTimingScoringTimingSettings settings): base(settings)
  {
    this.Settings = settings;
  }
  #endregion

  public override bool SupportsFlanke => false;

  #region Methods
  // ------------------  Outgoing

  // ------------------  Incoming
  public override void OnLineReceived(LineReceivedEventArgs e)
  {
    ParseLine(e.Line);
    base.OnLineReceived(e);
  }

  public override bool ParseLine(string line)
  {
    line = line.Trim();
    var parts = line.Split(new[] { "@" }, System.StringSplitOptions.None);
    if (parts.Length >= 2)
    {
      switch (parts[1])
      {
        case "Pong":
          SendEncapsulated("IDCamPro@AckPong@");
          break;
        case "Store":
          string channel = parts[0];
          // Records sit between the command and the last two fields. For example,
          // "C@Store@r1@r2@7@" splits into six parts, so i covers r1 and r2 and the ack echoes
          // "7".
          for (int i = 2; i < parts.Length - 2; i++)
          {
            string r = parts[i];
            // Shorter records are skipped; a record holds a 7-character tag followed by a
            // 12-character time of day.
            if (r.Length >= 20)
            {
              string tag = r.Substring(0, 7);
              Time time = Time.ParseTimeOfDay(r.Substring(7, 12));
              PassingEventArgs pea = new PassingEventArgs(tag, time);
              pea.Channel = channel;
              OnPassingReceived(pea);
            }
          }
          // The acknowledgement is sent even when no record in the batch was long enough to use.
          SendEncapsulated(parts[0] + "@AckStore@" + parts[parts.Length - 2]);
          break;
      }
    }
    return true;
  }
  #endregion
}

[System.Serializable]
public class MyLapsTimingScoringTimingSettings : TimingSettings
{
  #region Properties

  // none

  #endregion


  #region Constructor and Destructor

  public MyLapsTimingScoringTimingSettings()
  {
  }

  #endregion
  public static TimingSettings GetDefaultSettings()
  {
    return new MyLapsTimingScoringTimingSettings()
    {
      Serialization = Serialization.Lines,
      LineEnd = new() { 13, 10 },
      Layer = Layer.TcpServer,
      TcpServer = new Tcp.TcpServerSettings()
      {
        LocalPort = 3097
      }
    };
  }
}
