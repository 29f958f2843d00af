/*
 * Combines the dongles found by one scan into a single license summary. The constructor only
 * stores the dongle list. UpdateDongles must then be called with a required license bit mask
 * before Licenses, ValidDongles, LicenseHolder, Validity and LicensesString hold results. It also
 * writes LicensesString and IsValid on each attached dongle.
 */
using evdaro.Licensing.Dongle;
using System;
using System.Collections.Generic;
using System.Linq;


#nullable enable
internal class DongleLicense
{
  private int licenses;
  private string licenseHolder;
  private DateTime validity;
  private List<MatrixDongle> attachedDongles;
  private List<MatrixDongle> validDongles;
  private string licensesString;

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

  public List<MatrixDongle> AttachedDongles
  {
    get => this.attachedDongles;
    set => this.attachedDongles = value;
  }

  public List<MatrixDongle> ValidDongles
  {
    get => this.validDongles;
    set => this.validDongles = value;
  }

  public string LicensesString
  {
    get => this.licensesString;
    set => this.licensesString = value;
  }

  public DongleLicense(List<MatrixDongle> dongles) => this.AttachedDongles = dongles;

  public void UpdateDongles(int requiredLicenses)
  {
    // Reset first so the OR below yields the union of license bits over every attached dongle,
    // valid or not; bits 0b0101 and 0b0011 end as 0b0111.
    this.Licenses = 0;
    List<string> stringList = new List<string>();
    foreach (MatrixDongle attachedDongle in this.AttachedDongles)
    {
      attachedDongle.LicensesString = ((evdaro.Dongle.Licenses) attachedDongle.Licenses).ToString();
      stringList.Add(attachedDongle.LicensesString);
      this.Licenses |= attachedDongle.Licenses;
      // A dongle is valid only if it carries every required bit: with required 0b0100 only the
      // 0b0101 dongle passes, and a required mask of 0 makes every dongle valid.
      attachedDongle.IsValid = (attachedDongle.Licenses & requiredLicenses) == requiredLicenses;
    }
    this.ValidDongles = this.AttachedDongles.Where<MatrixDongle>((Func<MatrixDongle, bool>) (dongle => dongle.IsValid)).ToList<MatrixDongle>();
    MatrixDongle matrixDongle1 = this.ValidDongles.FirstOrDefault<MatrixDongle>();
    // Holder and expiry come from the first valid dongle in scan order; with none valid, the
    // holder is empty and Validity is DateTime.MaxValue.
    this.LicenseHolder = matrixDongle1?.LicenseHolder ?? "";
    MatrixDongle matrixDongle2 = this.ValidDongles.FirstOrDefault<MatrixDongle>();
    this.Validity = matrixDongle2 != null ? matrixDongle2.Validity : DateTime.MaxValue;
    // Built from all attached dongles, not only the valid ones.
    this.LicensesString = string.Join(", ", (IEnumerable<string>) stringList);
  }
}
