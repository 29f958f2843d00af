using System;
using System.Collections.Generic;

namespace evdaro.Licensing.Dongle
{
    /// <summary>
    /// The USB dongle source of LicenseGuard: reads the attached dongles through DongleReader and
    /// tells whether they carry the required licences. No driver (vendor DLL absent) means no dongle.
    /// </summary>
    internal class DongleLicensing
    {
        private readonly DongleReader reader = new DongleReader();

        public DongleLicensing(int requiredLicenses)
        {
            RequiredLicenses = requiredLicenses;
            License = new DongleLicense(new List<MatrixDongle>());
            License.UpdateDongles(requiredLicenses);
        }

        public int RequiredLicenses { get; }

        public DongleLicense License { get; private set; }

        public bool HasRequiredLicenses => License.ValidDongles.Count > 0;

        /// <summary>
        /// The holder of the first valid dongle, shown on the licence button.
        /// </summary>
        public string dw => License.LicenseHolder;

        public void UpdateAttachedDongles()
        {
            DongleLicense license;
            try
            {
                license = reader.GetDongles();
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException || e is BadImageFormatException)
            {
                license = new DongleLicense(new List<MatrixDongle>());
            }
            license.UpdateDongles(RequiredLicenses);
            License = license;
        }
    }
}
