/*
 * Wraps System.IO.Ports.SerialPort as a serializable communication channel with a self-retrying
 * connect, plus a helper that lists serial devices via WMI and the registry. Connect builds the
 * port from the owning Communication's serial settings, hands its stream to the inherited Receive
 * and reports Connected. On any failure it schedules Run, which waits five seconds and calls
 * Reconnect unless Disconnect has set _isDisconnecting in the meantime. Pin changes become the
 * base class's SerialPinChanged events. Disconnect releases the stream and port, passes null to
 * Receive and reports Disconnected unless it is part of a reconnect.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Management;
using System.Threading.Tasks;
using System.Threading;
using evdaro.Logging;

namespace evdaro.Communication.Serial
{
    public class SerialPort : SerializableCommunicationBase
    {
        private readonly Communication _communication;
        private System.IO.Ports.SerialPort _serialPort;

        public SerialPort(Communication communication) : base(communication, communication.Settings, true)
        {
            _communication = communication;
        }

        public override void Connect()
        {
            // Cleared first, so a connect after an earlier Disconnect can schedule retries again.
            _isDisconnecting = false;
            OnConnectionStateChanged(ConnectionState.Connecting);
            try
            {
                _serialPort = new(_communication.Settings.Serial.PortName, _communication.Settings.Serial.Baudrate)
                {
                    DataBits = _communication.Settings.Serial.DataBits,
                    Handshake = _communication.Settings.Serial.Handshake,
                    Parity = _communication.Settings.Serial.Parity,
                    StopBits = _communication.Settings.Serial.StopBits
                };
                _serialPort.PinChanged += SerialPort_PinChanged;
                // With no handshake nothing else drives RTS and DTR, so both are raised or lowered
                // together from UseHardwareHandshakeWhenNone.
                if (_serialPort.Handshake == Handshake.None)
                {
                    _serialPort.RtsEnable = _communication.Settings.Serial.UseHardwareHandshakeWhenNone;
                    _serialPort.DtrEnable = _communication.Settings.Serial.UseHardwareHandshakeWhenNone;
                }
                // Writes that cannot finish within 500 ms throw TimeoutException.
                _serialPort.WriteTimeout = 500;
                _serialPort.Open();
                Receive(_serialPort.BaseStream);
                OnConnectionStateChanged(ConnectionState.Connected);
            }
            catch (Exception)
            {
                // A failure during a concurrent Disconnect schedules no retry; otherwise Run
                // retries on a thread-pool thread and Connect returns at once.
                if (!_isDisconnecting)
                {
                    Task.Run(Run);
                }
            }
        }

        private void SerialPort_PinChanged(object sender, System.IO.Ports.SerialPinChangedEventArgs e)
        {
            // Any exception is swallowed and no event is raised, including the
            // NotSupportedException for an unknown event type and failures on a port already
            // cleared by Disconnect.
            try
            {
                bool value = false;
                // Reports the current level of the line that changed; Ring events are ignored.
                switch (e.EventType)
                {
                    case SerialPinChange.CDChanged:
                        value = _serialPort.CDHolding;
                        break;
                    case SerialPinChange.Break:
                        value = _serialPort.BreakState;
                        break;
                    case SerialPinChange.CtsChanged:
                        value = _serialPort.CtsHolding;
                        break;
                    case SerialPinChange.DsrChanged:
                        value = _serialPort.DsrHolding;
                        break;
                    case SerialPinChange.Ring:
                        return;
                    default:
                        throw new NotSupportedException();
                }
                // The cast keeps the numeric value of SerialPinChange, so SerialPins must use the
                // same value for each pin.
                OnSerialPinChanged(new SerialPinChangedEventArgs((SerialPinChangedEventArgs.SerialPins)e.EventType, value));
            }
            catch (Exception)
            {
            }
        }

        public override void Disconnect(bool isReconnect = false)
        {
            // Set before teardown, so a pending Run or a Connect that fails meanwhile does not
            // reconnect.
            _isDisconnecting = true;
            try
            {
                if (_serialPort != null)
                {
                    _serialPort.PinChanged -= SerialPort_PinChanged;
                }
                // Stream and port are disposed in separate try blocks, so a failure in one still
                // lets the other be released.
                try
                {
                    BaseStream?.Dispose();
                }
                catch (Exception)
                {

                }
                try
                {
                    _serialPort?.Dispose();
                }
                catch (Exception)
                {

                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _serialPort = null;
                Receive(null);
            }

            // Callers that pass isReconnect get no Disconnected event from this teardown.
            if (!isReconnect)
            {
                OnConnectionStateChanged(ConnectionState.Disconnected);
            }
        }

        public override object GetSettings()
        {
            return _communication.Settings;
        }

        /// <summary>
        /// Applies to the open port when there is one; the base class is told in either case.
        /// </summary>
        public override void SetDtr(bool isSet)
        {
            if (_serialPort != null)
            {
                _serialPort.DtrEnable = isSet;
            }
            base.SetDtr(isSet);
        }

        /// <summary>
        /// Rechecks the flag after the five-second wait, so a Disconnect during the wait cancels
        /// the retry.
        /// </summary>
        private void Run()
        {
            Thread.Sleep(5000);
            if (!_isDisconnecting)
                Reconnect();
        }
    }

    public class SerialPortInformation
    {
        public string PortName { get; private set; }
        public string Device { get; private set; }
        public string Manufacturer { get; private set; }

        /// <summary>
        /// Windows-only: walks every Win32_PnPEntity instance through WMI and keeps those in the
        /// ports device class. Any exception, such as a missing property or registry key, is logged
        /// and ends the scan, returning the ports found so far.
        /// </summary>
        public static List<SerialPortInformation> GetSerialPorts()
        {
            List<SerialPortInformation> ports = new List<SerialPortInformation>();
            try
            {
                using (var searcher = new ManagementClass(@"Win32_PnPEntity"))
                {
                    foreach (ManagementObject queryObj in searcher.GetInstances())
                    {
                        // Upper-casing makes the match independent of how WMI cases the GUID.
                        var guid = queryObj.GetPropertyValue("ClassGuid");
                        if (guid == null || guid.ToString().ToUpper() != "{4D36E978-E325-11CE-BFC1-08002BE10318}") // Class Guid == Ports
                        {
                            continue;
                        }

                        string caption = queryObj.GetPropertyValue("Caption").ToString();
                        string manufact = queryObj.GetPropertyValue("Manufacturer").ToString();
                        string pnpid = queryObj.GetPropertyValue("PnpDeviceID").ToString();

                        // Reads PortName from the device's registry parameters, falling back to an
                        // empty string when that value is missing; a missing key makes GetValue
                        // return null, and the ToString call then throws into the catch below.
                        string portnr = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Enum\" + pnpid + @"\Device Parameters", "PortName", "").ToString();

                        // Strips the port suffix, so "USB Serial Device (COM3)" becomes "USB
                        // Serial Device"; the k > 0 test leaves a caption that starts with the
                        // suffix unchanged.
                        int k = caption.IndexOf(" (COM");
                        if (k > 0)
                        {
                            caption = caption.Substring(0, k);
                        }

                        SerialPortInformation si = new SerialPortInformation();
                        si.PortName = portnr;
                        si.Device = caption;
                        si.Manufacturer = manufact;
                        ports.Add(si);

                        Console.WriteLine("-----------------------------------");
                    }

                }
            }
            catch (Exception ex)
            {
                Logging.Logging.Default?.Log(ex,"Unable to retrieve available COM Ports from registry: " + ex.Message);
            }

            return ports;
        }
    }
}
