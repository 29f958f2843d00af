using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using pbwkt = global::Google.Protobuf.WellKnownTypes;

[DebuggerDisplay("{ToString(),nq}")]
internal sealed class LicenseAudit : pb::IMessage<LicenseAudit>, pb::IMessage, global::System.IEquatable<LicenseAudit>, pb::IDeepCloneable<LicenseAudit>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<LicenseAudit> _parser = new pb::MessageParser<LicenseAudit>(() => new LicenseAudit());

    private pb::UnknownFieldSet _unknownFields;

    public const int IsValidFieldNumber = 1;
    public const int LicenseTokenFieldNumber = 2;
    public const int ExpiryTimeFieldNumber = 3;
    public const int MaxUsersFieldNumber = 4;
    public const int LevelFieldNumber = 5;
    public const int GrantFieldNumber = 6;

    private bool isValid_;
    private string licenseToken_ = "";
    private pbwkt::Timestamp expiryTime_;
    private int maxUsers_;
    private int level_;
    private global::Babel.Licensing.Service.License license_;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<LicenseAudit> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[12];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseAudit()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseAudit(LicenseAudit other) : this()
    {
        isValid_ = other.isValid_;
        licenseToken_ = other.licenseToken_;
        expiryTime_ = other.expiryTime_ != null ? other.expiryTime_.Clone() : null;
        maxUsers_ = other.maxUsers_;
        level_ = other.level_;
        license_ = other.license_ != null ? other.license_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseAudit Clone()
    {
        return new LicenseAudit(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool IsValid
    {
        get { return isValid_; }
        set { isValid_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string LicenseToken
    {
        get { return licenseToken_; }
        set { licenseToken_ = pb::ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(91403), 61409)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public pbwkt::Timestamp ExpiryTime
    {
        get { return expiryTime_; }
        set { expiryTime_ = value; }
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
    public int Level
    {
        get { return level_; }
        set { level_ = value; }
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
        return Equals(other as LicenseAudit);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(LicenseAudit other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (IsValid != other.IsValid) return false;
        if (LicenseToken != other.LicenseToken) return false;
        if (!Equals(ExpiryTime, other.ExpiryTime)) return false;
        if (MaxUsers != other.MaxUsers) return false;
        if (Level != other.Level) return false;
        if (!Equals(License, other.License)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (IsValid) hash ^= IsValid.GetHashCode();
        if (LicenseToken.Length != 0) hash ^= LicenseToken.GetHashCode();
        if (expiryTime_ != null) hash ^= ExpiryTime.GetHashCode();
        if (MaxUsers != 0) hash ^= MaxUsers.GetHashCode();
        if (Level != 0) hash ^= Level.GetHashCode();
        if (license_ != null) hash ^= License.GetHashCode();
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
        if (IsValid)
        {
            output.WriteRawTag(8);
            output.WriteBool(IsValid);
        }
        if (LicenseToken.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(LicenseToken);
        }
        if (expiryTime_ != null)
        {
            output.WriteRawTag(26);
            output.WriteMessage(ExpiryTime);
        }
        if (MaxUsers != 0)
        {
            output.WriteRawTag(32);
            output.WriteInt32(MaxUsers);
        }
        if (Level != 0)
        {
            output.WriteRawTag(40);
            output.WriteInt32(Level);
        }
        if (license_ != null)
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
        if (IsValid)
        {
            size += 1 + 1;
        }
        if (LicenseToken.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(LicenseToken);
        }
        if (expiryTime_ != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExpiryTime);
        }
        if (MaxUsers != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxUsers);
        }
        if (Level != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(Level);
        }
        if (license_ != null)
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
    public void MergeFrom(LicenseAudit other)
    {
        if (other == null)
        {
            return;
        }
        if (other.IsValid)
        {
            IsValid = other.IsValid;
        }
        if (other.LicenseToken.Length != 0)
        {
            LicenseToken = other.LicenseToken;
        }
        if (other.expiryTime_ != null)
        {
            if (expiryTime_ == null)
            {
                ExpiryTime = new pbwkt::Timestamp();
            }
            ExpiryTime.MergeFrom(other.ExpiryTime);
        }
        if (other.MaxUsers != 0)
        {
            MaxUsers = other.MaxUsers;
        }
        if (other.Level != 0)
        {
            Level = other.Level;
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
                case 8:
                    IsValid = input.ReadBool();
                    break;
                case 18:
                    LicenseToken = input.ReadString();
                    break;
                case 26:
                    if (expiryTime_ == null)
                    {
                        ExpiryTime = new pbwkt::Timestamp();
                    }
                    input.ReadMessage(ExpiryTime);
                    break;
                case 32:
                    MaxUsers = input.ReadInt32();
                    break;
                case 40:
                    Level = input.ReadInt32();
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
