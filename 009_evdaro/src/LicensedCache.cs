/*
 * Holds licence fields on top of the cached file and exposes them through ILicenseData. Deactivate
 * serializes the fields and stores them through the base Save; Activate loads the same record
 * back, so both must keep the same field order.
 */
using System;
using System.IO;

internal sealed class LicensedCache : IsolatedCache, ILicenseData {
  private string userKey;
  private string licenseToken;
  private byte[] licenseKey;
  private int version;
  public LicensedCache(string name) : base(name) {}
  public string UserKey {
    get => userKey;
    set => userKey = value;
  }
  public string LicenseToken {
    get => licenseToken;
    set => licenseToken = value;
  }
  public byte[] LicenseKey {
    get => licenseKey;
    set => licenseKey = value;
  }
  public int Version {
    get => version;
    set => version = value;
  }
  public bool HasUserKey => UserKey != null;
  // ILicenseData under the names of the cache: the stored lifetime, write time and version.
  TimeSpan? ILicenseData.Lifetime {
    get => Lifetime2;
    set => Lifetime2 = value;
  }
  DateTime? ILicenseData.ActivatedOn => LastWriteTime;
  int ILicenseData.ActivationCount {
    get => Version;
    set => Version = value;
  }
  /// <summary>
  /// After Activate, UserKey is a non-null string, since a null key was written as an empty string.
  /// </summary>
  bool ILicenseData.IsActivated => HasUserKey;
  bool ILicenseData.IsRevoked => IsExpired;
  void ILicenseData.Remove() => Delete();
  public void Deactivate() {
    using (MemoryStream buffer = new MemoryStream()) {
      using (BinaryWriter writer = new BinaryWriter((Stream) buffer)) {
        writer.Write(UserKey ?? string.Empty);
        writer.Write(LicenseToken ?? string.Empty);
        writer.Write(Version);
        if (CommonHelpers.IsNullOrEmptyArray(LicenseKey)) {
          writer.Write(0);
        } else {
          writer.Write(LicenseKey.Length);
          writer.Write(LicenseKey);
        }
        // Goes through Save rather than SaveText, so the record is not passed through the
        // TextCipher.
        Save(buffer.ToArray());
      }
    }
  }
  public void Activate() {
    // Load throws if the file is missing or unreadable; nothing here catches it.
    using (BinaryReader reader = new BinaryReader((Stream) new MemoryStream(Load()))) {
      UserKey = reader.ReadString();
      LicenseToken = reader.ReadString();
      Version = reader.ReadInt32();
      // Load has just set the write time and lifetime, so an expired record stops here with
      // UserKey, LicenseToken and Version read but LicenseKey left as it was.
      if (IsExpired)
        return;
      int length = reader.ReadInt32();
      // A stored length of 0 reads back as an empty array, not null.
      LicenseKey = length <= 0 ? new byte[0] : reader.ReadBytes(length);
    }
  }
}
