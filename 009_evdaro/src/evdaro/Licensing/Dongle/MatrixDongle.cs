/*
 * Holds the values read from one dongle, plus the license text and validity flag that
 * DongleLicense.UpdateDongles fills in later.
 */
using System;


#nullable enable
namespace evdaro.Licensing.Dongle;

internal class MatrixDongle
{
  private int dongleNr;
  private int licenses;
  private string licenseHolder;
  private DateTime validity;
  private int serialNumber;
  private string licensesString;
  private bool isValid;

  public int DongleNr
  {
    get => this.dongleNr;
    set => this.dongleNr = value;
  }

  public int Licenses
  {
    get => this.licenses;
    set => this.licenses = value;
  }

  public string LicenseHolder
  {
    get => this.licenseHolder;
    set => this.licenseHolder = value;
  }

  public DateTime Validity
  {
    get => this.validity;
    set => this.validity = value;
  }

  public int SerialNumber
  {
    get => this.serialNumber;
    set => this.serialNumber = value;
  }

  public string LicensesString
  {
    get => this.licensesString;
    set => this.licensesString = value;
  }

  /// <summary>
  /// Only code in this assembly can set the flag; UpdateDongles sets it from the required license
  /// mask.
  /// </summary>
  public bool IsValid
  {
    get => this.isValid;
    internal set => this.isValid = value;
  }

  /// <summary>
  /// DateTime.MaxValue marks no expiry, so a dongle whose date fields summed to zero or less
  /// reports false here.
  /// </summary>
  public bool Expires => this.Validity < DateTime.MaxValue;

  /// <summary>
  /// The number is the 1-based position that DongleReader used for this dongle's native calls.
  /// </summary>
  internal MatrixDongle(int dongleNr) => this.DongleNr = dongleNr;
}
