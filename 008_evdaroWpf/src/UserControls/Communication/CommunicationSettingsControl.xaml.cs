/*
 * Edits a CommunicationSettings object that is bound as the DataContext. The panel for the
 * selected transport layer is shown, and the others are hidden. Three public flags decide whether
 * optional parts are visible. These flags are applied only in the Loaded handler, so they must be
 * set before the control is loaded. Button handlers open a modal settings dialog and Windows
 * Device Manager. Two more handlers let the user pick a remote host for TCP client or UDP sender
 * from a hostnames dialog. Each handler does nothing when the DataContext is not a
 * CommunicationSettings.
 */
using evdaro.Communication;
using evdaro.Communication.Serial;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
using evdaro.Wpf.Windows;
using Microsoft.Win32;
using Syncfusion.SfSkinManager;
using System;
using System.Data.Common;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace evdaro.Wpf.UserControls.Communication
{
  public partial class CommunicationSettingsControl : UserControl
  {
    public bool ShowExtendedInformation { get; set; } = true;
    public bool ShowEnabled { get; set; } = true;
    public bool ShowDescription { get; set; } = true;

    public CommunicationSettingsControl()
    {
      InitializeComponent();
    }

    private void OnInitialized(object sender, EventArgs e)
    {
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // The description flag controls both the editable text box and its read-only text block.
      ExtendedInformationExpander.Visibility = ShowExtendedInformation ? Visibility.Visible : Visibility.Collapsed;
      IsEnabledCheckBox.Visibility = ShowEnabled ? Visibility.Visible : Visibility.Collapsed;
      DescriptionTextBox.Visibility = ShowDescription ? Visibility.Visible : Visibility.Collapsed;
      DescriptionTextBlock.Visibility = ShowDescription ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Reads the layer from the bound settings instead of the event arguments. For Serial,
    /// TcpClient, TcpServer, UdpReceiver and UdpSender, exactly one panel is visible. Any other
    /// layer value hides all five.
    /// </summary>
    private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
    {
      Layer? layer = (base.DataContext as CommunicationSettings)?.Layer;
      if (layer is null)
        return;
      SerialPanel.Visibility = (layer == Layer.Serial) ? Visibility.Visible : Visibility.Collapsed;
      TcpClientPanel.Visibility = (layer == Layer.TcpClient) ? Visibility.Visible : Visibility.Collapsed;
      TcpServerPanel.Visibility = (layer == Layer.TcpServer) ? Visibility.Visible : Visibility.Collapsed;
      UdpReceiverPanel.Visibility = (layer == Layer.UdpReceiver) ? Visibility.Visible : Visibility.Collapsed;
      UdpSenderPanel.Visibility = (layer == Layer.UdpSender) ? Visibility.Visible : Visibility.Collapsed;

    }

    private void OnSettingsClick(object sender, RoutedEventArgs e)
    {
      CommunicationSettings? settings = base.DataContext as CommunicationSettings;
      if (settings is null)
        return;
      settings.GetSettingsWindow(Strings.Settings).ShowDialog();
    }

    private void OnOpenDeviceManager(object sender, RoutedEventArgs e)
    {
      SerialPortPortInformation.OpenDeviceManager();
    }

    private void OnGetTcpClientHost(object sender, RoutedEventArgs e)
    {
      CommunicationSettings? settings = base.DataContext as CommunicationSettings;
      if (settings is null)
        return;
      // The dialog opens with the current remote host preselected and includes localhost among the
      // choices.
      HostnamesWindowSettings hws = new()
      {
        ShowLocalhost = true,
        SelectedHost = settings.TcpClient.RemoteHost
      };
      // The dialog's owner is the window that contains this control. The host is written back only
      // when the dialog returns true; cancelling leaves the setting unchanged.
      if (HostnamesWindow.ShowDialog(hws, this.FindVisualParent<Window>()) == true)
        settings.TcpClient.RemoteHost = hws.SelectedHost;
    }

    private void OnGetUdpSenderHost(object sender, RoutedEventArgs e)
    {
      CommunicationSettings? settings = base.DataContext as CommunicationSettings;
      if (settings is null)
        return;
      // Unlike the TCP client picker, this one also offers broadcast addresses, which apply to a
      // UDP sender.
      HostnamesWindowSettings hws = new()
      {
        ShowLocalhost = true,
        ShowBroadcastAddresses = true,
        SelectedHost = settings.UdpSender.RemoteHost
      };
      if (HostnamesWindow.ShowDialog(hws, this.FindVisualParent<Window>()) == true)
        settings.UdpSender.RemoteHost = hws.SelectedHost;
    }
  }
}
