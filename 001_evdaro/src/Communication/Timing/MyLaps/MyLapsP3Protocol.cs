/*
 * Reads a framed binary protocol from a transponder decoder and raises passings. Incoming bytes
 * accumulate in _pendingBytes. ParseBytes cuts out each payload between a 0x8E start flag and a
 * 0x8F stop flag and hands it to ParsePacket. ParsePacket reads a 9-byte header and, for context
 * 1, builds a Passing from the type-length-value records that follow. The static _littleEndian
 * flag, set from each header, decides whether record lengths take one byte or four. Passing and
 * OtherPacket both read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Communication.Timing.MyLaps;
using evdaro.Competition;

#nullable disable
namespace evdaro.Communication.Timing.MyLaps;

public class MyLapsP3Protocol : Timing
{
  #region Properties
  private const byte FlagStart = 0x8E;
  private const byte FlagStop = 0x8F;

  private MyLapsP3ProtocolTimingSettings settings;

  public MyLapsP3ProtocolTimingSettings Settings
  {
    get => settings;
    set => settings = value;
  }

  #endregion


  #region Constructor and Destructor

  public MyLapsP3Protocol(MyLapsP3ProtocolTimingSettings settings): base(settings)
  {
    this.Settings = settings;
  }

  #endregion

  public override bool SupportsFlanke => false;

  #region Methods

  // ----------------------- Incoming
  public override void OnBytesReceived(BytesReceivedEventArgs e)
  {
    ParseBytes(e.Bytes);
    base.OnBytesReceived(e);
  }

  #region P3
  private List<byte> _pendingBytes = new List<byte>();
  /// <summary>
  /// Static, so each header overwrites it for all instances; the record readers read it only after
  /// ParsePacket has set it.
  /// </summary>
  static internal bool _littleEndian = true;

  enum EnumBuffer
  {
    Uint1 = 0x01, // An unsigned 32 bit field, always 4 bytes.
    String = 0x02  // A String field. The length of the string will determine the length of the field.
  }

  public override bool ParseBytes(byte[] bytes)
  {
    // --------------- Packetierung
    // entfernt am Anfang und Ende die Protokoll Marker:
    _pendingBytes.AddRange(bytes);
    // Bytes after the last complete frame stay buffered, so a frame split across calls is parsed
    // once its stop flag arrives.
    int startIndex = _pendingBytes.IndexOf(FlagStart);
    int stopIndex = _pendingBytes.IndexOf(FlagStop);

    while ((startIndex >= 0) && (stopIndex >= 0))
    {
      // A stop flag before the first start flag belongs to no frame. Everything before the start
      // flag, the stray stop included, is dropped.
      if (stopIndex < startIndex)
      {
        _pendingBytes.RemoveRange(0, startIndex);
      }
      else
      {
        // The payload excludes both flags. For example, buffer [8E,a,b,c,8F] gives start 0, stop 4
        // and packet [a,b,c]. Only the range from start to stop is removed afterwards.
        byte[] packet = _pendingBytes.Skip(startIndex + 1).Take(stopIndex - startIndex - 1).ToArray();
        ParsePacket(packet, 0);
        _pendingBytes.RemoveRange(startIndex, stopIndex - startIndex + 1);
      }
      startIndex = _pendingBytes.IndexOf(FlagStart);
      stopIndex = _pendingBytes.IndexOf(FlagStop);
    }

    return false;
  }

  private void ParsePacket(byte[] bytes, int offset)
  {
    // The header is type (1 byte), then size, an unnamed field, the length-width flag and context
    // (2 bytes each): 9 bytes in all.
    if (offset < 0 || bytes.Length - offset < 9)
    {
      return;
    }

    int index = offset;
    byte type = bytes[index++];
    // BitConverter reads these fields in the machine's own byte order.
    short size = BitConverter.ToInt16(bytes, index);
    index += 2;

    short Unknown = BitConverter.ToInt16(bytes, index);
    index += 2;

    // A zero here selects one-byte record lengths; any other value selects four-byte lengths.
    _littleEndian = BitConverter.ToInt16(bytes, index) == 0;
    index += 2;

    short context = BitConverter.ToInt16(bytes, index);
    index += 2;

    if (context == 0x01)
    {
      Passing p = new Passing(bytes, ref index);

      PassingEventArgs pea = new PassingEventArgs(p.Transponder, p.Time);
      pea.Channel = p.Channel;
      OnPassingReceived(pea);
    }
    else
    {
      // Other contexts are only walked record by record; no event is raised for them.
      OtherPacket o = new OtherPacket(bytes, ref index);
    }
  }
  #endregion

  #endregion
}

class OtherPacket
{
  public OtherPacket(byte[] bytes, ref int index)
  {
    // Each pass skips the type byte, reads the length in the width given by _littleEndian and
    // jumps over the value. A length that overruns the packet ends the walk.
    while (index < bytes.Length - 1)
    {
      index++;
      int sizeWidth = MyLapsP3Protocol._littleEndian ? 1 : 4;
      if (bytes.Length - index < sizeWidth)
      {
        break;
      }
      int length = (MyLapsP3Protocol._littleEndian ? bytes[index] : BitConverter.ToInt32(bytes, index));
      index += sizeWidth;
      if (length < 0 || length > bytes.Length - index)
      {
        break;
      }
      index += length;
    }
  }
}

class Passing
{
  enum EnumPassing
  {
    Unknown1 = 0x01,
    Channel = 0x02,
    Transponder = 0x03,
    TimeOfDay = 0x04,
    Unknown5 = 0x05,
    Unknown6 = 0x06,
    Unknown8 = 0x08,
    Name = 0x0A,
    Unknown12 = 0x0C,
    Unknown14 = 0x0E,
    Unknown15 = 0x0F,
    Unknown16 = 0x10
  }

  private string transponder;
  private string channel;
  private Time time;

  public string Transponder
  {
    get { return transponder; }
    set { transponder = value; }
  }
  public string Channel
  {
    get { return channel; }
    set { channel = value; }
  }
  public Time Time
  {
    get { return time; }
    set { time = value; }
  }

  private readonly DateTime jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

  /// <summary>
  /// Records are type, length and value. A truncated length, or one that overruns the packet, stops
  /// parsing and keeps whatever was read so far.
  /// </summary>
  public Passing(byte[] bytes, ref int index)
  {
    Transponder = "";
    Channel = "";
    Time = Time.Zero;
    while (index < bytes.Length)
    {
      EnumPassing recordType = (EnumPassing)bytes[index];
      index++;
      int sizeWidth = MyLapsP3Protocol._littleEndian ? 1 : 4;
      if (bytes.Length - index < sizeWidth)
      {
        break;
      }
      int recordLength = (MyLapsP3Protocol._littleEndian ? bytes[index] : BitConverter.ToInt32(bytes, index));
      index += sizeWidth;
      if (recordLength < 0 || recordLength > bytes.Length - index)
      {
        break;
      }
      switch (recordType)
      {
        case EnumPassing.Name:
          // A Name record and a Transponder record both set Transponder, so whichever comes later
          // in the packet wins.
          Transponder = System.Text.Encoding.ASCII.GetString(bytes, index, recordLength);
          break;
        case EnumPassing.Channel:
          if (index < bytes.Length)
          {
            // The channel becomes dash-separated hex, e.g. bytes 01 02 give "01-02".
            Channel = BitConverter.ToString(bytes, index, recordLength);
          }
          break;
        case EnumPassing.Transponder:
          if (bytes.Length - index >= 4)
          {
            // Only the first four bytes are used, giving text such as "0A-1B-2C-3D".
            Transponder = BitConverter.ToString(bytes, index, 4);
          }
          break;
        case EnumPassing.TimeOfDay:
          if (bytes.Length - index >= 8)
          {
            ulong intTimeData = BitConverter.ToUInt64(bytes, index);
            // The value counts microseconds since 1970 UTC (10 ticks each), so 1,000,000 is one
            // second past the epoch. The bound keeps AddTicks from passing DateTime.MaxValue.
            if (intTimeData <= (ulong)((DateTime.MaxValue.Ticks - jan1st1970.Ticks) / 10L))
            {
              DateTime timeOfPassing = jan1st1970.AddTicks((long)intTimeData * 10L).ToUniversalTime();
              Time = Time.FromDateTime(timeOfPassing);
            }
          }
          break;
      }
      index += recordLength;
    }

    // Passings without a Channel record land on channel "F".
    if (string.IsNullOrEmpty(Channel))
    {
      Channel = "F";
    }
  }

}

[System.Serializable]
public class MyLapsP3ProtocolTimingSettings : TimingSettings
{
  #region Properties

  // none

  #endregion


  #region Constructor and Destructor

  public MyLapsP3ProtocolTimingSettings()
  {
  }

  #endregion
  /// <summary>
  /// Defaults listen as a TCP server on local port 3097 with CR LF line ends.
  /// </summary>
  public static TimingSettings GetDefaultSettings()
  {
    return new MyLapsP3ProtocolTimingSettings()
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
