/*
 * Lists the machine's non-loopback network interfaces with their IPv4 unicast addresses and lets
 * the user pick a host, writing it into the caller's HostnamesWindowSettings object. That object
 * is also the DataContext. The static ShowDialog sets the owner and returns the dialog result.
 * OnLoaded fills Nics. The localhost and broadcast buttons set SelectedHost and close with true.
 * Enter and the local address button close with true without touching SelectedHost here. Broadcast
 * buttons are shown only when ShowBroadcastAddresses is set.
 */
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using evdaro.Communication.Udp;
using evdaro.Wpf.Extensions;
using System.Windows.Controls;
using System.Net.NetworkInformation;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Interaction logic for Hostnames window.xaml
/// </summary>
public partial class HostnamesWindow
{
    private readonly HostnamesWindowSettings _settings;

    private List<NicModel> _nics;

    public List<NicModel> Nics
    {
        get => _nics;
        private set => _nics = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HostnamesWindow"/> class.
    /// </summary>
    public HostnamesWindow(HostnamesWindowSettings settings)
    {
        this.SetTheme();
        InitializeComponent();
        _settings = settings;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The settings become the DataContext only once the window has loaded, not in the
        // constructor.
        DataContext = _settings;

        BroadcastAllNics.Visibility = _settings.ShowBroadcastAddresses ? Visibility.Visible : Visibility.Collapsed;

        Nics = [];
        // Interfaces that are down are kept and marked through IsUp rather than filtered out.
        var nics = NetworkInterface.GetAllNetworkInterfaces().Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        foreach (var nic in nics)
        {
            var nicModel = new NicModel
            {
                Name = nic.Name,
                IsUp = nic.OperationalStatus == OperationalStatus.Up,
            };
            // Only InterNetwork addresses pass, so an interface with IPv6 addresses only gets an
            // empty array.
            nicModel.IpAddresses = nic.GetIPProperties().UnicastAddresses.Where(x => x.Address.AddressFamily == AddressFamily.InterNetwork).Select(x => x).ToArray();
            Nics.Add(nicModel);
        }

        NicsItemsControl.ItemsSource = Nics;
    }

    public static bool? ShowDialog(HostnamesWindowSettings settings, Window parentWindow)
    {
        HostnamesWindow window = new(settings)
        {
            Owner = parentWindow,
        };

        return window.ShowDialog();
    }

    /// <summary>
    /// Enter confirms the dialog with whatever host is currently in the settings.
    /// </summary>
    private void IntLocal_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // OK
            DialogResult = true;
            Close();
        }
    }

    private void localhost_Click(object sender, RoutedEventArgs e)
    {
        _settings.SelectedHost = "localhost";
        DialogResult = true;
        Close();
    }

    private void localAddress_Click(object sender, RoutedEventArgs e)
    {
        // OK
        DialogResult = true;
        Close();
    }

    private void CopyUDPBroadcastAddress_OnClick(object sender, RoutedEventArgs e)
    {
        // Each copy button's DataContext is one UnicastIPAddressInformation taken from a
        // NicModel's IpAddresses.
        var ipAddressInfo = (sender as Button).DataContext as UnicastIPAddressInformation;
        UdpSender.CalculateBroadCastAddress(ipAddressInfo.Address, ipAddressInfo.IPv4Mask).ToString().CopyToClipboard();
    }

    private void ButtonBase_OnLoaded(object sender, RoutedEventArgs e)
    {
        (sender as Button).Visibility = _settings.ShowBroadcastAddresses ? Visibility.Visible : Visibility.Collapsed;
    }

    private void BroadcastAllNics_OnClick(object sender, RoutedEventArgs e)
    {
        _settings.SelectedHost = IPAddress.Broadcast.ToString();
        DialogResult = true;
        Close();
    }
}
