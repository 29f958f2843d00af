using System;

namespace evdaro.Licensing.Xml
{
    /// <summary>
    /// The licence file source of LicenseGuard: loads the product's licence file through XmlLicense
    /// and keeps its state. Any failure leaves an unlicensed state.
    /// </summary>
    internal class XmlLicensing
    {
        public XmlLicensing(string productName, string[] publicKeys = null, string[] trialKeys = null)
        {
            ProductName = productName;
            // An empty segment is skipped by Path.Combine. A product "X" gives
            // <CommonApplicationData>/X/License.xml, and a null product gives
            // <CommonApplicationData>/License.xml.
            Filename = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), productName ?? "", "License.xml");
        }

        public string ProductName { get; }

        public string Filename { get; set; }

        public XmlLicense License { get; private set; }

        public LicensingStates State { get; private set; }

        public string Licensee => License?.Licensee;

        public void LoadLicense()
        {
            try
            {
                License = XmlLicense.Load(Filename, ProductName);
                State = License.State;
            }
            catch (Exception)
            {
                License = null;
                // File.Exists also returns false when access is denied, so an unreadable file
                // reports NoLicenseFilePresent rather than LicenseParsingError.
                State = System.IO.File.Exists(Filename) ? LicensingStates.LicenseParsingError : LicensingStates.NoLicenseFilePresent;
            }
        }

        public static string GetStateText(Exception e)
        {
            if (e is global::LicenseException licenseException)
            {
                // A LicenseException reads "<Status>: <Message>"; any other exception gives its
                // message alone, and null gives null.
                return licenseException.Status + ": " + e.Message;
            }

            return e?.Message;
        }
    }
}
