/*
 * Records, in an encrypted isolated-storage file, when the program was first seen, the latest
 * check time and a run count. The constructor runs Update, which serializes access across
 * processes with a named mutex, reads any existing record, advances it and writes it back. Advance
 * counts one run per process and flags a clock that has moved behind the stored times.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

internal sealed class UsageTracker {
  private UsageTracker.TrackerState state;
  private string storeName;
  /// <summary>
  /// Set when the file exists but cannot be decoded; the file is then left untouched.
  /// </summary>
  private bool loadFailed;
  private bool clockTampered;
  /// <summary>
  /// Static, so only the first save in a process adds to RunCount, whatever the file name of the
  /// tracker.
  /// </summary>
  private static bool runCounted;
  public UsageTracker(string fileName) {
    if (fileName == null)
      throw new ArgumentNullException("fileName");
    state = new UsageTracker.TrackerState();
    storeName = string.Format("SettingsCorruptionRecover_{0}", CommonHelpers.CreateGuidFromString(fileName));
    Update();
  }
  public bool LoadFailed => loadFailed;
  public DateTime StartTime => state.StartTime;
  public DateTime LastCheck => state.LastCheck;
  public int RunCount => state.RunCount;
  private sealed class TrackerState {
    public DateTime StartTime;
    public DateTime LastCheck;
    public int RunCount;
    public TrackerState() => StartTime = LastCheck = DateTime.UtcNow;
  }
  public void Update() {
    // The mutex is named after the store file, so trackers for the same file in other processes
    // wait on it too.
    using (Mutex mutex = new Mutex(false, storeName)) {
      mutex.WaitOne();
      try {
        Refresh();
      } finally {
        mutex.ReleaseMutex();
      }
    }
  }
  private void Refresh() {
    using (IsolatedStorageFile store = GetStore()) {
      if (store.FileExists(storeName)) {
        LoadState(store);
        if (LoadFailed)
          return;
      }
      SaveState(store);
    }
  }
  private IsolatedStorageFile GetStore() {
    try {
      return IsolatedStorageFile.GetUserStoreForAssembly();
    } catch (Exception) {
      return IsolatedStorageFile.GetMachineStoreForAssembly();
    }
  }
  private void LoadState(IsolatedStorageFile store) {
    try {
      state = ReadState(storeName, store);
    } catch (IOException) {
      // IO errors, including EndOfStreamException from a truncated file, escape to the caller of
      // Update; others, such as a failed decryption, only set loadFailed.
      throw;
    } catch (Exception) {
      loadFailed = true;
    }
  }
  private void SaveState(IsolatedStorageFile store) {
    Advance();
    WriteState(storeName, store);
  }
  private void Advance() {
    if (!runCounted) {
      ++state.RunCount;
      runCounted = true;
    }
    // A stored start later than the stored last check flags tampering; LastCheck is not advanced,
    // but the record is still written.
    if (state.StartTime.Ticks > state.LastCheck.Ticks) {
      clockTampered = true;
      return;
    }
    DateTime now = DateTime.UtcNow;
    // E.g. LastCheck 10:00 and now 09:00 fails this test, so LastCheck stays at 10:00 and
    // tampering is flagged.
    if (state.StartTime <= now && state.LastCheck <= now) {
      state.LastCheck = now;
      return;
    }
    clockTampered = true;
  }
  private void WriteState(string name, IsolatedStorageFile store) {
    DES cipher = CreateCipher(name);
    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(name, FileMode.Create, FileAccess.ReadWrite, store)) {
      using (CryptoStream crypto = new CryptoStream((Stream) stream, cipher.CreateEncryptor(), CryptoStreamMode.Write)) {
        // Disposing the CryptoStream writes the final padded block; the field order must match
        // ReadState.
        BinaryWriter writer = new BinaryWriter((Stream) crypto);
        writer.Write(state.StartTime.ToBinary());
        writer.Write(state.LastCheck.ToBinary());
        writer.Write(state.RunCount);
      }
    }
  }
  private static DES CreateCipher(string name) {
    DES cipher = DES.Create();
    byte[] bytes = Encoding.ASCII.GetBytes(name);
    // The ASCII bytes of the name are cut or zero-padded to the smallest legal DES key size and
    // set as the IV before being changed.
    int size = cipher.LegalKeySizes[0].MinSize / 8;
    Array.Resize<byte>(ref bytes, size);
    cipher.IV = bytes;
    int index = 0;
    // Each byte is recomputed from itself and bytes[0]; index 0 is rewritten first, so later bytes
    // use its new value.
    while (index < bytes.Length) {
      bytes[index] = (byte) ((int) (2 * bytes[index]) - 5 * (int) bytes[0]);
      ++index;
    }
    cipher.Key = bytes;
    return cipher;
  }
  private static UsageTracker.TrackerState ReadState(string name, IsolatedStorageFile store) {
    UsageTracker.TrackerState result = new UsageTracker.TrackerState();
    DES cipher = UsageTracker.CreateCipher(name);
    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, store)) {
      using (CryptoStream crypto = new CryptoStream((Stream) stream, cipher.CreateDecryptor(), CryptoStreamMode.Read)) {
        BinaryReader reader = new BinaryReader((Stream) crypto);
        // Read in the order WriteState writes: StartTime, LastCheck, then RunCount.
        result.StartTime = DateTime.FromBinary(reader.ReadInt64());
        result.LastCheck = DateTime.FromBinary(reader.ReadInt64());
        result.RunCount = reader.ReadInt32();
      }
    }
    return result;
  }
}
