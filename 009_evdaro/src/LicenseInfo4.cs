using System;

/// <summary>
/// The result of an activation: the server's answer, when there was one, and the licence loaded.
/// </summary>
internal class LicenseInfo4
{
    public LicenseInfo4(ActivateResponse response)
    {
        if (response != null)
        {
            IsActive = response.IsActive;
            LicenseToken = response.LicenseToken;
            ExpiresAt = response.ExpiresAt?.ToDateTime();
            MaxDevices = response.MaxDevices;
            ActiveDevices = response.ActiveDevices;
        }
    }

    public bool IsActive { get; }

    public string LicenseToken { get; }

    public DateTime? ExpiresAt { get; }

    public int MaxDevices { get; }

    public int ActiveDevices { get; }

    public ILicense License { get; internal set; }
}
