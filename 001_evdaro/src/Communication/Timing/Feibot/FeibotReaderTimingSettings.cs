/*
 * Default settings for the tag reader: records end with byte 59, the ASCII semicolon, and are read
 * as lines over a TCP client connection to RemoteHost on port 3333.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Serial;
using evdaro.Communication.Tcp;

#nullable disable
namespace evdaro.Communication.Timing.Feibot;

[Serializable]
public class FeibotReaderTimingSettings: TimingSettings
{
  public static TimingSettings GetDefaultSettings()
  {
    return new FeibotReaderTimingSettings()
    {
      LineEnd = new() { 59 },
      Serialization = Serialization.Lines,
      Layer = Layer.TcpClient,
      TcpClient = new TcpClientSettings()
      {
        RemoteHost = "IpOfReader",
        RemotePort = 3333
      }
    };
  }

  #region Properties

  // none

  #endregion


  #region Constructor and Destructor

  public FeibotReaderTimingSettings()
  {
  }

  #endregion
}
