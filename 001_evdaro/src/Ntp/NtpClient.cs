/*
 * Implements a one-shot NTP client over UDP and decodes the reply. Every value comes from one
 * shared 48-byte packet buffer. `Connect` fills the buffer with a client request that carries the
 * local time in the transmit field, sends it, and overwrites the same buffer with the server's
 * reply. After that, each property re-decodes its bit field or 64-bit timestamp from the buffer on
 * each read. The delay and offset properties combine the reply's timestamps with
 * `DestinationTimestamp`, which `Connect` sets last, so they only make sense after a successful
 * `Connect`.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace evdaro.Ntp;

/// <summary>
/// Represents an NTP client.
/// </summary>
public class NtpClient
{
    /// <summary>
    /// Serves as both request and reply. `ReceiveFrom` writes the server's packet into this same
    /// array, so every getter reads whichever packet was handled last.
    /// </summary>
    private readonly byte[] _ntpData = new byte[48];

    /// <summary>
    /// Gets the leap indicator.
    /// </summary>
    public LeapIndicator LeapIndicator
    {
        get
        {
            // Bits 7-6 of the first byte, giving a 2-bit value of 0-3, so the default branch is
            // reached only for 3.
            switch ((_ntpData[0] >> 6) & 0x3)
            {
                case 0:
                    return LeapIndicator.NoWarning;
                case 1:
                    return LeapIndicator.LastMinute61;
                case 2:
                    return LeapIndicator.LastMinute59;
                default:
                    return LeapIndicator.Alarm;
            }
        }
    }

    /// <summary>
    /// Gets the version number.
    /// </summary>
    public byte VersionNumber
    {
        // Bits 5-3 of the first byte (mask 0x38). For the request byte 0x1B (00 011 011) this
        // gives 3.
        get { return (byte)((_ntpData[0] & 0x38) >> 3); }
    }

    /// <summary>
    /// Gets the mode.
    /// </summary>
    public Mode Mode
    {
        get
        {
            // Bits 2-0 of the first byte. The request byte 0x1B gives 3 (`Client`), and a reply
            // must give 4 (`Server`) to pass `IsResponseValid`.
            switch (_ntpData[0] & 0x07)
            {
                case 0:
                case 6:
                case 7:
                    return Mode.Unknown;
                case 1:
                    return Mode.SymmetricActive;
                case 2:
                    return Mode.SymmetricPassive;
                case 3:
                    return Mode.Client;
                case 4:
                    return Mode.Server;
                case 5:
                    return Mode.Broadcast;
            }

            return Mode.Unknown;
        }
    }

    /// <summary>
    /// Gets the stratum.
    /// </summary>
    public Stratum Stratum
    {
        get
        {
            var val = _ntpData[1];
            // 0 maps to `Unspecified`, 1 to `PrimaryReference`, 2-15 to `SecondaryReference`, and
            // 16-255 fall through to `Reserved`.
            if (val == 0) return Stratum.Unspecified;
            else if (val == 1) return Stratum.PrimaryReference;
            else if (val <= 15) return Stratum.SecondaryReference;
            return Stratum.Reserved;
        }
    }

    /// <summary>
    /// Gets the poll interval.
    /// </summary>
    public uint PollInterval
    {
        // The byte is a signed base-2 exponent, hence the `sbyte` cast. For example, 0x06 gives
        // 2^6 = 64, while a negative exponent such as 0xFA (-6) gives 0.015625, which the `uint`
        // cast truncates to 0.
        get { return (uint)Math.Pow(2, (sbyte)_ntpData[2]); }
    }

    /// <summary>
    /// Gets the precision.
    /// </summary>
    public double Precision
    {
        // Also a signed exponent, but kept as a double. For example, -20 gives about 9.5e-7
        // seconds.
        get { return Math.Pow(2, (sbyte)_ntpData[3]); }
    }

    /// <summary>
    /// Gets the root delay.
    /// </summary>
    public double RootDelay
    {
        get
        {
            var temp = 0;

            // Assembles bytes 4-7 big-endian as a 16.16 fixed-point number of seconds. For
            // example, 00 01 80 00 is 0x18000, which divided by 0x10000 gives 1.5 s and is
            // returned as 1500 ms.
            temp = (256 * ((256 * ((256 * _ntpData[4]) + _ntpData[5])) + _ntpData[6])) + _ntpData[7];
            return 1000 * (((double)temp) / 0x10000);
        }
    }

    /// <summary>
    /// Gets the root dispersion.
    /// </summary>
    public double RootDispersion
    {
        get
        {
            var temp = 0;

            // Same 16.16 fixed-point decoding as `RootDelay`, applied to bytes 8-11.
            temp = (256 * ((256 * ((256 * _ntpData[8]) + _ntpData[9])) + _ntpData[10])) + _ntpData[11];
            return 1000 * (((double)temp) / 0x10000);
        }
    }

    /// <summary>
    /// Gets the reference ID.
    /// </summary>
    public string ReferenceID
    {
        get
        {
            string val = "";

            // The meaning of bytes 12-15 depends on the stratum. Reserved strata match no case and
            // return the empty string.
            switch (Stratum)
            {
                case Stratum.Unspecified:
                case Stratum.PrimaryReference:
                    // For stratum 0 or 1, the four bytes are taken as characters of a short
                    // identifier code.
                    val += (char)_ntpData[12];
                    val += (char)_ntpData[13];
                    val += (char)_ntpData[14];
                    val += (char)_ntpData[15];
                    break;
                case Stratum.SecondaryReference:
                    switch (VersionNumber)
                    {
                        case 3:
                            // For version 3, the bytes form a dotted IPv4 address, which is then
                            // reverse-resolved through DNS. Any lookup failure yields "N/A" rather
                            // than an exception.
                            string Address = _ntpData[12].ToString() + "." + _ntpData[13].ToString() + "." + _ntpData[14].ToString() + "." + _ntpData[15].ToString();
                            try
                            {
                                val = Dns.GetHostEntry(Address).HostName + " (" + Address + ")";
                            }
                            catch (Exception)
                            {
                                val = "N/A";
                            }
                            break;
                        case 4:
                            // For version 4, eight bytes starting at 12 are decoded as a
                            // timestamp, so the last four overlap the reference timestamp at 16.
                            DateTime time = ComputeDate(GetMilliSeconds(12));
                            TimeSpan offspan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                            val = (time + offspan).ToString();
                            break;
                        default:
                            val = "N/A";
                            break;
                    }
                    break;
            }
            return val;
        }
    }

    /// <summary>
    /// Gets the reference timestamp.
    /// </summary>
    public DateTime ReferenceTimestamp
    {
        get
        {
            // Offsets 16, 24, 32 and 40 are the reference, originate, receive and transmit
            // timestamps. Each is shifted by the machine's current UTC offset, except
            // `OriginateTimestamp`.
            DateTime time = ComputeDate(GetMilliSeconds(16));
            TimeSpan offspan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            return time + offspan;
        }
    }

    /// <summary>
    /// Gets the originate timestamp.
    /// </summary>
    public DateTime OriginateTimestamp
    {
        // Read back without the local offset, because the value the server echoes here is the one
        // `InitializeData` wrote from `DateTime.Now`, which is already local time.
        get { return ComputeDate(GetMilliSeconds(24)); }
    }

    /// <summary>
    /// Gets the receive timestamp.
    /// </summary>
    public DateTime ReceiveTimestamp
    {
        get
        {
            DateTime time = ComputeDate(GetMilliSeconds(32));
            TimeSpan offspan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            return time + offspan;
        }
    }

    /// <summary>
    /// Gets or sets the transmit timestamp.
    /// </summary>
    public DateTime TransmitTimestamp
    {
        get
        {
            DateTime time = ComputeDate(GetMilliSeconds(40));
            TimeSpan offspan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            return time + offspan;
        }
        // Writes the value as an NTP timestamp into bytes 40-47 of the buffer.
        set { SetDate(40, value); }
    }

    /// <summary>
    /// Gets the round-trip delay in milliseconds.
    /// </summary>
    public double RoundTripDelay
    {
        get
        {
            // With client send T1, server receive T2, server send T3 and client receive T4, this
            // computes (T4 - T1) - (T3 - T2). For example, T1=0, T2=110, T3=112 and T4=20 give 20
            // - 2 = 18 ms.
            TimeSpan span = (DestinationTimestamp - OriginateTimestamp) - (TransmitTimestamp - ReceiveTimestamp);
            return span.TotalMilliseconds;
        }
    }

    /// <summary>
    /// Gets the local clock offset.
    /// </summary>
    public double LocalClockOffset
    {
        get
        {
            // Computes ((T2 - T1) + (T3 - T4)) / 2. With the same example values this gives (110 +
            // 92) / 2 = 101 ms.
            var span = (ReceiveTimestamp - OriginateTimestamp) + (TransmitTimestamp - DestinationTimestamp);
            return span.TotalMilliseconds / 2;
        }
    }

    /// <summary>
    /// Gets the destination timestamp.
    /// </summary>
    public DateTime DestinationTimestamp;

    /// <summary>
    /// The UDP port that Connect sends to.
    /// </summary>
    public static int Port { get; set; } = 123;

    private DateTime ComputeDate(ulong milliseconds)
    {
        var span = TimeSpan.FromMilliseconds(milliseconds);
        // NTP counts time from 1900-01-01. The resulting `DateTime` has no kind set.
        var time = new DateTime(1900, 1, 1);

        time += span;

        return time;
    }

    private ulong GetMilliSeconds(byte offset)
    {
        ulong intpart = 0, fractpart = 0;

        // Reads four big-endian bytes of whole seconds, followed by four bytes of binary fraction.
        for (var i = 0; i <= 3; i++)
            intpart = 256 * intpart + _ntpData[offset + i];

        for (var i = 4; i <= 7; i++)
            fractpart = 256 * fractpart + _ntpData[offset + i];

        // Scales the fraction by 1000 / 2^32 and truncates. For example, seconds = 1 and fraction
        // 0x80000000 give 1000 + 500 = 1500 ms. The product fraction * 1000 stays below 2^42, so
        // it fits in a `ulong`.
        var milliseconds = intpart * 1000 + (fractpart * 1000) / 0x100000000L;
        return milliseconds;
    }

    private void SetDate(byte offset, DateTime date)
    {
        ulong intpart = 0, fractpart = 0;
        var startOfCentury = new DateTime(1900, 1, 1, 0, 0, 0);

        var milliseconds = (ulong)(date - startOfCentury).TotalMilliseconds;
        intpart = milliseconds / 1000;
        // Inverse of `GetMilliSeconds`. For example, 1500 ms splits into seconds 1 and fraction
        // 500 * 2^32 / 1000 = 0x80000000.
        fractpart = ((milliseconds % 1000) * 0x100000000L) / 1000;

        var temp = intpart;
        // Writes from the lowest-order byte at offset+3 back to offset, so the stored value is
        // big-endian.
        for (var i = 3; i >= 0; i--)
        {
            _ntpData[offset + i] = (byte)(temp % 256);
            temp = temp / 256;
        }

        temp = fractpart;
        for (var i = 7; i >= 4; i--)
        {
            _ntpData[offset + i] = (byte)(temp % 256);
            temp = temp / 256;
        }
    }

    private bool IsResponseValid()
    {
        // Accepts only a reply whose mode bits read 4 (`Server`).
        if (_ntpData.Length < 48 || Mode != Mode.Server)
            return false;

        return true;
    }

    private void InitializeData()
    {
        // Sets leap 0, version 3 and mode 3 (`Client`), and zeros the other 47 bytes before
        // stamping the send time.
        _ntpData[0] = 0x1B;

        for (var i = 1; i < 48; i++)
            _ntpData[i] = 0;

        // Must run after the zeroing loop, since that loop would otherwise clear the transmit
        // field.
        TransmitTimestamp = LocalNow();
    }

    private DateTime LocalNow()
    {
        return DateTime.Now;
    }

    /// <summary>
    /// Connects to the specified host and timeout.
    /// </summary>
    /// <param name="Host">The host.</param>
    /// <param name="TimeOut">The timeout.</param>
    public void Connect(string Host, int TimeOut)
    {
        try
        {
            var socket = new Socket(AddressFamily.InterNetwork,
                SocketType.Dgram, ProtocolType.Udp);
            // The request goes to the first address in the host's DNS entry, on UDP Port (123 by
            // default), and the socket is IPv4 only.
            var ep = new IPEndPoint(Dns.GetHostEntry(Host).AddressList[0], Port);
            // `ReceiveFrom` needs a `ref EndPoint`, so the endpoint is copied into a variable of
            // that type.
            EndPoint Remote = ep;
            try
            {
                InitializeData();

                var attempt = false;
                // Makes one attempt per 500 ms of `TimeOut`. For example, `TimeOut` = 1200 sends
                // at i = 0, 500 and 1000 (three tries), while a `TimeOut` of 0 or less sends
                // nothing and ends in the `TimeoutException`.
                for (var i = 0; !attempt && i < TimeOut; i += 500)
                {
                    // Each pass resends the request and waits up to 500 ms for a reply, which is read
                    // as soon as it arrives, so the destination timestamp is not delayed.
                    socket.SendTo(_ntpData, _ntpData.Length, SocketFlags.None, ep);

                    //Check if there is data
                    if (socket.Poll(500 * 1000, SelectMode.SelectRead))
                    {
                        // Overwrites the request buffer with the reply.
                        socket.ReceiveFrom(_ntpData, ref Remote);

                        if (!IsResponseValid())
                            throw new Exception("Host sent an invalid response.");

                        attempt = true;
                        break;
                    }
                }

                if (!attempt)
                    throw new TimeoutException("Host did not respond.");
            }
            catch (SocketException ex)
            {
                // Socket errors inside the exchange surface as a plain `Exception` carrying the
                // same message. The `finally` block closes the socket on success, timeout and
                // failure alike.
                throw new Exception(ex.Message);
            }
            finally
            {
                socket.Close();
            }

            // Runs only after a valid reply, so until then `DestinationTimestamp` keeps its
            // previous or default value.
            DestinationTimestamp = LocalNow();
        }
        catch (SocketException ex)
        {
            // Catches socket errors raised while creating the socket or resolving `Host`, which
            // happen before the inner try.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Returns a string representation.
    /// </summary>
    /// <returns>Return a string representation</returns>
    public override string ToString()
    {
        var strBuild = new StringBuilder();

        strBuild.Append("Leap indicator     : ");
        switch (LeapIndicator)
        {
            case LeapIndicator.NoWarning:
                strBuild.AppendLine("No warning");
                break;
            case LeapIndicator.LastMinute61:
                strBuild.AppendLine("Last minute has 61 seconds");
                break;
            case LeapIndicator.LastMinute59:
                strBuild.AppendLine("Last minute has 59 seconds");
                break;
            case LeapIndicator.Alarm:
                strBuild.AppendLine("Alarm Condition (clock not synchronized)");
                break;
        }

        strBuild.AppendLine($"Version number     : {VersionNumber}");

        strBuild.Append("Mode               : ");
        switch (Mode)
        {
            case Mode.Unknown:
                strBuild.AppendLine("Unknown");
                break;
            case Mode.SymmetricActive:
                strBuild.AppendLine("Symmetric Active");
                break;
            case Mode.SymmetricPassive:
                strBuild.AppendLine("Symmetric Pasive");
                break;
            case Mode.Client:
                strBuild.AppendLine("Client");
                break;
            case Mode.Server:
                strBuild.AppendLine("Server");
                break;
            case Mode.Broadcast:
                strBuild.AppendLine("Broadcast");
                break;
        }

        strBuild.Append("Stratum            : ");
        switch (Stratum)
        {
            case Stratum.Unspecified:
            // Reserved strata are printed the same as stratum 0.
            case Stratum.Reserved:
                strBuild.AppendLine("Unspecified");
                break;
            case Stratum.PrimaryReference:
                strBuild.AppendLine("Primary reference");
                break;
            case Stratum.SecondaryReference:
                strBuild.AppendLine("Secondary reference");
                break;
        }

        strBuild.AppendLine($"Precision          : {Precision} s.");
        strBuild.AppendLine($"Poll interval      : {PollInterval} s.");
        strBuild.AppendLine($"Reference ID       : {ReferenceID}");

        strBuild.AppendLine($"Root delay         : {RootDelay} ms.");
        strBuild.AppendLine($"Root dispersion    : {RootDispersion} ms.");

        strBuild.AppendLine($"Round trip delay   : {RoundTripDelay} ms.");
        strBuild.AppendLine($"Local clock offset : {LocalClockOffset} ms.");

        // Estimates the corrected time by adding the computed offset to the current local clock.
        strBuild.AppendLine($"Local time         : {LocalNow().AddMilliseconds(LocalClockOffset)}");
        strBuild.AppendLine();

        return strBuild.ToString();
    }
}
