using System;

using Grpc.Net.Client;

internal class ClientOptions
{
    private string owner;
    private string clientId;
    private string machineName;
    private string machineId;

    internal Action<HttpOptions> httpConfigure;
    internal Action<GrpcChannelOptions> channelConfigure;

    public string Owner { get => owner; set => owner = value; }

    public string ClientId { get => clientId; set => clientId = value; }

    public string MachineName { get => machineName; set => machineName = value; }

    public string MachineId { get => machineId; set => machineId = value; }

    // The licensing clients send the machine name as the device name.
    public string DeviceName => MachineName;

    // The licensing clients read the device name under this name.
    internal string nai => DeviceName;

    /// <summary>
    /// A null action is replaced by a no-op, so httpConfigure is never null after this call.
    /// GetStore treats that as a request for the online store.
    /// </summary>
    public void ConfigureHttp(Action<HttpOptions> configureAction = null)
    {
        httpConfigure = configureAction ?? (options => { });
    }

    public void ConfigureChannel(Action<GrpcChannelOptions> configureAction = null)
    {
        channelConfigure = configureAction ?? (options => { });
    }
}
