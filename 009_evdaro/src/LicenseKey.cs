/*
 * Represents a protobuf message with two string fields, a license id and a user key, plus any
 * unrecognized fields read from the wire. Parsing goes through Parser or
 * MergeFrom(CodedInputStream), which hand off to InternalMergeFrom. Serializing goes through
 * WriteTo, which reaches InternalWriteTo, and CalculateSize must agree byte for byte with what
 * that method writes. Empty strings are the defaults and are skipped when writing, sizing, hashing
 * and merging from another message. Unknown fields live in _unknownFields and are carried through
 * copies, equality, hashing, size and output.
 */
using pb = global::Google.Protobuf;

[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
internal sealed class LicenseKey : pb::IMessage<LicenseKey>, pb::IMessage, global::System.IEquatable<LicenseKey>, pb::IDeepCloneable<LicenseKey>, pb::IBufferMessage
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.MessageParser<LicenseKey> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
        // The descriptor is looked up by position in LicensingReflection's message list, so it
        // depends on the order of messages there.
        get { return global::LicensingReflection.Descriptor.MessageTypes[16]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
        get { return Descriptor; }
    }

    /// <summary>
    /// The factory gives the parser a fresh, empty message to fill for each parse.
    /// </summary>
    private static readonly pb::MessageParser<LicenseKey> _parser = new pb::MessageParser<LicenseKey>(() => new LicenseKey());
    /// <summary>
    /// Stays null until an unrecognized field is read or merged in; each use either checks for null
    /// or passes it to an UnknownFieldSet helper that accepts null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LicenseKey() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LicenseKey(LicenseKey other) : this() {
        // Strings are immutable, so copying references is enough; the unknown fields are cloned so
        // the copy does not share a mutable set with the original.
        licenseId_ = other.licenseId_;
        userKey_ = other.userKey_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public LicenseKey Clone() {
        return new LicenseKey(this);
    }

    public const int LicenseIdFieldNumber = 1;
    private string licenseId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string LicenseId {
        get { return licenseId_; }
        set {
            // CheckNotNull throws on null, so this field is never null and the Length checks
            // elsewhere cannot fail; use "" for an unset value.
            licenseId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    public const int UserKeyFieldNumber = 2;
    private string userKey_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string UserKey {
        get { return userKey_; }
        set {
            // Same null rule as LicenseId: assign "" rather than null.
            userKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object value) {
        return Equals(value as LicenseKey);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(LicenseKey other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        // Strings compare by value; the unknown-field sets then go through object.Equals, which
        // treats two nulls as equal.
        if (LicenseId != other.LicenseId) return false;
        if (UserKey != other.UserKey) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
        int hash = 1;
        // Empty strings contribute nothing, so a message with only defaults and no unknown fields
        // hashes to 1.
        if (LicenseId.Length != 0) hash ^= LicenseId.GetHashCode();
        if (UserKey.Length != 0) hash ^= UserKey.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
        output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        if (LicenseId.Length != 0) {
            // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2.
            output.WriteRawTag(10);
            output.WriteString(LicenseId);
        }
        if (UserKey.Length != 0) {
            // Tag 18 is field 2 with wire type 2: (2 << 3) | 2.
            output.WriteRawTag(18);
            output.WriteString(UserKey);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
        int size = 0;
        if (LicenseId.Length != 0) {
            // One byte for the tag, plus the length prefix and UTF-8 bytes counted by
            // ComputeStringSize; for "abc" that is 1 + 1 + 3 = 5.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(LicenseId);
        }
        if (UserKey.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(UserKey);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(LicenseKey other) {
        if (other == null) {
            return;
        }
        // Only non-empty values overwrite, so merging can never reset a field back to "".
        if (other.LicenseId.Length != 0) {
            LicenseId = other.LicenseId;
        }
        if (other.UserKey.Length != 0) {
            UserKey = other.UserKey;
        }
        // The helper handles either side being null and returns the combined set.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
        input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
            // Wire type 4 marks the end of a group; returning here hands control back to whoever
            // is reading the enclosing group.
            if ((tag & 7) == 4) {
                // Abort on any end group tag.
                return;
            }
            switch(tag) {
                default:
                    // Every tag except 10 and 18 lands here, including field 1 or 2 sent with
                    // another wire type, so it is kept rather than dropped.
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 10: {
                    // If the field appears more than once in the input, the last value read wins.
                    LicenseId = input.ReadString();
                    break;
                }
                case 18: {
                    UserKey = input.ReadString();
                    break;
                }
            }
        }
    }
}
