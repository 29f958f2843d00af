/*
 * Defines plain data holders for user accounts, per-user settings, product license details and
 * result envelopes that report an outcome flag with optional codes, counts and messages. Each
 * property reads and writes its own private backing field directly, with no validation, defaults
 * or cross-field logic. Only User sits inside the namespace; every later class is declared after
 * the namespace closes, so it lives in the global namespace and must name User in full. Nullable
 * value fields start as null, bool fields as false, and reference fields, lists and arrays as
 * null.
 */
namespace Babel.Licensing.Service.Management
{
    /// <summary>
    /// Gathers identity, contact, login and lock timestamps, credential-related strings and three
    /// collections in one object. Nothing in the class ties these values together: changing one
    /// property never updates another, so callers must keep related values such as LockedDate and
    /// StartLockTime consistent themselves.
    /// </summary>
    class User
    {
        /// <summary>
        /// Each backing field is private and reached only through its same-named property, so a new
        /// field also needs a property written in the same get/set pattern to be visible to
        /// callers.
        /// </summary>
        private string UserIdField;
        private string UserNameField;
        private string CompanyIdField;
        /// <summary>
        /// Password and Salt are two separate strings; the class neither combines nor compares
        /// them, and the getter returns exactly the value last assigned.
        /// </summary>
        private string PasswordField;
        private string EmailField;
        private string FirstNameField;
        private string MiddleNameField;
        private string LastNameField;
        /// <summary>
        /// The DateTime fields are nullable, so an unset date reads as null rather than
        /// DateTime.MinValue; callers must check HasValue before reading Value, or reading an unset
        /// date throws InvalidOperationException.
        /// </summary>
        private System.Nullable<System.DateTime> DateOfBirthField;
        private System.Nullable<System.DateTime> LastLoginField;
        private System.Nullable<System.DateTime> UpdatedAtField;
        private System.Nullable<System.DateTime> LockedDateField;
        private System.Nullable<System.DateTime> StartLockTimeField;
        /// <summary>
        /// Nullable so that "never counted" (null) is distinguishable from a count of zero; the
        /// class never increments or resets it, so any counting happens in the code that assigns
        /// it.
        /// </summary>
        private System.Nullable<int> JudgedBadPasswordAttemptField;
        /// <summary>
        /// Raw bytes kept beside the structured Settings list; nothing here converts between the
        /// two or keeps them in step, so either can change while the other stays stale.
        /// </summary>
        private byte[] SettingsDataField;
        private string CompanyNameField;
        private string DomainField;
        private string ExternalEmailField;
        private string ApiKeyField;
        private string CountryField;
        private string TimeZoneField;
        private string SaltField;
        private string VoicePinCodeField;
        /// <summary>
        /// Nullable, so a user with no role id assigned reads as null rather than 0.
        /// </summary>
        private System.Nullable<int> UserRoleIdField;
        /// <summary>
        /// The three list fields start null; callers must assign a list before calling Add on
        /// ServerIds, Groups or Settings, or they get a NullReferenceException.
        /// </summary>
        private System.Collections.Generic.List<string> ServerIdsField;
        private System.Collections.Generic.List<ResourceInfo> GroupsField;
        private System.Collections.Generic.List<Setting> SettingsField;
        public string UserId
        {
            get
            {
                return this.UserIdField;
            }
            set
            {
                this.UserIdField = value;
            }
        }
        public string UserName
        {
            get
            {
                return this.UserNameField;
            }
            set
            {
                this.UserNameField = value;
            }
        }
        public string CompanyId
        {
            get
            {
                return this.CompanyIdField;
            }
            set
            {
                this.CompanyIdField = value;
            }
        }
        public string Password
        {
            get
            {
                return this.PasswordField;
            }
            set
            {
                this.PasswordField = value;
            }
        }
        public string Email
        {
            get
            {
                return this.EmailField;
            }
            set
            {
                this.EmailField = value;
            }
        }
        public string FirstName
        {
            get
            {
                return this.FirstNameField;
            }
            set
            {
                this.FirstNameField = value;
            }
        }
        public string MiddleName
        {
            get
            {
                return this.MiddleNameField;
            }
            set
            {
                this.MiddleNameField = value;
            }
        }
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                this.LastNameField = value;
            }
        }
        public System.Nullable<System.DateTime> DateOfBirth
        {
            get
            {
                return this.DateOfBirthField;
            }
            set
            {
                this.DateOfBirthField = value;
            }
        }
        public System.Nullable<System.DateTime> LastLogin
        {
            get
            {
                return this.LastLoginField;
            }
            set
            {
                this.LastLoginField = value;
            }
        }
        public System.Nullable<System.DateTime> UpdatedAt
        {
            get
            {
                return this.UpdatedAtField;
            }
            set
            {
                this.UpdatedAtField = value;
            }
        }
        public System.Nullable<System.DateTime> LockedDate
        {
            get
            {
                return this.LockedDateField;
            }
            set
            {
                this.LockedDateField = value;
            }
        }
        public System.Nullable<System.DateTime> StartLockTime
        {
            get
            {
                return this.StartLockTimeField;
            }
            set
            {
                this.StartLockTimeField = value;
            }
        }
        public System.Nullable<int> JudgedBadPasswordAttempt
        {
            get
            {
                return this.JudgedBadPasswordAttemptField;
            }
            set
            {
                this.JudgedBadPasswordAttemptField = value;
            }
        }
        /// <summary>
        /// The setter stores the array reference it receives, so later writes by the caller into
        /// that same array are visible through this property, and the reverse.
        /// </summary>
        public byte[] SettingsData
        {
            get
            {
                return this.SettingsDataField;
            }
            set
            {
                this.SettingsDataField = value;
            }
        }
        public string CompanyName
        {
            get
            {
                return this.CompanyNameField;
            }
            set
            {
                this.CompanyNameField = value;
            }
        }
        public string Domain
        {
            get
            {
                return this.DomainField;
            }
            set
            {
                this.DomainField = value;
            }
        }
        public string ExternalEmail
        {
            get
            {
                return this.ExternalEmailField;
            }
            set
            {
                this.ExternalEmailField = value;
            }
        }
        public string ApiKey
        {
            get
            {
                return this.ApiKeyField;
            }
            set
            {
                this.ApiKeyField = value;
            }
        }
        public string Country
        {
            get
            {
                return this.CountryField;
            }
            set
            {
                this.CountryField = value;
            }
        }
        public string TimeZone
        {
            get
            {
                return this.TimeZoneField;
            }
            set
            {
                this.TimeZoneField = value;
            }
        }
        public string Salt
        {
            get
            {
                return this.SaltField;
            }
            set
            {
                this.SaltField = value;
            }
        }
        public string VoicePinCode
        {
            get
            {
                return this.VoicePinCodeField;
            }
            set
            {
                this.VoicePinCodeField = value;
            }
        }
        public System.Nullable<int> UserRoleId
        {
            get
            {
                return this.UserRoleIdField;
            }
            set
            {
                this.UserRoleIdField = value;
            }
        }
        /// <summary>
        /// Like the other list properties, the setter keeps the caller's list instance rather than
        /// a copy; adding to it elsewhere changes what this user reports.
        /// </summary>
        public System.Collections.Generic.List<string> ServerIds
        {
            get
            {
                return this.ServerIdsField;
            }
            set
            {
                this.ServerIdsField = value;
            }
        }
        public System.Collections.Generic.List<ResourceInfo> Groups
        {
            get
            {
                return this.GroupsField;
            }
            set
            {
                this.GroupsField = value;
            }
        }
        public System.Collections.Generic.List<Setting> Settings
        {
            get
            {
                return this.SettingsField;
            }
            set
            {
                this.SettingsField = value;
            }
        }
    }
}

