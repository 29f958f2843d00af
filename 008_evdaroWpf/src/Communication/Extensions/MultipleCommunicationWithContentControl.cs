/*
 * Binds a MultipleCommunication to a framework element so the element shows the combined
 * connection state. The constructor adds Connect, Reconnect, Disconnect and Port activity entries
 * to the element's context menu. It then subscribes to both state-change events, each of which
 * funnels into ApplyUiState. That method marshals onto the application dispatcher and either
 * colors the element and lists every port's state in its tooltip, or restores the element's
 * original text when no port is enabled. The port-activity entry opens a window holding one
 * activity control per port.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using evdaro.Communication;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
using evdaro.Wpf.UserControls.Communication;

namespace evdaro.Wpf.Communication.Extensions;
using Application = System.Windows.Application;

internal class MultipleCommunicationWithContentControl : CommunicationWithControlBase
{
    private readonly MultipleCommunication _communication;
    private readonly FrameworkElement _element;
    /// <summary>
    /// Text content the element had at construction, restored when no port is enabled; empty if the
    /// content was not a string.
    /// </summary>
    private string _initialContent;
 
    public MultipleCommunicationWithContentControl(MultipleCommunication communication, FrameworkElement element)
        : base(element)
    {
        _communication = communication;
        _element = element;
        // Captured before ApplyUiState runs, so the restore text is the element's own and not
        // something written later.
        _initialContent = (element as ContentControl)?.Content as string ?? "";
 
        AddContextMenu();
        communication.ConnectionStateChanged += OnConnectionStateChanged;
        communication.ClientConnectionStateChanged += OnClientConnectionStateChanged;
        // Runs last, after the handlers are attached, so the element reflects the current state
        // immediately instead of waiting for the first event.
        ApplyUiState();
    }
 
    private void AddContextMenu()
    {
        // An existing menu is kept and extended, with a separator between its items and the added
        // ones; otherwise a new menu is attached.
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
 
        // Without a running application or dispatcher the update is skipped entirely, so the
        // element keeps whatever it showed before.
        if (app?.Dispatcher is null)
            return;
 
        // State events may arrive on any thread; Invoke runs the update on the UI thread and
        // blocks the caller until it finishes.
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
 
    /// <summary>
    /// Builds a fresh window on every click, stacking one 200-pixel-high activity control per port
    /// inside a 1000 by 600 scroll viewer.
    /// </summary>
    private void OnViewPortActivityClick(object sender, RoutedEventArgs e)
    {
        var stackPanel = new StackPanel();
 
        foreach (var communication in _communication.Ports)
        {
            stackPanel.Children.Add(
                new CommunicationAndEventsControl
                {
                    Margin = new Thickness(8),
                    DataContext = communication,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Width = double.NaN, // auto
                    Height = 200
                }
            );
        }
 
        ScrollViewer content = new ScrollViewer
        {
            Height = 600,
            Width = 1000,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalContentAlignment = HorizontalAlignment.Stretch,
            Content = stackPanel
        };
 
        content.ShowAsWindow(Strings.PortActivity, false);
    }
 
    private void ApplyUiStateInternal()
    {
        // A port counts as enabled only if its settings are ICommunicationSettings with Enabled
        // true; null or other settings types count as disabled. With two ports both disabled, the
        // else branch restores the initial text and clears the brush.
        if (_communication.Ports.Any(c => (c.GetSettings() as ICommunicationSettings)?.Enabled == true))
        {
            SetColor(_communication.ConnectionState);
            // The tooltip holds one line per port, including disabled ones, formatted "settings ->
            // state"; null settings give a line starting with " -> ".
            SetToolTip(string.Join(System.Environment.NewLine,
                _communication.Ports.Select(c => $"{c.GetSettings()?.ToString()} -> {c.ConnectionState}")));
        }
        else
        {
            SetContentControlContent(_initialContent ?? "");
            ClearBrush();
        }
    }
}
