/*
 * Loads licenses through a lazily built options object whose missing identity fields are filled in
 * on first use. ClientBase2 creates the options, runs a setup hook, and then supplies a hardware
 * machine key, the machine name and a client id. IClientContext uses a ClientIdentity as its
 * options and runs each load through one semaphore. Before a load it raises Validating, which can
 * cancel it, and afterwards it raises Validated. Requests go to a store picked once per instance:
 * a gRPC client if HTTP has been configured, otherwise a local store.
 */
using System;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

internal class HttpOptions
{
    private HttpClientHandler handler;
    private TimeSpan? timeout;

    public HttpClientHandler Handler { get => handler; set => handler = value; }
    public TimeSpan? Timeout { get => timeout; set => timeout = value; }
}

internal abstract class ClientBase2 : IDisposable
{
    /// <summary>
    /// Null until EnsureContext runs, unless a constructor in a subclass sets it, as IClientContext
    /// does.
    /// </summary>
    protected ClientOptions context;
    private bool isDisposed;

    /// <summary>
    /// Subclasses override this to supply their own options type; IClientContext returns a
    /// ClientIdentity.
    /// </summary>
    protected virtual ClientOptions CreateContext() => __n1ffad09302ebe76872c58430();

    // The licensing client makes and configures its options, and reaches them, under these names.
    protected virtual ClientOptions __n1ffad09302ebe76872c58430() => new ClientOptions();

    protected virtual void ApplyConfiguration(ClientOptions settings)
    {
    }

    protected ClientOptions dyb { get => context; set => context = value; }

    internal ClientOptions nae => Current;

    /// <summary>
    /// Every read runs EnsureContext, so the returned options never have a null MachineId,
    /// MachineName or ClientId.
    /// </summary>
    public virtual ClientOptions Current
    {
        get
        {
            EnsureContext();
            return context;
        }
    }

    /// <summary>
    /// The base class only records that disposal happened; subclasses release their own resources
    /// before calling it.
    /// </summary>
    protected virtual void Dispose(bool isDisposing)
    {
        if (isDisposed == false)
        {
            isDisposed = true;
        }
    }

    ~ClientBase2()
    {
        Dispose(false);    
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The setup hook runs before any defaults are applied, so values it sets are kept. It runs on
    /// every call while Owner is still null. MachineName must be filled before ClientId because
    /// CreateClientId reads it.
    /// </summary>
    protected void EnsureContext()
    {
        if (context == null)
        {
            context = CreateContext();
        }

        if (context.Owner == null)
        {
            OnContextCreated(context);
        }

        if (context.MachineId == null)
        {
            context.MachineId = MachineKey.DetectFromHardware().ToMachineKey(5);
        }

        if (context.MachineName == null)
        {
            context.MachineName = Environment.MachineName;
        }

        if (context.ClientId == null)
        {
            context.ClientId = CreateClientId();
        }
    }

    /// <summary>
    /// For machine name "PC1" and entry assembly "App", the id is the GUID
    /// CommonHelpers.CreateGuidFromString gives for "PC1-App", written in the Guid "x" hexadecimal
    /// format.
    /// </summary>
    protected virtual string CreateClientId()
    {
        string entry = Assembly.GetEntryAssembly().GetName().Name;
    
        return CommonHelpers.CreateGuidFromString(context.MachineName + "-" + entry).ToString("x");
    }

    protected virtual void OnContextCreated(ClientOptions context)
    {
        ApplyConfiguration(context);
    }
}

internal sealed class IClientContext : ClientBase2
{
    /// <summary>
    /// Static, so one setup action is shared by every instance; each Configure call replaces it
    /// rather than adding to it.
    /// </summary>
    private static Action<ClientIdentity> clientContextSetup_Action;
    /// <summary>
    /// One slot, so the sync and async loads of an instance never reach the store at the same time.
    /// </summary>
    private readonly SemaphoreSlim syncSemaphore;
    private IWebRequestBuilder licenseServiceClient;
    private EventHandler<ValidatingEventArgs> validatingHandler;
    private EventHandler<AuthorizationFailedEventArgs> validatedHandler;

    /// <summary>
    /// Safe to cast because this class's options are always a ClientIdentity, either created by
    /// CreateContext or passed to the constructor.
    /// </summary>
    public ClientIdentity Context => (ClientIdentity)Current;

    public static void Configure(Action<ClientIdentity> a)
    {
        clientContextSetup_Action = a;
    }

    public event EventHandler<ValidatingEventArgs> Validating
    {
        add => validatingHandler += value;
        remove => validatingHandler -= value;
    }

    public event EventHandler<AuthorizationFailedEventArgs> Validated
    {
        add => validatedHandler += value;
        remove => validatedHandler -= value;
    }

    public IClientContext()
    {
        syncSemaphore = new SemaphoreSlim(1);
    }

    public IClientContext(ClientIdentity clientContext) : this()
    {
        if (clientContext == null)
        {
            throw new ArgumentNullException(nameof(clientContext));
        }

        context = clientContext;
    }

