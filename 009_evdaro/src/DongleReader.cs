/*
 * Scans attached dongles through the native wrapper and turns each one's decrypted memory into a
 * MatrixDongle. GetDongles holds a lock across the whole init, count, per-dongle read and release
 * sequence, so threads using the same reader never interleave these native calls. Each dongle's
 * memory is read once into an int array. License bits, validity and holder text are then taken
 * from fixed positions of that array.
 */
using evdaro.Licensing.Dongle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;


#nullable enable
internal class DongleReader
{
  internal static short DeviceCode = 85;
  internal static int AccessKey = 3897886;
  internal static int HolderDataSize = 24;
  /// <summary>
  /// Guards the native sequence in GetDongles; it serialises calls on this instance only, not
  /// across separate DongleReader objects.
  /// </summary>
  private Lock syncLock = new Lock();

  public DongleLicense GetDongles()
  {
    using (this.syncLock.EnterScope())
    {
      List<MatrixDongle> dongles = new List<MatrixDongle>();
      short? result = MatrixNative.TryInitMatrix();
      // A null result means initialisation was skipped, so the method returns an empty license
      // without calling ReleaseMatrix.
      if (!result.HasValue)
        return new DongleLicense(new List<MatrixDongle>());
      int? initFailed;
      if (result.HasValue)
      {
        int? initCode = new int?((int) result.GetValueOrDefault());
        int zero = 0;
        // A negative init status only breaks into the debugger; the scan continues either way.
        initFailed = initCode.GetValueOrDefault() < zero & initCode.HasValue ? new int?(1) : new int?();
      }
      else
        initFailed = new int?();
      if (initFailed.HasValue)
        Debugger.Break();
      short dongleCount = MatrixNative.GetDongleCount(DongleReader.DeviceCode);
      if (dongleCount > (short) 0)
      {
        // Dongles are numbered from 1 up to and including the count.
        for (short dongleNr = 1; (int) dongleNr <= (int) dongleCount; ++dongleNr)
        {
          // Any exception for one dongle, such as a failed memory read or a buffer too short for
          // the holder fields, skips that dongle and moves on to the next.
          try
          {
            int[] numArray = this.ReadDongleMemory(dongleNr);
            int licenses = this.GetLicenses(numArray);
            int serialNumber = MatrixNative.ReadDongleSerialNumber(DongleReader.AccessKey, dongleNr, DongleReader.DeviceCode);
            string licenseHolder = this.GetLicenseHolder(numArray);
            DateTime validity = this.GetValidity(numArray);
            MatrixDongle matrixDongle = new MatrixDongle(dongleNr)
            {
              Licenses = licenses,
              SerialNumber = serialNumber,
              LicenseHolder = licenseHolder,
              Validity = validity
            };
            dongles.Add(matrixDongle);
          }
          catch
          {
          }
        }
      }
      else if (dongleCount != (short) 0 && dongleCount < (short) 0)
      {
        int? initCode = new int?((int) result.GetValueOrDefault());
        int zero = 0;
        int? countFailed = initCode.GetValueOrDefault() < zero & initCode.HasValue ? new int?(1) : new int?();
        if (countFailed.HasValue)
          Debugger.Break();
      }
      // Release runs after every initialised scan, whatever the count was; a negative release
      // status again only breaks into the debugger.
      result = new short?(MatrixNative.ReleaseMatrix());
      int? releaseFailed;
      if (result.HasValue)
      {
        int? releaseCode = new int?((int) result.GetValueOrDefault());
        int zero = 0;
        releaseFailed = releaseCode.GetValueOrDefault() < zero & releaseCode.HasValue ? new int?(1) : new int?();
      }
      else
        releaseFailed = new int?();
      if (releaseFailed.HasValue)
        Debugger.Break();
      return new DongleLicense(dongles);
    }
  }

  private int[] ReadDongleMemory(short dongleNr)
  {
    short memorySize = MatrixNative.GetDongleMemSize(dongleNr, DongleReader.DeviceCode);
    if (memorySize <= (short) 0)
      throw new Exception("Could not read memory size of dongle " + dongleNr.ToString() + ".");
    // The size is in bytes and the buffer holds ints, so 64 bytes give 16 values and any remainder
    // below 4 bytes is dropped.
    short valueCount = (short) ((int) memorySize / 4);
    int[] values = new int[(int) valueCount];
    // The read and the decrypt both fill the array in place through a reference to its first
    // element; a negative return from either throws and ends this dongle's read.
    if (MatrixNative.ReadDongleData(DongleReader.AccessKey, ref values[0], valueCount, dongleNr, DongleReader.DeviceCode) < 0)
      throw new Exception("Could not read memory of dongle " + dongleNr.ToString() + ".");
    if (MatrixNative.DecryptDongleData(DongleReader.AccessKey, ref values[0], dongleNr, DongleReader.DeviceCode) < 0)
      throw new Exception("Could not decrypt memory of dongle " + dongleNr.ToString() + ".");
    return values;
  }

  /// <summary>
  /// The first decrypted value is the raw license bit mask.
  /// </summary>
  private int GetLicenses(int[] values) => values[0];

  private string GetLicenseHolder(int[] values)
  {
    // With HolderDataSize 24 this reads 6 ints at indices 9 to 14, so the buffer must hold at
    // least 15 values.
    int num1 = 15 - DongleReader.HolderDataSize / 4;
    int num2 = DongleReader.HolderDataSize / 4;
    char[] chArray = new char[DongleReader.HolderDataSize];
    int index = 0;
    for (int index1 = 0; index1 < num2; ++index1)
    {
      // BitConverter returns the bytes in machine byte order, and each byte becomes one char, so 6
      // ints yield 24 chars.
      byte[] bytes = BitConverter.GetBytes(values[num1 + index1]);
      for (int index2 = 0; index2 < bytes.Length; ++index2)
      {
        chArray[index] = (char) bytes[index2];
        ++index;
      }
    }
    string str = new string(chArray);
    // Only surrounding white space is removed; all other characters stay in the name.
    return str.Trim();
  }

  private DateTime GetValidity(int[] values)
  {
    // values[1] is shifted in int arithmetic and then widened, and values[2] is added; for 2 and 5
    // this gives 32 + 5 = 37 ticks.
    long num = (long) (values[1] << 4);
    long ticks1 = num + (long) values[2];
    // A negative sum is clamped to zero, which the next check turns into no expiry.
    if (ticks1 < 0L)
      ticks1 = 0L;
    DateTime maxValue = new DateTime(ticks1);
    // Zero ticks mean no expiry date and become DateTime.MaxValue, so MatrixDongle.Expires reads
    // false.
    if (maxValue == DateTime.MinValue)
      maxValue = DateTime.MaxValue;
    return maxValue;
  }
}
