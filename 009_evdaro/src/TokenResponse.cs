// Protobuf message of the token service (ContainerReflection), written in the form of the generated licensing messages.
using System.CodeDom.Compiler;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class TokenResponse : pb::IMessage<TokenResponse>, pb::IMessage, global::System.IEquatable<TokenResponse>, pb::IDeepCloneable<TokenResponse>, pb::IBufferMessage
{
    private static readonly pb::MessageParser<TokenResponse> _parser = new pb::MessageParser<TokenResponse>(() => new TokenResponse());

    private pb::UnknownFieldSet _unknownFields;

    public const int AccessTokenFieldNumber = 1;
    public const int ExpiresInFieldNumber = 2;

    private string accessToken_ = "";
    private global::Google.Protobuf.WellKnownTypes.Duration expiresIn_ = null;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pb::MessageParser<TokenResponse> Parser => _parser;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor MessageDescriptor => ContainerReflection.Descriptor.MessageTypes[1];

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor => MessageDescriptor;

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public TokenResponse()
    {
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public TokenResponse(TokenResponse other) : this()
    {
        accessToken_ = other.accessToken_;
        expiresIn_ = other.expiresIn_ != null ? other.expiresIn_.Clone() : null;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public TokenResponse Clone()
    {
        return new TokenResponse(this);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public string AccessToken
    {
        get { return accessToken_; }
        set { accessToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public global::Google.Protobuf.WellKnownTypes.Duration ExpiresIn
    {
        get { return expiresIn_; }
        set { expiresIn_ = value; }
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as TokenResponse);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public bool Equals(TokenResponse other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }
        if (ReferenceEquals(other, this))
        {
            return true;
        }
        if (AccessToken != other.AccessToken) return false;
        if (!Equals(ExpiresIn, other.ExpiresIn)) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        int hash = 1;
        if (AccessToken.Length != 0) hash ^= AccessToken.GetHashCode();
        if (ExpiresIn != null) hash ^= ExpiresIn.GetHashCode();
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
        if (AccessToken.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(AccessToken);
        }
        if (ExpiresIn != null)
        {
            output.WriteRawTag(18);
            output.WriteMessage(ExpiresIn);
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
        if (AccessToken.Length != 0)
        {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(AccessToken);
        }
        if (ExpiresIn != null)
        {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExpiresIn);
        }
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [DebuggerNonUserCode]
    [GeneratedCode("protoc", null)]
    public void MergeFrom(TokenResponse other)
    {
        if (other == null)
        {
            return;
        }
        if (other.AccessToken.Length != 0)
        {
            AccessToken = other.AccessToken;
        }
        if (other.expiresIn_ != null)
        {
            if (expiresIn_ == null)
            {
                ExpiresIn = new global::Google.Protobuf.WellKnownTypes.Duration();
            }
            ExpiresIn.MergeFrom(other.ExpiresIn);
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
                    AccessToken = input.ReadString();
                    break;
                case 18:
                    if (expiresIn_ == null)
                    {
                        ExpiresIn = new global::Google.Protobuf.WellKnownTypes.Duration();
                    }
                    input.ReadMessage(ExpiresIn);
                    break;
            }
        }
    }
}
