/*
 * Talks to the remote licensing service and turns its answers into the local licence and licensing
 * state. ActivateOnlineAsync and DeactivateOnlineAsync post machine and user details as JSON and
 * write the returned licence XML, or nulls, into the shared LicenseSettings. They can also save
 * those settings through the guard. RefreshIfDueAsync repeats activation at most once an hour.
 * LoadLicense parses the stored XML and sets State and StateText from it. LoadLicense reads only
 * Settings, so it has to run after an activation changes them for License to show the new licence.
 */
using evdaro.Licensing.Activation;
using evdaro.Licensing.Xml;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

internal class LicenseManager : INotifyPropertyChanged
{
    public static TimeSpan OfflineGracePeriod = TimeSpan.FromDays(7.0);
    public static TimeSpan ShortCheckInterval = TimeSpan.FromDays(1.0);
    public const string ActivationExpiresAtKey = "ActivationExpiresAt";
    private LicenseSettings settings;

    public LicenseSettings Settings
    {
        get
        {
            return this.settings;
        }
        private set
        {
            this.settings = value;
        }
    }

    private LicensingStates state;
    private string stateText;
    private JsonSerializerOptions jsonOptions;
    private XmlLicense license;
    public XmlLicense License
    {
        get
        {
            return this.license;
        }
        set
        {
            this.license = value;
            this.OnPropertyChanged("License");
        }
    }

    public LicensingStates State
    {
        get
        {
            return this.state;
        }
        set
        {
            this.state = value;
        }
    }

    public string StateText
    {
        get
        {
            return this.stateText;
        }
        set
        {
            this.stateText = value;
        }
    }

    private readonly LicenseGuard guard;
    public LicenseManager(LicenseGuard guard, LicenseSettings settings)
    {
        this.guard = guard;
        Settings = settings;
        // Web defaults match property names case-insensitively and write camelCase. The enum
        // converter lets the activation and deactivation message values arrive as names.
        jsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        jsonOptions.Converters.Add(new JsonStringEnumConverter());
    }

    public async Task RefreshIfDueAsync()
    {
        // Runs only if there has been no refresh yet or the last one was at least an hour ago. For
        // example, after a refresh at 09:00, a call at 09:59 does nothing and a call at 10:00
        // activates again.
        if (!lastRefresh.HasValue || DateTime.Now.Subtract(lastRefresh.Value) >= TimeSpan.FromHours(1.0))
        {
            if (!string.IsNullOrEmpty(Settings.KeyCode))
            {
                await ActivateOnlineAsync(false);
                // This is stamped even when ActivateOnlineAsync reports a failure, because that
                // method catches its own exceptions. Without a key code it stays unset, so every
                // later call checks again.
                lastRefresh = new DateTime?(DateTime.Now);
            }
        }
    }

    /// <summary>
    /// Any exception from building, sending or reading the request becomes a failed response
    /// instead of propagating. Only SaveSettingsAsync, which runs when persist is true, can still
    /// throw out of this method.
    /// </summary>
    public async Task<ActivationResponseDto> ActivateOnlineAsync(bool persist)
    {
        ActivationResponseDto result;
        using (HttpClient client = new HttpClient())
        {
            client.BaseAddress = new Uri("https://activation.vendor.example");
            ActivationResponseDto response;
            try
            {
                ActivationRequestDto req = new ActivationRequestDto
                {
                    KeyCode = this.Settings.KeyCode,
                    MachineId = this.GetMachineId(),
                    MachineName = Environment.MachineName,
                    UserName = Environment.UserName,
                    LocalTimeZone = this.GetTimeZoneName(),
                    LocalTimeOffset = this.GetTimeOffset()
                };
                HttpResponseMessage httpResponseMessage = await client.PostAsJsonAsync<ActivationRequestDto>("/widlicensingservice/json/startWidActivation", req);
                // A non-success status throws here and lands in the catch, so the body is parsed
                // only for success codes.
                httpResponseMessage.EnsureSuccessStatusCode();
                string text = await httpResponseMessage.Content.ReadAsStringAsync();
                response = JsonSerializer.Deserialize<ActivationResponseDto>(text, this.jsonOptions);
                // On success the returned XML replaces the stored licence text. LoadLicense has to
                // run afterwards before License and State show the change.
                if (response.IsSuccess)
                {
                    this.Settings.License = response.XmlFileContent;
                }
                // Too many activations clears the stored licence, while other failures leave it
                // unchanged.
                if (response.Message == ActivationMessages.Failed_TooManyActivations)
                {
                    this.Settings.License = null;
                }
            }
            catch (Exception ex)
            {
                ActivationResponseDto x = new ActivationResponseDto();
                x.IsSuccess = false;
                x.Message = ActivationMessages.HttpException;
                x.Exception = ex;
                response = x;
            }
            // Settings are saved after both success and failure, so a cleared licence is saved as
            // well.
            if (persist)
            {
                await guard.SaveSettingsAsync();
            }
            result = response;
        }
        return result;
    }

