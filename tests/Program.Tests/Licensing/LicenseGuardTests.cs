using evdaro.Licensing.Xml;
using Xunit;

namespace Program.Tests.Licensing;

public class LicenseGuardTests
{
    /// <summary>
    /// The guard with the sources the server's LicenseController registers: online activation
    /// (no key code), the USB dongle, the other dongle (with no licence file) and the licence file.
    /// </summary>
    private sealed class ServerGuard : LicenseGuard
    {
        /// <summary>
        /// Counts OnStateChanged calls; one check is expected to raise exactly one.
        /// </summary>
        public int StateChanges;

        public ServerGuard(string productName) : base(new object(), productName)
        {
            AddOnlineActivation(new LicenseSettings());
            CreateDongleLicensing(1);
            // The dongle file path is built from the product name, which each test makes unique.
            CreateDaldemexDongleLicensing(Path.Combine(Path.GetTempPath(), productName + ".dongles"), 2);
            // No licence file.
            CreateXmlLicensing(null, null);
        }

        public override void OnStateChanged() => StateChanges++;

        /// <summary>
        /// Does nothing, so the tests never write settings.
        /// </summary>
        public override Task SaveSettingsAsync() => Task.CompletedTask;
    }

    [Fact]
    public async Task NoDongleNoFileNoKeyCodeGivesNoLicence()
    {
        // A GUID in the product name keeps tests from sharing files or stored state.
        var guard = new ServerGuard("LicenseGuardTests" + Guid.NewGuid().ToString("N"));

        await guard.CheckCurrentLicenseAsync();

        Assert.Equal(ActivationMethod.None, guard.Mode);
        Assert.False(guard.IsDongleValid);
        Assert.False(guard.IsDaldemexDongleValid);
        Assert.Equal(LicensingStates.NoLicenseFilePresent, guard.XmlLicense.State);
        Assert.Equal(LicensingStates.NoLicenseFilePresent, guard.Activation.State);
        Assert.Equal(1, guard.StateChanges);
    }

    [Fact]
    public async Task FirstCheckWithTheHiddenKeyCombinationIsRestrictedNotALicenceSource()
    {
        var guard = new ServerGuard("LicenseGuardTests" + Guid.NewGuid().ToString("N"));
        // Set before Initialize; restricted mode is chosen ahead of every licence source.
        guard.isRestricted = true;

        await guard.Initialize();

        Assert.Equal(ActivationMethod.Restricted, guard.Mode);
    }

    [Fact]
    public async Task MadeUpStoredOnlineLicenceIsRefusedAndTheGuardStillDecides()
    {
        var guard = new ServerGuard("LicenseGuardTests" + Guid.NewGuid().ToString("N"));
        // A stored online licence with no signature must fail to parse.
        guard.Activation.Settings.License = "<Licenses><License id=\"1\" /></Licenses>";

        await guard.CheckLicense();

        Assert.Equal(ActivationMethod.None, guard.Mode);
        Assert.Equal(LicensingStates.LicenseParsingError, guard.Activation.State);
        Assert.Equal(1, guard.StateChanges);
    }

    [Fact]
    public async Task MadeUpLicenceFileIsRefused()
    {
        string product = "LicenseGuardTests" + Guid.NewGuid().ToString("N");
        string path = Path.Combine(Path.GetTempPath(), product + ".xml");
        // A licence file for this product whose signature holds made-up values.
        File.WriteAllText(path,
            "<Licenses><License id=\"1\" issueDate=\"2020-01-01T00:00:00Z\"><Licensee name=\"Someone\" />" +
            "<Product name=\"" + product + "\" /></License>" +
            "<Signature><Key type=\"RSA\">AAAA</Key><Value>AAAA</Value></Signature></Licenses>");
        try
        {
            var guard = new ServerGuard(product);
            guard.XmlLicense.Filename = path;

            await guard.CheckLicense();

            Assert.Equal(ActivationMethod.None, guard.Mode);
            Assert.Equal(LicensingStates.LicenseParsingError, guard.XmlLicense.State);
            // A refused file exposes no licensee.
            Assert.Null(guard.XmlLicense.Licensee);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