/// <summary>
/// A global-namespace record of seven optional values; Version2 and Priority2 are nullable ints, so
/// null means unset and 0 is a real value. No ordering or comparison is implemented, so any sorting
/// by Priority2 or Version2 must happen outside this class.
/// </summary>
class LicenseInfo3
{
    private string Code2Field;
    private string Title2Field;
    private string Description2Field;
    private string Url2Field;
    private System.Nullable<int> Version2Field;
    private System.Nullable<int> Priority2Field;
    private string Category2Field;
    public string Code2
    {
        get
        {
            return this.Code2Field;
        }
        set
        {
            this.Code2Field = value;
        }
    }
    public string Title2
    {
        get
        {
            return this.Title2Field;
        }
        set
        {
            this.Title2Field = value;
        }
    }
    public string Description2
    {
        get
        {
            return this.Description2Field;
        }
        set
        {
            this.Description2Field = value;
        }
    }
    public string Url2
    {
        get
        {
            return this.Url2Field;
        }
        set
        {
            this.Url2Field = value;
        }
    }
    public System.Nullable<int> Version2
    {
        get
        {
            return this.Version2Field;
        }
        set
        {
            this.Version2Field = value;
        }
    }
    public System.Nullable<int> Priority2
    {
        get
        {
            return this.Priority2Field;
        }
        set
        {
            this.Priority2Field = value;
        }
    }
    public string Category2
    {
        get
        {
            return this.Category2Field;
        }
        set
        {
            this.Category2Field = value;
        }
    }
}

