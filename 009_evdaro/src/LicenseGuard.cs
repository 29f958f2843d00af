/*
 * An abstract base that combines up to four license sources (an XML license, a dongle, a Daldemex
 * dongle and online activation) and decides which one currently licenses the product. Subclasses
 * attach sources through the Create and Add methods, then call Initialize or UpdateLicensing.
 * DoUpdateLicensing reloads every attached source, picks Mode by a fixed priority and calls
 * OnStateChanged. UpdateLicensing also starts a background thread that repeats this refresh every
 * five minutes. A separate, optional watchdog ends the process after fifteen minutes unless it is
 * stopped first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using evdaro.Licensing.DaldemexDongle;
using evdaro.Licensing.Dongle;
using evdaro.Licensing.Xml;
using evdaro.Logging;

abstract class LicenseGuard
{
    private readonly object LockObject;
    public readonly string ProductName;
    protected DateTime lastCheck;
    private CancellationTokenSource? watchdogCancellation;
    private DateTime? lastRefresh;
    public bool isRestricted;

    public abstract void OnStateChanged();

    public XmlLicensing? XmlLicense { get; set; }
    public DongleLicensing? Dongle { get; set; }
    public DaldemexDongleLicensing? DaldemexDongle { get; set; }
    public LicenseManager? Activation { get; set; }
    /// <summary>
    /// A null Dongle yields false rather than null because of the ?? false fallback, so the bool?
    /// never holds null.
    /// </summary>
    public bool? IsDongleValid => Dongle?.HasRequiredLicenses ?? false;
    public bool? IsDaldemexDongleValid => DaldemexDongle?.HasRequiredLicenses ?? false;
    public ActivationMethod Mode { get; private set; } = ActivationMethod.None;
    /// <summary>
    /// This is false when XmlLicense is null. Both Trial and ValidLicensePresent count as licensed.
    /// </summary>
    public bool? IsXmlLicensed => XmlLicense?.State == LicensingStates.Trial || XmlLicense?.State == LicensingStates.ValidLicensePresent;
    public bool? IsActivationLicensed => Activation?.State == LicensingStates.Trial || Activation?.State == LicensingStates.ValidLicensePresent;
    public string MachineId { get; set; }
    public string MachineName { get; set; }
    public string UserName { get; set; }
    public string ClientId { get; set; }
    
    public LicenseGuard(object lockObject, string productName)
    {
        LockObject = lockObject;
        ProductName = productName;
        
        // If hardware detection fails, the error is logged and MachineId becomes "Error", so the
        // failure does not abort construction.
        try
        {
            this.MachineId = MachineKey.DetectFromHardware().ToMachineKey(5);
        }
        catch (Exception ex)
        {
            Logging.Default?.Log(ex, "Licensing HardwareInformation2 MotherboardManufacturer failed: " + ex.Message);
            this.MachineId = "Error";
        }
        
        this.MachineName = System.Environment.MachineName;
        this.UserName = System.Environment.UserName;
        this.ClientId = "";
    }

    protected void CreateXmlLicensing(string[]? publicKeys = null, string[]? trialKeys = null)
    {
        XmlLicense = new XmlLicensing(ProductName, publicKeys, trialKeys);
    }

    protected void CreateDongleLicensing(int productId)
    {
        Dongle = new DongleLicensing(productId);
    }

    protected void CreateDaldemexDongleLicensing(string expressKey, int productId)
    {
        DaldemexDongle = new DaldemexDongleLicensing(this, expressKey, productId);
    }

    protected void AddOnlineActivation(LicenseSettings info)
    {
        Activation = new LicenseManager(this, info);
    }

    public virtual async Task Initialize()
    {
        await UpdateLicensing();
    }

    public virtual async Task CheckLicense()
    {
        await DoUpdateLicensing();
    }

    public async Task CheckCurrentLicenseAsync()
    {
        await CheckLicense();
    }

    public abstract Task SaveSettingsAsync();

    public virtual async Task UpdateLicensing()
    {
        // Only this entry point sets lastCheck; CheckLicense and the polling loop leave it
        // unchanged.
        lastCheck = DateTime.Now;

        await DoUpdateLicensing();
        
        // Each call starts another endless polling thread. IsBackground lets the process exit
        // without waiting for that thread.
        new System.Threading.Thread(Deactivated) { IsBackground = true }.Start();
    }

    public void StartExpiryWatchdog()
    {
        var checkInterval = TimeSpan.FromMinutes(15);

        // A second call while a watchdog is running returns without resetting that watchdog's
        // deadline.
        if (watchdogCancellation != null)
            return;
        
        watchdogCancellation = new();
        var token = watchdogCancellation.Token;

        // The task polls the token once a second, so a stop takes effect within about a second. If
        // the fifteen-minute deadline passes first, the process exits with code 0.
        Task.Run(() =>
        {
            var end = DateTime.Now + checkInterval;

            while (DateTime.Now < end)
            {
                if (token.IsCancellationRequested)
                    return;
                
                Thread.Sleep(1000);
            }

            Environment.Exit(0);
        });
    }

    public void StopExpiryWatchdog()
    {
        watchdogCancellation?.Cancel();
        // Clearing the field lets a later StartExpiryWatchdog call create a fresh watchdog.
        watchdogCancellation = null;
    }

    async void Deactivated()
    {
        var updateCheckInterval = TimeSpan.FromMinutes(5);
        
        // Check for ever
        while (true)
        {
            try
            {
                await DoUpdateLicensing();
                
                Thread.Sleep(updateCheckInterval);
            }
            catch (ThreadAbortException)
            {
                return;
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }
    }

    /// <summary>
    /// This stays true until the first DoUpdateLicensing finishes, including during its first
    /// OnStateChanged call, because lastRefresh is assigned after that call.
    /// </summary>
    protected bool IsFirstRun => !lastRefresh.HasValue;

    public virtual async Task DoUpdateLicensing()
    {
        // The refresh is awaited before LoadLicense, so the load runs after the refresh has
        // completed.
        if (Activation != null)
            await Activation.RefreshIfDueAsync();

        Activation?.LoadLicense();
        Dongle?.UpdateAttachedDongles();
        DaldemexDongle?.UpdateAttachedDongles();
        XmlLicense?.LoadLicense();

        // Sources are checked in priority order: dongle, online activation, XML license, Daldemex
        // dongle, then the restricted flag. For example, a valid dongle together with a valid XML
        // license gives Mode = Dongle.
        if (IsDongleValid.GetValueOrDefault())
            Mode = ActivationMethod.Dongle;
        else if (IsActivationLicensed.GetValueOrDefault())
            Mode = ActivationMethod.OnlineActivation;
        else if (IsXmlLicensed.GetValueOrDefault())
            Mode = ActivationMethod.ActivationFile;
        else if (IsDaldemexDongleValid.GetValueOrDefault())
            Mode = ActivationMethod.DaldemexDongle;
        else if (isRestricted)
            Mode = ActivationMethod.Restricted;
        else
            Mode = ActivationMethod.None;

        OnStateChanged();
        lastRefresh = DateTime.Now;
    }
}