    /// <summary>
    /// Clears the key code and licence locally whatever the service answers, including when the
    /// request throws.
    /// </summary>
    public async Task<DeactivationResponseDto> DeactivateOnlineAsync(bool persist)
    {
        string keyCode = Settings.KeyCode;
        // Only a null key code stops here; an empty string is still sent to the service.
        if (keyCode == null)
        {
            return new DeactivationResponseDto
            {
                IsSuccess = false,
                Message = DeactivationMessages.Failed_NoActivationFound
            };
        }
        string baseAddress = "https://activation.vendor.example";
        // While a debugger is attached, the request goes to a local service instead of the remote
        // one.
        if (System.Diagnostics.Debugger.IsAttached)
        {
            baseAddress = "http://localhost:8132";
        }
        DeactivationResponseDto result;
        using (HttpClient client = new HttpClient())
        {
            client.BaseAddress = new Uri(baseAddress);
            DeactivationResponseDto response;
            try
            {
                DeactivationRequestDto req = new DeactivationRequestDto
                {
                    KeyCode = keyCode,
                    MachineId = this.GetMachineId(),
                    MachineName = Environment.MachineName,
                    UserName = Environment.UserName,
                    LocalTimeZone = this.GetTimeZoneName(),
                    LocalTimeOffset = this.GetTimeOffset()
                };
                HttpResponseMessage httpResponseMessage = await client.PostAsJsonAsync<DeactivationRequestDto>("/widlicensingservice/json/startWidDeactivation", req);
                httpResponseMessage.EnsureSuccessStatusCode();
                string text = await httpResponseMessage.Content.ReadAsStringAsync();
                response = JsonSerializer.Deserialize<DeactivationResponseDto>(text, this.jsonOptions);
            }
            catch (Exception ex)
            {
                response = new DeactivationResponseDto
                {
                    IsSuccess = false,
                    Message = DeactivationMessages.HttpException,
                    Exception = ex
                };
            }
            this.Settings.KeyCode = null;
            this.Settings.License = null;
            if (persist)
            {
                await guard.SaveSettingsAsync();
            }
            result = response;
        }
        return result;
    }

    private string GetTimeZoneName()
    {
        TimeZoneInfo local = TimeZoneInfo.Local;
        // Uses the daylight name while daylight saving is in effect, so the name matches the
        // offset from GetTimeOffset.
        if (!local.IsDaylightSavingTime(DateTime.Now))
        {
            return local.StandardName;
        }
        return local.DaylightName;
    }

    private TimeSpan GetTimeOffset()
    {
        // Includes daylight saving; for example, a zone at UTC+1 reports 02:00 in summer.
        return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
    }

    private string GetMachineId()
    {
        return MachineKey.DetectFromHardware().ToMachineKey(5);
    }

    /// <summary>
    /// Rebuilds License, State and StateText from the stored XML text. If parsing fails, it sets
    /// LicenseParsingError with the exception message and returns before the expiry check.
    /// </summary>
    internal void LoadLicense()
    {
        if (!string.IsNullOrEmpty(Settings.License))
        {
            try
            {
                License = XmlLicense.FromContent(Settings.License, guard.ProductName);
            }
            catch (Exception ex)
            {
                // A stored licence that cannot even be read (no verification key) is a parsing
                // error, so the guard still decides and arms the trial exit.
                License = null;
                State = LicensingStates.LicenseParsingError;
                StateText = ex.Message;
                return;
            }
        }
        else
        {
            License = null;
        }
        if (License != null)
        {
            DateTimeOffset? activationDate = License.OnlineActivationDate;
            DateTimeOffset now = DateTimeOffset.Now;
            // A licence without an online activation date never counts as expired here. One whose
            // date is earlier than now is marked OnlineActivationExpired on the licence object
            // before State copies it.
            if (((!activationDate.HasValue) ? new bool?(false) : new bool?(activationDate.GetValueOrDefault() < now)).Value)
            {
                License.State = LicensingStates.OnlineActivationExpired;
            }
            State = License.State;
            StateText = License.StateText;
        }
        else
        {
            // A missing or empty stored licence gives NoLicenseFilePresent with an empty state
            // text.
            State = LicensingStates.NoLicenseFilePresent;
            StateText = "";
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Only the License setter raises this event; State and StateText change without any
    /// notification.
    /// </summary>
    public void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Stays null until the first refresh that has a key code, so the first RefreshIfDueAsync call
    /// always tries to activate.
    /// </summary>
    private DateTime? lastRefresh;
}

/// <summary>
/// Holds the client id, key code and licence text. LicenseManager writes KeyCode and License during
/// activation and deactivation.
/// </summary>
public class LicenseSettings
{
    public string ClientId
    {
        get => clientId;
        set => clientId = value;
    }

    private string clientId;
    public string KeyCode
    {
        get => keyCode;
        set => keyCode = value;
    }

    private string keyCode;
    public string License
    {
        get => license;
        set => license = value;
    }

    private string license;

    public LicenseSettings()
    {
        // Each new instance gets a fresh random GUID as its client id.
        ClientId = Guid.NewGuid().ToString();
    }
}
