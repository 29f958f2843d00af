/*
 * Declares plain property-only classes that carry license records, request parameters and result
 * envelopes; none holds logic, so every rule on their values is kept by the code that fills and
 * reads them. Several share one envelope shape: a success flag, an optional numeric code, a
 * message and a payload of items. Nullable numbers, dates and flags let a reader tell an absent
 * value from zero, false or a default date. Only LicenseListResponse creates its collection up
 * front; other lists and arrays start null.
 */
using System;
using System.Collections.Generic;
using Babel.Licensing.Service.Management;

/// <summary>
/// Nothing ties IsValid to LicenseItems, so a reader must check the list for null before iterating,
/// whatever the flag says.
/// </summary>
internal class LicenseResponse3
{
    public bool IsValid { get; set; }
    public int? ErrorCode { get; set; }
    public string Message { get; set; }
    public List<LicenseDetails> LicenseItems { get; set; }
    public int? StatusCode { get; set; }
}
internal class LicenseInfo
{
    public string ProductName { get; set; }
    public string Vendor { get; set; }
    public string CustomerName { get; set; }
    /// <summary>
    /// MaxSeats and UsedSeats are set independently; no check keeps UsedSeats at or below MaxSeats,
    /// and null means the count was not supplied.
    /// </summary>
    public int? MaxSeats { get; set; }
    public int? UsedSeats { get; set; }
}
internal class LicenseListResponse
{
    public bool IsSuccess { get; set; }
    public int? ErrorCode { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// Starts as an empty list so a new instance can be enumerated or appended to without a null
    /// check, though the setter can still assign null.
    /// </summary>
    public List<License> Licenses { get; set; } = new List<License>();
    public int? TotalCount { get; set; }
}
/// <summary>
/// Holds whatever LicenseDetails reference is assigned; it has the same single-property shape as
/// LicenseEntryHolder.
/// </summary>
internal class LicenseEntryWrapper
{
    public LicenseDetails Entry { get; set; }
}
internal class LicenseSignature
{
    public int? KeyId { get; set; }
    /// <summary>
    /// IsSigned is not derived from SignatureBytes, so a reader should not assume bytes are present
    /// when it is true.
    /// </summary>
    public bool IsSigned { get; set; }
    public int? AlgorithmId { get; set; }
    public string Message { get; set; }
    public byte[] SignatureBytes { get; set; }
}
internal class LicenseEntryHolder
{
    public LicenseDetails Entry { get; set; }
}
internal class EncodedLicenseData
{
    public bool IsValid { get; set; }
    public int? Version { get; set; }
    public string Message { get; set; }
    public byte[] Payload { get; set; }
}
internal class LicenseStatus3
{
    public bool IsActive { get; set; }
    public int? GraceDays { get; set; }
    public string Message { get; set; }
}
internal class LicenseToken
{
    public int? TokenId { get; set; }
    public string ProductCode { get; set; }
    public string HostName { get; set; }
    public string ClientId { get; set; }
    public string Fingerprint { get; set; }
    public string MachineId { get; set; }
    /// <summary>
    /// The three dates are independent; nothing here keeps IssueDate before RenewalDate or
    /// ExpiryDate.
    /// </summary>
    public DateTime? IssueDate { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public DateTime? RenewalDate { get; set; }
    public string Remarks { get; set; }
    /// <summary>
    /// Each id and its matching License object are separate properties, so setting one does not
    /// update the other; the same holds for the parent pair.
    /// </summary>
    public int? LicenseId { get; set; }
    public License License { get; set; }
    public int? ParentLicenseId { get; set; }
    public License ParentLicense { get; set; }
}
internal class ActivationRequest3
{
    public string ClientName { get; set; }
    public string ProductVersion { get; set; }
    public string HostName { get; set; }
    public int? SeatCount { get; set; }
    public int? DurationDays { get; set; }
    /// <summary>
    /// A nullable flag, so null stays distinct from an explicit false.
    /// </summary>
    public bool? IsTrial { get; set; }
}
internal class TokenListResponse
{
    public bool IsSuccess { get; set; }
    public int? HttpStatus { get; set; }
    public string Message { get; set; }
    public List<LicenseToken> LicenseTokens { get; set; }
    /// <summary>
    /// PageIndex and PageSize are not validated, and whether paging starts at zero or one is not
    /// defined here.
    /// </summary>
    public int? PageIndex { get; set; }
    public int? PageSize { get; set; }
}
internal class TokenHolder
{
    public LicenseToken LicenseToken { get; set; }
}
internal class ActivationResult2
{
    public bool IsActivated { get; set; }
    public int? ActivationId { get; set; }
    public string Message { get; set; }
    public int? LicenseId { get; set; }
    public int? SeatsUsed { get; set; }
    public string ActivationKey { get; set; }
}
internal class ValidationResult2
{
    public bool IsValid { get; set; }
    public int? ReasonCode { get; set; }
    public string Message { get; set; }
}
internal class LicenseTrace
{
    public int? TraceId { get; set; }
    public string Action { get; set; }
    public string Source { get; set; }
    public string MachineId { get; set; }
    public DateTime? Timestamp { get; set; }
    public int? Sequence { get; set; }
    public string IpAddress { get; set; }
    public string UserAgent { get; set; }
    public string Details { get; set; }
    public int? LicenseId { get; set; }
    public int? UserId { get; set; }
}
internal class LicenseSession
{
    public int? LicenseId { get; set; }
    public string SessionToken { get; set; }
    public string ClientAddress { get; set; }
    public string DeviceName { get; set; }
    public int? SessionSeconds { get; set; }
    public int? MaxSessions { get; set; }
}
internal class TraceListResponse
{
    public bool IsSuccess { get; set; }
    public int? HttpStatus { get; set; }
    public string Message { get; set; }
    public List<LicenseTrace> LicenseTraces { get; set; }
    public int? PageCount { get; set; }
}
internal class LicenseRevocation
{
    public int? RevocationId { get; set; }
    public int? LicenseId { get; set; }
    public string Reason { get; set; }
}
internal class OperationResult
{
    public bool IsSuccess { get; set; }
    public int? ResultCode { get; set; }
    public string Message { get; set; }
}
