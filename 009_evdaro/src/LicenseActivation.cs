// Protobuf message of the licence service (LicensingReflection), written in the form of the generated ones beside it.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class LicenseActivation : pb::IMessage<LicenseActivation>, pb::IMessage, global::System.IEquatable<LicenseActivation>, pb::IDeepCloneable<LicenseActivation>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<LicenseActivation> _parser = new pb::MessageParser<LicenseActivation>(() => new LicenseActivation());

    private pb::UnknownFieldSet _unknownFields;

    public const int LicenseTokenFieldNumber = 1;
    public const int nhwFieldNumber = 2;
    public const int nhxFieldNumber = 3;
    public const int nhyFieldNumber = 4;
    public const int nhzFieldNumber = 5;
    public const int LicenseFieldNumber = 6;

    private string licenseToken_ = "";
    private global::Google.Protobuf.WellKnownTypes.Timestamp nhw_ = null;
    private global::Google.Protobuf.WellKnownTypes.Duration nhx_ = null;
    private int nhy_ = 0;
    private int nhz_ = 0;
    private global::Babel.Licensing.Service.License license_ = null;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<LicenseActivation> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[2];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseActivation()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseActivation(LicenseActivation other) : this()
    {
        licenseToken_ = other.licenseToken_;
        nhw_ = other.nhw_ != null ? other.nhw_.Clone() : null;
        nhx_ = other.nhx_ != null ? other.nhx_.Clone() : null;
        nhy_ = other.nhy_;
        nhz_ = other.nhz_;
        license_ = other.license_ != null ? other.license_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseActivation Clone()
    {
        return new LicenseActivation(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string LicenseToken
    {
        get { return licenseToken_; }
        set { licenseToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Timestamp nhw
    {
        get { return nhw_; }
        set { nhw_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Duration nhx
    {
        get { return nhx_; }
        set { nhx_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int nhy
    {
        get { return nhy_; }
        set { nhy_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int nhz
    {
        get { return nhz_; }
        set { nhz_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Babel.Licensing.Service.License License
    {
        get { return license_; }
        set { license_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as LicenseActivation);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(LicenseActivation other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (LicenseToken != other.LicenseToken) return false;
        if (!Equals(nhw, other.nhw)) return false;
        if (!Equals(nhx, other.nhx)) return false;
        if (nhy != other.nhy) return false;
        if (nhz != other.nhz) return false;
        if (!Equals(License, other.License)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (LicenseToken.Length != 0) hash ^= LicenseToken.GetHashCode();
        if (nhw != null) hash ^= nhw.GetHashCode();
        if (nhx != null) hash ^= nhx.GetHashCode();
        if (nhy != 0) hash ^= nhy.GetHashCode();
        if (nhz != 0) hash ^= nhz.GetHashCode();
        if (License != null) hash ^= License.GetHashCode();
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
        if (LicenseToken.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(LicenseToken);
        }
        if (nhw != null)
        {
            output.WriteRawTag(18);
            output.WriteMessage(nhw);
        }
        if (nhx != null)
        {
            output.WriteRawTag(26);
            output.WriteMessage(nhx);
        }
        if (nhy != 0)
        {
            output.WriteRawTag(32);
            output.WriteInt32(nhy);
        }
        if (nhz != 0)
        {
            output.WriteRawTag(40);
            output.WriteInt32(nhz);
        }
        if (License != null)
        {
            output.WriteRawTag(50);
            output.WriteMessage(License);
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
        if (LicenseToken.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(LicenseToken);
        }
        if (nhw != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(nhw);
        }
        if (nhx != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(nhx);
        }
        if (nhy != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(nhy);
        }
        if (nhz != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(nhz);
        }
        if (License != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(License);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(LicenseActivation other)
    {
        if (other == null)
        {
            return;
        }
        if (other.LicenseToken.Length != 0)
        {
            LicenseToken = other.LicenseToken;
        }
        if (other.nhw_ != null)
        {
            if (nhw_ == null)
            {
                nhw = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            nhw.MergeFrom(other.nhw);
        }
        if (other.nhx_ != null)
        {
            if (nhx_ == null)
            {
                nhx = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            nhx.MergeFrom(other.nhx);
        }
        if (other.nhy != 0)
        {
            nhy = other.nhy;
        }
        if (other.nhz != 0)
        {
            nhz = other.nhz;
        }
        if (other.license_ != null)
        {
            if (license_ == null)
            {
                License = new global::Babel.Licensing.Service.License();
            }
            License.MergeFrom(other.License);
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
                    LicenseToken = input.ReadString();
                    break;
                case 18:
                    if (nhw_ == null)
                    {
                        nhw = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(nhw);
                    break;
                case 26:
                    if (nhx_ == null)
                    {
                        nhx = new global::Google.Protobuf.WellKnownTypes.Duration();
                    }
                    input.ReadMessage(nhx);
                    break;
                case 32:
                    nhy = input.ReadInt32();
                    break;
                case 40:
                    nhz = input.ReadInt32();
                    break;
                case 50:
                    if (license_ == null)
                    {
                        License = new global::Babel.Licensing.Service.License();
                    }
                    input.ReadMessage(License);
                    break;
            }
        }
    }
}
