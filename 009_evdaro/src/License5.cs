/*
 * Holds one license as a protobuf message and converts it to and from the protobuf wire format: a
 * repeated list of LicenseRecord4 tokens, an id, seat count, level, format kind, trial flag and
 * three optional timestamps. Writing goes WriteTo, then the library, then InternalWriteTo. Reading
 * goes through Parser or MergeFrom(CodedInputStream), then the library, then InternalMergeFrom.
 * CalculateSize must count exactly the bytes that InternalWriteTo emits, so the two have to be
 * changed together. Scalars equal to their default (0, false, empty string) and null timestamps
 * are never written, so on read they cannot be told apart from fields that were absent.
 */
using System;

[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
internal sealed class License5 : Google.Protobuf.IMessage<License5>, Google.Protobuf.IMessage, System.IEquatable<License5>, Google.Protobuf.IDeepCloneable<License5>, Google.Protobuf.IBufferMessage {

    /// <summary>
    /// Shared parser that gets each fresh empty instance from LicenseParserFactory.Create and then
    /// fills it through InternalMergeFrom.
    /// </summary>
    private static readonly Google.Protobuf.MessageParser<License5> parser = new Google.Protobuf.MessageParser<License5>(new Func<License5>(LicenseParserFactory.Instance.Create));

    /// <summary>
    /// Tag 10 is field 1 with wire type 2, computed as (1 &lt;&lt; 3) | 2. Each token is written as
    /// its own length-prefixed LicenseRecord4 entry.
    /// </summary>
    private static readonly Google.Protobuf.FieldCodec<LicenseRecord4> licenseTokensCodec = Google.Protobuf.FieldCodec.ForMessage<LicenseRecord4>(10, LicenseRecord4.Parser);

    /// <summary>
    /// Keeps fields with tags this class does not recognise, so that a parse followed by a write
    /// carries them through unchanged. It stays null until such a field is seen.
    /// </summary>
    private Google.Protobuf.UnknownFieldSet unknownFields;

    public const int LicenseTokensFieldNumber = 1;

    /// <summary>
    /// Readonly and exposed without a setter, so callers change the tokens in place through
    /// LicenseTokens instead of replacing the list.
    /// </summary>
    private readonly Google.Protobuf.Collections.RepeatedField<LicenseRecord4> licenseTokens = new Google.Protobuf.Collections.RepeatedField<LicenseRecord4>();

    public const int LicenseIdFieldNumber = 2;

    private string licenseId = "";

    public const int SeatCountFieldNumber = 3;

    private int seatCount;

    public const int LevelFieldNumber = 4;

    private int level;

    public const int KindFieldNumber = 5;

    private LicenseFormat kind;

    public const int IsTrialFieldNumber = 6;

    private bool isTrial;

    public const int IssuedAtFieldNumber = 7;

    private Google.Protobuf.WellKnownTypes.Timestamp issuedAt;

    public const int ExpiresAtFieldNumber = 8;

    private Google.Protobuf.WellKnownTypes.Timestamp expiresAt;

    public const int NotBeforeFieldNumber = 9;

    private Google.Protobuf.WellKnownTypes.Timestamp notBefore;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static Google.Protobuf.MessageParser<License5> Parser {
        get { return License5.parser; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        get { return global::LicensingReflection.Descriptor.MessageTypes[14]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public License5() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public License5(License5 other) :
            this() {
        // Cloning the RepeatedField also clones each LicenseRecord4 message, so the copy shares no
        // tokens with other.
        this.licenseTokens = other.licenseTokens.Clone();
        this.licenseId = other.licenseId;
        this.seatCount = other.seatCount;
        this.level = other.level;
        this.kind = other.kind;
        this.isTrial = other.isTrial;
        // A null timestamp stays null, which keeps "not set" distinct from a timestamp at the
        // epoch.
        this.issuedAt = (other.issuedAt != null) ? other.issuedAt.Clone() : null;
        this.expiresAt = (other.expiresAt != null) ? other.expiresAt.Clone() : null;
        this.notBefore = (other.notBefore != null) ? other.notBefore.Clone() : null;
        this.unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other.unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public License5 Clone() {
        return new License5(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Google.Protobuf.Collections.RepeatedField<LicenseRecord4> LicenseTokens {
        get { return this.licenseTokens; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string LicenseId {
        get { return this.licenseId; }
        set {
            // A null value is rejected with an ArgumentNullException, so licenseId is never null
            // and the .Length checks elsewhere are safe. The second argument only supplies the
            // name used in that exception.
            this.licenseId = Google.Protobuf.ProtoPreconditions.CheckNotNull<string>(value, StringDecoder.Decode(StringTable.Get(91758), 59780));
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int SeatCount {
        get { return this.seatCount; }
        set {
            this.seatCount = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int Level {
        get { return this.level; }
        set {
            this.level = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LicenseFormat Kind {
        get { return this.kind; }
        set {
            this.kind = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool IsTrial {
        get { return this.isTrial; }
        set {
            this.isTrial = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Google.Protobuf.WellKnownTypes.Timestamp IssuedAt {
        get { return this.issuedAt; }
        set {
            this.issuedAt = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Google.Protobuf.WellKnownTypes.Timestamp ExpiresAt {
        get { return this.expiresAt; }
        set {
            this.expiresAt = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public Google.Protobuf.WellKnownTypes.Timestamp NotBefore {
        get { return this.notBefore; }
        set {
            this.notBefore = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
        // A null or a non-License5 object becomes null through the cast, and the typed overload
        // then returns false.
        return this.Equals((other as License5));
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(License5 other) {
        if ((other == null)) {
            return false;
        }
        if (object.ReferenceEquals(other, this)) {
            return true;
        }
        // The token lists compare element by element and in order, so the same tokens in a
        // different order count as unequal.
        if (!this.licenseTokens.Equals(other.licenseTokens)) {
            return false;
        }
        if ((this.LicenseId != other.LicenseId)) {
            return false;
        }
        if ((this.SeatCount != other.SeatCount)) {
            return false;
        }
        if ((this.Level != other.Level)) {
            return false;
        }
        if ((this.Kind != other.Kind)) {
            return false;
        }
        if ((this.IsTrial != other.IsTrial)) {
            return false;
        }
        // object.Equals treats two null timestamps as equal, and a null and a set timestamp as
        // unequal.
        if (!object.Equals(this.IssuedAt, other.IssuedAt)) {
            return false;
        }
        if (!object.Equals(this.ExpiresAt, other.ExpiresAt)) {
            return false;
        }
        if (!object.Equals(this.NotBefore, other.NotBefore)) {
            return false;
        }
        // Unknown fields are part of equality, so two messages that differ only in unrecognised
        // data are not equal.
        return object.Equals(this.unknownFields, other.unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
        // Fields at their default value are left out of the XOR. Equal messages carry identical
        // defaults, so the result still agrees with Equals.
        int hash = 1;
        hash ^= this.licenseTokens.GetHashCode();
        if ((this.LicenseId.Length != 0)) {
            hash ^= this.LicenseId.GetHashCode();
        }
        if ((this.SeatCount != 0)) {
            hash ^= this.SeatCount.GetHashCode();
        }
        if ((this.Level != 0)) {
            hash ^= this.Level.GetHashCode();
        }
        if ((this.Kind != 0)) {
            hash ^= this.Kind.GetHashCode();
        }
        if (this.IsTrial) {
            hash ^= this.IsTrial.GetHashCode();
        }
        if ((this.issuedAt != null)) {
            hash ^= this.IssuedAt.GetHashCode();
        }
        if ((this.expiresAt != null)) {
            hash ^= this.ExpiresAt.GetHashCode();
        }
        if ((this.notBefore != null)) {
            hash ^= this.NotBefore.GetHashCode();
        }
        if ((this.unknownFields != null)) {
            hash ^= this.unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
        // Renders the message as JSON for diagnostics. The DebuggerDisplay attribute on the class
        // shows this same text.
        return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(Google.Protobuf.CodedOutputStream output) {
        // The library calls back into InternalWriteTo through the IBufferMessage interface.
        output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void Google.Protobuf.IBufferMessage.InternalWriteTo(ref Google.Protobuf.WriteContext output) {
        // Fields are written in ascending field-number order and unknown fields go last. An empty
        // token list writes nothing.
        this.licenseTokens.WriteTo(ref output, License5.licenseTokensCodec);
        if ((this.LicenseId.Length != 0)) {
            // Each tag is (field number << 3) | wire type. For example 18 = (2 << 3) | 2 is a
            // length-delimited string, 24 = (3 << 3) | 0 is a varint, and 58, 66 and 74 are fields
            // 7 to 9 as length-delimited messages.
            output.WriteRawTag(18);
            output.WriteString(this.LicenseId);
        }
        if ((this.SeatCount != 0)) {
            output.WriteRawTag(24);
            output.WriteInt32(this.SeatCount);
        }
        if ((this.Level != 0)) {
            output.WriteRawTag(32);
            output.WriteInt32(this.Level);
        }
        if ((this.Kind != 0)) {
            output.WriteRawTag(40);
            output.WriteEnum(((int)(this.Kind)));
        }
        // False is the default, so only true is written, as tag 48 followed by a single byte.
        if (this.IsTrial) {
            output.WriteRawTag(48);
            output.WriteBool(this.IsTrial);
        }
        if ((this.issuedAt != null)) {
            output.WriteRawTag(58);
            output.WriteMessage(this.IssuedAt);
        }
        if ((this.expiresAt != null)) {
            output.WriteRawTag(66);
            output.WriteMessage(this.ExpiresAt);
        }
        if ((this.notBefore != null)) {
            output.WriteRawTag(74);
            output.WriteMessage(this.NotBefore);
        }
        if ((this.unknownFields != null)) {
            this.unknownFields.WriteTo(ref output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
        int size = 0;
        // Every field number here is at most 15, so each tag takes one byte, which is the leading
        // 1 added below.
        size += this.licenseTokens.CalculateSize(License5.licenseTokensCodec);
        if ((this.LicenseId.Length != 0)) {
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeStringSize(this.LicenseId));
        }
        if ((this.SeatCount != 0)) {
            // Varint cost for the value. For example a SeatCount of 300 needs 2 bytes, giving 3 in
            // total with the tag, while a negative int32 needs 10 bytes.
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(this.SeatCount));
        }
        if ((this.Level != 0)) {
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(this.Level));
        }
        if ((this.Kind != 0)) {
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeEnumSize(((int)(this.Kind))));
        }
        if (this.IsTrial) {
            // One byte for tag 48 and one for the encoded true.
            size += 2;
        }
        if ((this.issuedAt != null)) {
            // ComputeMessageSize includes the length prefix of the nested timestamp as well as its
            // body.
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(this.IssuedAt));
        }
        if ((this.expiresAt != null)) {
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(this.ExpiresAt));
        }
        if ((this.notBefore != null)) {
            size += (1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(this.NotBefore));
        }
        if ((this.unknownFields != null)) {
            size += this.unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(License5 other) {
        if ((other == null)) {
            return;
        }
        // Tokens from other are appended after the existing ones; duplicates are not removed.
        this.licenseTokens.Add(other.licenseTokens);
        // Only non-default values overwrite, so merging cannot reset a field to zero, false or an
        // empty id. Use the setters directly for that.
        if ((other.LicenseId.Length != 0)) {
            this.LicenseId = other.LicenseId;
        }
        if ((other.SeatCount != 0)) {
            this.SeatCount = other.SeatCount;
        }
        if ((other.Level != 0)) {
            this.Level = other.Level;
        }
        if ((other.Kind != 0)) {
            this.Kind = other.Kind;
        }
        if (other.IsTrial) {
            this.IsTrial = other.IsTrial;
        }
        // A set timestamp is merged into the existing one field by field rather than replacing the
        // reference, and one is created first if it is missing.
        if ((other.issuedAt != null)) {
            if ((this.issuedAt == null)) {
                this.IssuedAt = new Google.Protobuf.WellKnownTypes.Timestamp();
            }
            this.IssuedAt.MergeFrom(other.IssuedAt);
        }
        if ((other.expiresAt != null)) {
            if ((this.expiresAt == null)) {
                this.ExpiresAt = new Google.Protobuf.WellKnownTypes.Timestamp();
            }
            this.ExpiresAt.MergeFrom(other.ExpiresAt);
        }
        if ((other.notBefore != null)) {
            if ((this.notBefore == null)) {
                this.NotBefore = new Google.Protobuf.WellKnownTypes.Timestamp();
            }
            this.NotBefore.MergeFrom(other.NotBefore);
        }
        // Unknown fields from both messages are combined. The result can stay null if neither
        // message has any.
        this.unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(this.unknownFields, other.unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(Google.Protobuf.CodedInputStream input) {
        input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void Google.Protobuf.IBufferMessage.InternalMergeFrom(ref Google.Protobuf.ParseContext input) {
        uint tag;
        // A tag of 0 means the end of the input or of this nested message, which ends the loop.
        while (((tag = input.ReadTag()) != 0)) {
            // The low three bits hold the wire type, and 4 marks an end group. Returning here
            // hands control back to the enclosing group's reader.
            if (((tag & 7) == 4)) {
                // Abort on any end group tag.
                return;
            }
            switch (tag) {
                default: {
                    // Any unmatched tag is stored with its data in unknownFields, so fields added
                    // later to the schema survive a round trip.
                    this.unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(this.unknownFields, ref input);
                    break;
                }
                case 10: {
                    // Repeated occurrences of tag 10 keep appending, so tokens spread across the
                    // input all end up in the list.
                    this.licenseTokens.AddEntriesFrom(ref input, License5.licenseTokensCodec);
                    break;
                }
                case 18: {
                    // If a scalar field occurs more than once in the input, the last value read
                    // wins.
                    this.LicenseId = input.ReadString();
                    break;
                }
                case 24: {
                    this.SeatCount = input.ReadInt32();
                    break;
                }
                case 32: {
                    this.Level = input.ReadInt32();
                    break;
                }
                case 40: {
                    // The enum number is cast without any range check, so a number that
                    // LicenseFormat does not define is kept as a plain numeric value.
                    this.Kind = ((LicenseFormat)(input.ReadEnum()));
                    break;
                }
                case 48: {
                    this.IsTrial = input.ReadBool();
                    break;
                }
                case 58: {
                    // A timestamp that occurs more than once is merged into the same instance
                    // rather than replaced, matching MergeFrom(License5).
                    if ((this.issuedAt == null)) {
                        this.IssuedAt = new Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(this.IssuedAt);
                    break;
                }
                case 66: {
                    if ((this.expiresAt == null)) {
                        this.ExpiresAt = new Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(this.ExpiresAt);
                    break;
                }
                case 74: {
                    if ((this.notBefore == null)) {
                        this.NotBefore = new Google.Protobuf.WellKnownTypes.Timestamp();
                    }
                    input.ReadMessage(this.NotBefore);
                    break;
                }
            }
        }
    }

    [Serializable]
    private sealed class LicenseParserFactory {

        /// <summary>
        /// One shared instance whose Create method is bound into parser as a Func&lt;License5&gt;.
        /// </summary>
        public static readonly LicenseParserFactory Instance = new LicenseParserFactory();

        public LicenseParserFactory() {
        }

        internal License5 Create() {
            // Returns an empty message with all defaults, null timestamps and an empty token list,
            // ready for the parser to fill.
            return new License5();
        }
    }
}
