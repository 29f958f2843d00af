// Protobuf message of the licence service (LicensingReflection), written in the form of the generated ones beside it.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class LicenseRequest : pb::IMessage<LicenseRequest>, pb::IMessage, global::System.IEquatable<LicenseRequest>, pb::IDeepCloneable<LicenseRequest>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<LicenseRequest> _parser = new pb::MessageParser<LicenseRequest>(() => new LicenseRequest());

    private pb::UnknownFieldSet _unknownFields;

    public const int LicenseTokenFieldNumber = 1;
    public const int MachineIdFieldNumber = 2;
    public const int ClientIdFieldNumber = 3;
    public const int ExtraValueFieldNumber = 4;

    private string licenseToken_ = "";
    private string machineId_ = "";
    private string clientId_ = "";
    private string extraValue_ = "";

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<LicenseRequest> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => LicensingReflection.Descriptor.MessageTypes[5];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseRequest()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseRequest(LicenseRequest other) : this()
    {
        licenseToken_ = other.licenseToken_;
        machineId_ = other.machineId_;
        clientId_ = other.clientId_;
        extraValue_ = other.extraValue_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseRequest Clone()
    {
        return new LicenseRequest(this);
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
    public string ExtraValue
    {
        get { return extraValue_; }
        set { extraValue_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as LicenseRequest);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(LicenseRequest other)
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
        if (MachineId != other.MachineId) return false;
        if (ClientId != other.ClientId) return false;
        if (ExtraValue != other.ExtraValue) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (LicenseToken.Length != 0) hash ^= LicenseToken.GetHashCode();
        if (MachineId.Length != 0) hash ^= MachineId.GetHashCode();
        if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
        if (ExtraValue.Length != 0) hash ^= ExtraValue.GetHashCode();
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
        if (ExtraValue.Length != 0)
        {
            output.WriteRawTag(34);
            output.WriteString(ExtraValue);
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
        if (MachineId.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(MachineId);
        }
        if (ClientId.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId);
        }
        if (ExtraValue.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ExtraValue);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(LicenseRequest other)
    {
        if (other == null)
        {
            return;
        }
        if (other.LicenseToken.Length != 0)
        {
            LicenseToken = other.LicenseToken;
        }
        if (other.MachineId.Length != 0)
        {
            MachineId = other.MachineId;
        }
        if (other.ClientId.Length != 0)
        {
            ClientId = other.ClientId;
        }
        if (other.ExtraValue.Length != 0)
        {
            ExtraValue = other.ExtraValue;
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
                    MachineId = input.ReadString();
                    break;
                case 26:
                    ClientId = input.ReadString();
                    break;
                case 34:
                    ExtraValue = input.ReadString();
                    break;
            }
        }
    }
}
