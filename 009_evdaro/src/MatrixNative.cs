/*
 * Exposes the native dongle API through wrappers that choose the 32-bit or 64-bit library at run
 * time. Each native entry point is declared twice with the same signature, once per library. The
 * static constructor records the process bitness and whether the process or the OS runs on ARM.
 * TryInitMatrix is the only wrapper that checks for ARM, and it returns null there. The other
 * wrappers dispatch on bitness alone, so callers skip them when initialisation returned null, as
 * DongleReader does. A session is opened with TryInitMatrix and closed with ReleaseMatrix.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


#nullable enable
internal static partial class MatrixNative
{
  /// <summary>
  /// True when pointers are 8 bytes, which makes every wrapper call the MATRIX64 imports.
  /// </summary>
  private static bool is64Bit;
  /// <summary>
  /// Set when either the process or the OS reports an ARM architecture, so an x86 or x64 process
  /// running on an ARM OS also counts.
  /// </summary>
  private static bool isArm;

  /// <summary>
  /// A native library is bound when one of its entry points is first called, so a process only
  /// needs the library its bitness selects. Stdcall applies to the 32-bit library; on x64 the
  /// runtime uses the single platform convention.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Init_MatrixAPI")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short InitMatrixApi32();

  /// <summary>
  /// Init and release return a short status, and DongleReader treats negative values as failure.
  /// </summary>
  [LibraryImport("MATRIX64.DLL", EntryPoint = "Init_MatrixAPI")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short InitMatrixApi64();

  [LibraryImport("MATRIX32.DLL", EntryPoint = "Release_MatrixAPI")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short ReleaseMatrixApi32();

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Release_MatrixAPI")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short ReleaseMatrixApi64();

  /// <summary>
  /// Returns the version of one dongle, addressed by dongle number and device code, as an int.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_Version")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial int DongleVersion32(short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_Version")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial int DongleVersion64(short dongleNr, short deviceCode);

  /// <summary>
  /// Memory size in bytes of one dongle; DongleReader treats zero or below as failure and divides
  /// the size by four.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_MemSize")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short DongleMemSize32(short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_MemSize")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short DongleMemSize64(short dongleNr, short deviceCode);

  /// <summary>
  /// Number of dongles attached for a device code; DongleReader reads numbers 1 through this count.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_Count")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short DongleCount32(short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_Count")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short DongleCount64(short deviceCode);

  /// <summary>
  /// Reading the serial number needs the access key in addition to the dongle number and device
  /// code.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_ReadSerNr")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial int DongleReadSerNr32(int accessKey, short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_ReadSerNr")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial int DongleReadSerNr64(int accessKey, short dongleNr, short deviceCode);

  /// <summary>
  /// data refers to the first int of the caller's buffer, and count is the number of ints, not
  /// bytes; a negative return means the read failed.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_ReadData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short ReadDongleData32(int accessKey, ref int data, short count, short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_ReadData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short ReadDongleData64(int accessKey, ref int data, short count, short dongleNr, short deviceCode);

  /// <summary>
  /// Uses the same buffer layout as the read call, with count ints taken from the caller's buffer.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_WriteData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short WriteDongleData32(int accessKey, ref int data, short count, short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_WriteData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short WriteDongleData64(int accessKey, ref int data, short count, short dongleNr, short deviceCode);

  /// <summary>
  /// Decrypt takes a buffer reference but no count; DongleReader reads the decrypted values back
  /// from the same array it passed in.
  /// </summary>
  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_DecryptData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short DecryptDongleData32(int accessKey, ref int data, short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_DecryptData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short DecryptDongleData64(int accessKey, ref int data, short dongleNr, short deviceCode);

  [LibraryImport("MATRIX32.DLL", EntryPoint = "Dongle_EncryptData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short EncryptDongleData32(int accessKey, ref int data, short dongleNr, short deviceCode);

  [LibraryImport("MATRIX64.DLL", EntryPoint = "Dongle_EncryptData")]
  [UnmanagedCallConv(CallConvs = new Type[] {typeof (CallConvStdcall)})]
  internal static partial short EncryptDongleData64(int accessKey, ref int data, short dongleNr, short deviceCode);

  /// <summary>
  /// Runs once before any member is first used, so every wrapper sees the same flags for the life
  /// of the process.
  /// </summary>
  static MatrixNative()
  {
    MatrixNative.is64Bit = IntPtr.Size == 8;
    MatrixNative.isArm = RuntimeInformation.ProcessArchitecture == Architecture.Arm64 || RuntimeInformation.ProcessArchitecture == Architecture.Arm || RuntimeInformation.OSArchitecture == Architecture.Arm64 || RuntimeInformation.OSArchitecture == Architecture.Arm;
  }

  /// <summary>
  /// Returns null on ARM without touching either library; otherwise it returns the init status of
  /// the library that matches the bitness.
  /// </summary>
  internal static short? TryInitMatrix()
  {
    return MatrixNative.isArm ? new short?() : new short?(MatrixNative.is64Bit ? MatrixNative.InitMatrixApi64() : MatrixNative.InitMatrixApi32());
  }

  /// <summary>
  /// Closes the session opened by TryInitMatrix in the library of the same bitness.
  /// </summary>
  internal static short ReleaseMatrix() => !MatrixNative.is64Bit ? MatrixNative.ReleaseMatrixApi32() : MatrixNative.ReleaseMatrixApi64();

  internal static int GetDongleVersion(short dongleNr, short deviceCode) => !MatrixNative.is64Bit ? MatrixNative.DongleVersion32(dongleNr, deviceCode) : MatrixNative.DongleVersion64(dongleNr, deviceCode);

  internal static short GetDongleMemSize(short dongleNr, short deviceCode) => !MatrixNative.is64Bit ? MatrixNative.DongleMemSize32(dongleNr, deviceCode) : MatrixNative.DongleMemSize64(dongleNr, deviceCode);

  internal static short GetDongleCount(short deviceCode) => !MatrixNative.is64Bit ? MatrixNative.DongleCount32(deviceCode) : MatrixNative.DongleCount64(deviceCode);

  internal static int ReadDongleSerialNumber(int accessKey, short dongleNr, short deviceCode) => !MatrixNative.is64Bit ? MatrixNative.DongleReadSerNr32(accessKey, dongleNr, deviceCode) : MatrixNative.DongleReadSerNr64(accessKey, dongleNr, deviceCode);

  /// <summary>
  /// Passes the caller's reference straight through, so the native side writes into the managed
  /// array that the reference points into.
  /// </summary>
  internal static short ReadDongleData(int accessKey, ref int data, short count, short dongleNr, short deviceCode)
  {
    return !MatrixNative.is64Bit ? MatrixNative.ReadDongleData32(accessKey, ref data, count, dongleNr, deviceCode) : MatrixNative.ReadDongleData64(accessKey, ref data, count, dongleNr, deviceCode);
  }

  internal static short WriteDongleData(int accessKey, ref int data, short count, short dongleNr, short deviceCode)
  {
    return !MatrixNative.is64Bit ? MatrixNative.WriteDongleData32(accessKey, ref data, count, dongleNr, deviceCode) : MatrixNative.WriteDongleData64(accessKey, ref data, count, dongleNr, deviceCode);
  }

  internal static short DecryptDongleData(int accessKey, ref int data, short dongleNr, short deviceCode)
  {
    return !MatrixNative.is64Bit ? MatrixNative.DecryptDongleData32(accessKey, ref data, dongleNr, deviceCode) : MatrixNative.DecryptDongleData64(accessKey, ref data, dongleNr, deviceCode);
  }

  internal static short EncryptDongleData(int accessKey, ref int data, short dongleNr, short deviceCode)
  {
    return !MatrixNative.is64Bit ? MatrixNative.EncryptDongleData32(accessKey, ref data, dongleNr, deviceCode) : MatrixNative.EncryptDongleData64(accessKey, ref data, dongleNr, deviceCode);
  }
}
