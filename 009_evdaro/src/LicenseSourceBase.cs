using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal abstract partial class LicenseSourceBase : IAsyncLicenseResolver, ILicenseResolverBase
{
    private readonly LicensingClient clClient;
    private string clUserKey;
    private TimeSpan clRefreshInterval;
    private bool clAllowOffline;
    private int clUsageLimit;
    private bool clIsCheckEnabled = true;

    protected abstract ILicenseData CreateLicenseRecord();

    public event EventHandler<LicenseFailedEventArgs> LicenseFailed;

    public TimeSpan RefreshInterval { get => clRefreshInterval; set => clRefreshInterval = value; }
    public bool AllowOffline { get => clAllowOffline; set => clAllowOffline = value; }
    public int UsageLimit { get => clUsageLimit; set => clUsageLimit = value; }
    public bool IsCheckEnabled { get => clIsCheckEnabled; set => clIsCheckEnabled = value; }

    public string UserKey
    {
        get
        {
            // The first read loads the key from the stored record; CompareExchange keeps a value
            // another thread published first, so concurrent readers agree. A null result leaves
            // the field null and the next read retries.
            if (clUserKey == null)
                Interlocked.CompareExchange(ref clUserKey, ReadUserKey(), null);
            return clUserKey;
        }
    }

    protected LicensingClient Context => clClient;

    public LicenseSourceBase(LicensingClient client)
    {
        if (client == null)
            throw new ArgumentNullException(nameof(client));

        clClient = client;

        clClient.LicenseUpdated += OnRefreshRequested;
        clClient.LicenseReleased += OnResetRequested;
        clClient.ReleaseFailed += OnDeactivateRequested;
        clClient.LicenseIssued += OnLicenseIssued;
        clClient.LicenseRenewed += OnLicenseRenewed;
        clClient.RenewFailed += OnRenewFailed;
        clClient.ResultReceived += OnResultReceived;
        clClient.StatusChanged += OnUpdateRequested;
        clClient.StatusFailed += OnRenewRequested;
    }

    protected virtual string ReadUserKey()
    {
        try
        {
            ILicenseData record = CreateLicenseRecord();
            record.Activate();
            return record.UserKey;
        }
        catch (Exception)
        {
        }
        return null;
    }

    ILicense ILicenseResolverBase.GetLicense(ILicenseSource request, Type targetType, object state)
    {
        // Task.Run moves the async call off the caller's synchronization context so blocking on
        // its result cannot deadlock waiting for that context.
        return Task.Run(() => GetLicenseAsync(request, targetType, state)).GetAwaiter().GetResult();
    }

    protected virtual void OnRefreshRequested(object sender, RequestEventArgs e)
    {
        try
        {
            ILicenseData record = CreateLicenseRecord();
            record.UserKey = e.UserKey;
            record.LicenseToken = e.Request.LicenseToken;
            record.Lifetime = RefreshInterval;
            record.ActivationCount = 0;
            record.LicenseKey = e.Request.License.LicenseKey.ToByteArray();
            record.Deactivate();
            // Clearing the cached key forces UserKey to reload from the record just written.
            clUserKey = null;
        }
        catch (Exception)
        {
        }
    }

    protected virtual void OnResetRequested(object sender, ResponseEventArgs e)
    {
        ReleaseKey(e.UserKey);
    }

    protected virtual void OnDeactivateRequested(object sender, ExceptionEventArgs e)
    {
        ReleaseKey(e.UserKey);
    }

    private void OnLicenseIssued(object sender, LicenseResultArgs e)
    {
        try
        {
            TimeSpan validFor = e.Result.ValidFor.ToTimeSpan();

            ILicenseData record = CreateLicenseRecord();
            record.UserKey = e.UserKey;
            record.LicenseToken = e.Result.LicenseToken;
            record.Lifetime = validFor;
            record.ActivationCount = 0;
            record.LicenseKey = e.Result.License.LicenseKey.ToByteArray();
            record.Deactivate();
            clUserKey = null;
        }
        catch (Exception)
        {
        }
    }

    private void OnLicenseRenewed(object sender, LicenseEventArgs e)
    {
        ReleaseKey(e.UserKey);
    }

    private void OnRenewFailed(object sender, LicenseErrorInfo e)
    {
        if (ErrorClassifier.IsTransient(e.Error))
            ReleaseKey(e.UserKey);
    }

    private void OnResultReceived(object sender, ActivateEventArgs e)
    {
        try
        {
            LicenseResult result = e.Result;
            ILicenseData record = CreateLicenseRecord();

            // The record is loaded only when one exists; otherwise a fresh record is filled and
            // saved.
            if (record.Exists())
                record.Activate();

            if (result.HasError)
            {
                // Key and token are captured before Remove so the failure event still reports them
                // after the record is gone.
                string failedUserKey = record.UserKey;
                string failedToken = record.LicenseToken;
                // A failed removal must not stop the failure event from being raised.
                try
                {
                    record.Remove();
                }
                catch (Exception)
                {
                }
                OnLicenseFailed(failedUserKey, failedToken, result.Error);
                return;
            }

            TimeSpan validFor = result.ValidFor;
            record.Lifetime = validFor;
            record.Deactivate();
        }
        catch (Exception)
        {
        }
    }

    protected virtual void OnLicenseFailed(string userKey, string licenseToken, Exception error)
    {
        // Copying the delegate first keeps a handler removed on another thread from causing a null
        // invocation.
        EventHandler<LicenseFailedEventArgs> handler = LicenseFailed;
        if (handler == null)
            return;

        handler.Invoke(this, new LicenseFailedEventArgs(userKey, licenseToken, error));
    }

    protected virtual void OnUpdateRequested(object sender, LicenseCreatedArgs e)
    {
        try
        {
            ILicenseData record = CreateLicenseRecord();

            // An existing record keeps its stored lifetime; only a new record takes the refresh
            // interval.
            if (record.Exists())
                record.Activate();
            else
                record.Lifetime = RefreshInterval;

            record.UserKey = e.UserKey;
            record.LicenseToken = e.Record.LicenseToken;
            record.ActivationCount = 0;
            record.LicenseKey = e.Record.License.LicenseKey.ToByteArray();
            record.Deactivate();
            clUserKey = null;
        }
        catch (Exception)
        {
        }
    }

    protected virtual void OnRenewRequested(object sender, LicenseErrorArgs e)
    {
        // When checking is disabled, throttling errors leave the stored key in place.
        if (IsCheckEnabled)
        {
            if (ErrorClassifier.IsThrottled(e.Error))
                ReleaseKey(e.UserKey);
        }
    }

    protected virtual ILicense ResolveLicense(string key, ILicenseSource request, Type targetType, object state)
    {
        return CreateResolver(key).Process(key, request, targetType, state);
    }

    protected virtual void ReleaseKey(string key)
    {
        if (key == null)
            return;

        try
        {
            ILicenseData record = CreateLicenseRecord();
            record.Activate();

            // Only the record belonging to the given key is removed, so an event for another user
            // leaves the current activation intact.
            if (key == record.UserKey)
            {
                record.Remove();
                clUserKey = null;
            }
        }
        catch (Exception)
        {
        }
    }

    protected virtual ILicenseContext CreateProxy(ILicenseSource request)
    {
        return new LicenseProxy(this, request);
    }

    private LicenseResolver CreateResolver(string key)
    {
        LicenseResolver resolver = LicenseResolver.Create(key);
        ClientSettings settings = clClient.Settings;
        resolver.Resolver = settings.Resolver;
        resolver.Settings = settings.ResolverSettings;
        return resolver;
    }

    private bool IsUsageExceeded()
    {
        try
        {
            // A limit of zero or less disables counting entirely.
            if (UsageLimit <= 0)
                return false;

            ILicenseData record = CreateLicenseRecord();

            if (!record.Exists())
                return false;

            record.Activate();

            if (string.IsNullOrEmpty(record.LicenseToken))
                return false;

            // Once the count reaches the limit the stored licence key is cleared and the record
            // saved; with a limit of 3, the fourth check after activation returns true.
            if (record.ActivationCount >= UsageLimit)
            {
                record.LicenseKey = null;
                record.Deactivate();
                return true;
            }

            // Each counted use also resets the lifetime to the refresh interval.
            record.Lifetime = RefreshInterval;
            record.ActivationCount += 1;
            record.Deactivate();
        }
        catch (Exception)
        {
        }
        // Any failure while counting is treated as not exceeded.
        return false;
    }

    public class LicenseProxy : ILicenseContext, ILicenseSource, ILicenseValueProvider
    {
        private readonly LicenseSourceBase clOwner;
        private ILicenseSource clRequest;
        private readonly ILicenseData clRecord;

        public LicenseProxy(LicenseSourceBase owner, ILicenseSource request)
        {
            clOwner = owner;
            clRequest = request;
            clRecord = owner.CreateLicenseRecord();
        }

        public virtual string LicenseMessage => clRequest.Message;

        string ILicenseSource.Message => LicenseMessage;

        ILicenseSource ILicenseSource.Parent { get => Request; set => Request = value; }

        void ILicenseContext.Refresh() => Release();

        public virtual string UserKey
        {
            get
            {
                try
                {
                    if (!clRecord.IsActivated)
                        clRecord.Activate();
                    return clRecord.UserKey;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    if (!clRecord.IsActivated)
                        clRecord.Activate();
                    clRecord.UserKey = value;
                    clRecord.Deactivate();
                }
                catch (Exception)
                {
                }
            }
        }

        public ILicenseSource Request { get => clRequest; set => clRequest = value; }

        public CacheOptions Settings { get => clRequest.Settings; set => clRequest.Settings = value; }

        public virtual bool ShouldRefresh
        {
            get
            {
                TimeSpan interval = clOwner.RefreshInterval;

                // Zero means refresh on every check; MaxValue means never refresh.
                if (interval == TimeSpan.Zero)
                    return true;

                if (interval == TimeSpan.MaxValue)
                    return false;

                try
                {
                    if (!clRecord.IsActivated)
                        clRecord.Activate();

                    DateTime now = DateTime.UtcNow;
                    DateTime? activatedOn = clRecord.ActivatedOn;
                    // With no activation time the elapsed value is null, and the comparison below
                    // is false, so only revocation can trigger a refresh.
                    TimeSpan? elapsed = activatedOn.HasValue ? now - activatedOn.GetValueOrDefault() : (TimeSpan?)null;

                    if (elapsed > interval)
                        return true;

                    if (clRecord.IsRevoked)
                        return true;
                }
                catch (Exception)
                {
                    // A record that cannot be read counts as needing a refresh.
                    return true;
                }
                return false;
            }
        }

        public virtual object GetService(Type serviceType)
        {
            return clRequest.GetService(serviceType);
        }

        public virtual string GetValue(Type targetType)
        {
            try
            {
                // A fresh record is read on each call, so a key saved by SetValue or an event
                // handler is seen immediately.
                ILicenseData record = clOwner.CreateLicenseRecord();

                if (!record.IsActivated)
                    record.Activate();

                if (CommonHelpers.IsNullOrEmptyArray(record.LicenseKey))
                    return null;

                return Encoding.UTF8.GetString(record.LicenseKey);
            }
            catch (Exception)
            {
            }
            return null;
        }

        public virtual void SetValue(Type targetType, string value)
        {
            try
            {
                ILicenseData record = clOwner.CreateLicenseRecord();
                record.Activate();
                // The key is stored locally before being passed to the request, so a local save
                // failure skips the request update too.
                record.LicenseKey = Encoding.UTF8.GetBytes(value);
                record.Deactivate();
                clRequest.SetValue(targetType, value);
            }
            catch (Exception)
            {
            }
        }

        public virtual void Release()
        {
            clOwner.ReleaseKey(UserKey);
        }
    }
}
