/*
 * Default settings for the fixed-column line protocol: lines end in CR LF and arrive over a serial
 * port at 9600 baud.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Serial;
using evdaro.Communication.Timing.Fds;

#nullable disable
namespace evdaro.Communication.Timing.Fds;

[Serializable]
public class FdsProtocolTimingSettings: TimingSettings
{
  /// <summary>
  /// Space-separated lists of channel names, here the four channels 0 to 3.
  /// </summary>
  public static string DefaultRecordingChannels { get; set; } = "0 1 2 3";

  public static string DefaultBibChannels { get; set; } = "0 1 2 3";

  public static TimingSettings GetDefaultSettings()
  {
    return new FdsProtocolTimingSettings()
    {
      Serialization = Serialization.Lines,
      LineEnd = new() { 0x0D, 0x0A },
      Layer = Layer.Serial,
      Serial = new SerialPortSettings()
      {
        Baudrate = 9600
      }
    };
  }

  #region Properties

  // none

  #endregion


  #region Constructor and Destructor

  public FdsProtocolTimingSettings()
  {
  }

  #endregion
}
