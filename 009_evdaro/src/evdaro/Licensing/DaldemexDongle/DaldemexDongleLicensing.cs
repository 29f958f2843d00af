/*
 * Works out which license bits are present by matching USB storage serial numbers from the Windows
 * registry against an encrypted license file of "serial->key->info->licensee" lines. The keys of
 * matching entries are OR-ed into per-dongle masks, and those masks are OR-ed again into Licenses.
 * The hardware scan and the file read run again on every call to the Get and Has methods.
 * IsAnyDongleAttached, HasRequiredLicenses and Licenses only read the state left by
 * UpdateAttachedDongles, so that method must run first; before it runs, the lists are null and
 * Licenses is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.IO;

namespace evdaro.Licensing.DaldemexDongle
{


    class DaldemexDongleLicensing
    {
        readonly LicenseGuard source;
        readonly string textFilePath;
        /// <summary>
        /// Passed to LicenseCrypto to decrypt the license file.
        /// </summary>
        private string password;

        /// <summary>
        /// Bit mask that HasRequiredLicenses tests against the combined Licenses.
        /// </summary>
        int _requiredLicenses;
        List<DaldemexUsbDongle> attachedDongles;
        List<DaldemexUsbDongle> validDongles;
        /// <summary>
        /// OR of the keys of valid dongles, as of the last UpdateAttachedDongles call.
        /// </summary>
        int _licenses;

        public LicenseGuard Source => source;
        public string LicenseFilePath => textFilePath;

        public DaldemexDongleLicensing(LicenseGuard source, string textFilePath, int requiredLicenses)
        {
            this.source = source;
            this.textFilePath = textFilePath;
            password = "DongleLicensing";
            _requiredLicenses = requiredLicenses;
        }

        public bool IsAnyDongleAttached
        {
            get
            {                
                return AttachedDongles.Any();
            }
        }


        public bool HasRequiredLicenses
        {
            get
            {                
                // Every required bit must be set, possibly spread over several dongles: with
                // required 5, Licenses 7 passes but 6 fails because 6 & 5 = 4. A required value of
                // 0 always passes.
                return (Licenses & _requiredLicenses) == _requiredLicenses;                                
            }
        }

        public List<DaldemexUsbDongle> AttachedDongles
        {
            get => attachedDongles;
            set
            {
                attachedDongles = value;
            }
        }

        public List<DaldemexUsbDongle> ValidDongles
        {
            get => validDongles;
            set
            {
                validDongles = value;
            }
        }



        public int Licenses
        {
            get => _licenses;
            private set
            {
                _licenses = value;
            }
        }

        public void UpdateAttachedDongles()
        {
            AttachedDongles = GetAttachedDongles();

            ValidDongles = AttachedDongles.Where(x => x.IsValid).ToList();

            // Reset before OR-ing so bits from dongles that were removed since the last call drop
            // out; keys 1 and 4 give 5.
            Licenses = 0;
            foreach (DaldemexUsbDongle dongle in ValidDongles)
            {
                Licenses |= dongle.Key;
            }
        }

        public bool HasAttachedDongleWithLicense(int license)
        {
            // Does a fresh scan instead of using AttachedDongles, and needs one dongle that holds
            // all bits of license, unlike HasRequiredLicenses. A license of 0 matches any attached
            // device.
            DaldemexUsbDongle dongle = GetAttachedDongles().FirstOrDefault(x => (x.Key & license) == license);
            return dongle != null;
        }

        public bool HasRegisteredDongleWithLicense(int license)
        {
            DaldemexUsbDongle dongle = GetRegisteredDongles().FirstOrDefault(x => (x.Key & license) == license);
            return dongle != null;
        }

        public List<DaldemexUsbDongle> GetAttachedDongles()
        {
            List<DaldemexUsbDongle> usbDongles = GetUsbDevices().Select(x => new DaldemexUsbDongle() { SerialNumber = x.SerialNumber }).ToList();

            // The license file is read only when at least one device was found.
            if (usbDongles.Count > 0)
            {
                if (File.Exists(LicenseFilePath))
                {
                    List<FileDongle> dongles = DongleCollectionFromString(LicenseFilePath, password);
                    foreach (FileDongle fileDongle in dongles)
                    {
                        // Colons are removed on both sides and case is ignored, so a file serial
                        // "ab:cd" matches device "ABCD". Empty serials never match. Only the first
                        // matching device gets the key, and several file lines for the same serial
                        // OR together. Devices with no matching line keep Key 0.
                        DaldemexUsbDongle daldemexUsbDongle = usbDongles.FirstOrDefault(x => (!string.IsNullOrEmpty(fileDongle.Serialnumber) && !string.IsNullOrEmpty(x.SerialNumber)) && string.Equals(x.SerialNumber.Replace(":", ""), fileDongle.Serialnumber.Replace(":", ""), StringComparison.InvariantCultureIgnoreCase));
                        if (daldemexUsbDongle != null)
                        {
                            daldemexUsbDongle.Key |= fileDongle.Key;
                        }
                    }
                }
            }

            if (usbDongles == null)
            {
                usbDongles = new List<DaldemexUsbDongle>();
                usbDongles.Add(new DaldemexUsbDongle { Key = 0 });
            }

            return usbDongles;
        }

        public List<DaldemexUsbDongle> GetRegisteredDongles()
        {
            List<DaldemexUsbDongle> daldemexUsbDongles = GetUsbDevices().Select(x => new DaldemexUsbDongle() { SerialNumber = x.SerialNumber }).ToList();

            if (daldemexUsbDongles.Count > 0)
            {
                if (File.Exists(LicenseFilePath))
                {
                    List<FileDongle> dongles = DongleCollectionFromString(LicenseFilePath, password);
                    foreach (FileDongle fileDongle in dongles)
                    {
                        // Same matching as GetAttachedDongles, except that serials are compared
                        // without first checking for empty values.
                        DaldemexUsbDongle daldemexUsbDongle = daldemexUsbDongles.FirstOrDefault(x => string.Equals(x.SerialNumber.Replace(":", ""), fileDongle.Serialnumber.Replace(":", ""), StringComparison.InvariantCultureIgnoreCase));
                        if (daldemexUsbDongle != null)
                        {
                            daldemexUsbDongle.Key |= fileDongle.Key;
                        }
                    }
                }
            }

            if (daldemexUsbDongles == null)
            {
                daldemexUsbDongles = new List<DaldemexUsbDongle>();
                daldemexUsbDongles.Add(new DaldemexUsbDongle { Key = 0 });
            }

            return daldemexUsbDongles;
        }

        protected List<DaldemexUsbDongle> GetAllDongles()
        {
            // Built from the file alone, with no hardware check. It is empty when the file is
            // missing or cannot be decrypted.
            List<DaldemexUsbDongle> dongles = new List<DaldemexUsbDongle>();

            if (File.Exists(LicenseFilePath))
            {                
                List<FileDongle> fileDongles = DongleCollectionFromString(LicenseFilePath, password);
                foreach (FileDongle fileDongle in fileDongles)
                {
                    DaldemexUsbDongle dongle = new DaldemexUsbDongle { SerialNumber = fileDongle.Serialnumber, Key = fileDongle.Key };
                    dongles.Add(dongle);
                }
            }

            return dongles;
        }

        private List<FileDongle> DongleCollectionFromString(string filename, string password)
        {
            List<FileDongle> dongles = new List<FileDongle>();

            try
            {
                // The whole file is one Base64 ciphertext. After decryption, lines are split on
                // "\r\n" only, so a text that uses bare "\n" stays one line.
                string[] lines = LicenseCrypto.DecryptString(File.ReadAllText(filename), password).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string line in lines)
                {
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // Fields are split on "->" without being trimmed. The serial is uppercased
                        // to match the uppercased registry serials. Field 3 becomes Info and field
                        // 4 becomes Licensee, each defaulting to "" when absent. Lines with fewer
                        // than two fields, or with a non-integer second field, are skipped.
                        string[] properties = line.Trim().Split(new string[] { "->" }, StringSplitOptions.None);
                        if (properties.Length >= 2)
                        {
                            int key = 0;
                            if (int.TryParse(properties[1], out key))
                            {
                                dongles.Add(new FileDongle { Serialnumber = properties[0].ToUpper(), Key = key, Info = properties.Skip(2).FirstOrDefault() ?? "", Licensee = properties.Skip(3).FirstOrDefault() ?? "" });                                
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any read, Base64 or decryption error is printed and the method returns what it
                // has collected, which is empty when decryption fails.
                Console.WriteLine(ex.Message);
            }

            return dongles;
        }

        private List<UsbDevice> GetUsbDevices()
        {
            return GetUsbDevicesUsingRegistry();
        }                

        private List<UsbDevice> GetUsbDevicesUsingRegistry()
        {
            List<UsbDevice> allUsbDevices = new List<UsbDevice>();

            try
            {
                // Each numbered value under this key, "0" up to Count-1, holds a device instance
                // path. A missing key yields an empty list.
                using (RegistryKey subKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\USBSTOR\Enum"))
                {

                    if (subKey != null)
                    {
                        object countVal = subKey.GetValue("Count");
                        if (countVal != null)
                        {
                            // The cast needs Count to be stored as a DWORD; otherwise it throws
                            // and the outer catch returns an empty list.
                            for (int i = 0, end = (int)countVal; i < end; i++)
                            {
                                try
                                {
                                    string deviceKey = (string)subKey.GetValue(i.ToString());
                                    string[] regArray = deviceKey.Split(new string[] { @"\" }, StringSplitOptions.None);
                                    // The serial is the last backslash segment, uppercased with
                                    // "&" and "_" removed, so "USB\X\AB_CD&0" becomes "ABCD0". A
                                    // failing entry is skipped without stopping the loop.
                                    string serialNumber = regArray[regArray.Length - 1].ToUpper();

                                    serialNumber = serialNumber.Replace("&", "").Replace("_", "");

                                    UsbDevice usbDevice = new UsbDevice() { DisplayName = serialNumber, SerialNumber = serialNumber };
                                    allUsbDevices.Add(usbDevice);
                                }
                                catch (Exception)
                                { }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return allUsbDevices;
        }
    }

    class UsbDevice
    {
        public string DisplayName { get; set; }
        public string SerialNumber { get; set; }

        public override string ToString()
        {
            return SerialNumber;
        }
    }

    class DaldemexUsbDongle
    {
        public string SerialNumber { get; set; }
        public int Key { get; set; }

        public override string ToString()
        {
            return SerialNumber + " -> " + Key.ToString();
        }

        public bool IsValid
        {
            get
            {
                // Zero or negative keys, including devices with no file entry, count as attached
                // but not valid.
                return Key > 0;
            }
        }
    }

    class FileDongle
    {
        public string Serialnumber { get; set; }
        public int Key { get; set; }        
        /// <summary>
        /// Info and Licensee can only be set from within this assembly and are filled from fields 3
        /// and 4 of a license line.
        /// </summary>
        public string Licensee { get; internal set; }
        public string Info { get; internal set; }
    }
}
