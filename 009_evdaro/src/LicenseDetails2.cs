/*
 * Copies a LicenseResponse5 into read-only fields, turning its optional timestamps into nullable
 * DateTime values.
 */
using System;

internal sealed class LicenseDetails2
{
    private readonly bool isValid;
    private readonly string message;
    private readonly string licenseId;
    private readonly bool flag;
    private readonly LicenseFormat status;
    private readonly DateTime? issuedAt;
    private readonly DateTime? expiresAt;
    private readonly DateTime? checkedAt;

    public LicenseDetails2(LicenseResponse5 response)
    {
        isValid = response.IsValid;
        message = response.Message;
        licenseId = response.LicenseId;
        // A missing timestamp stays null instead of being converted.
        issuedAt = response.IssuedAt?.ToDateTime();
        expiresAt = response.ExpiresAt?.ToDateTime();
        checkedAt = response.CheckedAt?.ToDateTime();
        status = response.Status;
        // A null Flag becomes false.
        flag = response.Flag.GetValueOrDefault();
    }
}
