/*
 * Sends license operations through a lazily chosen transport, allowing only one call at a time per
 * instance. It also keeps a local license cache and raises events for results. Each public async
 * method checks its arguments, waits on a one-permit semaphore, forwards to one transport method
 * and releases the permit in a finally block. The internal methods take results and failures,
 * write, load or clear LicensedCache entries, and raise the matching event once the cache work is
 * done. Cache keys combine a caller hint with the settings' ClientId and MachineId. A static
 * callback registered through Configure is applied to settings in ApplyConfiguration.
 */
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

internal class LicensingClient : ClientBase2
{
    /// <summary>
    /// Each event is raised synchronously on the thread that calls the matching internal method, so
    /// a throwing handler propagates into that caller after any cache writes have already happened.
    /// </summary>
    public event EventHandler<ActivateEventArgs> ResultReceived;
    public event EventHandler<MessageEventArgs> MessageReceived;
    public event EventHandler<LicenseResultArgs> LicenseIssued;
    public event EventHandler<LicenseFailure> LoadFailed;
    public event EventHandler<LicenseEventArgs> LicenseRenewed;
    public event EventHandler<LicenseErrorInfo> RenewFailed;
    public event EventHandler<RequestEventArgs> LicenseUpdated;
    public event EventHandler<FailureEventArgs> ErrorReported;
    public event EventHandler<ResponseEventArgs> LicenseReleased;
    public event EventHandler<ExceptionEventArgs> ReleaseFailed;
    public event EventHandler<LicenseCreatedArgs> StatusChanged;
    public event EventHandler<LicenseErrorArgs> StatusFailed;
    /// <summary>
    /// Casts the base field on each access, so it throws InvalidCastException if the base holds an
    /// options object that is not a ClientSettings.
    /// </summary>
    public ClientSettings Settings => (ClientSettings)nae;
    protected SemaphoreSlim RequestGate => gate;

    public LicenseStore Store => store;

    /// <summary>
    /// The semaphore starts with one permit, which is what limits the public request methods to one
    /// transport call at a time; the store is handed this client at construction.
    /// </summary>
    public LicensingClient() =>
    (gate, store) =
    (
        new SemaphoreSlim(1),
        new LicenseStore(this)
    );

