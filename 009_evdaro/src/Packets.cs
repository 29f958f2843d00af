/// <summary>
/// Result, status and wrapper objects that mostly pair a bool flag and nullable integers with a
/// free-text Message, small holders that each wrap one LicenseEntry, ProductSummary or
/// ProductDetail, and paged results that carry a list with cursor or page data. None of the
/// properties run any logic; each getter returns its field and each setter overwrites it. Bool
/// flags cannot be left unset and read false on a new instance, while Nullable&lt;int&gt; codes,
/// counts and timings read null until assigned, so null marks a value that was never reported as
/// distinct from 0. The paging types differ: BatchResult2 keeps a non-nullable TotalCount, whereas
/// ListResponse2 keeps its totals nullable.
/// </summary>
class ErrorDetails {
    private System.Nullable<int> errorCode;

    private bool isRetryable;

    private System.Nullable<int> retryCount;

    private string message;

    public System.Nullable<int> ErrorCode {
        get {
            return errorCode;
        }
        set {
            errorCode = value;
        }
    }

    public bool IsRetryable {
        get {
            return isRetryable;
        }
        set {
            isRetryable = value;
        }
    }

    public System.Nullable<int> RetryCount {
        get {
            return retryCount;
        }
        set {
            retryCount = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// Wraps one LicenseEntry under the name Profile; since LicenseEntry is a class, the setter stores
/// the reference it is given, so changes made to the entry through another reference are visible
/// through Profile too.
/// </summary>
class ProfileContainer {
    private LicenseEntry profile;

    public LicenseEntry Profile {
        get {
            return profile;
        }
        set {
            profile = value;
        }
    }
}

/// <summary>
/// IsDismissible reads false unless set; WarningCode and Severity are nullable ints with no range
/// enforced here, so any severity scale is up to the code that fills them.
/// </summary>
class WarningDetails {
    private System.Nullable<int> warningCode;

    private bool isDismissible;

    private System.Nullable<int> severity;

    private string message;

    public System.Nullable<int> WarningCode {
        get {
            return warningCode;
        }
        set {
            warningCode = value;
        }
    }

    public bool IsDismissible {
        get {
            return isDismissible;
        }
        set {
            isDismissible = value;
        }
    }

    public System.Nullable<int> Severity {
        get {
            return severity;
        }
        set {
            severity = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// Attempts is nullable so an unknown attempt count differs from 0; IsActive reads false on a new
/// instance.
/// </summary>
class StatusReport {
    private bool isActive;

    private System.Nullable<int> attempts;

    private string message;

    public bool IsActive {
        get {
            return isActive;
        }
        set {
            isActive = value;
        }
    }

    public System.Nullable<int> Attempts {
        get {
            return attempts;
        }
        set {
            attempts = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// StartYear and EndYear are independent nullable ints; nothing relates them, so an EndYear smaller
/// than StartYear, or an EndYear without a StartYear, is stored as given.
/// </summary>
class UserProfile {
    private string firstName;

    private string lastName;

    private string email;

    private System.Nullable<int> startYear;

    private System.Nullable<int> endYear;

    public string FirstName {
        get {
            return firstName;
        }
        set {
            firstName = value;
        }
    }

    public string LastName {
        get {
            return lastName;
        }
        set {
            lastName = value;
        }
    }

    public string Email {
        get {
            return email;
        }
        set {
            email = value;
        }
    }

    public System.Nullable<int> StartYear {
        get {
            return startYear;
        }
        set {
            startYear = value;
        }
    }

    public System.Nullable<int> EndYear {
        get {
            return endYear;
        }
        set {
            endYear = value;
        }
    }
}

/// <summary>
/// Holds one page of ProductSummary items. TotalCount is a plain int, so a missing total reads as 0,
/// while Cursor stays null to mark that no next position exists.
/// </summary>
class BatchResult2 {
    /// <summary>
    /// Set on its own and not derived from Cursor or Items, so the code building the page must keep
    /// these values consistent.
    /// </summary>
    private bool hasMore;

    private System.Nullable<int> cursor;

    private string message;

    /// <summary>
    /// Null until assigned; a page that was never filled has a null list rather than an empty one,
    /// so readers should check before iterating.
    /// </summary>
    private System.Collections.Generic.List<ProductSummary> items;

    private int totalCount;

    public bool HasMore {
        get {
            return hasMore;
        }
        set {
            hasMore = value;
        }
    }

    public System.Nullable<int> Cursor {
        get {
            return cursor;
        }
        set {
            cursor = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }

    public System.Collections.Generic.List<ProductSummary> Items {
        get {
            return items;
        }
        set {
            items = value;
        }
    }

    public int TotalCount {
        get {
            return totalCount;
        }
        set {
            totalCount = value;
        }
    }
}

/// <summary>
/// PageIndex and PageSize are plain ints that read 0 on a new instance; nothing here checks that
/// the size is positive or states whether the index counts from 0 or 1.
/// </summary>
class PageRequest {
    private int pageIndex;

    private int pageSize;

    /// <summary>
    /// An optional ProductSummary sent along with the page request. It may be null.
    /// </summary>
    private ProductSummary record;

    public int PageIndex {
        get {
            return pageIndex;
        }
        set {
            pageIndex = value;
        }
    }

    public int PageSize {
        get {
            return pageSize;
        }
        set {
            pageSize = value;
        }
    }

    public ProductSummary Record {
        get {
            return record;
        }
        set {
            record = value;
        }
    }
}

/// <summary>
/// Succeeded is a separate flag and is not computed from StatusCode; StatusCode and Duration are
/// nullable and stay null when not reported, and no unit for Duration is given here.
/// </summary>
class TransferResult {
    private System.Nullable<int> statusCode;

    private bool succeeded;

    private System.Nullable<int> duration;

    private string message;

    public System.Nullable<int> StatusCode {
        get {
            return statusCode;
        }
        set {
            statusCode = value;
        }
    }

    public bool Succeeded {
        get {
            return succeeded;
        }
        set {
            succeeded = value;
        }
    }

    public System.Nullable<int> Duration {
        get {
            return duration;
        }
        set {
            duration = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// Wraps a single ProductSummary as Body; the reference is stored as given and Body is null until
/// set.
/// </summary>
class Envelope {
    private ProductSummary body;

    public ProductSummary Body {
        get {
            return body;
        }
        set {
            body = value;
        }
    }
}

/// <summary>
/// Progress is a nullable int with no clamping, and IsComplete is set independently of it, so a
/// status may carry any Progress value alongside either flag.
/// </summary>
class ProcessingStatus {
    private System.Nullable<int> progress;

    private bool isComplete;

    private System.Nullable<int> elapsedSeconds;

    private string message;

    public System.Nullable<int> Progress {
        get {
            return progress;
        }
        set {
            progress = value;
        }
    }

    public bool IsComplete {
        get {
            return isComplete;
        }
        set {
            isComplete = value;
        }
    }

    public System.Nullable<int> ElapsedSeconds {
        get {
            return elapsedSeconds;
        }
        set {
            elapsedSeconds = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// LastVersion stays null until a version is known, which keeps a missing version apart from
/// version 0; IsSynced reads false on a new instance.
/// </summary>
class SyncState {
    private bool isSynced;

    private System.Nullable<int> lastVersion;

    private string message;

    public bool IsSynced {
        get {
            return isSynced;
        }
        set {
            isSynced = value;
        }
    }

    public System.Nullable<int> LastVersion {
        get {
            return lastVersion;
        }
        set {
            lastVersion = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// HouseNumber and ZipCode are stored as integers, so leading zeros are lost and letters cannot be
/// held: a zip written as 01234 reads back as 1234, and a house number like 12a has no int form.
/// </summary>
class AddressRecord {
    private string street;

    private string city;

    private string country;

    private System.Nullable<int> houseNumber;

    private System.Nullable<int> zipCode;

    public string Street {
        get {
            return street;
        }
        set {
            street = value;
        }
    }

    public string City {
        get {
            return city;
        }
        set {
            city = value;
        }
    }

    public string Country {
        get {
            return country;
        }
        set {
            country = value;
        }
    }

    public System.Nullable<int> HouseNumber {
        get {
            return houseNumber;
        }
        set {
            houseNumber = value;
        }
    }

    public System.Nullable<int> ZipCode {
        get {
            return zipCode;
        }
        set {
            zipCode = value;
        }
    }
}

/// <summary>
/// NextPage and TotalPages are nullable, so null means no next page was given or the total is
/// unknown; HasNext is a separate flag, and Entries is null until a list is assigned.
/// </summary>
class ListResponse2 {
    private bool hasNext;

    private System.Nullable<int> nextPage;

    private string message;

    private System.Collections.Generic.List<LicenseDetails> entries;

    private System.Nullable<int> totalPages;

    public bool HasNext {
        get {
            return hasNext;
        }
        set {
            hasNext = value;
        }
    }

    public System.Nullable<int> NextPage {
        get {
            return nextPage;
        }
        set {
            nextPage = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }

    public System.Collections.Generic.List<LicenseDetails> Entries {
        get {
            return entries;
        }
        set {
            entries = value;
        }
    }

    public System.Nullable<int> TotalPages {
        get {
            return totalPages;
        }
        set {
            totalPages = value;
        }
    }
}

/// <summary>
/// Holds one ProductDetail under the name Session; the property only stores and returns the
/// reference and is null until set.
/// </summary>
class SessionHolder {
    private ProductDetail session;

    public ProductDetail Session {
        get {
            return session;
        }
        set {
            session = value;
        }
    }
}

/// <summary>
/// ErrorCode and Latency stay null when not reported, so a null Latency differs from a measured 0;
/// IsConnected reads false on a new instance, and no unit for Latency is stated here.
/// </summary>
class ConnectionStatus {
    private System.Nullable<int> errorCode;

    private bool isConnected;

    private System.Nullable<int> latency;

    private string message;

    public System.Nullable<int> ErrorCode {
        get {
            return errorCode;
        }
        set {
            errorCode = value;
        }
    }

    public bool IsConnected {
        get {
            return isConnected;
        }
        set {
            isConnected = value;
        }
    }

    public System.Nullable<int> Latency {
        get {
            return latency;
        }
        set {
            latency = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// Same shape as SessionHolder, wrapping one ProductDetail, but exposes it as Owner; the property
/// stores whatever reference it receives.
/// </summary>
class OwnerHolder {
    private ProductDetail owner;

    public ProductDetail Owner {
        get {
            return owner;
        }
        set {
            owner = value;
        }
    }
}

/// <summary>
/// IsPrerelease reads false unless set, and BuildNumber stays null when no build number was given,
/// which keeps it distinct from build 0.
/// </summary>
class ReleaseInfo {
    private bool isPrerelease;

    private System.Nullable<int> buildNumber;

    private string message;

    public bool IsPrerelease {
        get {
            return isPrerelease;
        }
        set {
            isPrerelease = value;
        }
    }

    public System.Nullable<int> BuildNumber {
        get {
            return buildNumber;
        }
        set {
            buildNumber = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}

/// <summary>
/// IsApproved reads false on a new instance, so an unfilled status looks not approved;
/// ApprovalLevel is a nullable int with no range checked here.
/// </summary>
class ApprovalStatus {
    private bool isApproved;

    private System.Nullable<int> approvalLevel;

    private string message;

    public bool IsApproved {
        get {
            return isApproved;
        }
        set {
            isApproved = value;
        }
    }

    public System.Nullable<int> ApprovalLevel {
        get {
            return approvalLevel;
        }
        set {
            approvalLevel = value;
        }
    }

    public string Message {
        get {
            return message;
        }
        set {
            message = value;
        }
    }
}
