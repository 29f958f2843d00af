/*
 * Attaches a MultipleExtendedCommunication to a WPF Control without a base class, handling colors
 * itself. The constructor resolves three state brushes from resources and records the element's
 * original text. It then extends the context menu with connection commands and a port-activity
 * viewer, and subscribes to state changes. Every change is marshalled onto the application
 * dispatcher, where the element's Background and ToolTip are set from the combined connection
 * state. When no port is enabled, the original text and the default background come back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Communication;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
using evdaro.Wpf.UserControls.Communication;

namespace evdaro.Wpf.Communication.Extensions;
using Application = System.Windows.Application;

public class MultipleExtendedCommunicationWithContentControl
{
    private readonly MultipleExtendedCommunication _communication;
    private readonly Control _element;
    private string _initialContent;
    /// <summary>
    /// The three brushes are fixed at construction; later resource changes are not picked up.
    /// </summary>
    private Brush _connectedBrush;
    private Brush _connectingBrush;
    private Brush _disconnectedBrush;

    public MultipleExtendedCommunicationWithContentControl(MultipleExtendedCommunication communication, Control element)
    {
        _communication = communication;
        _element = element;
        _initialContent = (element as ContentControl)?.Content as string ?? "";

        // Brushes must be resolved before ApplyUiState, since the update assigns them to
        // Background and would otherwise set null.
        SetUiResources();
        AddContextMenu();
        communication.ConnectionStateChanged += OnConnectionStateChanged;
        communication.ClientConnectionStateChanged += OnClientConnectionStateChanged;
        ApplyUiState();
    }

    private void SetUiResources()
    {
        // TryFindResource searches the element's resource chain and returns null when the key is
        // absent, so each state falls back to a built-in color: light green, orange or red.
        _connectedBrush = _element.TryFindResource("ConnectedBrush") as Brush ?? new SolidColorBrush(Colors.LightGreen);
        _connectingBrush = _element.TryFindResource("ConnectingBrush") as Brush ?? new SolidColorBrush(Colors.Orange);
        _disconnectedBrush = _element.TryFindResource("DisconnectedBrush") as Brush ?? new SolidColorBrush(Colors.Red);
    }

    private void AddContextMenu()
    {
        var contextMenu = _element.ContextMenu;

        if (contextMenu is null)
        {
            contextMenu = new ContextMenu();
            _element.ContextMenu = contextMenu;
        }
        else
        {
            contextMenu.Items.Add(new Separator());
        }

        var item = new MenuItem { Header = Strings.Connect };
        item.Click += OnConnectClick;
        contextMenu.Items.Add(item);

        item = new MenuItem { Header = Strings.Reconnect };
        item.Click += OnReconnectClick;
        contextMenu.Items.Add(item);

        item = new MenuItem { Header = Strings.Disconnect };
        item.Click += OnDisconnectClick;
        contextMenu.Items.Add(item);

        contextMenu.Items.Add(new Separator());

        item = new MenuItem { Header = Strings.PortActivity };
        item.Click += OnViewPortActivityClick;
        contextMenu.Items.Add(item);
    }

    private void OnClientConnectionStateChanged(object? sender, ClientConnectionStateChangedEventArgs e)
    {
        ApplyUiState();
    }

    private void OnConnectionStateChanged(object? sender, ConnectionStateChangedEventArgs e)
    {
        ApplyUiState();
    }

    private void ApplyUiState()
    {
        var app = Application.Current;

        if (app?.Dispatcher is null)
            return;

        // Invoke runs synchronously on the UI thread, so an exception from the update surfaces to
        // whoever raised the state event.
        app.Dispatcher.Invoke(ApplyUiStateInternal);
    }

    private void OnConnectClick(object sender, RoutedEventArgs e)
    {
        _communication.Connect();
    }

    private void OnReconnectClick(object sender, RoutedEventArgs e)
    {
        _communication.Reconnect();
    }

    private void OnDisconnectClick(object sender, RoutedEventArgs e)
    {
        _communication.Disconnect(false);
    }

    private void OnViewPortActivityClick(object sender, RoutedEventArgs e)
    {
        var stackPanel = new StackPanel();

        foreach (var extendedCommunication in _communication.Ports)
        {
            stackPanel.Children.Add(
                new CommunicationAndEventsControl
                {
                    Margin = new Thickness(8),
                    DataContext = extendedCommunication.Port,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Width = double.NaN, // auto
                    Height = 200
                }
            );
        }

        // No fixed size is set here, so the window's dimensions depend on ShowAsWindow and the
        // content.
        ScrollViewer content = new ScrollViewer
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Content = stackPanel
        };

        content.ShowAsWindow(Strings.PortActivity, false);
    }

    private void ApplyUiStateInternal()
    {
        // Enabled is judged from each wrapper's Port settings; null or non-ICommunicationSettings
        // settings count as disabled.
        if (_communication.Ports.Any(c => (c.Port.GetSettings() as ICommunicationSettings)?.Enabled == true))
        {
            // A ConnectionState outside these three values throws ArgumentOutOfRangeException
            // inside the dispatcher call.
            Brush color = _communication.ConnectionState switch
            {
                ConnectionState.Disconnected => _disconnectedBrush,
                ConnectionState.Connecting => _connectingBrush,
                ConnectionState.Connected => _connectedBrush,
                _ => throw new ArgumentOutOfRangeException()
            };

            _element.Background = color;
            // One tooltip line per port, enabled or not, in the form "settings -> state" taken
            // from the wrapped port.
            _element.ToolTip = string.Join(System.Environment.NewLine,
                _communication.Ports.Select(c => $"{c.Port.GetSettings()?.ToString()} -> {c.Port.ConnectionState}"));
        }
        else
        {
            if (_element is ContentControl contentControl)
                contentControl.Content = _initialContent ?? "";

            // ClearValue removes the locally set brush so styles or defaults supply the background
            // again, which differs from assigning null.
            _element.ClearValue(Control.BackgroundProperty);
        }
    }
}
