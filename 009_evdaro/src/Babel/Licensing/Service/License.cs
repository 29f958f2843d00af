// Protobuf message of the licence service (LicensingReflection), written in the form of the generated ones beside it.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace Babel.Licensing.Service
{
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class License : pb::IMessage<License>, pb::IMessage, global::System.IEquatable<License>, pb::IDeepCloneable<License>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<License> _parser = new pb::MessageParser<License>(() => new License());

    private pb::UnknownFieldSet _unknownFields;

    public const int LicenseKeyFieldNumber = 1;
    public const int nhnFieldNumber = 2;

    private pb::ByteString licenseKey_ = pb::ByteString.Empty;
    private global::LicenseFormat nhn_ = global::LicenseFormat.File;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<License> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[0];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public License()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public License(License other) : this()
    {
        licenseKey_ = other.licenseKey_;
        nhn_ = other.nhn_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public License Clone()
    {
        return new License(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public pb::ByteString LicenseKey
    {
        get { return licenseKey_; }
        set { licenseKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::LicenseFormat nhn
    {
        get { return nhn_; }
        set { nhn_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as License);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(License other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (LicenseKey != other.LicenseKey) return false;
        if (nhn != other.nhn) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (LicenseKey.Length != 0) hash ^= LicenseKey.GetHashCode();
        if (nhn != 0) hash ^= nhn.GetHashCode();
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
        if (LicenseKey.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteBytes(LicenseKey);
        }
        if (nhn != 0)
        {
            output.WriteRawTag(16);
            output.WriteEnum((int) nhn);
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
        if (LicenseKey.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeBytesSize(LicenseKey);
        }
        if (nhn != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) nhn);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(License other)
    {
        if (other == null)
        {
            return;
        }
        if (other.LicenseKey.Length != 0)
        {
            LicenseKey = other.LicenseKey;
        }
        if (other.nhn != 0)
        {
            nhn = other.nhn;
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
                    LicenseKey = input.ReadBytes();
                    break;
                case 16:
                    nhn = (global::LicenseFormat) input.ReadEnum();
                    break;
            }
        }
    }
}
}
