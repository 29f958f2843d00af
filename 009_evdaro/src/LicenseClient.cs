/*
 * Sends licensing requests for a user key as JSON posts and turns the replies into result objects.
 * The wrapped LicensingClient supplies machine and client identity, receives event callbacks, and
 * turns keys into ILicense objects. Most calls build a request, pass it to OnMessageReceived, post
 * it through an HttpClient from the pool base, and report success or failure back to
 * LicensingClient. Calls that get a license key pass it to ExecuteRequest. Two of them post a
 * compensating request if that step fails after the server has already acted.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Babel.Licensing.Service;
using Google.Protobuf;

/// <summary>
/// The base class provides GetClientAsync and CreateClient, and each method disposes the HttpClient
/// it gets once its post is done.
/// </summary>
internal sealed class LicenseClient : ClientPoolBase, IWebLicenseClient {
    /// <summary>
    /// The same instance is handed to the base constructor, so the pool and this class share one
    /// LicensingClient.
    /// </summary>
    private LicensingClient licensingClient;

    public LicenseClient(LicensingClient client) : base(client) {
        licensingClient = client;
    }

    /// <summary>
    /// Makes no network call. The given key goes straight through ExecuteRequest and is recorded
    /// with a newly constructed ActivateResponse, and LicenseInfo4 is built with a null response.
    /// </summary>
    public async Task<LicenseInfo4> ActivateLicenseAsync(
        string userKey, string licenseKey,
        Type clientType = null, object contextData = null, CancellationToken cancellation = default) {
        try {
            ILicense license = await licensingClient.ExecuteRequest(userKey, licenseKey, clientType, contextData, cancellation);

            licensingClient.UpdateLicense(userKey, new ActivateResponse());

            return new LicenseInfo4(null) { License = license };
        } catch (Exception exception) {
            // The failure is reported first and then rethrown with `throw;`, which keeps the
            // original stack trace for the caller.
            licensingClient.OnErrorReported(userKey, exception);

            throw;
        }
    }

    public async Task<LicenseInfo4> ActivateKeyAsync(
        string userKey, Type clientType = null, object contextData = null, CancellationToken cancellation = default) {
        // The request keeps the MachineId, ClientId and nit values, so a later rollback sends
        // exactly the identity that was activated.
        ClientOptions options = Configuration.nae;

        var request = new ActivateRequest {
            UserKey = userKey,
            MachineId = options.MachineId,
            ClientId = options.ClientId,
            nit = options.nai
        };

        // The callback sees the request before it is sent, so it also fires for requests that go
        // on to fail.
        licensingClient.OnMessageReceived(request);

        ActivateResponse response = null;
        // This is set when the key comes from the failure handler rather than the server. In that
        // case no server-side activation exists, so the rollback below is skipped.
        bool fromFallback = false;

        try {
            using (HttpClient httpClient = await GetClientAsync(userKey)) {
                response = await HttpClientJsonExtensions2.PostJsonAsync<ActivateRequest, ActivateResponse>(
                    httpClient, StringDecoder.mdm(StringTable.mds(41198), 60229), request, cancellation);
            }
        } catch (Exception exception) {
            // The handler's FailureEventArgs decides the outcome. A null, empty or whitespace
            // Message (for example "   ") rethrows, and any other text is used as the license key.
            FailureEventArgs failure = licensingClient.OnErrorReported(userKey, exception);

            if (string.IsNullOrWhiteSpace(failure.Message)) {
                throw;
            }

            fromFallback = true;

            // The synthesized response has only License.LicenseKey set, holding the UTF-8 bytes of
            // the handler's message.
            response = new ActivateResponse {
                License = new License { LicenseKey = ByteString.CopyFromUtf8(failure.Message) }
            };
        }

        try {
            ILicense license = await licensingClient.ExecuteRequest(
                userKey, response.License.LicenseKey.ToStringUtf8(), clientType, contextData, cancellation);

            // UpdateLicense runs only after ExecuteRequest succeeds, so a key that fails
            // validation is never stored.
            licensingClient.UpdateLicense(userKey, response);

            return new LicenseInfo4(response) { License = license };
        } catch (Exception exception) {
            if (!fromFallback) {
                // Undoes the server activation by posting a DeactivateRequest with the same
                // UserKey, MachineId and ClientId, and with nit as SessionToken. Any error from
                // this rollback is ignored, so the original exception is the one reported and
                // rethrown.
                try {
                    var rollback = new DeactivateRequest {
                        UserKey = userKey,
                        MachineId = request.MachineId,
                        ClientId = request.ClientId,
                        SessionToken = request.nit
                    };

                    using (HttpClient httpClient = await GetClientAsync(userKey)) {
                        await HttpClientJsonExtensions2.PostJsonAsync<DeactivateRequest, DeactivateResponse>(
                            httpClient, StringDecoder.mdm(StringTable.mds(41853), 58572), rollback, cancellation);
                    }
                } catch (Exception) {
                }

                // On the fallback path this is not called again, so a failing fallback key is
                // rethrown without a second report.
                licensingClient.OnErrorReported(userKey, exception);
            }

            throw;
        }
    }

    /// <summary>
    /// Builds the request from licensingClient.Settings. A successful post goes to
    /// OnLicenseReleased and is wrapped in LicenseLimits. Any exception from the client or the post
    /// goes to OnReleaseFailed and is rethrown.
    /// </summary>
    public async Task<LicenseLimits> DeactivateAsync(string userKey, CancellationToken cancellation = default) {
        ClientSettings settings = licensingClient.Settings;

        var request = new DeactivateRequest {
            UserKey = userKey,
            MachineId = settings.MachineId,
            ClientId = settings.ClientId,
            SessionToken = settings.nai
        };

        licensingClient.OnMessageReceived(request);

        try {
            DeactivateResponse response;

            using (HttpClient httpClient = await GetClientAsync(userKey)) {
                response = await HttpClientJsonExtensions2.PostJsonAsync<DeactivateRequest, DeactivateResponse>(
                    httpClient, StringDecoder.mdm(StringTable.mds(46211), 63722), request, cancellation);
            }

            licensingClient.OnLicenseReleased(userKey, response);

            return new LicenseLimits(response);
        } catch (Exception exception) {
            licensingClient.OnReleaseFailed(userKey, exception);

            throw;
        }
    }

    /// <summary>
    /// Works in two phases like ActivateKeyAsync but has no fallback. If the registration post
    /// fails, OnLoadFailed is called and the exception is rethrown, with nothing to roll back.
    /// </summary>
    public async Task<LicenseTokenInfo> GetLicenseAsync(
        string userKey, Type clientType = null, object contextData = null, CancellationToken cancellation = default) {
        ClientSettings settings = licensingClient.Settings;

        var registration = new DeviceRegistration {
            UserKey = userKey,
            MachineId = settings.MachineId,
            ClientId = settings.ClientId,
            DeviceName = settings.nai
        };

        licensingClient.OnMessageReceived(registration);

        LicenseActivation activation = null;

        try {
            using (HttpClient httpClient = await GetClientAsync(userKey)) {
                activation = await HttpClientJsonExtensions2.PostJsonAsync<DeviceRegistration, LicenseActivation>(
                    httpClient, StringDecoder.mdm(StringTable.mds(44217), 59085), registration, cancellation);
            }
        } catch (Exception exception) {
            licensingClient.OnLoadFailed(userKey, exception);

            throw;
        }

        // ExecuteRequest and StoreLicense share this try, so a failure in either triggers the
        // rollback below.
        try {
            ILicense license = await licensingClient.ExecuteRequest(
                userKey, activation.License.LicenseKey.ToStringUtf8(), clientType, contextData, cancellation);

            licensingClient.StoreLicense(userKey, activation);

            return new LicenseTokenInfo(activation) { License = license };
        } catch (Exception exception) {
            try {
                // The rollback reuses the LicenseToken returned by the server together with the
                // registration's identity. It is posted with its own StringTable entry, and any
                // error from it is ignored.
                var rollback = new ActivationRequest4 {
                    LicenseToken = activation.LicenseToken,
                    MachineId = registration.MachineId,
                    ClientId = registration.ClientId,
                    DeviceName = registration.DeviceName
                };

                using (HttpClient httpClient = await GetClientAsync(userKey)) {
                    await HttpClientJsonExtensions2.PostJsonAsync<ActivationRequest4, LicenseRecord3>(
                        httpClient, StringDecoder.mdm(StringTable.mds(44143), 58965), rollback, cancellation);
                }
            } catch (Exception) {
            }

            licensingClient.OnLoadFailed(userKey, exception);

            throw;
        }
    }

    /// <summary>
    /// Requires a cached entry from GetLicense. Without one, ArgumentException is thrown before any
    /// request is built.
    /// </summary>
    public async Task<LicenseResult> GetTrialAsync(string userKey, CancellationToken cancellation = default) {
        LicensedCache cached = licensingClient.GetLicense(userKey);

        if (cached == null) {
            throw new ArgumentException(StringDecoder.mdm(StringTable.mds(41500), 58745));
        }

        ClientSettings settings = licensingClient.Settings;

        // This method does not throw from the request phase. Exceptions become a LicenseResult
        // built from the exception, and both outcomes reach OnResultReceived.
        try {
            var request = new LicenseRequest {
                LicenseToken = cached.LicenseToken,
                MachineId = settings.MachineId,
                ClientId = settings.ClientId,
                ExtraValue = settings.nai
            };

            licensingClient.OnMessageReceived(request);

            LicenseStatus4 status;

            using (HttpClient httpClient = await GetClientAsync(userKey)) {
                status = await HttpClientJsonExtensions2.PostJsonAsync<LicenseRequest, LicenseStatus4>(
                    httpClient, StringDecoder.mdm(StringTable.mds(44530), 60246), request, cancellation);
            }

            // The cached entry is updated from the status before the result is published.
            licensingClient.ApplyExpiry(cached, status);

            var result = new LicenseResult(status) { ClientId = request.ClientId, LicenseToken = cached.LicenseToken };

            licensingClient.OnResultReceived(result);

            return result;
        } catch (Exception exception) {
            // settings.ClientId is the value the request copied, so a failed result carries the
            // same ClientId a successful one would.
            var failed = new LicenseResult(exception) { ClientId = settings.ClientId, LicenseToken = cached.LicenseToken };

            licensingClient.OnResultReceived(failed);

            return failed;
        }
    }

    public async Task<LicenseKeyInfo> GetStatusAsync(string userKey, CancellationToken cancellation = default) {
        // A null from PrepareLicense returns null with no request or callback, so callers must
        // handle a null result.
        LicensedCache cached = licensingClient.PrepareLicense(userKey);

        if (cached == null) {
            return null;
        }

        ClientSettings settings = licensingClient.Settings;

        var request = new ActivationRequest4 {
            LicenseToken = cached.LicenseToken,
            MachineId = settings.MachineId,
            ClientId = settings.ClientId,
            DeviceName = settings.nai
        };

        licensingClient.OnMessageReceived(request);

        try {
            LicenseRecord3 record;

            using (HttpClient httpClient = await GetClientAsync(userKey)) {
                record = await HttpClientJsonExtensions2.PostJsonAsync<ActivationRequest4, LicenseRecord3>(
                    httpClient, StringDecoder.mdm(StringTable.mds(44908), 59266), request, cancellation);
            }

            // The cached entry is passed along with the record. On failure, OnRenewFailed gets the
            // same entry and the exception is rethrown.
            licensingClient.OnLicenseRenewed(userKey, cached, record);

            return new LicenseKeyInfo(record);
        } catch (Exception exception) {
            licensingClient.OnRenewFailed(userKey, cached, exception);

            throw;
        }
    }

    /// <summary>
    /// Posts a LicenseQuota and turns the key in the returned LicenseAudit into an ILicense. There
    /// is no rollback, and a failure in the post, in ExecuteRequest or in OnStatusChanged is sent
    /// to OnStatusFailed and rethrown.
    /// </summary>
    public async Task<LicenseSession2> DeactivateKeyAsync(
        string userKey, Type clientType = null, object contextData = null, CancellationToken cancellation = default) {
        ClientSettings settings = licensingClient.Settings;

        var quota = new LicenseQuota {
            UserKey = userKey,
            MachineId = settings.MachineId,
            ClientId = settings.ClientId,
            njj = settings.nai
        };

        licensingClient.OnMessageReceived(quota);

        try {
            LicenseAudit audit;

            using (HttpClient httpClient = await GetClientAsync(userKey)) {
                audit = await HttpClientJsonExtensions2.PostJsonAsync<LicenseQuota, LicenseAudit>(
                    httpClient, StringDecoder.mdm(StringTable.mds(43042), 59845), quota, cancellation);
            }

            ILicense license = await licensingClient.ExecuteRequest(
                userKey, audit.License.LicenseKey.ToStringUtf8(), clientType, contextData, cancellation);

            licensingClient.OnStatusChanged(userKey, audit, license);

            return new LicenseSession2(audit) { ClientId = quota.ClientId, License = license };
        } catch (Exception exception) {
            licensingClient.OnStatusFailed(userKey, exception);

            throw;
        }
    }

    /// <summary>
    /// Has no try/catch, so exceptions reach the caller without any failure callback.
    /// </summary>
    public async Task<LicenseSummary2> GetActivationsAsync(string userKey, CancellationToken cancellation = default) {
        ClientSettings settings = licensingClient.Settings;

        var request = new DeviceCredentials {
            UserKey = userKey,
            MachineId = settings.MachineId,
            ClientId = settings.ClientId,
            Token = settings.nai
        };

        // The using declaration below keeps the HttpClient alive until the method returns.
        licensingClient.OnMessageReceived(request);

        using HttpClient httpClient = await GetClientAsync(userKey);

        License5 license = await HttpClientJsonExtensions2.PostJsonAsync<DeviceCredentials, License5>(
            httpClient, StringDecoder.mdm(StringTable.mds(41045), 57802), request, cancellation);

        return new LicenseSummary2(license) { ClientId = request.ClientId };
    }

    /// <summary>
    /// Gets its HttpClient from CreateClient instead of GetClientAsync, so no user key is involved,
    /// and the request carries only licenseId.
    /// </summary>
    public async Task<LicenseDetails2> ResetAsync(string licenseId, CancellationToken cancellation = default) {
        _ = licensingClient.Settings;

        var request = new LicenseKey { LicenseId = licenseId };

        licensingClient.OnMessageReceived(request);

        using HttpClient httpClient = CreateClient();

        // The raw LicenseResponse5 is wrapped directly, with no state update and no success or
        // failure callback.
        return new LicenseDetails2(await HttpClientJsonExtensions2.PostJsonAsync<LicenseKey, LicenseResponse5>(
            httpClient, StringDecoder.mdm(StringTable.mds(43295), 61415), request, cancellation));
    }
}