    protected override void Dispose(bool isDisposing)
    {
        if (isDisposing)
        {
            // Only on explicit disposal; the finalizer path leaves managed objects alone.
            syncSemaphore.Dispose();
        }

        base.Dispose(isDisposing);
    }

    protected override ClientOptions CreateContext() => new ClientIdentity();

    protected override void OnContextCreated(ClientOptions context)
    {
        if (clientContextSetup_Action != null)
        {
            clientContextSetup_Action((ClientIdentity)context);
        }
    }

    /// <summary>
    /// Null arguments throw before the try, so they are not wrapped. After that, any exception is
    /// caught and returned inside an ActivationResult4, including a cancelled token. If a
    /// Validating handler cancels, the method returns null and Validated is not raised.
    /// </summary>
    public async Task<ActivationResult4> LoadLicenseAsync(string resourceIdentifier, PackageInfo checkLicense, CancellationToken cancelToken = default(CancellationToken))
    {
        if (resourceIdentifier == null)
        {
            throw new ArgumentNullException(nameof(resourceIdentifier));
        }

        if (checkLicense == null)
        {
            throw new ArgumentNullException(nameof(checkLicense));
        }

        if (IsCancelledByValidating(checkLicense))
        {
            return null;
        }
       
        Exception connectionException = null;

        try
        {
            // OnInitialize runs on the thread pool and before the semaphore is taken, so it does
            // not hold up other loads.
            await Task.Run(() => checkLicense.OnInitialize());

            await syncSemaphore.WaitAsync();

            try
            {
                return await AssertXsInternalAsync(resourceIdentifier, checkLicense, cancelToken);
            }
            finally
            {
                syncSemaphore.Release();
            }
        }
        catch (Exception ex)
        {
            connectionException = ex;
            return new ActivationResult4(ex);
        }
        finally
        {
            OnConnectionCompleted(checkLicense, connectionException);
        }
    }

    /// <summary>
    /// The blocking twin of LoadLicenseAsync, with the same argument checks, event order and
    /// exception wrapping.
    /// </summary>
    public ActivationResult4 LoadLicense(string resourceIdentifier, PackageInfo checkLicense)
    {
        if (resourceIdentifier == null)
        {
            throw new ArgumentNullException(nameof(resourceIdentifier));
        }

        if (checkLicense == null)
        {
            throw new ArgumentNullException(nameof(checkLicense));
        }

        if (IsCancelledByValidating(checkLicense))
        {
            return null;
        }

        Exception connectionException = null;

        try
        {
            checkLicense.OnInitialize();

            syncSemaphore.Wait();

            try
            {
                return LoadLicenseInternal(resourceIdentifier, checkLicense);
            }
            finally
            {
                syncSemaphore.Release();
            }
        }
        catch (Exception ex)
        {
            connectionException = ex;
            return new ActivationResult4(ex);
        }
        finally
        {
            OnConnectionCompleted(checkLicense, connectionException);
        }
    }

    /// <summary>
    /// The choice is made once and cached. Calling ConfigureHttp, even with no argument, leaves
    /// httpConfigure non-null and so selects the gRPC client. Changes after the first call have no
    /// effect on this instance.
    /// </summary>
    internal IWebRequestBuilder GetStore()
    {
        if (licenseServiceClient == null)
        {
            if (Context.httpConfigure != null)
            {
                licenseServiceClient = new GrpcAccountClient(this);
            }
            else
            {
                licenseServiceClient = new LocalLicenseStore(this);
            }
        }
        return licenseServiceClient;
    }

    private async Task<ActivationResult4> AssertXsInternalAsync(string resourceId, PackageInfo checkLicense, CancellationToken cancelToken)
    {
        return await GetStore().SendAsync(resourceId, checkLicense, cancelToken);
    }

    private ActivationResult4 LoadLicenseInternal(string resourceId, PackageInfo checkLicense)
    {
        return GetStore().Send(resourceId, checkLicense);
    }

    /// <summary>
    /// Every handler gets the same args object, so the last value written to Cancel decides.
    /// </summary>
    private bool IsCancelledByValidating(PackageInfo checkLicense)
    {
        var arg = new ValidatingEventArgs(checkLicense);

        // Copied to a local so an unsubscribe during the call cannot null the delegate being
        // invoked.
        EventHandler<ValidatingEventArgs> eventHandler = validatingHandler;
        if (eventHandler != null)
        {
            eventHandler(this, arg);
        }

        return arg.Cancel;
    }

    /// <summary>
    /// The exception is null after a successful load.
    /// </summary>
    private void OnConnectionCompleted(PackageInfo checkLicense, Exception exception)
    {
        EventHandler<AuthorizationFailedEventArgs> eventHandler = validatedHandler;
        if (eventHandler == null)
        {
            return;
        }

        eventHandler(this, new AuthorizationFailedEventArgs(checkLicense, exception));
    }
}