/// <summary>
/// Result envelope for a set of users. IsSuccess is a plain bool and so reads false until assigned,
/// while StatusCode and TotalCount stay null until set.
/// </summary>
class UsersResponse
{
    private bool IsSuccessField;
    private System.Nullable<int> StatusCodeField;
    private string MessageField;
    /// <summary>
    /// Referred to by its full name because this class is declared outside
    /// Babel.Licensing.Service.Management; dropping the qualifier would only compile with a
    /// matching using directive.
    /// </summary>
    private System.Collections.Generic.List<Babel.Licensing.Service.Management.User> UsersField;
    private System.Nullable<int> TotalCountField;
    public bool IsSuccess
    {
        get
        {
            return this.IsSuccessField;
        }
        set
        {
            this.IsSuccessField = value;
        }
    }
    public System.Nullable<int> StatusCode
    {
        get
        {
            return this.StatusCodeField;
        }
        set
        {
            this.StatusCodeField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
    public System.Collections.Generic.List<Babel.Licensing.Service.Management.User> Users
    {
        get
        {
            return this.UsersField;
        }
        set
        {
            this.UsersField = value;
        }
    }
    /// <summary>
    /// Stored independently of Users; nothing here makes it equal Users.Count, so an object may
    /// hold a TotalCount of 135 with only 20 entries in Users.
    /// </summary>
    public System.Nullable<int> TotalCount
    {
        get
        {
            return this.TotalCountField;
        }
        set
        {
            this.TotalCountField = value;
        }
    }
}

/// <summary>
/// Pairs one User with a free-text Reason; both start null, and the User reference is shared with
/// whoever assigned it rather than copied.
/// </summary>
class UserAssignment
{
    private Babel.Licensing.Service.Management.User UserField;
    private string ReasonField;
    public Babel.Licensing.Service.Management.User User
    {
        get
        {
            return this.UserField;
        }
        set
        {
            this.UserField = value;
        }
    }
    public string Reason
    {
        get
        {
            return this.ReasonField;
        }
        set
        {
            this.ReasonField = value;
        }
    }
}

/// <summary>
/// Status of one user identified only by the UserId string; no User object is held, and nothing
/// checks that the id matches an existing user.
/// </summary>
class UserStatusResponse
{
    private string UserIdField;
    private bool IsActiveField;
    private System.Nullable<int> ErrorCodeField;
    private string MessageField;
    public string UserId
    {
        get
        {
            return this.UserIdField;
        }
        set
        {
            this.UserIdField = value;
        }
    }
    /// <summary>
    /// Defaults to false, so a response whose IsActive was never assigned reads as inactive.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return this.IsActiveField;
        }
        set
        {
            this.IsActiveField = value;
        }
    }
    /// <summary>
    /// Nullable, so null (no error code given) stays distinct from a code of 0.
    /// </summary>
    public System.Nullable<int> ErrorCode
    {
        get
        {
            return this.ErrorCodeField;
        }
        set
        {
            this.ErrorCodeField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
}

/// <summary>
/// Holds a User plus its own DisplayName and Email; these two strings are separate fields, not
/// views of User, so UserDetails.Email can differ from User.Email unless the caller copies one into
/// the other.
/// </summary>
class UserDetails
{
    private Babel.Licensing.Service.Management.User UserField;
    private string DisplayNameField;
    private string EmailField;
    public Babel.Licensing.Service.Management.User User
    {
        get
        {
            return this.UserField;
        }
        set
        {
            this.UserField = value;
        }
    }
    public string DisplayName
    {
        get
        {
            return this.DisplayNameField;
        }
        set
        {
            this.DisplayNameField = value;
        }
    }
    public string Email
    {
        get
        {
            return this.EmailField;
        }
        set
        {
            this.EmailField = value;
        }
    }
}

/// <summary>
/// Outcome of a check: IsValid reads false until set, and Attempts stays null until assigned, which
/// callers must treat differently from 0 attempts.
/// </summary>
class ValidationResponse
{
    private bool IsValidField;
    private System.Nullable<int> AttemptsField;
    private string MessageField;
    public bool IsValid
    {
        get
        {
            return this.IsValidField;
        }
        set
        {
            this.IsValidField = value;
        }
    }
    public System.Nullable<int> Attempts
    {
        get
        {
            return this.AttemptsField;
        }
        set
        {
            this.AttemptsField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
}

/// <summary>
/// Lock state with an optional RetryCount; IsLocked defaults to false, and the class does not
/// relate RetryCount to IsLocked in any way.
/// </summary>
class LockResponse
{
    private bool IsLockedField;
    private System.Nullable<int> RetryCountField;
    private string MessageField;
    public bool IsLocked
    {
        get
        {
            return this.IsLockedField;
        }
        set
        {
            this.IsLockedField = value;
        }
    }
    public System.Nullable<int> RetryCount
    {
        get
        {
            return this.RetryCountField;
        }
        set
        {
            this.RetryCountField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
}

/// <summary>
/// One named setting. Id is a non-nullable int, so an unassigned setting reports Id 0 rather than
/// null; IsEnabled likewise defaults to false.
/// </summary>
class Setting
{
    private int IdField;
    private string KeyField;
    private string GroupField;
    private string NameField;
    private string ValueField;
    private string TypeField;
    private string DescriptionField;
    private bool IsEnabledField;
    private string UserIdField;
    public int Id
    {
        get
        {
            return this.IdField;
        }
        set
        {
            this.IdField = value;
        }
    }
    /// <summary>
    /// Key, Group and Name are three independent strings; no uniqueness is enforced, so two Setting
    /// objects may share a Key.
    /// </summary>
    public string Key
    {
        get
        {
            return this.KeyField;
        }
        set
        {
            this.KeyField = value;
        }
    }
    public string Group
    {
        get
        {
            return this.GroupField;
        }
        set
        {
            this.GroupField = value;
        }
    }
    public string Name
    {
        get
        {
            return this.NameField;
        }
        set
        {
            this.NameField = value;
        }
    }
    /// <summary>
    /// Always held as a string whatever Type contains; the class parses, converts and checks
    /// neither, so any typed reading must be done by the caller.
    /// </summary>
    public string Value
    {
        get
        {
            return this.ValueField;
        }
        set
        {
            this.ValueField = value;
        }
    }
    public string Type
    {
        get
        {
            return this.TypeField;
        }
        set
        {
            this.TypeField = value;
        }
    }
    public string Description
    {
        get
        {
            return this.DescriptionField;
        }
        set
        {
            this.DescriptionField = value;
        }
    }
    public bool IsEnabled
    {
        get
        {
            return this.IsEnabledField;
        }
        set
        {
            this.IsEnabledField = value;
        }
    }
    /// <summary>
    /// A plain string with no link to a User object; the class cannot confirm it belongs to any
    /// User whose Settings list contains this setting.
    /// </summary>
    public string UserId
    {
        get
        {
            return this.UserIdField;
        }
        set
        {
            this.UserIdField = value;
        }
    }
}

/// <summary>
/// License details for one product. MaxSeats and UsedSeats are independent nullable ints with no
/// check between them, so values such as 10 and 12 are both accepted as set.
/// </summary>
class ProductLicense
{
    private string ProductCodeField;
    private string ProductNameField;
    private string EditionField;
    private string VersionField;
    private System.Nullable<int> MaxSeatsField;
    private System.Nullable<int> UsedSeatsField;
    public string ProductCode
    {
        get
        {
            return this.ProductCodeField;
        }
        set
        {
            this.ProductCodeField = value;
        }
    }
    public string ProductName
    {
        get
        {
            return this.ProductNameField;
        }
        set
        {
            this.ProductNameField = value;
        }
    }
    public string Edition
    {
        get
        {
            return this.EditionField;
        }
        set
        {
            this.EditionField = value;
        }
    }
    public string Version
    {
        get
        {
            return this.VersionField;
        }
        set
        {
            this.VersionField = value;
        }
    }
    /// <summary>
    /// Null here means no value was given, which is different from 0; code computing free seats
    /// must handle null on either side before subtracting.
    /// </summary>
    public System.Nullable<int> MaxSeats
    {
        get
        {
            return this.MaxSeatsField;
        }
        set
        {
            this.MaxSeatsField = value;
        }
    }
    public System.Nullable<int> UsedSeats
    {
        get
        {
            return this.UsedSeatsField;
        }
        set
        {
            this.UsedSeatsField = value;
        }
    }
}

/// <summary>
/// Same shape as UsersResponse but carrying Setting objects; IsSuccess defaults to false and
/// TotalCount is again not tied to the list length.
/// </summary>
class SettingsResponse
{
    private bool IsSuccessField;
    private System.Nullable<int> StatusCodeField;
    private string MessageField;
    private System.Collections.Generic.List<Setting> SettingsField;
    private System.Nullable<int> TotalCountField;
    public bool IsSuccess
    {
        get
        {
            return this.IsSuccessField;
        }
        set
        {
            this.IsSuccessField = value;
        }
    }
    public System.Nullable<int> StatusCode
    {
        get
        {
            return this.StatusCodeField;
        }
        set
        {
            this.StatusCodeField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
    /// <summary>
    /// Starts null; a caller building a response must assign a list before adding settings to it.
    /// </summary>
    public System.Collections.Generic.List<Setting> Settings
    {
        get
        {
            return this.SettingsField;
        }
        set
        {
            this.SettingsField = value;
        }
    }
    public System.Nullable<int> TotalCount
    {
        get
        {
            return this.TotalCountField;
        }
        set
        {
            this.TotalCountField = value;
        }
    }
}

/// <summary>
/// Wraps a single Setting; the property stores the reference it is given, so edits through either
/// reference reach the same Setting.
/// </summary>
class SettingPayload
{
    private Setting SettingField;
    public Setting Setting
    {
        get
        {
            return this.SettingField;
        }
        set
        {
            this.SettingField = value;
        }
    }
}

/// <summary>
/// Describes a failure. IsRetryable defaults to false, while ErrorCode and RetryAfter are nullable
/// and stay null until set; nothing checks that RetryAfter is present when IsRetryable is true.
/// </summary>
class ErrorResponse2
{
    private System.Nullable<int> ErrorCodeField;
    private bool IsRetryableField;
    private System.Nullable<int> RetryAfterField;
    private string MessageField;
    public System.Nullable<int> ErrorCode
    {
        get
        {
            return this.ErrorCodeField;
        }
        set
        {
            this.ErrorCodeField = value;
        }
    }
    public bool IsRetryable
    {
        get
        {
            return this.IsRetryableField;
        }
        set
        {
            this.IsRetryableField = value;
        }
    }
    /// <summary>
    /// Kept as an optional int with no unit attached in this class; any meaning of the number is
    /// decided by the code that sets and reads it.
    /// </summary>
    public System.Nullable<int> RetryAfter
    {
        get
        {
            return this.RetryAfterField;
        }
        set
        {
            this.RetryAfterField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
}

/// <summary>
/// Same shape as SettingPayload: one Setting reference, null until assigned; the two classes are
/// unrelated types, so one cannot be passed where the other is expected.
/// </summary>
class SettingEnvelope
{
    private Setting SettingField;
    public Setting Setting
    {
        get
        {
            return this.SettingField;
        }
        set
        {
            this.SettingField = value;
        }
    }
}

/// <summary>
/// Reports on a stored settings set: SettingsId and Revision are nullable and start null, IsDefault
/// starts false, and the class does not compare revisions or bump them.
/// </summary>
class SettingsResult
{
    private System.Nullable<int> SettingsIdField;
    private bool IsDefaultField;
    private System.Nullable<int> RevisionField;
    private string MessageField;
    public System.Nullable<int> SettingsId
    {
        get
        {
            return this.SettingsIdField;
        }
        set
        {
            this.SettingsIdField = value;
        }
    }
    public bool IsDefault
    {
        get
        {
            return this.IsDefaultField;
        }
        set
        {
            this.IsDefaultField = value;
        }
    }
    /// <summary>
    /// A plain stored number; incrementing or checking it for conflicts is left to the code that
    /// fills this object.
    /// </summary>
    public System.Nullable<int> Revision
    {
        get
        {
            return this.RevisionField;
        }
        set
        {
            this.RevisionField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
}

/// <summary>
/// Minimal outcome record: IsAccepted reads false until set, ResultCode stays null until assigned,
/// and Message is free text with no link to either value.
/// </summary>
class OperationResponse
{
    private bool IsAcceptedField;
    private System.Nullable<int> ResultCodeField;
    private string MessageField;
    public bool IsAccepted
    {
        get
        {
            return this.IsAcceptedField;
        }
        set
        {
            this.IsAcceptedField = value;
        }
    }
    /// <summary>
    /// Nullable, so a missing result code (null) can be told apart from a code of 0.
    /// </summary>
    public System.Nullable<int> ResultCode
    {
        get
        {
            return this.ResultCodeField;
        }
        set
        {
            this.ResultCodeField = value;
        }
    }
    public string Message
    {
        get
        {
            return this.MessageField;
        }
        set
        {
            this.MessageField = value;
        }
    }
}