    /// <summary>
    /// The parameterless constructor runs first, so the gate and store already exist when the null
    /// check runs.
    /// </summary>
    public LicensingClient(ClientSettings settings) : this() =>
    (dyb) =
    (
        (settings == null ? throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(37656), 57362)) : settings)
    );

    /// <summary>
    /// The semaphore is disposed only on the managed path; a request that later calls WaitAsync on
    /// it gets ObjectDisposedException.
    /// </summary>
    protected override void Dispose(bool mbk)
    {
        if (mbk)
        {
            RequestGate.Dispose();
        }

        base.Dispose(mbk);
    }

    /// <summary>
    /// Returns a ClientSettings, the concrete type the Settings property casts to.
    /// </summary>
    protected override ClientOptions __n1ffad09302ebe76872c58430()
    {
        return new ClientSettings();
    }

    /// <summary>
    /// The callback is static, so one registration affects every instance, and it only takes effect
    /// if Configure ran before this method is invoked.
    /// </summary>
    protected override void ApplyConfiguration(ClientOptions settings)
    {
        if (configureCallback != null)
        {
            configureCallback((ClientSettings)settings);
        }
    }

    /// <summary>
    /// The transport is created on first use and cached, so the choice based on Settings.dyo is
    /// fixed from then on. The public request methods only call this while holding RequestGate, so
    /// they cannot create two transports at once.
    /// </summary>
    internal IWebLicenseClient GetTransport()
    {
        if (transport == null)
        {
            if (Settings.dyo != null)
            {
                transport = new LicenseClient(this);
            }
            else
            {
                transport = new LicenseApiClient(this);
            }
        }

        return transport;
    }

    public async Task<LicenseTokenInfo> RequestAsync(string networkClientName, Type typeToInject = null, object objectToInject = null, CancellationToken cancellationToken = default)
    {
        if (networkClientName is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39776), 61935));

        // The wait is given no token, so cancellation is not seen while queued behind another
        // request; only the transport call receives the token.
        await RequestGate.WaitAsync();

        try
        {
            // The await inside try keeps the permit until the transport task finishes, and finally
            // releases it even when that task faults or is cancelled.
            return await GetTransport().GetLicenseAsync(networkClientName, typeToInject, objectToInject, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    /// <summary>
    /// Follows the same check, wait, forward and release sequence as RequestAsync; each public
    /// method forwards to the transport method named in its body, not to one matching its own name.
    /// </summary>
    public async Task<LicenseKeyInfo> QueryAsync(string licenseKey, CancellationToken cancellationToken = default)
    {
        if (licenseKey is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(42305), 60810));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().GetStatusAsync(licenseKey, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    public async Task<LicenseResult> LookupAsync(string networkClientName, CancellationToken cancellationToken = default)
    {
        if (networkClientName is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39460), 62533));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().GetTrialAsync(networkClientName, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    /// <summary>
    /// Both arguments are checked before the gate is taken, so a null argument throws at once
    /// without waiting behind another request.
    /// </summary>
    public async Task<LicenseInfo4> SubmitPairAsync(string networkClientName, string dataKey, Type typeToInject = null, object objectToInject = null, CancellationToken cancellationToken = default)
    {
        if (networkClientName is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39085), 59887));

        if (dataKey is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39099), 62789));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().__n5f4ccc7f5a249fe3e80d6add(networkClientName, dataKey, typeToInject, objectToInject, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    public async Task<LicenseInfo4> SubmitAsync(string networkClientName, Type typeToInject = null, object objectToInject = null, CancellationToken cancellationToken = default)
    {
        if (networkClientName is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39199), 57905));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().ActivateKeyAsync(networkClientName, typeToInject, objectToInject, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    public async Task<LicenseLimits> GetItemAsync(string dataKey, CancellationToken cancellationToken = default)
    {
        if (dataKey is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39903), 59011));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().DeactivateAsync(dataKey, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    public async Task<LicenseSummary2> CheckAsync(string dataKey, CancellationToken cancellationToken = default)
    {
        if (dataKey is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39627), 57703));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().GetActivationsAsync(dataKey, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    public async Task<LicenseSession2> UpdateAsync(string dataKey, Type expectedType = null, object decodableInstance = null, CancellationToken cancellationToken = default)
    {
        if (dataKey is null)
            throw new ArgumentNullException(StringDecoder.mdm(StringTable.mds(39501), 63711));

        await RequestGate.WaitAsync();

        try
        {
            return await GetTransport().DeactivateKeyAsync(dataKey, expectedType, decodableInstance, cancellationToken);
        }
        finally
        {
            RequestGate.Release();
        }
    }

    /// <summary>
    /// Builds a fresh resolver per call and runs it synchronously, returning an already completed
    /// task. Because the method is not async, exceptions from Create or Process reach the caller
    /// directly instead of through the task. RequestGate is not taken here.
    /// </summary>
    protected internal virtual Task<ILicense> ExecuteRequest(string dataKey, string protocol, Type requestedType, object objectToInject, CancellationToken cancellationToken)
    {
        var resolver = LicenseResolver.Create(protocol);

        resolver.Resolver = Settings.mzv;
        resolver.Settings = Settings.mzw;

        return Task.FromResult(resolver.Process(protocol, LicenseManager2.CurrentContext, requestedType, objectToInject));
    }

    /// <summary>
    /// Writes the entry first, then updates the store, then raises LicenseIssued. Deactivate is the
    /// call this class makes after filling a cache's fields, and Activate is the call it makes
    /// before reading them back.
    /// </summary>
    internal void StoreLicense(string mak, LicenseActivation mal)
    {
        new LicensedCache(BuildCacheKey(mak))
        {
            UserKey = mak,
            LicenseToken = mal.LicenseToken,
            Lifetime2 = new TimeSpan?(mal.nhx.ToTimeSpan())
        }.Deactivate();

        store.UserKey = mak;

        // efh is called before efg; PrepareLicense also calls efh before loading.
        store.efh();
        store.efg();

        // Holds the same duration that was written to the cache entry's Lifetime2.
        store.nao = mal.nhx.ToTimeSpan();

        var handler = LicenseIssued;

        if (handler == null)
            return;

        handler.Invoke(this, new LicenseResultArgs(mak, mal));
    }

    internal void OnLoadFailed(string key, Exception nap)
    {
        var handler = LoadFailed;

        if (handler == null)
            return;

        handler.Invoke(this, new LicenseFailure(key, nap));
    }

    /// <summary>
    /// LoadCache throws InvalidOperationException when no entry passes its check, so callers must
    /// handle a missing license.
    /// </summary>
    internal LicensedCache PrepareLicense(string dataKey)
    {
        store.efh();

        return LoadCache(dataKey);
    }

    internal void OnLicenseRenewed(string dataKey, LicensedCache cache, LicenseRecord3 info)
    {
        // Clears the cached entry before handlers run, using the same call RemoveCache makes on a
        // matching entry.
        cache.__nb50c70715eb4c08cb9cacfe3();

        var handler = LicenseRenewed;

        if (handler == null)
            return;

        handler.Invoke(this, new LicenseEventArgs(dataKey, info));
    }

    internal void OnRenewFailed(string dataKey, LicensedCache dad, Exception dbk)
    {
        var handler = RenewFailed;

        if (handler == null)
            return;

        handler.Invoke(this, new LicenseErrorInfo(dataKey, dbk));
    }

    internal LicensedCache GetLicense(string key)
    {
        return LoadCache(key);
    }

    internal void ApplyExpiry(LicensedCache cache, LicenseStatus4 info)
    {
        // Turns an absolute time into a remaining lifetime, for example a StartTime of 10:30 UTC
        // at 10:00 UTC gives 30 minutes. A time already past gives a negative span, and a null
        // StartTime leaves Lifetime2 as it was.
        if (info.StartTime != null)
            cache.Lifetime2 = new TimeSpan?(info.StartTime.ToDateTime() - DateTime.UtcNow);

        cache.Deactivate();
    }

    internal void OnResultReceived(LicenseResult elementInstance)
    {
        var poh = new ActivateEventArgs(elementInstance);

        var handler = ResultReceived;

        if (handler == null)
            return;

        handler.Invoke(this, poh);
    }

    internal void OnMessageReceived(object rawData)
    {
        var poh = new MessageEventArgs(rawData);

        var handler = MessageReceived;

        if (handler == null)
            return;

        handler.Invoke(this, poh);
    }

    /// <summary>
    /// Works like StoreLicense, but the lifetime comes from an absolute time, and the store and its
    /// nao value are not touched.
    /// </summary>
    internal void UpdateLicense(string dataKey, ActivateResponse collectedData)
    {
        var cache = new LicensedCache(BuildCacheKey(dataKey));

        cache.UserKey = dataKey;
        cache.LicenseToken = collectedData.LicenseToken;

        // When nix is null, Lifetime2 is not assigned on the new entry.
        if (collectedData.nix != null)
        {
            cache.Lifetime2 = new TimeSpan?(collectedData.nix.ToDateTime() - DateTime.UtcNow);
        }

        cache.Deactivate();

        var handler = LicenseUpdated;

        if (handler == null)
            return;

        handler.Invoke(this, new RequestEventArgs(dataKey, collectedData));
    }

    /// <summary>
    /// Returns the args instance whether or not any handler is attached, so the caller gets the
    /// same object handlers saw.
    /// </summary>
    internal FailureEventArgs OnErrorReported(string dataKey, Exception nat)
    {
        var poh = new FailureEventArgs(dataKey, nat);

        var handler = ErrorReported;

        if (handler == null)
            return poh;

        handler.Invoke(this, poh);

        return poh;
    }

    internal void OnLicenseReleased(string dataKey, DeactivateResponse saveDataResponse)
    {
        // RemoveCache swallows its own errors, so LicenseReleased is still raised when no entry
        // exists.
        RemoveCache(dataKey);

        var handler = LicenseReleased;

        if (handler == null)
            return;

        handler.Invoke(this, new ResponseEventArgs(dataKey, saveDataResponse));
    }

    internal void OnReleaseFailed(string dataKey, Exception nas)
    {
        var handler = ReleaseFailed;

        if (handler == null)
            return;

        handler.Invoke(this, new ExceptionEventArgs(dataKey, nas));
    }

    internal void OnStatusChanged(string dataKey, LicenseAudit dataReceived, ILicense instanceToDecode)
    {
        var handler = StatusChanged;

        if (handler == null)
            return;

        handler.Invoke(this, new LicenseCreatedArgs(dataKey, dataReceived, instanceToDecode));
    }

    internal void OnStatusFailed(string dataKey, Exception nau)
    {
        var handler = StatusFailed;

        if (handler == null)
            return;

        handler.Invoke(this, new LicenseErrorArgs(dataKey, nau));
    }

    /// <summary>
    /// The same hint gives different keys for different ClientId or MachineId values. Two hints
    /// that differ only by the removed substring map to the same key. A null hint throws
    /// NullReferenceException at Replace.
    /// </summary>
    private string BuildCacheKey(string cacheKeyHint)
    {
        ClientSettings zac = Settings;

        return string.Format(StringDecoder.mdm(StringTable.mds(40220), 62943), cacheKeyHint.Replace(StringDecoder.mdm(StringTable.mds(40648), 58344), ""), zac.ClientId, zac.MachineId);
    }

    private LicensedCache LoadCache(string dataKey)
    {
        var cache = new LicensedCache(BuildCacheKey(dataKey));

        // The check runs before Activate, so an entry that fails it is never loaded.
        if (!cache.__n7097acaff887f30a1ada2cdc())
            throw new InvalidOperationException(StringDecoder.mdm(StringTable.mds(41435), 61203));

        cache.Activate();

        return cache;
    }

    private void RemoveCache(string dataKey)
    {
        try
        {
            var cache = new LicensedCache(BuildCacheKey(dataKey));

            cache.Activate();

            // The stored UserKey must equal dataKey exactly, so an entry written under a different
            // hint that formats to the same key is left in place.
            if (cache.UserKey == dataKey)
                cache.__nb50c70715eb4c08cb9cacfe3();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Shared by all instances; the last Configure call wins and passing null turns the callback
    /// off.
    /// </summary>
    static Action<ClientSettings> configureCallback;

    public static void Configure(Action<ClientSettings> aStub)
    {
        configureCallback = aStub;
    }

    private readonly SemaphoreSlim gate;
    private LicenseStore store;
    /// <summary>
    /// Left null until GetTransport runs for the first time.
    /// </summary>
    private IWebLicenseClient transport;
}
