/*
 * Wraps licensing gRPC calls behind IWebLicenseClient. Most methods fill a request from
 * licensingClient.Settings (machine id, client id, device name), pass it to OnMessageReceived,
 * send it through a ServiceClient built on CreateCallInvokerAsync, and hand the reply or exception
 * to a matching licensingClient callback. When a reply carries a license key, the key goes through
 * licensingClient.ExecuteRequest before anything is stored. If that step fails after the server
 * has already granted something, a compensating call is sent and its own failure is swallowed.
 * Apart from GetTrialAsync and the ActivateKeyAsync fallback, a caught failure is reported and
 * then rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Net.Client;

internal sealed class LicenseApiClient : LicenseClientBase, IWebLicenseClient
{
    /// <summary>
    /// The same instance passed to the base constructor, kept here with its concrete type so its
    /// callbacks and Settings can be reached.
    /// </summary>
    private readonly LicensingClient licensingClient;

    public LicenseApiClient(LicensingClient client) : base(client)
    {
        licensingClient = client;
    }

    /// <summary>
    /// Makes no server call: the caller supplies the key, and after ExecuteRequest succeeds an
    /// empty ActivateResponse is recorded and LicenseInfo4 is built with a null response.
    /// </summary>
    public async Task<LicenseInfo4> ActivateLicenseAsync(string userKey, string licenseKey, Type type = null, object data = null, CancellationToken cancellationToken = default)
    {
        try
        {
            ILicense license = await licensingClient.ExecuteRequest(userKey, licenseKey, type, data, cancellationToken);
            // Runs only after ExecuteRequest returned, so a rejected key leaves the recorded
            // license untouched.
            licensingClient.UpdateLicense(userKey, new ActivateResponse());
            return new LicenseInfo4(null) { License = license };
        }
        catch (Exception ex)
        {
            // The exception is reported and then rethrown unchanged, so callers still see the
            // original failure.
            licensingClient.OnErrorReported(userKey, ex);
            throw;
        }
    }

    /// <summary>
    /// Activates in two phases: FourthCallAsync obtains a license from the server, and
    /// ExecuteRequest then checks the returned key locally. A failure in the second phase triggers
    /// a server-side rollback.
    /// </summary>
    public async Task<LicenseInfo4> ActivateKeyAsync(string userKey, Type type = null, object data = null, CancellationToken cancellationToken = default)
    {
        ClientSettings settings = licensingClient.Settings;
        ActivateRequest request = new ActivateRequest();
        request.UserKey = userKey;
        request.MachineId = settings.MachineId;
        request.ClientId = settings.ClientId;
        request.DeviceName = settings.DeviceName;
        licensingClient.OnMessageReceived(request);

        ActivateResponse response = null;
        // Set when the response below was made up from the error handler's message instead of
        // coming from the server. In that case there is nothing on the server to roll back.
        bool fromFallback = false;
        try
        {
            RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(userKey));
            response = await service.FourthCallAsync(request, null, null, cancellationToken);
        }
        catch (Exception ex)
        {
            FailureEventArgs failure = licensingClient.OnErrorReported(userKey, ex);
            // OnErrorReported decides the outcome. A blank or whitespace message rethrows the
            // original exception, and anything else is used as the license key.
            if (string.IsNullOrWhiteSpace(failure.Message))
            {
                throw;
            }
            fromFallback = true;
            // Wraps the message as if it were a server reply. For example, a message "abc" becomes
            // its UTF-8 bytes, and ToStringUtf8 below turns them back into "abc".
            response = new ActivateResponse
            {
                License = new Babel.Licensing.Service.License { LicenseKey = ByteString.CopyFromUtf8(failure.Message) }
            };
        }

        try
        {
            ILicense license = await licensingClient.ExecuteRequest(userKey, response.License.LicenseKey.ToStringUtf8(), type, data, cancellationToken);
            licensingClient.UpdateLicense(userKey, response);
            return new LicenseInfo4(response) { License = license };
        }
        catch (Exception ex)
        {
            // Rollback happens only when the server really activated, because a fallback key never
            // created a server-side activation.
            if (!fromFallback)
            {
                try
                {
                    DeactivateRequest rollback = new DeactivateRequest();
                    rollback.UserKey = userKey;
                    rollback.MachineId = request.MachineId;
                    rollback.ClientId = request.ClientId;
                    // DeviceName is copied into SessionToken, the same mapping DeactivateAsync
                    // uses with settings.DeviceName.
                    rollback.SessionToken = request.DeviceName;
                    RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(userKey));
                    // Errors from the rollback are ignored so that the ExecuteRequest exception,
                    // not a rollback error, is the one reported and rethrown.
                    await service.FifthCallAsync(rollback, null, null, cancellationToken);
                }
                catch (Exception)
                {
                }
                licensingClient.OnErrorReported(userKey, ex);
            }
            throw;
        }
    }

    /// <summary>
    /// Sends FifthCallAsync with the current device identity. On success OnLicenseReleased gets the
    /// response, and on any failure (including invoker creation) OnReleaseFailed gets the exception
    /// before it is rethrown.
    /// </summary>
    public async Task<LicenseLimits> DeactivateAsync(string userKey, CancellationToken cancellationToken = default)
    {
        ClientSettings settings = licensingClient.Settings;
        DeactivateRequest request = new DeactivateRequest();
        request.UserKey = userKey;
        request.MachineId = settings.MachineId;
        request.ClientId = settings.ClientId;
        request.SessionToken = settings.DeviceName;
        licensingClient.OnMessageReceived(request);

        try
        {
            RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(userKey));
            DeactivateResponse response = await service.FifthCallAsync(request, null, null, cancellationToken);
            licensingClient.OnLicenseReleased(userKey, response);
            return new LicenseLimits(response);
        }
        catch (Exception ex)
        {
            licensingClient.OnReleaseFailed(userKey, ex);
            throw;
        }
    }

    public async Task<LicenseTokenInfo> GetLicenseAsync(string userKey, Type type = null, object data = null, CancellationToken cancellationToken = default)
    {
        // Created outside the try blocks, so a failure in CreateCallInvokerAsync escapes without
        // reaching OnLoadFailed.
        RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(userKey));
        ClientSettings settings = licensingClient.Settings;
        DeviceRegistration registration = new DeviceRegistration();
        registration.UserKey = userKey;
        registration.MachineId = settings.MachineId;
        registration.ClientId = settings.ClientId;
        registration.DeviceName = settings.DeviceName;
        licensingClient.OnMessageReceived(registration);

        LicenseActivation activation;
        try
        {
            // A failure here is reported through OnLoadFailed and rethrown; no rollback is needed
            // because nothing was granted yet.
            activation = await service.FirstCallAsync(registration, null, null, cancellationToken);
        }
        catch (Exception ex)
        {
            licensingClient.OnLoadFailed(userKey, ex);
            throw;
        }

        try
        {
            ILicense license = await licensingClient.ExecuteRequest(userKey, activation.License.LicenseKey.ToStringUtf8(), type, data, cancellationToken);
            // The activation is stored only after ExecuteRequest accepts its key.
            licensingClient.StoreLicense(userKey, activation);
            return new LicenseTokenInfo(activation) { License = license };
        }
        catch (Exception ex)
        {
            try
            {
                // Undoes the grant by sending the server's LicenseToken back through
                // SecondCallAsync, the same call GetStatusAsync makes.
                ActivationRequest4 rollback = new ActivationRequest4
                {
                    LicenseToken = activation.LicenseToken,
                    MachineId = registration.MachineId,
                    ClientId = registration.ClientId,
                    DeviceName = registration.DeviceName
                };
                await service.SecondCallAsync(rollback, null, null, cancellationToken);
            }
            catch (Exception)
            {
            }
            licensingClient.OnLoadFailed(userKey, ex);
            throw;
        }
    }

    /// <summary>
    /// Looks up a stored license by key, queries ThirdCallAsync with its token, and always returns
    /// a LicenseResult. Server or invoker failures are returned inside the result rather than
    /// thrown.
    /// </summary>
    public async Task<LicenseResult> GetTrialAsync(string licenseKey, CancellationToken cancellationToken = default)
    {
        LicensedCache stored = licensingClient.GetLicense(licenseKey);
        if (stored == null)
        {
            // Thrown before the try, so a missing stored license reaches the caller as an
            // exception instead of being wrapped in a result.
            throw new ArgumentException("No license found.");
        }
        ClientSettings settings = licensingClient.Settings;

        try
        {
            RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(licenseKey));
            LicenseRequest request = new LicenseRequest();
            request.LicenseToken = stored.LicenseToken;
            request.MachineId = settings.MachineId;
            request.ClientId = settings.ClientId;
            request.ExtraValue = settings.DeviceName;
            licensingClient.OnMessageReceived(request);

            LicenseStatus4 status = await service.ThirdCallAsync(request, null, null, cancellationToken);
            // Updates the stored entry from the server status before the result is built and
            // published.
            licensingClient.ApplyExpiry(stored, status);
            LicenseResult result = new LicenseResult(status) { ClientId = request.ClientId, LicenseToken = stored.LicenseToken };
            licensingClient.OnResultReceived(result);
            return result;
        }
        catch (Exception ex)
        {
            // The failure result still carries the client id and stored token, so OnResultReceived
            // sees which license it concerns.
            LicenseResult result = new LicenseResult(ex) { ClientId = settings.ClientId, LicenseToken = stored.LicenseToken };
            licensingClient.OnResultReceived(result);
            return result;
        }
    }

    /// <summary>
    /// Returns null without any server call when PrepareLicense yields nothing. Otherwise it sends
    /// SecondCallAsync with the prepared token and passes the record or the failure to the renew
    /// callbacks.
    /// </summary>
    public async Task<LicenseKeyInfo> GetStatusAsync(string licenseKey, CancellationToken cancellationToken = default)
    {
        LicensedCache prepared = licensingClient.PrepareLicense(licenseKey);
        if (prepared == null)
        {
            return null;
        }

        // Outside the try, so invoker failures bypass OnRenewFailed.
        RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(licenseKey));
        ClientSettings settings = licensingClient.Settings;
        ActivationRequest4 request = new ActivationRequest4
        {
            LicenseToken = prepared.LicenseToken,
            MachineId = settings.MachineId,
            ClientId = settings.ClientId,
            DeviceName = settings.DeviceName
        };
        licensingClient.OnMessageReceived(request);

        try
        {
            LicenseRecord3 record = await service.SecondCallAsync(request, null, null, cancellationToken);
            licensingClient.OnLicenseRenewed(licenseKey, prepared, record);
            return new LicenseKeyInfo(record);
        }
        catch (Exception ex)
        {
            licensingClient.OnRenewFailed(licenseKey, prepared, ex);
            throw;
        }
    }

    /// <summary>
    /// Sends a LicenseQuota via SixthCallAsync and runs ExecuteRequest on the returned key.
    /// Failures in either step go to OnStatusFailed and are rethrown. Unlike the activation
    /// methods, no rollback is attempted.
    /// </summary>
    public async Task<LicenseSession2> DeactivateKeyAsync(string userKey, Type type = null, object data = null, CancellationToken cancellationToken = default)
    {
        ClientSettings settings = licensingClient.Settings;
        LicenseQuota request = new LicenseQuota();
        request.UserKey = userKey;
        request.MachineId = settings.MachineId;
        request.ClientId = settings.ClientId;
        request.DeviceName = settings.DeviceName;
        licensingClient.OnMessageReceived(request);

        try
        {
            RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(userKey));
            LicenseAudit audit = await service.SixthCallAsync(request, null, null, cancellationToken);
            ILicense license = await licensingClient.ExecuteRequest(userKey, audit.License.LicenseKey.ToStringUtf8(), type, data, cancellationToken);
            licensingClient.OnStatusChanged(userKey, audit, license);
            return new LicenseSession2(audit) { ClientId = request.ClientId, License = license };
        }
        catch (Exception ex)
        {
            licensingClient.OnStatusFailed(userKey, ex);
            throw;
        }
    }

    /// <summary>
    /// Has no catch, so invoker or call failures propagate without any licensingClient callback.
    /// </summary>
    public async Task<LicenseSummary2> GetActivationsAsync(string userKey, CancellationToken cancellationToken = default)
    {
        ClientSettings settings = licensingClient.Settings;
        DeviceCredentials credentials = new DeviceCredentials();
        credentials.UserKey = userKey;
        credentials.MachineId = settings.MachineId;
        credentials.ClientId = settings.ClientId;
        credentials.Token = settings.DeviceName;
        licensingClient.OnMessageReceived(credentials);

        RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(await CreateCallInvokerAsync(userKey));
        License5 license = await service.SeventhCallAsync(credentials, null, null, cancellationToken);
        return new LicenseSummary2(license) { ClientId = credentials.ClientId };
    }

    /// <summary>
    /// Builds its own channel from settings.Address instead of using CreateCallInvokerAsync, since
    /// there is no user key to pass. Settings are otherwise used only for the address and channel
    /// options.
    /// </summary>
    public async Task<LicenseDetails2> ResetAsync(string licenseId, CancellationToken cancellationToken = default)
    {
        ClientSettings settings = licensingClient.Settings;
        LicenseKey key = new LicenseKey { LicenseId = licenseId };
        licensingClient.OnMessageReceived(key);

        GrpcChannelOptions options = new GrpcChannelOptions();
        // Lets the optional channelConfigure hook adjust the options before the channel is
        // created; when the hook is null, the defaults are used.
        settings.channelConfigure?.Invoke(options);
        RpcServiceBinding.ServiceClient service = new RpcServiceBinding.ServiceClient(GrpcChannel.ForAddress(settings.Address, options));
        LicenseResponse5 response = await service.EighthCallAsync(key, null, null, cancellationToken);
        return new LicenseDetails2(response);
    }
}
