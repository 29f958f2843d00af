// Protobuf message of the licence service (LicensingReflection), written in the form of the generated ones beside it.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class LicenseStatus4 : pb::IMessage<LicenseStatus4>, pb::IMessage, global::System.IEquatable<LicenseStatus4>, pb::IDeepCloneable<LicenseStatus4>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<LicenseStatus4> _parser = new pb::MessageParser<LicenseStatus4>(() => new LicenseStatus4());

    private pb::UnknownFieldSet _unknownFields;

    public const int MaxDevicesFieldNumber = 1;
    public const int GraceDaysFieldNumber = 2;
    public const int StartTimeFieldNumber = 3;
    public const int LifetimeFieldNumber = 4;

    private int maxDevices_ = 0;
    private int graceDays_ = 0;
    private global::Google.Protobuf.WellKnownTypes.Timestamp startTime_ = null;
    private global::Google.Protobuf.WellKnownTypes.Duration lifetime_ = null;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<LicenseStatus4> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[6];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseStatus4()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseStatus4(LicenseStatus4 other) : this()
    {
        maxDevices_ = other.maxDevices_;
        graceDays_ = other.graceDays_;
        startTime_ = other.startTime_ != null ? other.startTime_.Clone() : null;
        lifetime_ = other.lifetime_ != null ? other.lifetime_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseStatus4 Clone()
    {
        return new LicenseStatus4(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int MaxDevices
    {
        get { return maxDevices_; }
        set { maxDevices_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int GraceDays
    {
        get { return graceDays_; }
        set { graceDays_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp StartTime
    {
        get { return startTime_; }
        set { startTime_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Duration Lifetime
    {
        get { return lifetime_; }
        set { lifetime_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as LicenseStatus4);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(LicenseStatus4 other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (MaxDevices != other.MaxDevices) return false;
        if (GraceDays != other.GraceDays) return false;
        if (!Equals(StartTime, other.StartTime)) return false;
        if (!Equals(Lifetime, other.Lifetime)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (MaxDevices != 0) hash ^= MaxDevices.GetHashCode();
        if (GraceDays != 0) hash ^= GraceDays.GetHashCode();
        if (StartTime != null) hash ^= StartTime.GetHashCode();
        if (Lifetime != null) hash ^= Lifetime.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override string ToString()
    {
        return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
    {
        if (MaxDevices != 0)
        {
            output.WriteRawTag(8);
            output.WriteInt32(MaxDevices);
        }
        if (GraceDays != 0)
        {
            output.WriteRawTag(16);
            output.WriteInt32(GraceDays);
        }
        if (StartTime != null)
        {
            output.WriteRawTag(26);
            output.WriteMessage(StartTime);
        }
        if (Lifetime != null)
        {
            output.WriteRawTag(34);
            output.WriteMessage(Lifetime);
        }
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        int size = 0;
        if (MaxDevices != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxDevices);
        }
        if (GraceDays != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(GraceDays);
        }
        if (StartTime != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartTime);
        }
        if (Lifetime != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Lifetime);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(LicenseStatus4 other)
    {
        if (other == null)
        {
            return;
        }
        if (other.MaxDevices != 0)
        {
            MaxDevices = other.MaxDevices;
        }
        if (other.GraceDays != 0)
        {
            GraceDays = other.GraceDays;
        }
        if (other.startTime_ != null)
        {
            if (startTime_ == null)
            {
                StartTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            StartTime.MergeFrom(other.StartTime);
        }
        if (other.lifetime_ != null)
        {
            if (lifetime_ == null)
            {
                Lifetime = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            Lifetime.MergeFrom(other.Lifetime);
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
        uint tag;
        while ((tag = input.ReadTag()) != 0)
        {
            if ((tag & 7) == 4)
            {
                return;
            }
            switch (tag)
            {
                default:
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 8:
                    MaxDevices = input.ReadInt32();
                    break;
                case 16:
                    GraceDays = input.ReadInt32();
                    break;
                case 26:
                    if (startTime_ == null)
                    {
                        StartTime = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(StartTime);
                    break;
                case 34:
                    if (lifetime_ == null)
                    {
                        Lifetime = new global::Google.Protobuf.WellKnownTypes.Duration();
                    }
                    input.ReadMessage(Lifetime);
                    break;
            }
        }
    }
}
