/*
 * Default settings for the decoder: CR LF terminated lines over a serial port at 9600 baud. TCP
 * client port 21968 is also filled in for use when Layer is changed to TcpClient.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Serial;
using evdaro.Communication.Tcp;
using evdaro.Extensions;

#nullable disable
namespace evdaro.Communication.Timing.Microgate;

[Serializable]
public class MicrogateRei2ProtocolTimingSettings: TimingSettings
{
  public static TimingSettings GetDefaultSettings()
  {
    return new MicrogateRei2ProtocolTimingSettings()
    {
      Serialization = Serialization.Lines,
      LineEnd = new() { 13, 10 },
      Layer = Layer.Serial,
      Serial = new SerialPortSettings()
      {
        Baudrate = 9600
      },
      TcpClient = new TcpClientSettings()
      {
        RemotePort = 21968
      },
    };
  }

  #region Properties

  // none

  #endregion


  #region Constructor and Destructor

  public MicrogateRei2ProtocolTimingSettings()
  {
  }

  #endregion
  /// <summary>
  /// These names equal the ids the parser produces for passages 0, 255 and 1 to 3.
  /// </summary>
  public static string DefaultRecordingChannels { get; set; } = "START STOP LAP1 LAP2 LAP3";

  public static string DefaultBibChannels { get; set; } = "START STOP LAP1 LAP2 LAP3";
}
