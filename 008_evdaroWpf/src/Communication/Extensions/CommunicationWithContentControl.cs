/*
 * Makes a WPF element act as a status indicator and control surface for an ICommunicationControl.
 * A left click opens a context menu with Connect, Reconnect and Disconnect, and with Settings and
 * Port Activity windows when the object is also an ICommunication. Connection and client-state
 * events trigger Refresh, which marshals InternalRefresh onto the application dispatcher;
 * InternalRefresh repaints the element through the base-class helpers. A static weak table keeps
 * one binding per element. Building a second binding on the same element first unhooks the old
 * binding's handlers and trims the menu items it added. Loaded and Unloaded re-attach and detach
 * the port events.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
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

public class CommunicationWithContentControl : CommunicationWithControlBase
{
    /// <summary>
    /// Maps each element to its current binding so the constructor can find and undo an earlier
    /// binding; the weak keys let an element be collected while the table still holds its entry.
    /// </summary>
    private static ConditionalWeakTable<FrameworkElement, CommunicationWithContentControl> _elements = new();
    
    private readonly ICommunicationControl _communication;

    /// <summary>
    /// Number of menu items that came before this binding's own items, with the separator it
    /// inserted counted, or 0 when this binding created the menu. For example, a menu that already
    /// held 2 items gives 3, so rebinding trims the menu back to those two items plus the
    /// separator.
    /// </summary>
    internal int currentContextMenuRootCount;

    public CommunicationWithContentControl(ICommunicationControl communication, FrameworkElement element) : base(element)
    {
        // _element was set by the base constructor from the same argument, so this looks up the
        // element being bound.
        if (_elements.TryGetValue(_element, out var currentValue))
        {
            currentValue._communication.ConnectionStateChanged -= currentValue.Communication_ConnectionStateChanged;
            currentValue._communication.ClientConnectionStateChanged -= currentValue.Communication_ClientConnectionStateChanged;
            currentValue._element.MouseLeftButtonDown -= currentValue.Element_MouseLeftButtonDown;
            currentValue._element.Unloaded -= currentValue.Element_Unloaded;
            currentValue._element.Loaded -= currentValue.Element_Loaded;
            
            // A count of 0 means the old binding created the menu itself, so the whole menu is
            // dropped and InitContextMenu below builds a new one.
            if (currentValue.currentContextMenuRootCount == 0)
            {
                currentValue._element.ContextMenu = null;
            }
            else
            {
                // Removes items from the end until only the items that came before the old
                // binding's additions remain.
                while (currentValue._element.ContextMenu!.Items.Count > currentValue.currentContextMenuRootCount)
                {
                    currentValue._element.ContextMenu.Items.RemoveAt(currentValue._element.ContextMenu.Items.Count - 1);
                }
            }
            
            // Must be removed before the Add below, because Add throws on a duplicate
            // key.
            _elements.Remove(_element);
        }
        
        _elements.Add(element, this);
        
        // Must be assigned before InitContextMenu, which checks whether the object is an
        // ICommunication to decide on the Settings and Port Activity items.
        this._communication = communication;
        // The hand cursor shows that the element reacts to a click, which opens the menu.
        element.Cursor = System.Windows.Input.Cursors.Hand;
        element.MouseLeftButtonDown += Element_MouseLeftButtonDown;
        element.Unloaded += Element_Unloaded;
        element.Loaded += Element_Loaded;
        InitContextMenu();
        
        communication.ConnectionStateChanged += Communication_ConnectionStateChanged;
        communication.ClientConnectionStateChanged += Communication_ClientConnectionStateChanged;
        // Paints the current state right away instead of waiting for the first state-change event.
        Refresh();
    }
    
    private void Element_MouseLeftButtonDown(object s, System.Windows.Input.MouseButtonEventArgs e)
    {
        _element.OpenContextMenu();
        // Marks the click as handled so the event does not route on to parent elements.
        e.Handled = true;
    }

    /// <summary>
    /// Unsubscribes from the port so a long-lived communication object does not keep raising
    /// refreshes on an unloaded element. The registry entry stays until the element is bound again
    /// or collected.
    /// </summary>
    private void Element_Unloaded(object s, RoutedEventArgs e)
    {
        _element.Unloaded -= Element_Unloaded;
        _communication.ConnectionStateChanged -= Communication_ConnectionStateChanged;
        _communication.ClientConnectionStateChanged -= Communication_ClientConnectionStateChanged;
    }

    /// <summary>
    /// Each remove-then-add pair leaves exactly one subscription, whether or not Unloaded ran
    /// before. This covers the first load after the constructor has already subscribed.
    /// </summary>
    private void Element_Loaded(object s, RoutedEventArgs e)
    {
        _element.Unloaded -= Element_Unloaded;
        _element.Unloaded += Element_Unloaded;
        _communication.ConnectionStateChanged -= Communication_ConnectionStateChanged;
        _communication.ConnectionStateChanged += Communication_ConnectionStateChanged;
        _communication.ClientConnectionStateChanged -= Communication_ClientConnectionStateChanged;
        _communication.ClientConnectionStateChanged += Communication_ClientConnectionStateChanged;
        Refresh();
    }

    /// <summary>
    /// Adds this binding's items either to a new menu or, after a separator, to the element's
    /// existing menu, and records currentContextMenuRootCount so a later rebinding can take them
    /// out again.
    /// </summary>
    private void InitContextMenu()
    {
        var contextMenu = _element.ContextMenu;
        if (contextMenu is null)
        {
            currentContextMenuRootCount = 0;
            contextMenu = new ContextMenu();
            _element.ContextMenu = contextMenu;
        }
        else
        {
            currentContextMenuRootCount = contextMenu.Items.Count + 1;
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
        
        // Settings and activity windows are offered only when the object also implements
        // ICommunication.
        if (_communication is ICommunication)
        {
            contextMenu.Items.Add(new Separator());
            item = new MenuItem { Header = Strings.Settings };
            item.Click += Element_Settings_Click;
            contextMenu.Items.Add(item);
            item = new MenuItem { Header = Strings.PortActivity };
            item.Click += Element_Activity_Click;
            contextMenu.Items.Add(item);
        }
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
    /// application or when the dispatcher is shutting down, and it swallows the
    /// TaskCanceledException that Invoke raises when shutdown interrupts the call.
    /// </summary>
    private void Refresh()
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.HasShutdownStarted)
        {
            return;
        }
        
        try
        {
            dispatcher?.Invoke(InternalRefresh);
        }
        catch (TaskCanceledException)
        {
        }
    }
    
    private void Element_Connect_Click(object sender, RoutedEventArgs e)
    {
        _communication.Connect();
    }
    
    private void Element_Reconnect_Click(object sender, RoutedEventArgs e)
    {
        _communication.Reconnect();
    }
    
    private void Element_Disconnect_Click(object sender, RoutedEventArgs e)
    {
        _communication.Disconnect();
    }

    private void Element_Settings_Click(object sender, RoutedEventArgs e)
    {
        // The settings window is bound to the live settings object, so this deep copy is the only
        // record of the values before editing. If anything differs afterwards, the port
        // reconnects.
        var previous = _communication.GetSettings().DeepCopy<object>();

        new CommunicationSettingsControl()
        {
            Margin = new Thickness(8),
            DataContext = _communication.GetSettings(),
        }.ShowAsWindow(Strings.Settings, true);
        
        if (previous.HasChangesWith(_communication.GetSettings()))
        {
            _communication.Reconnect();
        }
    }

    private void Element_Activity_Click(object sender, RoutedEventArgs e)
    {
        new CommunicationAndEventsControl()
        {
            Margin = new Thickness(8),
            DataContext = _communication,
        }.ShowAsWindow(Strings.PortActivity, false);
    }

    /// <summary>
    /// When the settings report Enabled, the background follows the connection state and the
    /// content may gain a client badge. Otherwise the original text comes back and the background
    /// is cleared. The tooltip always shows the settings' string form.
    /// </summary>
    private void InternalRefresh()
    {
        try
        {
            // The null-forgiving operator assumes every settings object implements
            // ICommunicationSettings.
            var communicationSettings = _communication.GetSettings() as ICommunicationSettings;
            if (communicationSettings!.Enabled)
            {
                SetColor(_communication.ConnectionState);

                // TCP server ports also show a badge with the connected client count next to the
                // original text. A new panel is built on every refresh.
                if (_communication.GetSettings() is CommunicationSettings settings && settings.Layer == Layer.TcpServer)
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
                            Text = ((_communication as evdaro.Communication.Communication)!).ConnectedClientCount.ToString(),
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(2, 0, 2, 0),
                        }
                    });
                    SetContentControlContent(panel);
                }
                else
                {
                    SetContentControlContent(_content ?? "");
                }
            }
            else
            {
                SetContentControlContent(_content ?? "");
                // ClearValue restores the element's styled or default background instead of
                // painting a fixed brush.
                ClearBrush();
            }

            SetToolTip($"{_communication.GetSettings()}");
        }
        catch (TaskCanceledException)
        {
        }
    }
}
