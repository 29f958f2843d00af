using System;

namespace evdaro.Communication;

/// <summary>
/// Pin change data. Port is not set by the constructor and stays null until a relay assigns it.
/// </summary>
public class SerialPinChangedEventArgs : EventArgs
{
    // Excerpt from System.IO.Ports.SerialPinChange
    // Summary:
    //     Specifies the type of pin that produced the event.
    public enum SerialPins
    {
        // Summary:
        //     The Clear to Send (CTS) pin was enabled.
        CtsChanged = 8,
        // Summary:
        //     The Data Set Ready (DSR) pin was enabled.
        DsrChanged = 16,
        // Summary:
        //     The Carrier Detect (CD) pin was enabled.
        CDChanged = 32,
        // Summary:
        //     The break state was detected.
        Break = 64,
        // Summary:
        //     The ring indicator pin was enabled.
        Ring = 256,
    }

    object port;
    private SerialPins pin;
    private bool isSet;

    public object Port { get => port; set => port = value; }
    public SerialPins Pin { get => pin; set => pin = value; }
    public bool IsSet { get => isSet; set => isSet = value; }

    /// <summary>
    /// IsSet tells whether the pin went active or inactive.
    /// </summary>
    public SerialPinChangedEventArgs(SerialPins pin, bool isSet)
    {
        this.Pin=pin;
        this.IsSet=isSet;
    }
}
