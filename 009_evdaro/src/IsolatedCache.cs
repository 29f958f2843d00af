/*
 * Keeps one encrypted blob per name in isolated storage, behind a header that records when it was
 * written and how long it stays valid. SaveText encodes text as UTF-8, encrypts it with a key from
 * KeySource or the file name and hands it to Save. TryLoadText reverses this through TryLoad,
 * checking IsExpired between reading and decrypting. Every storage access takes the single-slot
 * gate, and the private readers and writers assume the caller already holds it. Reading a file
 * updates lastWriteBinary and storedLifetime, which IsExpired and later writes depend on.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

internal class IsolatedCache {
  private readonly string name;
  private readonly string fileName;
  protected TextCipher protector;
  /// <summary>
  /// DateTime.ToBinary of the last header written or read; 0 means no file has been seen yet, and
  /// Interlocked lets LastWriteTime read it without the gate.
  /// </summary>
  private long lastWriteBinary;
  /// <summary>
  /// Lifetime taken from the last file read, used when Lifetime2 is unset, both for expiry and when
  /// rewriting the header.
  /// </summary>
  private TimeSpan? storedLifetime;
  private string keySource;
  private TimeSpan? lifetime;
  /// <summary>
  /// Not reentrant: a member holding it must not call another gated member.
  /// </summary>
  private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
  public IsolatedCache(string name) {
    this.name = name;
    fileName = string.Format("JsonSecureStore_{0}", CommonHelpers.CreateGuidFromString(name));
    protector = new TextCipher();
  }
  public string FileName => fileName;
  public string KeySource {
    get => keySource;
    set => keySource = value;
  }
  public TimeSpan? Lifetime2 {
    get => lifetime;
    set => lifetime = value;
  }
  public DateTime? LastWriteTime {
    get {
      long binary = Interlocked.Read(ref lastWriteBinary);
      return binary != 0L
          ? new Nullable<DateTime>(DateTime.FromBinary(binary))
          : new Nullable<DateTime>();
    }
  }
  public bool IsExpired {
    get {
      gate.Wait();
      try {
        long binary = Interlocked.Read(ref lastWriteBinary);
        // With no write time known there is nothing to expire, so the entry counts as valid.
        if (binary == 0L)
          return false;
        TimeSpan? current = Lifetime2;
        // Lifetime2 wins over the stored value; e.g. with 24 hours stored and a write 30 hours
        // ago, the age of 30h exceeds 24h and the entry is expired.
        TimeSpan? effective = current.HasValue ? current : storedLifetime;
        if (!effective.HasValue)
          return false;
        TimeSpan age = DateTime.UtcNow - DateTime.FromBinary(binary);
        return age > effective.Value;
      } catch (Exception) {
      } finally {
        gate.Release();
      }
      // Any exception during the check also counts as not expired.
      return false;
    }
  }
  public bool TryLoadText(out string text) {
    text = (string) null;
    try {
      if (TryLoad(out byte[] data)) {
        // TryLoad has just refreshed the write time and lifetime from the file, so this judges the
        // entry just read; it takes the gate again after TryLoad released it.
        if (IsExpired)
          return false;
        // A decryption failure lands in the catch below and yields false with text null.
        byte[] plain = protector.DecryptBytes(data, GetKey());
        text = Encoding.UTF8.GetString(plain);
        return true;
      }
    } catch (Exception) {
    }
    return false;
  }
  public void SaveText(string text) {
    byte[] encrypted = (byte[]) null;
    try {
      byte[] plain = Encoding.UTF8.GetBytes(text);
      encrypted = protector.EncryptBytes(plain, GetKey());
      // Any failure, including a null text, is swallowed, so callers cannot tell that nothing was
      // saved.
      Save(encrypted);
    } catch (Exception) {
    }
  }
  public bool Exists() {
    gate.Wait();
    try {
      using (IsolatedStorageFile store = GetStore()) {
        return store.FileExists(FileName);
      }
    } catch (Exception) {
    } finally {
      gate.Release();
    }
    return false;
  }
  // The licence clients remove and test the entry, and release the cache, under these names.
  public void __nb50c70715eb4c08cb9cacfe3() => Delete();
  public bool __n7097acaff887f30a1ada2cdc() => Exists();
  public void Dispose() => gate.Dispose();
  public void Delete() {
    gate.Wait();
    try {
      using (IsolatedStorageFile store = GetStore()) {
        store.DeleteFile(FileName);
      }
    } catch (Exception) {
    } finally {
      gate.Release();
    }
  }
  protected bool TryLoad(out byte[] data) {
    data = (byte[]) null;
    gate.Wait();
    try {
      using (IsolatedStorageFile store = GetStore()) {
        if (store.FileExists(FileName))
          data = ReadFile(store);
      }
    } catch (Exception) {
    } finally {
      gate.Release();
    }
    return data != null;
  }
  /// <summary>
  /// Unlike TryLoad, errors such as a missing file reach the caller; the gate is still released.
  /// </summary>
  protected byte[] Load() {
    gate.Wait();
    try {
      using (IsolatedStorageFile store = GetStore()) {
        return ReadFile(store);
      }
    } finally {
      gate.Release();
    }
  }
  private byte[] ReadFile(IsolatedStorageFile store) {
    // Layout: Int64 write time, Int64 lifetime ticks or -1, Int32 payload length, then the
    // payload, matching WriteFile.
    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(FileName, FileMode.Open, FileAccess.Read, store)) {
      using (BinaryReader reader = new BinaryReader((Stream) stream)) {
        long written = reader.ReadInt64();
        Interlocked.Exchange(ref lastWriteBinary, written);
        long lifetimeTicks = reader.ReadInt64();
        // A negative value leaves storedLifetime as it was rather than clearing it.
        if (lifetimeTicks >= 0L)
          storedLifetime = new TimeSpan?(TimeSpan.FromTicks(lifetimeTicks));
        int length = reader.ReadInt32();
        return reader.ReadBytes(length);
      }
    }
  }
  protected void Save(byte[] data) {
    gate.Wait();
    try {
      using (IsolatedStorageFile store = GetStore()) {
        WriteFile(store, data);
      }
    } finally {
      gate.Release();
    }
  }
  private void WriteFile(IsolatedStorageFile store, byte[] data) {
    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(FileName, FileMode.Create, FileAccess.Write, store)) {
      DateTime now = DateTime.UtcNow;
      using (BinaryWriter writer = new BinaryWriter((Stream) stream)) {
        writer.Write(now.ToBinary());
        // Lifetime2 first, then the lifetime from the last read, so a loaded lifetime survives a
        // rewrite; -1 marks none.
        if (Lifetime2.HasValue)
          writer.Write(Lifetime2.Value.Ticks);
        else if (storedLifetime.HasValue)
          writer.Write(storedLifetime.Value.Ticks);
        else
          writer.Write(-1L);
        writer.Write(data.Length);
        writer.Write(data);
        // The in-memory write time changes only after the whole record has been handed to the
        // writer.
        Interlocked.Exchange(ref lastWriteBinary, now.ToBinary());
      }
    }
  }
  /// <summary>
  /// Falls back to the machine store on any failure; subclasses may override to pick another store.
  /// </summary>
  protected virtual IsolatedStorageFile GetStore() {
    try {
      return IsolatedStorageFile.GetUserStoreForAssembly();
    } catch (Exception) {
      return IsolatedStorageFile.GetMachineStoreForAssembly();
    }
  }
  private byte[] GetKey() {
    string source = KeySource;
    // A null or empty KeySource falls back to FileName as the key source.
    if (string.IsNullOrEmpty(source))
      source = FileName;
    return CommonHelpers.ComputeChecksum(source);
  }
}
