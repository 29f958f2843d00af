/*
 * Gives an ExtendedCommunication the same clickable, colored status display as the registry-based
 * binding, but acts on the object's Port and keeps its own state per instance. Construction looks
 * up the three brushes, appends the menu items, subscribes to the port's events and paints once.
 * Events call Refresh, which marshals InternalRefresh onto the dispatcher. Loaded and Unloaded
 * attach and detach the port events. The menu always includes Settings and Port Activity. Painting
 * happens only when the port's settings are CommunicationSettings, but the tooltip is set either
 * way.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Communication;
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
using evdaro.Wpf.UserControls.Communication;
#pragma warning disable CS1998
#pragma warning disable VSTHRD100

namespace evdaro.Wpf.Communication.Extensions;
using Application = System.Windows.Application;

public class ExtendedCommunicationWithContentControl
{
    private readonly ExtendedCommunication _communication;
    private readonly Control _control;
    private readonly string _content;

    /// <summary>
    /// Per-instance brushes, looked up once at construction through the control's own resource
    /// lookup, with fixed colors as fallbacks.
    /// </summary>
    private Brush _connectedBrush;
    private Brush _connectingBrush;
    private Brush _disconnectedBrush;
    
    public ExtendedCommunicationWithContentControl(ExtendedCommunication communication, Control element)
    {
        _communication = communication;
        _control = element;
        // Captured before any refresh replaces Content, so the original text can be restored or
        // shown next to the client badge.
        _content = (element as ContentControl)?.Content as string ?? "";
        element.Unloaded += Element_Unloaded;
        element.Loaded += Element_Loaded;
        // Must run before the Refresh at the end of the constructor, because InternalRefresh reads
        // these brushes.
        SetBrushes();
        InitContextMenu();
        
        // Subscribes to the Port rather than to the ExtendedCommunication, and Unloaded detaches
        // from the same Port.
        communication.Port.ConnectionStateChanged += Communication_ConnectionStateChanged;
        communication.Port.ClientConnectionStateChanged += Communication_ClientConnectionStateChanged;
        Refresh();
    }

    private void Element_Unloaded(object sender, RoutedEventArgs e)
    {
        _control.Unloaded -= Element_Unloaded;
        _communication.Port.ConnectionStateChanged -= Communication_ConnectionStateChanged;
        _communication.Port.ClientConnectionStateChanged -= Communication_ClientConnectionStateChanged;
    }

    /// <summary>
    /// The remove-then-add pairs keep exactly one subscription of each handler, even when Loaded
    /// follows the constructor without an Unloaded in between.
    /// </summary>
    private void Element_Loaded(object sender, RoutedEventArgs e)
    {
        _control.Unloaded -= Element_Unloaded;
        _control.Unloaded += Element_Unloaded;
        _communication.Port.ConnectionStateChanged -= Communication_ConnectionStateChanged;
        _communication.Port.ConnectionStateChanged += Communication_ConnectionStateChanged;
        _communication.Port.ClientConnectionStateChanged -= Communication_ClientConnectionStateChanged;
        _communication.Port.ClientConnectionStateChanged += Communication_ClientConnectionStateChanged;
        Refresh();
    }

    private void SetBrushes()
    {
        _connectedBrush = (_control.TryFindResource("ConnectedBrush") as Brush)
                          ?? new SolidColorBrush(Colors.LightGreen);
        _connectingBrush = (_control.TryFindResource("ConnectingBrush") as Brush)
                           ?? new SolidColorBrush(Colors.Orange);
        _disconnectedBrush = (_control.TryFindResource("DisconnectedBrush") as Brush)
                             ?? new SolidColorBrush(Colors.Red);
    }

    /// <summary>
    /// Appends to an existing menu after a separator, or creates a menu. No item count is recorded,
    /// so these items are never taken out again.
    /// </summary>
    private void InitContextMenu()
    {
        var contextMenu = _control.ContextMenu;
        if (contextMenu is null)
        {
            contextMenu = new ContextMenu();
            _control.ContextMenu = contextMenu;
        }
        else
        {
            contextMenu.Items.Add(new Separator());
        }

        var item = new MenuItem { Header = Strings.Connect };
        item.Click += Element_Connect_Click;
        contextMenu.Items.Add(item);
        item = new MenuItem { Header = Strings.Reconnect };
        item.Click += Element_Reconnect_Click;
        contextMenu.Items.Add(item);
        item = new MenuItem { Header = Strings.Disconnect };
        item.Click += Element_Disconnect_Click;
        contextMenu.Items.Add(item);
        
        contextMenu.Items.Add(new Separator());
        item = new MenuItem { Header = Strings.Settings };
        item.Click += Element_Settings_Click;
        contextMenu.Items.Add(item);
        item = new MenuItem { Header = Strings.PortActivity };
        item.Click += Element_Activity_Click;
        contextMenu.Items.Add(item);
    }
    
    private void Communication_ClientConnectionStateChanged(object? sender, ClientConnectionStateChangedEventArgs e)
    {
        Refresh();
    }

    private void Communication_ConnectionStateChanged(object? sender, ConnectionStateChangedEventArgs e)
    {
        Refresh();
    }
    
    /// <summary>
    /// Runs InternalRefresh synchronously on the UI thread. It does nothing when there is no
    /// application or dispatcher.
    /// </summary>
    private void Refresh()
    {
        Application.Current?.Dispatcher?.Invoke(InternalRefresh);
    }
    
    private void Element_Connect_Click(object sender, RoutedEventArgs e)
    {
        _communication.Port.Connect();
    }
    
    private void Element_Reconnect_Click(object sender, RoutedEventArgs e)
    {
        _communication.Port.Reconnect();
    }
    
    private void Element_Disconnect_Click(object sender, RoutedEventArgs e)
    {
        _communication.Port.Disconnect();
    }

    private void Element_Settings_Click(object sender, RoutedEventArgs e)
    {
        // Snapshot taken before the settings window edits the live object. The comparison after
        // the window decides whether to reconnect.
        var previous = _communication.Port.GetSettings().DeepCopy();

        var usc = new CommunicationSettingsControl();
        usc.Margin = new Thickness(8);
        usc.DataContext = _communication.Port.GetSettings();
        // The settings window content has a fixed size of 500 by 300.
        usc.Width = 500;
        usc.Height = 300;
        usc.ShowAsWindow(Strings.Settings, true);
        
        if (previous.HasChangesWith(_communication.Port.GetSettings()))
        {
            _communication.Port.Reconnect();
        }
    }

    private void Element_Activity_Click(object sender, RoutedEventArgs e)
    {
        new CommunicationAndEventsControl()
        {
            Margin = new Thickness(8),
            DataContext = _communication,
            Width = 800,
            Height = 400,
        }.ShowAsWindow(Strings.PortActivity, false);
    }

    private void InternalRefresh()
    {
        try
        {
            var settings = _communication.Port.GetSettings();
            // Settings of any other type leave the background and content untouched and only
            // update the tooltip below.
            if (settings is CommunicationSettings communicationSettings)
            {
                if (communicationSettings.Enabled)
                {
                    // A state outside the three listed throws ArgumentOutOfRangeException, which
                    // the TaskCanceledException handler does not catch.
                    var brush = _communication.Port.ConnectionState switch
                    {
                        ConnectionState.Disconnected => _disconnectedBrush,
                        ConnectionState.Connecting => _connectingBrush,
                        ConnectionState.Connected => _connectedBrush,
                        _ => throw new ArgumentOutOfRangeException()
                    };
                    _control.Background = brush;

                    // A TCP server wraps the original text and a bordered client-count badge in a
                    // new panel on every refresh.
                    if (communicationSettings.Layer == Layer.TcpServer)
                    {
                        var panel = new StackPanel() { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
                        panel.Children.Add(new TextBlock()
                        {
                            Text = _content, VerticalAlignment = VerticalAlignment.Center
                        });
                        panel.Children.Add(new Border
                        {
                            CornerRadius = new CornerRadius(4),
                            Margin = new Thickness(4, 0, 0, 0),
                            BorderBrush = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)),
                            BorderThickness = new Thickness(1),
                            Padding = new Thickness(2),
                            Child = new TextBlock()
                            {
                                Text = ((_communication.Port as evdaro.Communication.Communication)!).ConnectedClientCount.ToString(),
                                VerticalAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(2, 0, 2, 0),
                            }
                        });
                        if (_control is ContentControl c)
                        {
                            c.Content = panel;
                        }
                    }
                    else
                    {
                        if (_control is ContentControl c)
                        {
                            c.Content = _content ?? "";
                        }
                    }
                }
                else
                {
                    if (_control is ContentControl c)
                    {
                        c.Content = _content ?? "";
                    }

                    // ClearValue lets the style or default background show again for a disabled
                    // port.
                    _control.ClearValue(Control.BackgroundProperty);
                }
            }

            // String interpolation turns null settings into an empty tooltip instead of throwing.
            _control.ToolTip = $"{settings}";
        }
        catch (TaskCanceledException)
        {
        }
    }
}
