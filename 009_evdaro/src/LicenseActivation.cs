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
    public const int ExpiresAtFieldNumber = 2;
    public const int ValidForFieldNumber = 3;
    public const int MaxUsersFieldNumber = 4;
    public const int MaxDevicesFieldNumber = 5;
    public const int LicenseFieldNumber = 6;

    private string licenseToken_ = "";
    private global::Google.Protobuf.WellKnownTypes.Timestamp expiresAt_ = null;
    private global::Google.Protobuf.WellKnownTypes.Duration validFor_ = null;
    private int maxUsers_ = 0;
    private int maxDevices_ = 0;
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
        expiresAt_ = other.expiresAt_ != null ? other.expiresAt_.Clone() : null;
        validFor_ = other.validFor_ != null ? other.validFor_.Clone() : null;
        maxUsers_ = other.maxUsers_;
        maxDevices_ = other.maxDevices_;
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
    public global::Google.Protobuf.WellKnownTypes.Timestamp ExpiresAt
    {
        get { return expiresAt_; }
        set { expiresAt_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Duration ValidFor
    {
        get { return validFor_; }
        set { validFor_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int MaxUsers
    {
        get { return maxUsers_; }
        set { maxUsers_ = value; }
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
        if (!Equals(ExpiresAt, other.ExpiresAt)) return false;
        if (!Equals(ValidFor, other.ValidFor)) return false;
        if (MaxUsers != other.MaxUsers) return false;
        if (MaxDevices != other.MaxDevices) return false;
        if (!Equals(License, other.License)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (LicenseToken.Length != 0) hash ^= LicenseToken.GetHashCode();
        if (ExpiresAt != null) hash ^= ExpiresAt.GetHashCode();
        if (ValidFor != null) hash ^= ValidFor.GetHashCode();
        if (MaxUsers != 0) hash ^= MaxUsers.GetHashCode();
        if (MaxDevices != 0) hash ^= MaxDevices.GetHashCode();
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
        if (ExpiresAt != null)
        {
            output.WriteRawTag(18);
            output.WriteMessage(ExpiresAt);
        }
        if (ValidFor != null)
        {
            output.WriteRawTag(26);
            output.WriteMessage(ValidFor);
        }
        if (MaxUsers != 0)
        {
            output.WriteRawTag(32);
            output.WriteInt32(MaxUsers);
        }
        if (MaxDevices != 0)
        {
            output.WriteRawTag(40);
            output.WriteInt32(MaxDevices);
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
        if (ExpiresAt != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExpiresAt);
        }
        if (ValidFor != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ValidFor);
        }
        if (MaxUsers != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxUsers);
        }
        if (MaxDevices != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxDevices);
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
        if (other.expiresAt_ != null)
        {
            if (expiresAt_ == null)
            {
                ExpiresAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            ExpiresAt.MergeFrom(other.ExpiresAt);
        }
        if (other.validFor_ != null)
        {
            if (validFor_ == null)
            {
                ValidFor = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            ValidFor.MergeFrom(other.ValidFor);
        }
        if (other.MaxUsers != 0)
        {
            MaxUsers = other.MaxUsers;
        }
        if (other.MaxDevices != 0)
        {
            MaxDevices = other.MaxDevices;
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
                    if (expiresAt_ == null)
                    {
                        ExpiresAt = new global::Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(ExpiresAt);
                    break;
                case 26:
                    if (validFor_ == null)
                    {
                        ValidFor = new global::Google.Protobuf.WellKnownTypes.Duration();
                    }
                    input.ReadMessage(ValidFor);
                    break;
                case 32:
                    MaxUsers = input.ReadInt32();
                    break;
                case 40:
                    MaxDevices = input.ReadInt32();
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
