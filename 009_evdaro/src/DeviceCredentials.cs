// Protobuf message of the licence service (LicensingReflection), written in the form of the generated ones beside it.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class DeviceCredentials : pb::IMessage<DeviceCredentials>, pb::IMessage, global::System.IEquatable<DeviceCredentials>, pb::IDeepCloneable<DeviceCredentials>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<DeviceCredentials> _parser = new pb::MessageParser<DeviceCredentials>(() => new DeviceCredentials());

    private pb::UnknownFieldSet _unknownFields;

    public const int UserKeyFieldNumber = 1;
    public const int MachineIdFieldNumber = 2;
    public const int ClientIdFieldNumber = 3;
    public const int TokenFieldNumber = 4;

    private string userKey_ = "";
    private string machineId_ = "";
    private string clientId_ = "";
    private string token_ = "";

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<DeviceCredentials> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[13];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DeviceCredentials()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DeviceCredentials(DeviceCredentials other) : this()
    {
        userKey_ = other.userKey_;
        machineId_ = other.machineId_;
        clientId_ = other.clientId_;
        token_ = other.token_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public DeviceCredentials Clone()
    {
        return new DeviceCredentials(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string UserKey
    {
        get { return userKey_; }
        set { userKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string MachineId
    {
        get { return machineId_; }
        set { machineId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string ClientId
    {
        get { return clientId_; }
        set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string Token
    {
        get { return token_; }
        set { token_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as DeviceCredentials);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(DeviceCredentials other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (UserKey != other.UserKey) return false;
        if (MachineId != other.MachineId) return false;
        if (ClientId != other.ClientId) return false;
        if (Token != other.Token) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (UserKey.Length != 0) hash ^= UserKey.GetHashCode();
        if (MachineId.Length != 0) hash ^= MachineId.GetHashCode();
        if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
        if (Token.Length != 0) hash ^= Token.GetHashCode();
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
        if (UserKey.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(UserKey);
        }
        if (MachineId.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(MachineId);
        }
        if (ClientId.Length != 0)
        {
            output.WriteRawTag(26);
            output.WriteString(ClientId);
        }
        if (Token.Length != 0)
        {
            output.WriteRawTag(34);
            output.WriteString(Token);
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
        if (UserKey.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(UserKey);
        }
        if (MachineId.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(MachineId);
        }
        if (ClientId.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId);
        }
        if (Token.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Token);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(DeviceCredentials other)
    {
        if (other == null)
        {
            return;
        }
        if (other.UserKey.Length != 0)
        {
            UserKey = other.UserKey;
        }
        if (other.MachineId.Length != 0)
        {
            MachineId = other.MachineId;
        }
        if (other.ClientId.Length != 0)
        {
            ClientId = other.ClientId;
        }
        if (other.Token.Length != 0)
        {
            Token = other.Token;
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
                    UserKey = input.ReadString();
                    break;
                case 18:
                    MachineId = input.ReadString();
                    break;
                case 26:
                    ClientId = input.ReadString();
                    break;
                case 34:
                    Token = input.ReadString();
                    break;
            }
        }
    }
}
