/*
 * Defines plain data carriers for operation results, user status, profile records, account details
 * and paged batches of records, with no logic beyond field access. Each class is a mutable bag of
 * properties, and every property reads and writes its own private backing field with no
 * validation, conversion or change notification. Nullable value properties let a caller tell a
 * value that was never set apart from a zero or false one. The classes share no state and need no
 * call order; collections and arrays hand out the same instance they store, so changes made
 * through a getter show up in the owning object.
 */
using Screens.Packets;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;

/// <summary>
/// Pairs a success flag with an optional numeric error code and message. A new instance reads
/// IsSuccessful as false and both other members as null, and nothing ties them together, so a
/// successful result may still carry an error code.
/// </summary>
class OperationResult3
{
    private bool _isSuccessful;
    public bool IsSuccessful
    {
        get => _isSuccessful;
        set => _isSuccessful = value;
    }

    private int? _errorCode;
    public int? ErrorCode
    {
        get => _errorCode;
        set => _errorCode = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }
}

/// <summary>
/// Holds the same success, code and message trio as OperationResult3, plus a User. Nothing requires
/// User to be set when IsSuccessful is true, or cleared when it is false.
/// </summary>
class UserOperationResult
{
    private bool _isSuccessful;
    public bool IsSuccessful
    {
        get => _isSuccessful;
        set => _isSuccessful = value;
    }

    private int? _errorCode;
    public int? ErrorCode
    {
        get => _errorCode;
        set => _errorCode = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }

    private Babel.Licensing.Service.Management.User? _user;
    public Babel.Licensing.Service.Management.User? User
    {
        get => _user;
        set => _user = value;
    }
}

class UserContext
{
    private Babel.Licensing.Service.Management.User? _user;
    /// <summary>
    /// The backing field is nullable and starts as null, so User reads null on a new instance even
    /// though the property's declared type has no question mark.
    /// </summary>
    public Babel.Licensing.Service.Management.User User
    {
        get => _user;
        set => _user = value;
    }
}

/// <summary>
/// IsEnabled defaults to false, while a null Level means no level was given, which is distinct from
/// a level of 0.
/// </summary>
class UserStatusResult
{
    private bool _isEnabled;
    public bool IsEnabled
    {
        get => _isEnabled;
        set => _isEnabled = value;
    }

    private int? _level;
    public int? Level
    {
        get => _level;
        set => _level = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }

    private Babel.Licensing.Service.Management.User? _user;
    public Babel.Licensing.Service.Management.User? User
    {
        get => _user;
        set => _user = value;
    }
}

/// <summary>
/// Every member is nullable, so a new record has no values at all. IsVerified has three states:
/// null for unknown, true and false.
/// </summary>
class ProfileRecord
{
    private int? _recordId;
    public int? RecordId
    {
        get => _recordId;
        set => _recordId = value;
    }

    private string? _title;
    public string? Title
    {
        get => _title;
        set => _title = value;
    }

    private string? _description;
    public string? Description
    {
        get => _description;
        set => _description = value;
    }

    private string? _category;
    public string? Category
    {
        get => _category;
        set => _category = value;
    }

    private string? _reference;
    public string? Reference
    {
        get => _reference;
        set => _reference = value;
    }

    private string? _street;
    public string? Street
    {
        get => _street;
        set => _street = value;
    }

    private string? _city;
    public string? City
    {
        get => _city;
        set => _city = value;
    }

    private string? _region;
    public string? Region
    {
        get => _region;
        set => _region = value;
    }

    private string? _postalCode;
    public string? PostalCode
    {
        get => _postalCode;
        set => _postalCode = value;
    }

    private bool? _isVerified;
    public bool? IsVerified
    {
        get => _isVerified;
        set => _isVerified = value;
    }

    private int? _priority;
    public int? Priority
    {
        get => _priority;
        set => _priority = value;
    }

    private string? _notes;
    public string? Notes
    {
        get => _notes;
        set => _notes = value;
    }
}

/// <summary>
/// Minimum and Maximum are independent nullable ints. Nothing checks that Minimum is at most
/// Maximum or that Value falls between them.
/// </summary>
class ContactInfo2
{
    private string? _code;
    public string? Code
    {
        get => _code;
        set => _code = value;
    }

    private string? _label;
    public string? Label
    {
        get => _label;
        set => _label = value;
    }

    private string? _value;
    public string? Value
    {
        get => _value;
        set => _value = value;
    }

    private int? _minimum;
    public int? Minimum
    {
        get => _minimum;
        set => _minimum = value;
    }

    private int? _maximum;
    public int? Maximum
    {
        get => _maximum;
        set => _maximum = value;
    }
}

/// <summary>
/// One page of profile records, with a completion flag, a page number and a message.
/// </summary>
class RecordBatch
{
    private bool _isComplete;
    public bool IsComplete
    {
        get => _isComplete;
        set => _isComplete = value;
    }

    private int? _pageNumber;
    public int? PageNumber
    {
        get => _pageNumber;
        set => _pageNumber = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }

