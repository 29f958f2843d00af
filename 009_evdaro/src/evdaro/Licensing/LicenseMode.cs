/// <summary>
/// The licence state the server shows. Zero is Trial, the unlicensed (DEMO) state, so a missing or
/// default state is never a licensed one.
/// </summary>
internal enum LicenseMode
{
    Trial = 0,
    Dongle,
    DaldemexDongle,
    ActivationFileTrial,
    ActivationFileValidLicense,
    OnlineActivationTrial,
    OnlineActivationValidLicensePresent
}

/// <summary>
/// The licence source that LicenseGuard found. None (zero) means no source gave a licence;
/// Restricted is set by the hidden key combination and gives no licence either.
/// </summary>
internal enum ActivationMethod
{
    None = 0,
    Dongle,
    DaldemexDongle,
    OnlineActivation,
    ActivationFile,
    OnlineTrial,
    Restricted
}
