/*
 * Defines two protocol buffer messages for an activation exchange: a request with four string
 * fields, and a response with an active flag, a token string, an optional timestamp, two device
 * counts and an optional nested license message. Each class writes and reads its own wire form:
 * WriteTo passes the stream to WriteRawMessage, which calls back into InternalWriteTo, and
 * MergeFrom(CodedInputStream) likewise reaches InternalMergeFrom, which dispatches on each wire
 * tag. Fields holding their default (empty string, false, zero, null) are skipped when writing,
 * hashing and merging, so a default cannot be told apart from an absent field. Tags the classes do
 * not recognise are kept in _unknownFields and written back out.
 */
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using pbwkt = global::Google.Protobuf.WellKnownTypes;

#pragma warning disable 1591, 0612, 3021, 8981

/// <summary>
/// The debugger shows the JSON text from ToString, and nq drops the surrounding quotes; the request
/// carries four string fields numbered 1 to 4, none of which can hold null.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class ActivateRequest : pb::IMessage<ActivateRequest>, pb::IBufferMessage
{
    /// <summary>
    /// One shared parser for all callers; its factory gives each parse a fresh empty message to
    /// fill.
    /// </summary>
    private static readonly pb::MessageParser<ActivateRequest> _parser = new pb::MessageParser<ActivateRequest>(() => new ActivateRequest());
    /// <summary>
    /// Stays null until input contains a tag this class does not handle, and is written back out
    /// after the known fields so such data survives a parse-then-write round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ActivateRequest> Parser { get { return _parser; } }

    /// <summary>Gets the descriptor for this message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor { get { return LicensingReflection.Descriptor.MessageTypes[7]; } }

    /// <summary>
    /// The explicit interface member returns the same static descriptor, the entry at index 7 of
    /// the reflection descriptor's message list, so reflection sees one type either way.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ActivateRequest() {
    }

    /// <summary>
    /// Strings are immutable, so copying their references already gives an independent copy; only
    /// the unknown-field set needs cloning so that later merges into one message leave the other
    /// alone.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ActivateRequest(ActivateRequest other) : this() {
      userKey_ = other.userKey_;
      machineId_ = other.machineId_;
      clientId_ = other.clientId_;
      displayName_ = other.displayName_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Goes through the copy constructor, so the result is equal to this message but shares no
    /// mutable state with it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ActivateRequest Clone() {
      return new ActivateRequest(this);
    }

    /// <summary>Field number for the "UserKey" field.</summary>
    public const int UserKeyFieldNumber = 1;
    private string userKey_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string UserKey {
      get { return userKey_; }
      set {
        // CheckNotNull throws ArgumentNullException on null; this and the three setters below keep
        // every string field non-null, which is what lets the Length checks elsewhere run without
        // a null test.
        userKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "MachineId" field.</summary>
    public const int MachineIdFieldNumber = 2;
    private string machineId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MachineId {
      get { return machineId_; }
      set {
        machineId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "ClientId" field.</summary>
    public const int ClientIdFieldNumber = 3;
    private string clientId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ClientId {
      get { return clientId_; }
      set {
        clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "DisplayName" field.</summary>
    public const int DisplayNameFieldNumber = 4;
    private string displayName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DisplayName {
      get { return displayName_; }
      set {
        displayName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as cast turns any argument that is not an ActivateRequest, including null, into null,
      // which the typed overload answers with false.
      return Equals(other as ActivateRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ActivateRequest other) {
      if (other == null) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // String operators compare ordinally by value; unknown fields are compared last, and two
      // null sets count as equal through object.Equals.
      if (UserKey != other.UserKey) return false;
      if (MachineId != other.MachineId) return false;
      if (ClientId != other.ClientId) return false;
      if (DisplayName != other.DisplayName) return false;
      return object.Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each non-empty field, which agrees with Equals because equal
      // messages have the same non-empty fields. XOR ignores which field a value sits in, so
      // UserKey "a" with an empty MachineId hashes the same as the reverse even though Equals says
      // they differ.
      int hash = 1;
      if (UserKey.Length != 0) {
        hash ^= UserKey.GetHashCode();
      }
      if (MachineId.Length != 0) {
        hash ^= MachineId.GetHashCode();
      }
      if (ClientId.Length != 0) {
        hash ^= ClientId.GetHashCode();
      }
      if (DisplayName.Length != 0) {
        hash ^= DisplayName.GetHashCode();
      }
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON through the diagnostic formatter; the DebuggerDisplay
      // attribute relies on this text.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below through IBufferMessage.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each tag byte is the field number shifted left three bits, OR wire type 2 for
      // length-delimited: field 1 gives 10, 2 gives 18, 3 gives 26 and 4 gives 34. Empty strings
      // are left out entirely, and a reader then sees them as the default.
      if (UserKey.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(UserKey);
      }
      if (MachineId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(MachineId);
      }
      if (ClientId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ClientId);
      }
      if (DisplayName.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(DisplayName);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // The conditions here must match InternalWriteTo exactly, because a containing message
      // writes this length ahead of the bytes. Each field costs one tag byte (field numbers below
      // 16 fit in one) plus ComputeStringSize, which counts the varint length prefix and the UTF-8
      // bytes: UserKey "abc" adds 1 + 1 + 3 = 5.
      int size = 0;
      if (UserKey.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UserKey);
      }
      if (MachineId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MachineId);
      }
      if (ClientId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId);
      }
      if (DisplayName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(DisplayName);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ActivateRequest other) {
      // Merging null changes nothing.
      if (other == null) {
        return;
      }
      // Only non-empty strings overwrite, so merging in a message whose DisplayName is empty keeps
      // the current DisplayName; a field cannot be cleared by merging.
      if (other.UserKey.Length != 0) {
        UserKey = other.UserKey;
      }
      if (other.MachineId.Length != 0) {
        MachineId = other.MachineId;
      }
      if (other.ClientId.Length != 0) {
        ClientId = other.ClientId;
      }
      if (other.DisplayName.Length != 0) {
        DisplayName = other.DisplayName;
      }
      // Adds other's unknown fields to this message's set, creating the set if it is still null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage calls back into InternalMergeFrom below.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; tag & 7 is the wire type,
      // and type 4 marks the end of a group that encloses this message.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      // Cases match the whole tag, not just the field number, so field 1 sent as a varint (tag 8)
      // misses case 10 and falls to default. A tag that appears twice overwrites, so the last
      // value wins.
      switch(tag) {
          default:
            // ParseContext advances past the unrecognised field and records it so that WriteTo
            // emits it again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            UserKey = input.ReadString();
            break;
          }
          case 18: {
            MachineId = input.ReadString();
            break;
          }
          case 26: {
            ClientId = input.ReadString();
            break;
          }
          case 34: {
            DisplayName = input.ReadString();
            break;
          }
        }
      }
    }

}

/// <summary>
/// The response mixes scalars, which always hold a value, with two nested messages, ExpiresAt and
/// License, where null means absent.
/// </summary>
[DebuggerDisplay("{ToString(),nq}")]
internal sealed class ActivateResponse : pb::IMessage<ActivateResponse>, pb::IBufferMessage
{
private static readonly pb::MessageParser<ActivateResponse> _parser = new pb::MessageParser<ActivateResponse>(() => new ActivateResponse());
private pb::UnknownFieldSet _unknownFields;

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public static pb::MessageParser<ActivateResponse> Parser { get { return _parser; } }

/// <summary>Gets the descriptor for this message type.</summary>
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public static pbr::MessageDescriptor Descriptor { get { return LicensingReflection.Descriptor.MessageTypes[8]; } }

/// <summary>
/// Returns the same static descriptor, the entry at index 8 of the reflection descriptor's message
/// list.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
pbr::MessageDescriptor pb::IMessage.Descriptor {
  get { return Descriptor; }
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public ActivateResponse() {
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public ActivateResponse(ActivateResponse other) : this() {
  isActive_ = other.isActive_;
  licenseToken_ = other.licenseToken_;
  expiresAt_ = other.expiresAt_ != null ? other.expiresAt_.Clone() : null;
  maxDevices_ = other.maxDevices_;
  activeDevices_ = other.activeDevices_;
  license_ = other.license_ != null ? other.license_.Clone() : null;
  _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public ActivateResponse Clone() {
  return new ActivateResponse(this);
}

/// <summary>Field number for the "IsActive" field.</summary>
public const int IsActiveFieldNumber = 1;
private bool isActive_;
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public bool IsActive {
  get { return isActive_; }
  set {
    isActive_ = value;
  }
}

/// <summary>Field number for the "LicenseToken" field.</summary>
public const int LicenseTokenFieldNumber = 2;
private string licenseToken_ = "";
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public string LicenseToken {
  get { return licenseToken_; }
  set {
    licenseToken_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
  }
}

/// <summary>Field number for the "ExpiresAt" field.</summary>
public const int ExpiresAtFieldNumber = 3;
/// <summary>
/// Unlike the string setters, this setter and License's accept null, which clears the field so it
/// is no longer written.
/// </summary>
private pbwkt::Timestamp expiresAt_;
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public pbwkt::Timestamp ExpiresAt {
  get { return expiresAt_; }
  set {
    expiresAt_ = value;
  }
}

/// <summary>Field number for the "MaxDevices" field.</summary>
public const int MaxDevicesFieldNumber = 4;
private int maxDevices_;
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public int MaxDevices {
  get { return maxDevices_; }
  set {
    maxDevices_ = value;
  }
}

/// <summary>Field number for the "ActiveDevices" field.</summary>
public const int ActiveDevicesFieldNumber = 5;
private int activeDevices_;
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public int ActiveDevices {
  get { return activeDevices_; }
  set {
    activeDevices_ = value;
  }
}

/// <summary>Field number for the "License" field.</summary>
public const int LicenseFieldNumber = 6;
private global::Babel.Licensing.Service.License license_;
[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public global::Babel.Licensing.Service.License License {
  get { return license_; }
  set {
    license_ = value;
  }
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public override bool Equals(object other) {
  return Equals(other as ActivateResponse);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public bool Equals(ActivateResponse other) {
  if (other == null) {
    return false;
  }
  if (ReferenceEquals(other, this)) {
    return true;
  }
  // object.Equals accepts null on either side and otherwise calls the nested message's own Equals,
  // so two absent timestamps are equal and one absent against one present is not.
  if (IsActive != other.IsActive) return false;
  if (LicenseToken != other.LicenseToken) return false;
  if (!object.Equals(ExpiresAt, other.ExpiresAt)) return false;
  if (MaxDevices != other.MaxDevices) return false;
  if (ActiveDevices != other.ActiveDevices) return false;
  if (!object.Equals(License, other.License)) return false;
  return object.Equals(_unknownFields, other._unknownFields);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public override int GetHashCode() {
  int hash = 1;
  // Each field takes part only when it is non-default, and the nested messages only when non-null;
  // they are tested through the backing fields, the same way as in InternalWriteTo.
  if (IsActive != false) {
    hash ^= IsActive.GetHashCode();
  }
  if (LicenseToken.Length != 0) {
    hash ^= LicenseToken.GetHashCode();
  }
  if (expiresAt_ != null) {
    hash ^= ExpiresAt.GetHashCode();
  }
  if (MaxDevices != 0) {
    hash ^= MaxDevices.GetHashCode();
  }
  if (ActiveDevices != 0) {
    hash ^= ActiveDevices.GetHashCode();
  }
  if (license_ != null) {
    hash ^= License.GetHashCode();
  }
  if (_unknownFields != null) {
    hash ^= _unknownFields.GetHashCode();
  }
  return hash;
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public override string ToString() {
  return pb::JsonFormatter.ToDiagnosticString(this);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public void WriteTo(pb::CodedOutputStream output) {
  output.WriteRawMessage(this);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
  // Tags follow field number << 3 | wire type: bool and int32 use varint (type 0), giving 8, 32
  // and 40, and string and message use type 2, giving 18, 26 and 50. A non-null nested message is
  // written even when all its fields are default, as its tag followed by a zero length.
  if (IsActive != false) {
    output.WriteRawTag(8);
    output.WriteBool(IsActive);
  }
  if (LicenseToken.Length != 0) {
    output.WriteRawTag(18);
    output.WriteString(LicenseToken);
  }
  if (expiresAt_ != null) {
    output.WriteRawTag(26);
    output.WriteMessage(ExpiresAt);
  }
  if (MaxDevices != 0) {
    output.WriteRawTag(32);
    output.WriteInt32(MaxDevices);
  }
  if (ActiveDevices != 0) {
    output.WriteRawTag(40);
    output.WriteInt32(ActiveDevices);
  }
  if (license_ != null) {
    output.WriteRawTag(50);
    output.WriteMessage(License);
  }
  if (_unknownFields != null) {
    _unknownFields.WriteTo(ref output);
  }
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public int CalculateSize() {
  int size = 0;
  if (IsActive != false) {
    // One tag byte plus one byte for the varint true.
    size += 1 + 1;
  }
  if (LicenseToken.Length != 0) {
    size += 1 + pb::CodedOutputStream.ComputeStringSize(LicenseToken);
  }
  if (expiresAt_ != null) {
    // ComputeMessageSize already includes the nested message's own length prefix, so only the tag
    // byte is added here.
    size += 1 + pb::CodedOutputStream.ComputeMessageSize(ExpiresAt);
  }
  if (MaxDevices != 0) {
    // Varint length grows with the value: MaxDevices 5 adds 1 + 1 = 2, 300 adds 1 + 2 = 3, and any
    // negative int32 is sign-extended to 64 bits and takes 10 bytes.
    size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxDevices);
  }
  if (ActiveDevices != 0) {
    size += 1 + pb::CodedOutputStream.ComputeInt32Size(ActiveDevices);
  }
  if (license_ != null) {
    size += 1 + pb::CodedOutputStream.ComputeMessageSize(License);
  }
  if (_unknownFields != null) {
    size += _unknownFields.CalculateSize();
  }
  return size;
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public void MergeFrom(ActivateResponse other) {
  if (other == null) {
    return;
  }
  // A true value overwrites, but merging in false cannot reset a true IsActive back to false, and
  // zero counts likewise leave the current ones unchanged.
  if (other.IsActive != false) {
    IsActive = other.IsActive;
  }
  if (other.LicenseToken.Length != 0) {
    LicenseToken = other.LicenseToken;
  }
  // A present timestamp is merged field by field into the existing one instead of replacing it,
  // and an empty instance is created first when none exists.
  if (other.expiresAt_ != null) {
    if (expiresAt_ == null) {
      ExpiresAt = new pbwkt::Timestamp();
    }
    ExpiresAt.MergeFrom(other.ExpiresAt);
  }
  if (other.MaxDevices != 0) {
    MaxDevices = other.MaxDevices;
  }
  if (other.ActiveDevices != 0) {
    ActiveDevices = other.ActiveDevices;
  }
  if (other.license_ != null) {
    if (license_ == null) {
      License = new global::Babel.Licensing.Service.License();
    }
    License.MergeFrom(other.License);
  }
  _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
public void MergeFrom(pb::CodedInputStream input) {
  input.ReadRawMessage(this);
}

[global::System.Diagnostics.DebuggerNonUserCode, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
  uint tag;
  // Same end-of-input and end-group handling as the request's parser.
  while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
      default: {
        _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
        break;
      }
      case 8: {
        IsActive = input.ReadBool();
        break;
      }
      case 18: {
        LicenseToken = input.ReadString();
        break;
      }
      case 26: {
        // Reusing the existing ExpiresAt makes ReadMessage merge into it, so if field 3 appears
        // twice in the input the two timestamps are merged and the second does not simply replace
        // the first.
        if (expiresAt_ == null) {
          ExpiresAt = new pbwkt::Timestamp();
        }
        input.ReadMessage(ExpiresAt);
        break;
      }
      case 32: {
        // ReadInt32 reads a varint and keeps its low 32 bits, so the 10-byte form of a negative
        // count decodes back to the same negative value.
        MaxDevices = input.ReadInt32();
        break;
      }
      case 40: {
        ActiveDevices = input.ReadInt32();
        break;
      }
      case 50: {
        // Same merge-into-existing rule as ExpiresAt: a repeated field 6 is combined with the
        // License already read.
        if (license_ == null) {
          License = new global::Babel.Licensing.Service.License();
        }
        input.ReadMessage(License);
        break;
      }
    }
  }
}
}
