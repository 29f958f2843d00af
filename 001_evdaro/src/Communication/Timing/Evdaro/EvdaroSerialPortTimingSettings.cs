/*
 * Settings for the control-line timing: the channel name given to impulses from each pin, and a
 * factory whose defaults use byte serialization over a serial port at 2400 baud.
 */
using System;
using evdaro.Communication.Serial;
using evdaro.Communication;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.Evdaro;

[Serializable]
public class EvdaroSerialPortTimingSettings : TimingSettings
{
  /// <summary>
  /// These names are copied as they are into each impulse, so changing one renames that channel for
  /// everything downstream.
  /// </summary>
  public string DatasetReadyChannel { get; set; } = "DSR";
  public string ClearToSendChannel { get; set; } = "CTS";
  public string CarrierDetectedChannel { get; set; } = "CD";
  public static TimingSettings GetDefaultSettings()
  {
    return new EvdaroSerialPortTimingSettings()
    {
      Serialization = Serialization.Bytes,
      Layer = Layer.Serial,
      Serial = new SerialPortSettings()
      {
        Baudrate = 2400
      }
    };
  }

  #region Properties

  // none

  #endregion


  #region Constructor and Destructor

  public EvdaroSerialPortTimingSettings()
  {
  }

  #endregion
}
