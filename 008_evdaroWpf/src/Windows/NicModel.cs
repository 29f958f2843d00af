/*
 * Plain data holder for one network interface, filled in HostnamesWindow.OnLoaded and bound into
 * its list.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace evdaro.Wpf.Windows;

public class NicModel
{
    private bool _isUp;

    /// <summary>
    /// Filled by HostnamesWindow, this holds IPv4 entries only.
    /// </summary>
    private UnicastIPAddressInformation[] _ipAddresses;

    private string _name;

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public bool IsUp
    {
        get => _isUp;
        set => _isUp = value;
    }

    public UnicastIPAddressInformation[] IpAddresses
    {
        get => _ipAddresses;
        set => _ipAddresses = value;
    }
}