    /// <summary>
    /// Starts as an empty list, so Records is non-null on a new batch unless the setter replaces
    /// it. The getter returns the stored list itself, so adding to it changes this batch's
    /// contents.
    /// </summary>
    List<ProfileRecord> _records = new List<ProfileRecord>();
    public List<ProfileRecord> Records
    {
        get => _records;
        set => _records = value;
    }

    /// <summary>
    /// ItemCount is a separate int that defaults to 0 and is not derived from Records. For example,
    /// adding three records leaves ItemCount at 0 until a caller assigns it.
    /// </summary>
    int _itemCount;
    public int ItemCount
    {
        get => _itemCount;
        set => _itemCount = value;
    }
}

/// <summary>
/// Wraps a single ProfileRecord. The field has no initializer, so Profile reads null until it is
/// assigned.
/// </summary>
class ProfileHolder
{
    ProfileRecord _profile;
    public ProfileRecord Profile
    {
        get => _profile;
        set => _profile = value;
    }
}

/// <summary>
/// IsActive defaults to false. StatusCode and RetryCount are nullable, so an unset retry count
/// reads null rather than 0.
/// </summary>
class StatusInfo
{
    private int? _statusCode;
    public int? StatusCode
    {
        get => _statusCode;
        set => _statusCode = value;
    }

    private bool _isActive;
    public bool IsActive
    {
        get => _isActive;
        set => _isActive = value;
    }

    private int? _retryCount;
    public int? RetryCount
    {
        get => _retryCount;
        set => _retryCount = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }
}

/// <summary>
/// Has the same shape as ProfileHolder but is a separate type with no conversion between the two.
/// Moving a profile across means assigning Profile, which shares the same ProfileRecord instance.
/// </summary>
class ProfileCarrier
{
    ProfileRecord _profile;
    public ProfileRecord Profile
    {
        get => _profile;
        set => _profile = value;
    }
}

/// <summary>
/// A validity flag with an optional code and message. IsValid defaults to false, so a new instance
/// reads as invalid until it is set.
/// </summary>
class FlagResult
{
    private bool _isValid;
    public bool IsValid
    {
        get => _isValid;
        set => _isValid = value;
    }

    private int? _code;
    public int? Code
    {
        get => _code;
        set => _code = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }
}

/// <summary>
/// IsPending defaults to false. A null Attempts means no count was recorded, which is distinct from
/// 0.
/// </summary>
class FlagStatus
{
    private bool _isPending;
    public bool IsPending
    {
        get => _isPending;
        set => _isPending = value;
    }

    private int? _attempts;
    public int? Attempts
    {
        get => _attempts;
        set => _attempts = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }
}

/// <summary>
/// A flat account record that stores contact, profile, financial and status fields side by side.
/// None of them is checked or formatted here.
/// </summary>
class AccountDetails
{
    private int? _accountId;
    public int? AccountId
    {
        get => _accountId;
        set => _accountId = value;
    }

    private string? _name;
    public string? Name
    {
        get => _name;
        set => _name = value;
    }

    private string? _email;
    public string? Email
    {
        get => _email;
        set => _email = value;
    }

    private string? _phone;
    public string? Phone
    {
        get => _phone;
        set => _phone = value;
    }

    private string? _address;
    public string? Address
    {
        get => _address;
        set => _address = value;
    }

    private string? _city;
    public string? City
    {
        get => _city;
        set => _city = value;
    }

    private string? _country;
    public string? Country
    {
        get => _country;
        set => _country = value;
    }

    private string? _postalCode;
    public string? PostalCode
    {
        get => _postalCode;
        set => _postalCode = value;
    }

    private int? _age;
    public int? Age
    {
        get => _age;
        set => _age = value;
    }

    /// <summary>
    /// Both timestamps are nullable and independent. Nothing sets them automatically or keeps
    /// UpdatedAt at or after CreatedAt.
    /// </summary>
    private DateTime? _createdAt;
    public DateTime? CreatedAt
    {
        get => _createdAt;
        set => _createdAt = value;
    }

    private DateTime? _updatedAt;
    public DateTime? UpdatedAt
    {
        get => _updatedAt;
        set => _updatedAt = value;
    }

    private string? _nickname;
    public string? Nickname
    {
        get => _nickname;
        set => _nickname = value;
    }

    private string? _website;
    public string? Website
    {
        get => _website;
        set => _website = value;
    }

    private string? _biography;
    public string? Biography
    {
        get => _biography;
        set => _biography = value;
    }

    private string? _occupation;
    public string? Occupation
    {
        get => _occupation;
        set => _occupation = value;
    }

    private string? _company;
    public string? Company
    {
        get => _company;
        set => _company = value;
    }

    private string? _department;
    public string? Department
    {
        get => _department;
        set => _department = value;
    }

    private string? _jobTitle;
    public string? JobTitle
    {
        get => _jobTitle;
        set => _jobTitle = value;
    }

    private string? _language;
    public string? Language
    {
        get => _language;
        set => _language = value;
    }

