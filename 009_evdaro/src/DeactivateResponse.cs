// Protobuf message of the licence service (LicensingReflection), written in the form of the generated ones beside it.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class DeactivateResponse : pb::IMessage<DeactivateResponse>, pb::IMessage, global::System.IEquatable<DeactivateResponse>, pb::IDeepCloneable<DeactivateResponse>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<DeactivateResponse> _parser = new pb::MessageParser<DeactivateResponse>(() => new DeactivateResponse());

    private pb::UnknownFieldSet _unknownFields;

    public const int LicenseIdFieldNumber = 1;
    public const int QuotaFieldNumber = 2;
    public const int DurationFieldNumber = 3;

    private string licenseId_ = "";
    private int quota_ = 0;
    private int duration_ = 0;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<DeactivateResponse> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[10];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DeactivateResponse()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DeactivateResponse(DeactivateResponse other) : this()
    {
        licenseId_ = other.licenseId_;
        quota_ = other.quota_;
        duration_ = other.duration_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DeactivateResponse Clone()
    {
        return new DeactivateResponse(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string LicenseId
    {
        get { return licenseId_; }
        set { licenseId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int Quota
    {
        get { return quota_; }
        set { quota_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int Duration
    {
        get { return duration_; }
        set { duration_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as DeactivateResponse);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(DeactivateResponse other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (LicenseId != other.LicenseId) return false;
        if (Quota != other.Quota) return false;
        if (Duration != other.Duration) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (LicenseId.Length != 0) hash ^= LicenseId.GetHashCode();
        if (Quota != 0) hash ^= Quota.GetHashCode();
        if (Duration != 0) hash ^= Duration.GetHashCode();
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
        if (LicenseId.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(LicenseId);
        }
        if (Quota != 0)
        {
            output.WriteRawTag(16);
            output.WriteInt32(Quota);
        }
        if (Duration != 0)
        {
            output.WriteRawTag(24);
            output.WriteInt32(Duration);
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
        if (LicenseId.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(LicenseId);
        }
        if (Quota != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Quota);
        }
        if (Duration != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Duration);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(DeactivateResponse other)
    {
        if (other == null)
        {
            return;
        }
        if (other.LicenseId.Length != 0)
        {
            LicenseId = other.LicenseId;
        }
        if (other.Quota != 0)
        {
            Quota = other.Quota;
        }
        if (other.Duration != 0)
        {
            Duration = other.Duration;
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
                case 10:
                    LicenseId = input.ReadString();
                    break;
                case 16:
                    Quota = input.ReadInt32();
                    break;
                case 24:
                    Duration = input.ReadInt32();
                    break;
            }
        }
    }
}
