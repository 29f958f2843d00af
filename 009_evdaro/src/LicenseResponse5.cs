/*
 * Defines a protobuf message that holds a license check result. It has a validity bool, optional
 * message and license-id strings stored as wrapper types, a LicenseFormat status, an optional bool
 * flag and three Timestamps. Input goes through the parser or MergeFrom(CodedInputStream) into
 * InternalMergeFrom, and output goes through WriteTo into InternalWriteTo; CalculateSize has to
 * match the writer byte for byte. The static constructor builds the parser and the three wrapper
 * codecs, whose tags are the same as the reader's switch cases. Fields that are not recognised are
 * kept in _unknownFields and are included when writing, comparing and hashing.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;

[DebuggerDisplay("{ToString(),nq}")]
sealed class LicenseResponse5: IMessage<LicenseResponse5>, IMessage, IEquatable<LicenseResponse5>, IDeepCloneable<LicenseResponse5>, IBufferMessage {
    static readonly MessageParser<LicenseResponse5> _parser;
    /// <summary>
    /// Stays null until a field with an unrecognised tag is read or merged in; while null, nothing
    /// extra is written, sized or hashed.
    /// </summary>
    UnknownFieldSet _unknownFields;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public static MessageParser<LicenseResponse5> Parser => _parser;
    /// <summary>
    /// The descriptor is looked up by position in the generated file descriptor, so index 17 must
    /// stay in line with this message's place in that list.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public static MessageDescriptor ClassDescriptor => LicensingReflection.Descriptor.MessageTypes[17];
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] MessageDescriptor IMessage.Descriptor => ClassDescriptor;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public LicenseResponse5() { }
    /// <summary>
    /// Strings and the nullable flag are immutable, so they are assigned directly. Each Timestamp
    /// and the unknown-field set is cloned, so changing a timestamp on the copy leaves the source
    /// unchanged.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public LicenseResponse5(LicenseResponse5 other): this() {
        isValid_ = other.isValid_;
        Message = other.Message;
        LicenseId = other.LicenseId;
        status_ = other.status_;
        Flag = other.Flag;
        issuedAt_ = other.issuedAt_ != null ? other.issuedAt_.Clone(): null;
        expiresAt_ = other.expiresAt_ != null ? other.expiresAt_.Clone(): null;
        checkedAt_ = other.checkedAt_ != null ? other.checkedAt_.Clone(): null;
        _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
     }
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public LicenseResponse5 Clone() => new LicenseResponse5(this);
    public const int IsValidFieldNumber = 1;
    /// <summary>
    /// Plain proto3 bool: false is never written, so an absent field and false read back the same
    /// way.
    /// </summary>
    bool isValid_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public bool IsValid {
        get => isValid_;
        set { isValid_ = value; 
            
        }
    }
    public const int MessageFieldNumber = 2;
    /// <summary>
    /// Wrapper codec: a null Message means the field is absent, while an empty string still counts
    /// as present.
    /// </summary>
    static readonly FieldCodec<string> messageCodec;
    string message_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public string Message {
        get => message_;
        set { message_ = value;
            
        }
    }
    public const int LicenseIdFieldNumber = 3;
    static readonly FieldCodec<string> licenseIdCodec;
    string licenseId_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public string LicenseId {
        get => licenseId_;
        set { licenseId_ = value;
            
        }
    }
    public const int StatusFieldNumber = 4;
    /// <summary>
    /// Enum value 0 counts as unset, so it is skipped when writing, sizing, hashing and merging.
    /// </summary>
    LicenseFormat status_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public LicenseFormat Status {
        get => status_;
        set { status_ = value;
            
        }
    }
    public const int FlagFieldNumber = 5;
    /// <summary>
    /// Null means absent; false is a real present value, unlike IsValid.
    /// </summary>
    static readonly FieldCodec<bool?> flagCodec;
    bool? flag_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public bool? Flag {
        get => flag_;
        set { flag_ = value;            
        }
    }
    public const int IssuedAtFieldNumber = 6;
    Timestamp issuedAt_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public Timestamp IssuedAt {
        get => issuedAt_;
        set { issuedAt_ = value;
            
        }
    }
    public const int ExpiresAtFieldNumber = 7;
    Timestamp expiresAt_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public Timestamp ExpiresAt {
        get => expiresAt_;
        set { expiresAt_ = value;
            
        }
    }
    public const int CheckedAtFieldNumber = 8;
    Timestamp checkedAt_;
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public Timestamp CheckedAt {
        get => checkedAt_;
        set { checkedAt_ = value;
            
        }
    }
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public override bool Equals(object other) => Equals(other as LicenseResponse5);
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public bool Equals(LicenseResponse5 other) {
        if (other == null) return false;
        // Reference check short-circuits comparing an instance with itself.
        if ((object)other == (object)this) return true;
        if (IsValid != other.IsValid) return false;
        if (Message != other.Message) return false;
        if (LicenseId != other.LicenseId) return false;
        if (Status != other.Status) return false;
        if (Flag != other.Flag) return false;
        // object.Equals treats two null timestamps as equal and a null against a set timestamp as
        // unequal.
        if (!object.Equals(IssuedAt, other.IssuedAt)) return false;
        if (!object.Equals(ExpiresAt, other.ExpiresAt)) return false;
        if (!object.Equals(CheckedAt, other.CheckedAt)) return false;
        return object.Equals(_unknownFields, other._unknownFields);
    }
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public override int GetHashCode() {
        // Each set field XORs its hash into a seed of 1. A default message with nothing set
        // therefore hashes to 1.
        int hash = 1;
        if (IsValid) hash ^= IsValid.GetHashCode();
        if (message_ != null) hash ^= Message.GetHashCode();
        if (licenseId_ != null) hash ^= LicenseId.GetHashCode();
        if (Status != 0) hash ^= Status.GetHashCode();
        if (flag_.HasValue) hash ^= Flag.GetHashCode();
        if (issuedAt_ != null) hash ^= IssuedAt.GetHashCode();
        if (expiresAt_ != null) hash ^= ExpiresAt.GetHashCode();
        if (checkedAt_ != null) hash ^= CheckedAt.GetHashCode();
        if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
        return hash;
    }
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public override string ToString() => JsonFormatter.ToDiagnosticString(this);
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public void WriteTo(CodedOutputStream cos) => cos.WriteRawMessage(this);
    /// <summary>
    /// Fields are written in field-number order. Each raw tag is (field number &lt;&lt; 3) | wire
    /// type, so 8 is field 1 as a varint and 50 is field 6 as a length-delimited message.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] void IBufferMessage.InternalWriteTo(ref WriteContext output) {
        if (IsValid) {
            output.WriteRawTag(8);
            output.WriteBool(IsValid);
        }
        // Wrapper codecs write their own tag (18, 26, 42) and value, so no raw tag is written
        // here.
        if (message_ != null) messageCodec.WriteTagAndValue(ref output, Message);
        if (licenseId_ != null) licenseIdCodec.WriteTagAndValue(ref output, LicenseId);
        if (Status != 0) {
            output.WriteRawTag(32);
            output.WriteEnum((int)Status);
        }
        if (flag_.HasValue) flagCodec.WriteTagAndValue(ref output, Flag);
        if (issuedAt_ != null) {
            output.WriteRawTag(50);
            output.WriteMessage(IssuedAt);
        }
        if (expiresAt_ != null) {
            output.WriteRawTag(58);
            output.WriteMessage(ExpiresAt);
        }
        if (checkedAt_ != null) {
            output.WriteRawTag(66);
            output.WriteMessage(CheckedAt);
        }
        // Unknown fields go after the known ones, so they survive a parse-and-write round trip.
        if (_unknownFields != null) _unknownFields.WriteTo(ref output);
    }
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public int CalculateSize() {
        int size = 0;
        // One tag byte plus one varint byte for true.
        if (IsValid) size += 1 + 1;
        if (message_ != null) size += messageCodec.CalculateSizeWithTag(Message);
        if (licenseId_ != null) size += licenseIdCodec.CalculateSizeWithTag(LicenseId);
        // One tag byte plus the varint length of the enum value, so status 1 adds 2 bytes.
        if (Status != 0) size += 1 + CodedOutputStream.ComputeEnumSize((int)Status);
        if (flag_.HasValue) size += flagCodec.CalculateSizeWithTag(Flag);
        // ComputeMessageSize includes the length prefix, and the extra 1 is the single tag byte.
        if (issuedAt_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(IssuedAt);
        if (expiresAt_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(ExpiresAt);
        if (checkedAt_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(CheckedAt);
        if (_unknownFields != null) size += _unknownFields.CalculateSize();
        return size;
    }
    /// <summary>
    /// Scalars and the enum are copied only when other has a non-default value. The wrapped fields
    /// and timestamps follow presence rules instead.
    /// </summary>
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public void MergeFrom(LicenseResponse5 other) {
        if (other == null) return;
        if (other.IsValid) IsValid = other.IsValid;
        if (other.message_ != null) {
            // An empty string from other replaces only an absent value. With Message "abc" and
            // other.Message "", the result stays "abc"; with Message null it becomes "".
            if (message_ == null || other.Message != "") Message = other.Message;
        }
        if (other.licenseId_ != null) {
            if (licenseId_ == null || other.LicenseId != "") LicenseId = other.LicenseId;
        }
        if (other.Status != 0) Status = other.Status;
        if (other.flag_.HasValue) {
            // Same rule for the flag: a present false from other overwrites only an absent flag,
            // so a current true is kept.
            if (!flag_.HasValue || other.Flag != false) Flag = other.Flag;
        }
        if (other.issuedAt_ != null) {
            // An empty Timestamp is created first, and other's timestamp is then merged into it
            // field by field rather than replacing the reference, so the source object is never
            // shared.
            if (issuedAt_ == null) IssuedAt = new();
            IssuedAt.MergeFrom(other.IssuedAt);
        }
        if (other.expiresAt_ != null) {
            if (expiresAt_ == null) ExpiresAt = new();
            ExpiresAt.MergeFrom(other.ExpiresAt);
        }
        if (other.checkedAt_ != null) {
            if (checkedAt_ == null) CheckedAt = new();
            CheckedAt.MergeFrom(other.CheckedAt);
        }
        _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] public void MergeFrom(CodedInputStream cis) => cis.ReadRawMessage(this);
    [DebuggerNonUserCode, GeneratedCode("protoc", null)] void IBufferMessage.InternalMergeFrom(ref ParseContext input) {
        uint tag;
        // ReadTag returns 0 at the end of the input, which ends the loop.
        while ((tag = input.ReadTag()) != 0) {
            // Wire type 4 is end-group. Returning here stops reading at the group boundary so the
            // enclosing parse can continue.
            if ((tag & 7) == 4) {
                return;
            }
            switch (tag) {
                default:
                    // Any tag not handled below, including a known field number with an unexpected
                    // wire type, is kept as an unknown field.
                    _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    continue;
                case 8:
                    IsValid = input.ReadBool();
                    continue;
                case 18:
                    string message = messageCodec.Read(ref input);
                    // Applies the MergeFrom presence rule when the same field appears more than
                    // once in the input.
                    if (message_ == null || message != "") Message = message;
                    continue;
                case 26:
                    string licenseId = licenseIdCodec.Read(ref input);
                    if (licenseId_ == null || licenseId != "") LicenseId = licenseId;
                    continue;
                case 32:
                    // The raw integer is cast without checking, so numbers not defined in
                    // LicenseFormat are kept as they are.
                    Status = (LicenseFormat)input.ReadEnum();
                    continue;
                case 42:
                    bool? flag = flagCodec.Read(ref input);
                    if (!flag_.HasValue || flag != false) Flag = flag;
                    continue;
                case 50:
                    // A repeated occurrence of the field merges into the existing Timestamp
                    // instead of starting a new one.
                    if (issuedAt_ == null) IssuedAt = new();
                    input.ReadMessage(IssuedAt);
                    continue;
                case 58:
                    if (expiresAt_ == null) ExpiresAt = new();
                    input.ReadMessage(ExpiresAt);
                    continue;
                case 66:
                    if (checkedAt_ == null) CheckedAt = new();
                    input.ReadMessage(CheckedAt);
                    continue;
            }
        }
    }
    /// <summary>
    /// Codec tags must match the switch cases 18, 26 and 42 in InternalMergeFrom, or those fields
    /// would fall through to the unknown set.
    /// </summary>
    static LicenseResponse5() {
        _parser = new MessageParser<LicenseResponse5>(new Func<LicenseResponse5>(MessageFactory.Instance.CreateMessage));
        licenseIdCodec = FieldCodec.ForClassWrapper<string>(26);
        flagCodec = FieldCodec.ForStructWrapper<bool>(42);
        messageCodec = FieldCodec.ForClassWrapper<string>(18);
    }
    [Serializable]
    private sealed class MessageFactory {
        public static readonly MessageFactory Instance = new MessageFactory();
        public MessageFactory() { }
        internal LicenseResponse5 CreateMessage() => new LicenseResponse5();
    }
}