    private string? _timeZone;
    public string? TimeZone
    {
        get => _timeZone;
        set => _timeZone = value;
    }

    /// <summary>
    /// Balance and Currency are stored separately with no arithmetic or rounding here. A Balance
    /// can be present while Currency is null.
    /// </summary>
    private double? _balance;
    public double? Balance
    {
        get => _balance;
        set => _balance = value;
    }

    private string? _currency;
    public string? Currency
    {
        get => _currency;
        set => _currency = value;
    }

    private string? _token;
    public string? Token
    {
        get => _token;
        set => _token = value;
    }

    private string? _region;
    public string? Region
    {
        get => _region;
        set => _region = value;
    }

    private string? _status;
    public string? Status
    {
        get => _status;
        set => _status = value;
    }

    private string? _note;
    public string? Note
    {
        get => _note;
        set => _note = value;
    }

    private string? _reference;
    public string? Reference
    {
        get => _reference;
        set => _reference = value;
    }

    private bool? _isActive;
    public bool? IsActive
    {
        get => _isActive;
        set => _isActive = value;
    }

    /// <summary>
    /// An array is a reference, and the getter returns the stored array itself, so writing into its
    /// bytes changes this account's avatar. The field starts as null.
    /// </summary>
    private byte[] _avatar;
    public byte[] Avatar
    {
        get => _avatar;
        set => _avatar = value;
    }

    private string? _signature;
    public string? Signature
    {
        get => _signature;
        set => _signature = value;
    }

    /// <summary>
    /// Has no initializer, unlike RecordBatch.Records, so Profiles is null until it is assigned.
    /// </summary>
    private List<ProfileRecord> _profiles;
    public List<ProfileRecord> Profiles
    {
        get => _profiles;
        set => _profiles = value;
    }
}

/// <summary>
/// MinLength and MaxLength sit beside Key and Value but are not checked against them. Prefix and
/// Suffix are stored as given and are never joined to Value here.
/// </summary>
class ReferenceData
{
    private string? _key;
    public string? Key
    {
        get => _key;
        set => _key = value;
    }

    private string? _value;
    public string? Value
    {
        get => _value;
        set => _value = value;
    }

    private string? _prefix;
    public string? Prefix
    {
        get => _prefix;
        set => _prefix = value;
    }

    private string? _suffix;
    public string? Suffix
    {
        get => _suffix;
        set => _suffix = value;
    }

    private int? _minLength;
    public int? MinLength
    {
        get => _minLength;
        set => _minLength = value;
    }

    private int? _maxLength;
    public int? MaxLength
    {
        get => _maxLength;
        set => _maxLength = value;
    }
}

/// <summary>
/// One page of accounts, with the same completion, page number and message members as RecordBatch.
/// </summary>
class AccountBatch
{
    private bool _isComplete;
    public bool IsComplete
    {
        get => _isComplete;
        set => _isComplete = value;
    }

    private int? _pageNumber;
    public int? PageNumber
    {
        get => _pageNumber;
        set => _pageNumber = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }

    /// <summary>
    /// Null until assigned, so code that loops over Accounts on a new batch must check for null
    /// first.
    /// </summary>
    private List<AccountDetails> _accounts;
    public List<AccountDetails> Accounts
    {
        get => _accounts;
        set => _accounts = value;
    }

    /// <summary>
    /// Stored as given and never derived from Accounts.Count, so it can differ from the number of
    /// accounts in this page.
    /// </summary>
    private int? _totalCount;
    public int? TotalCount
    {
        get => _totalCount;
        set => _totalCount = value;
    }
}

/// <summary>
/// Order and Weight are nullable ints that are only stored. No sorting or comparison uses them
/// here.
/// </summary>
class SummaryInfo
{
    private string? _name;
    public string? Name
    {
        get => _name;
        set => _name = value;
    }

    private string? _code;
    public string? Code
    {
        get => _code;
        set => _code = value;
    }

    private string? _description;
    public string? Description
    {
        get => _description;
        set => _description = value;
    }

    private int? _order;
    public int? Order
    {
        get => _order;
        set => _order = value;
    }

    private int? _weight;
    public int? Weight
    {
        get => _weight;
        set => _weight = value;
    }
}

/// <summary>
/// A page of license records. It carries IsActive where the other batch types carry IsComplete,
/// plus a page number, a message and a total count.
/// </summary>
class RecordGroup
{
    private bool _isActive;
    public bool IsActive
    {
        get => _isActive;
        set => _isActive = value;
    }

    private int? _pageNumber;
    public int? PageNumber
    {
        get => _pageNumber;
        set => _pageNumber = value;
    }

    private string? _message;
    public string? Message
    {
        get => _message;
        set => _message = value;
    }

    /// <summary>
    /// Has no initializer, so Records is null on a new group until a list is assigned.
    /// </summary>
    private List<LicenseRecord> _records;
    public List<LicenseRecord> Records
    {
        get => _records;
        set => _records = value;
    }

    private int? _totalCount;
    public int? TotalCount
    {
        get => _totalCount;
        set => _totalCount = value;
    }
}
