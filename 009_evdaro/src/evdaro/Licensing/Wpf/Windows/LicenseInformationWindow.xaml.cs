/*
 * Shows every license source a LicenseGuard exposes in one items list. On initialization the guard
 * first re-checks its current license. Then its non-null dongle, XML license and Daldemex dongle,
 * followed by any XmlLicensing objects added through AddLicense, become the ItemsSource. Only
 * after that is the guard set as DataContext. AddLicense only stores the item, so it appears at
 * the next refresh.
 */
using evdaro.Licensing.Xml;
using evdaro.Wpf.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace evdaro.Licensing.Wpf.Windows
{
    /// <summary>
    /// Interaction logic for LicenseInformationWindow.xaml
    /// </summary>
    internal partial class LicenseInformationWindow : System.Windows.Window
    {
        private readonly LicenseGuard licensingService;
        /// <summary>
        /// Extra licenses listed after the guard's own. They are added by AddLicense and never
        /// removed.
        /// </summary>
        private readonly List<XmlLicensing> otherXmlLicensings = new List<XmlLicensing>();

        public LicenseInformationWindow(LicenseGuard licensingService)
        {
            this.licensingService = licensingService;

            InitializeComponent();
        }

        async void LicenseInformationWindow_Initialized(object? sender, EventArgs e)
        {
            await RefreshBinding();
            DataContext = licensingService;
        }

        async Task RefreshBinding()
        {
            await licensingService.CheckCurrentLicenseAsync();

            // A new list is built on every refresh, so the items shown are replaced rather than
            // appended to.
            var resources = new List<object>();
            if (licensingService.Dongle != null)
            {
                resources.Add(licensingService.Dongle);
            }
            if (licensingService.XmlLicense != null)
            {
                resources.Add(licensingService.XmlLicense);
            }
            if (licensingService.DaldemexDongle != null)
            {
                resources.Add(licensingService.DaldemexDongle);
            }
            foreach (var otherXmlLicensing in otherXmlLicensings)
            {
                resources.Add(otherXmlLicensing);
            }
            LicensesItemsControl.ItemsSource = resources;
        }

        public void AddLicense(XmlLicensing xmlLicensing) => otherXmlLicensings.Add(xmlLicensing);
    }
}
