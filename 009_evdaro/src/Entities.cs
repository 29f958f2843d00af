/// <summary>
/// Plain data holders for license entries, device registrations with their named properties,
/// connection settings, a page of registrations and a scan result. Each property reads and writes
/// its backing field directly, with no validation, copying or change notification, so checks on
/// ranges, nulls or formats must be done by the code that fills or reads them. DeviceRegistration2
/// holds a collection of RegistrationProperty items, and RegistrationList carries a list of
/// DeviceRegistration2 objects together with cursor and total data. Fields typed bool, int or
/// DateTime start at their defaults, while strings, collections and Nullable&lt;int&gt; fields
/// start null until assigned.
/// </summary>
class LicenseEntry {
    /// <summary>
    /// Nullable so an entry can carry no seat count at all; a null Seats (HasValue false) is
    /// distinct from a count of 0.
    /// </summary>
    private System.Nullable<int> seats;

    /// <summary>
    /// Not nullable, so an entry whose expiry was never set holds default(DateTime), the smallest
    /// DateTime value, instead of null; a null check cannot detect an unset expiry.
    /// </summary>
    private System.DateTime expiresOn;

    private string name;

    private string edition;

    private string licenseKey;

    public System.Nullable<int> Seats {
        get {
            return seats;
        }
        set {
            seats = value;
        }
    }

    public System.DateTime ExpiresOn {
        get {
            return expiresOn;
        }
        set {
            expiresOn = value;
        }
    }

    public string Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }

    public string Edition {
        get {
            return edition;
        }
        set {
            edition = value;
        }
    }

    public string LicenseKey {
        get {
            return licenseKey;
        }
        set {
            licenseKey = value;
        }
    }
}

/// <summary>
/// One registered device, described by strings for platform, versions, locale and identifiers, an
/// int RegistrationId that reads 0 until assigned, and a nullable registration time.
/// </summary>
class DeviceRegistration2 {
    private int registrationId;

    private string platform;

    private string name;

    private string appVersion;

    /// <summary>
    /// Nullable, so a registration can exist without a recorded time; null here means the time was
    /// never set.
    /// </summary>
    private System.Nullable<System.DateTime> registeredAt;

    private string userKey;

    private string machineId;

    private string clientId;

    private string locale;

    private string timeZone;

    private string osVersion;

    private string deviceModel;

    /// <summary>
    /// Starts null: no collection is created here, so code that adds to Properties must assign a
    /// collection first or the add will throw a NullReferenceException.
    /// </summary>
    private System.Collections.Generic.ICollection<RegistrationProperty> properties;

    public int RegistrationId {
        get {
            return registrationId;
        }
        set {
            registrationId = value;
        }
    }

    public string Platform {
        get {
            return platform;
        }
        set {
            platform = value;
        }
    }

    public string Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }

    public string AppVersion {
        get {
            return appVersion;
        }
        set {
            appVersion = value;
        }
    }

    public System.Nullable<System.DateTime> RegisteredAt {
        get {
            return registeredAt;
        }
        set {
            registeredAt = value;
        }
    }

    public string UserKey {
        get {
            return userKey;
        }
        set {
            userKey = value;
        }
    }

    public string MachineId {
        get {
            return machineId;
        }
        set {
            machineId = value;
        }
    }

    public string ClientId {
        get {
            return clientId;
        }
        set {
            clientId = value;
        }
    }

    public string Locale {
        get {
            return locale;
        }
        set {
            locale = value;
        }
    }

    public string TimeZone {
        get {
            return timeZone;
        }
        set {
            timeZone = value;
        }
    }

    public string OsVersion {
        get {
            return osVersion;
        }
        set {
            osVersion = value;
        }
    }

    public string DeviceModel {
        get {
            return deviceModel;
        }
        set {
            deviceModel = value;
        }
    }

    /// <summary>
    /// Virtual, so a subclass may override how the collection is read or stored; the base accessors
    /// only return and replace the field reference.
    /// </summary>
    public virtual System.Collections.Generic.ICollection<RegistrationProperty> Properties {
        get {
            return properties;
        }
        set {
            properties = value;
        }
    }
}

/// <summary>
/// One named string value attached to a registration, with an integer Order and an integer Flags;
/// nothing here sorts by Order or interprets the bits of Flags.
/// </summary>
class RegistrationProperty {
    private int order;

    private string name;

    private string value;

    private int flags;

    public int Order {
        get {
            return order;
        }
        set {
            order = value;
        }
    }

    public string Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }

    public string Value {
        get {
            // Inside the setter the bare name value means the incoming argument, which hides the
            // field of the same name, so this.value is needed there to reach the field; the getter
            // uses the same spelling.
            return this.value;
        }
        set {
            this.value = value;
        }
    }

    public int Flags {
        get {
            return flags;
        }
        set {
            flags = value;
        }
    }
}

/// <summary>
/// Port and TimeoutSeconds are nullable, so null means the setting was left out; any fallback port
/// or timeout is chosen by whatever code reads these values, not here.
/// </summary>
class ConnectionSettings4 {
    private string host;

    private string database;

    private string username;

    private string password;

    private System.Nullable<int> port;

    private System.Nullable<int> timeoutSeconds;

    public string Host {
        get {
            return host;
        }
        set {
            host = value;
        }
    }

    public string Database {
        get {
            return database;
        }
        set {
            database = value;
        }
    }

    public string Username {
        get {
            return username;
        }
        set {
            username = value;
        }
    }

    public string Password {
        get {
            return password;
        }
        set {
            password = value;
        }
    }

    public System.Nullable<int> Port {
        get {
            return port;
        }
        set {
            port = value;
        }
    }

    public System.Nullable<int> TimeoutSeconds {
        get {
            return timeoutSeconds;
        }
        set {
            timeoutSeconds = value;
        }
    }
}

/// <summary>
/// IsSuccess reads false on a new instance, while Cursor and TotalCount stay null until set, so a
/// missing total is distinguishable from a total of 0.
/// </summary>
class RegistrationList {
    private bool isSuccess;

    private System.Nullable<int> cursor;

    private string message;

    private System.Collections.Generic.List<DeviceRegistration2> devices;

    private System.Nullable<int> totalCount;

    public bool IsSuccess {
        get {
            return isSuccess;
        }
        set {
            isSuccess = value;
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

    public System.Collections.Generic.List<DeviceRegistration2> Devices {
        get {
            return devices;
        }
        set {
            devices = value;
        }
    }

    public System.Nullable<int> TotalCount {
        get {
            return totalCount;
        }
        set {
            totalCount = value;
        }
    }
}

/// <summary>
/// IsClean defaults to false, so a new, unfilled result reads as not clean; ThreatCount stays null
/// until assigned, which separates an unreported count from 0 threats.
/// </summary>
class ScanResult {
    private bool isClean;

    private System.Nullable<int> threatCount;

    private string message;

    public bool IsClean {
        get {
            return isClean;
        }
        set {
            isClean = value;
        }
    }

    public System.Nullable<int> ThreatCount {
        get {
            return threatCount;
        }
        set {
            threatCount = value;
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
