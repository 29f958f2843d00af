/*
 * Turns changes on the serial port's DSR, CTS and CD control lines into timing impulses. Each pin
 * change is mapped to the channel name set in the settings. It is then stamped with the local
 * clock and raised as an impulse before the base handler sees the event.
 */
using System;
using evdaro.Communication;
using evdaro.Communication.Timing.Evdaro;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.Evdaro;

public class EvdaroSerialPortTiming : Timing
{
  #region Properties
  private EvdaroSerialPortTimingSettings settings;

  public EvdaroSerialPortTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }


  #endregion


  #region Constructor and Destructor

  public EvdaroSerialPortTiming(EvdaroSerialPortTimingSettings settings): base(settings)
  {
    this.Settings = settings;
  }

  #endregion

  /// <summary>
  /// True because each impulse records whether the line was set or released.
  /// </summary>
  public override bool SupportsFlanke => true;

  #region Methods

  // ------------------ Outgoing
  // none

  // ------------------ Incoming
  public override void OnSerialPinChanged(SerialPinChangedEventArgs e)
  {
    string channel;
    switch (e.Pin)
    {
      case SerialPinChangedEventArgs.SerialPins.DsrChanged:
        channel = Settings.DatasetReadyChannel;
        break;
      case SerialPinChangedEventArgs.SerialPins.CtsChanged:
        channel = Settings.ClearToSendChannel;
        break;
      case SerialPinChangedEventArgs.SerialPins.CDChanged:
        channel = Settings.CarrierDetectedChannel;
        break;
      default:
        // Any other pin throws before an impulse is raised or the base handler runs.
        throw new ArgumentOutOfRangeException();
    }
    ImpulseEventArgs iea = new ImpulseEventArgs();
    iea.FlankeIsReleased = !e.IsSet;
    iea.Channel = channel;
    // The pin event carries no time of its own, so the timestamp is read from the clock when this
    // handler runs.
    iea.Timestamp = Clock.TimeNow;
    OnImpulseReceived(iea);
    base.OnSerialPinChanged(e);
  }
  #endregion
}
