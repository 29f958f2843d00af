/*
 * Shows the connection state of the ICommunication in the DataContext as the fill colour of a
 * status rectangle, and provides Reconnect and Settings buttons. The three colours are looked up
 * in resources once, in the constructor. When the control is loaded, it subscribes to the
 * connection and client connection events and paints the current state immediately. Both events
 * lead to one parameterless method. That method reads ConnectionState again on the UI thread
 * instead of using the event data.
 */
using evdaro.Communication;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Grid;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace evdaro.Wpf.UserControls.Communication
{
  public partial class CommunicationControl : UserControl
  {
    private Brush ConnectedBrush;
    private Brush ConnectingBrush;
    private Brush DisconnectedBrush;

    public CommunicationControl()
    {
      InitializeComponent();

      // If a resource key is missing or does not hold a Brush, a fixed colour is used instead, so
      // the fields are never null after construction.
      ConnectedBrush = base.TryFindResource("ConnectedBrush") as Brush ?? new SolidColorBrush(Colors.LightGreen);
      ConnectingBrush = base.TryFindResource("ConnectingBrush") as Brush ?? new SolidColorBrush(Colors.Orange);
      DisconnectedBrush = base.TryFindResource("DisconnectedBrush") as Brush ?? new SolidColorBrush(Colors.Red);
    }

    private void OnReconnect(object sender, RoutedEventArgs e)
    {
      ICommunication communication = base.DataContext as ICommunication;
      if (communication is null)
        return;
      communication.Reconnect();
    }

    private void OnSettingsClick(object sender, RoutedEventArgs e)
    {
      ICommunication communication = base.DataContext as ICommunication;
      if (communication is null)
        return;
      // The settings window is opened for the settings object returned by GetSettings, with the
      // localized title Strings.Settings.
      communication.GetSettings().ShowSettingsWindow(Strings.Settings, true);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      ICommunication communication = base.DataContext as ICommunication;
      if (communication is null)
        return;
      communication.ConnectionStateChanged += OnConnectionStateChanged;
      communication.ClientConnectionStateChanged += OnClientConnectionStateChanged;
      // Without this first call, the rectangle would keep its XAML fill until the first state
      // change event arrives.
      OnConnectionStateChanged();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      ICommunication communication = base.DataContext as ICommunication;
      if (communication is null)
        return;
      communication.ConnectionStateChanged -= OnConnectionStateChanged;
      communication.ClientConnectionStateChanged -= OnClientConnectionStateChanged;
    }

    private void OnClientConnectionStateChanged(object? sender, ClientConnectionStateChangedEventArgs e)
      => OnConnectionStateChanged();

    private void OnConnectionStateChanged(object? sender, ConnectionStateChangedEventArgs e)
      => OnConnectionStateChanged();

    /// <summary>
    /// Can be called from any thread; the brush is chosen and assigned inside Dispatcher.Invoke,
    /// because Fill belongs to the UI thread.
    /// </summary>
    private void OnConnectionStateChanged()
    {
      try
      {
        base.Dispatcher.Invoke(() =>
        {
          // DataContext is read again inside the dispatched call, so the state painted is the one
          // of the current object at that moment.
          ICommunication? communication = base.DataContext as ICommunication;
          if (communication is null)
            return;
          try
          {
            Brush? brush = null;
            switch (communication.ConnectionState)
            {
              case ConnectionState.Disconnected:
                brush = DisconnectedBrush;
                break;
              case ConnectionState.Connecting:
                brush = ConnectingBrush;
                break;
              case ConnectionState.Connected:
                brush = ConnectedBrush;
                break;
              // For a state outside these three, a message box shows its name and brush stays
              // null, which clears the rectangle's fill.
              default:
                MessageBox.Show($"{communication.ConnectionState}");
                break;
            }
            StatusRectangle.Fill = brush;
          }
          catch (TaskCanceledException)
          {
          }
        });
      }
      catch (TaskCanceledException)
      {
      }
    }
  }
}
