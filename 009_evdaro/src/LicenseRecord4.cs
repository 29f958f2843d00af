using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;

[DebuggerDisplay("{ToString(),nq}")]
internal sealed class LicenseRecord4 : IMessage<LicenseRecord4>, IMessage, IEquatable<LicenseRecord4>, IDeepCloneable<LicenseRecord4>, IBufferMessage
{
    private static readonly MessageParser<LicenseRecord4> parser = new MessageParser<LicenseRecord4>(MessageFactory.instance.Create);

    private UnknownFieldSet unknownFields;

    public const int ProductNameFieldNumber = 1;
    private string productName = "";

    public const int LicenseIdFieldNumber = 2;
    private string licenseId = "";

    public const int IsTrialFieldNumber = 3;
    private bool isTrial;

    public const int ClientIdFieldNumber = 4;
    private string clientId = "";

    public const int EditionFieldNumber = 5;
    private string edition = "";

    public const int SignatureFieldNumber = 6;
    private string signature = "";

    public const int MachineIdFieldNumber = 7;
    private string machineId = "";

    public const int IssuedAtFieldNumber = 8;
    private Timestamp issuedAt;

    public const int ExpiresAtFieldNumber = 9;
    private Timestamp expiresAt;

    public const int LastCheckedAtFieldNumber = 10;
    private Timestamp lastCheckedAt;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageParser<LicenseRecord4> Parser
    {
        get { return parser; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static MessageDescriptor MessageDescriptor
    {
        get { return LicensingReflection.Descriptor.MessageTypes[15]; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    MessageDescriptor IMessage.Descriptor
    {
        get { return MessageDescriptor; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseRecord4()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseRecord4(LicenseRecord4 other) : this()
    {
        productName = other.productName;
        licenseId = other.licenseId;
        isTrial = other.isTrial;
        clientId = other.clientId;
        edition = other.edition;
        signature = other.signature;
        machineId = other.machineId;
        issuedAt = other.issuedAt != null ? other.issuedAt.Clone() : null;
        expiresAt = other.expiresAt != null ? other.expiresAt.Clone() : null;
        lastCheckedAt = other.lastCheckedAt != null ? other.lastCheckedAt.Clone() : null;
        unknownFields = UnknownFieldSet.Clone(other.unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public LicenseRecord4 Clone()
    {
        return new LicenseRecord4(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string ProductName
    {
        get { return productName; }
        set { productName = ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(90432), 61269)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string LicenseId
    {
        get { return licenseId; }
        set { licenseId = ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(90448), 62750)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool IsTrial
    {
        get { return isTrial; }
        set { isTrial = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string ClientId
    {
        get { return clientId; }
        set { clientId = ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(93445), 60447)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string Edition
    {
        get { return edition; }
        set { edition = ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(93377), 60757)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string Signature
    {
        get { return signature; }
        set { signature = ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(93873), 58783)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string MachineId
    {
        get { return machineId; }
        set { machineId = ProtoPreconditions.CheckNotNull(value, StringDecoder.Decode(StringTable.Get(93734), 62729)); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public Timestamp IssuedAt
    {
        get { return issuedAt; }
        set { issuedAt = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public Timestamp ExpiresAt
    {
        get { return expiresAt; }
        set { expiresAt = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public Timestamp LastCheckedAt
    {
        get { return lastCheckedAt; }
        set { lastCheckedAt = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as LicenseRecord4);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(LicenseRecord4 other)
    {
        if (other == null)
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (ProductName != other.ProductName) return false;
        if (LicenseId != other.LicenseId) return false;
        if (IsTrial != other.IsTrial) return false;
        if (ClientId != other.ClientId) return false;
        if (Edition != other.Edition) return false;
        if (Signature != other.Signature) return false;
        if (MachineId != other.MachineId) return false;
        if (!object.Equals(IssuedAt, other.IssuedAt)) return false;
        if (!object.Equals(ExpiresAt, other.ExpiresAt)) return false;
        if (!object.Equals(LastCheckedAt, other.LastCheckedAt)) return false;
        return object.Equals(unknownFields, other.unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (ProductName.Length != 0) hash ^= ProductName.GetHashCode();
        if (LicenseId.Length != 0) hash ^= LicenseId.GetHashCode();
        if (IsTrial) hash ^= IsTrial.GetHashCode();
        if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
        if (Edition.Length != 0) hash ^= Edition.GetHashCode();
        if (Signature.Length != 0) hash ^= Signature.GetHashCode();
        if (MachineId.Length != 0) hash ^= MachineId.GetHashCode();
        if (issuedAt != null) hash ^= IssuedAt.GetHashCode();
        if (expiresAt != null) hash ^= ExpiresAt.GetHashCode();
        if (lastCheckedAt != null) hash ^= LastCheckedAt.GetHashCode();
        if (unknownFields != null) hash ^= unknownFields.GetHashCode();
        return hash;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override string ToString()
    {
        return JsonFormatter.ToDiagnosticString(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void WriteTo(CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
        if (ProductName.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(ProductName);
        }
        if (LicenseId.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(LicenseId);
        }
        if (IsTrial)
        {
            output.WriteRawTag(24);
            output.WriteBool(IsTrial);
        }
        if (ClientId.Length != 0)
        {
            output.WriteRawTag(34);
            output.WriteString(ClientId);
        }
        if (Edition.Length != 0)
        {
            output.WriteRawTag(42);
            output.WriteString(Edition);
        }
        if (Signature.Length != 0)
        {
            output.WriteRawTag(50);
            output.WriteString(Signature);
        }
        if (MachineId.Length != 0)
        {
            output.WriteRawTag(58);
            output.WriteString(MachineId);
        }
        if (issuedAt != null)
        {
            output.WriteRawTag(66);
            output.WriteMessage(IssuedAt);
        }
        if (expiresAt != null)
        {
            output.WriteRawTag(74);
            output.WriteMessage(ExpiresAt);
        }
        if (lastCheckedAt != null)
        {
            output.WriteRawTag(82);
            output.WriteMessage(LastCheckedAt);
        }
        if (unknownFields != null)
        {
            unknownFields.WriteTo(ref output);
        }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        int size = 0;
        if (ProductName.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ProductName);
        if (LicenseId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(LicenseId);
        if (IsTrial) size += 2;
        if (ClientId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ClientId);
        if (Edition.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Edition);
        if (Signature.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(Signature);
        if (MachineId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(MachineId);
        if (issuedAt != null) size += 1 + CodedOutputStream.ComputeMessageSize(IssuedAt);
        if (expiresAt != null) size += 1 + CodedOutputStream.ComputeMessageSize(ExpiresAt);
        if (lastCheckedAt != null) size += 1 + CodedOutputStream.ComputeMessageSize(LastCheckedAt);
        if (unknownFields != null) size += unknownFields.CalculateSize();
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(LicenseRecord4 other)
    {
        if (other == null)
        {
            return;
        }
        if (other.ProductName.Length != 0) ProductName = other.ProductName;
        if (other.LicenseId.Length != 0) LicenseId = other.LicenseId;
        if (other.IsTrial) IsTrial = other.IsTrial;
        if (other.ClientId.Length != 0) ClientId = other.ClientId;
        if (other.Edition.Length != 0) Edition = other.Edition;
        if (other.Signature.Length != 0) Signature = other.Signature;
        if (other.MachineId.Length != 0) MachineId = other.MachineId;
        if (other.issuedAt != null)
        {
            if (issuedAt == null) IssuedAt = new Timestamp();
            IssuedAt.MergeFrom(other.IssuedAt);
        }
        if (other.expiresAt != null)
        {
            if (expiresAt == null) ExpiresAt = new Timestamp();
            ExpiresAt.MergeFrom(other.ExpiresAt);
        }
        if (other.lastCheckedAt != null)
        {
            if (lastCheckedAt == null) LastCheckedAt = new Timestamp();
            LastCheckedAt.MergeFrom(other.LastCheckedAt);
        }
        unknownFields = UnknownFieldSet.MergeFrom(unknownFields, other.unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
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
                    unknownFields = UnknownFieldSet.MergeFieldFrom(unknownFields, ref input);
                    break;
                case 10:
                    ProductName = input.ReadString();
                    break;
                case 18:
                    LicenseId = input.ReadString();
                    break;
                case 24:
                    IsTrial = input.ReadBool();
                    break;
                case 34:
                    ClientId = input.ReadString();
                    break;
                case 42:
                    Edition = input.ReadString();
                    break;
                case 50:
                    Signature = input.ReadString();
                    break;
                case 58:
                    MachineId = input.ReadString();
                    break;
                case 66:
                    if (issuedAt == null) IssuedAt = new Timestamp();
                    input.ReadMessage(IssuedAt);
                    break;
                case 74:
                    if (expiresAt == null) ExpiresAt = new Timestamp();
                    input.ReadMessage(ExpiresAt);
                    break;
                case 82:
                    if (lastCheckedAt == null) LastCheckedAt = new Timestamp();
                    input.ReadMessage(LastCheckedAt);
                    break;
            }
        }
    }

    [Serializable]
    private sealed class MessageFactory
    {
        public static readonly MessageFactory instance = new MessageFactory();

        internal LicenseRecord4 Create()
        {
            return new LicenseRecord4();
        }
    }
}
