/*
 * Binds a MainBackupHandler to a WPF element. Context-menu items switch the handler to Main or
 * Backup and open its settings window. Each StateChanged event marshals InternalRefresh onto the
 * dispatcher. InternalRefresh enables the element according to the settings, colors it by state
 * with SetBrush(Color) from the base class, and shows the state name in upper case.
 */
using evdaro.Communication.MainBackup;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;
#pragma warning disable VSTHRD100

namespace evdaro.Wpf.Communication.Extensions.MainBackup;
using Application = System.Windows.Application;

internal class CommunicationWithContentControl : CommunicationWithControlBase
{
    private readonly evdaro.Communication.MainBackup.MainBackupHandler _mainBackupHandler;
    private readonly FrameworkElement _control;
    private string _content;

    public CommunicationWithContentControl(evdaro.Communication.MainBackup.MainBackupHandler mainBackupHandler, FrameworkElement element) : base(element)
    {
        _mainBackupHandler = mainBackupHandler;
        _control = element;
        _content = (element as ContentControl)?.Content as string ?? "";
        // No refresh runs in the constructor, so the element keeps its current look until the
        // first StateChanged event.
        _mainBackupHandler.StateChanged += MainBackupHandler_StateChanged;
        InitContextMenu();
    }

    private void MainBackupHandler_StateChanged(object? sender, MainBackupHandlerStateChangedEventArgs e)
    {
        Refresh();
    }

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

        var item = new MenuItem { Header = Strings.Main };
        item.Click += Element_Main_Click;
        contextMenu.Items.Add(item);
        item = new MenuItem { Header = Strings.Backup };
        item.Click += Element_Backup_Click;
        contextMenu.Items.Add(item);
        item = new MenuItem { Header = Strings.Settings };
        item.Click += Element_Settings_Click;
        contextMenu.Items.Add(item);
    }

    private void Communication_ClientConnectionStateChanged(object? sender, evdaro.Communication.ClientConnectionStateChangedEventArgs e)
    {
        Refresh();
    }

    private void Communication_ConnectionStateChanged(object? sender, evdaro.Communication.ConnectionStateChangedEventArgs e)
    {
        Refresh();
    }
    
    /// <summary>
    /// Runs synchronously on the UI thread and does nothing when there is no application or
    /// dispatcher.
    /// </summary>
    private void Refresh() => Application.Current?.Dispatcher?.Invoke(InternalRefresh);
    
    private void Element_Main_Click(object sender, RoutedEventArgs e)
    {
        _mainBackupHandler.ChangeState(MainBackupStates.Main);
    }
    
    private void Element_Backup_Click(object sender, RoutedEventArgs e)
    {
        _mainBackupHandler.ChangeState(MainBackupStates.Backup);
    }

    private void Element_Settings_Click(object sender, RoutedEventArgs e)
    {
        _mainBackupHandler.Settings.ShowSettingsWindow(Strings.Settings, true);
    }

    private void InternalRefresh()
    {
        Color brushColor = default;
        
        try
        {
            // The element is enabled or disabled to match the handler's Enabled setting on every
            // refresh.
            _control.IsEnabled = _mainBackupHandler.Settings.Enabled;

            // TryFindResource returns an object, so a resource found under one of these keys must
            // be a Color, or the cast throws InvalidCastException. A missing resource falls back
            // to the given color, and any other state keeps the initial default color.
            brushColor = _mainBackupHandler.State switch
            {
                MainBackupStates.None => (Color)(Application.Current.TryFindResource("BackgroundColor") ?? Colors.White),
                MainBackupStates.Main => (Color)(Application.Current.TryFindResource("ConnectedColor") ?? Colors.LightGreen),
                MainBackupStates.Backup => (Color)(Application.Current.TryFindResource("ConnectingColor") ?? Colors.Orange),
                _ => brushColor,
            };
            SetBrush(brushColor);

            if (_control is ContentControl c)
            {
                // Shows the enum name in upper case, so the Backup state is displayed as "BACKUP".
                c.Content = _mainBackupHandler.State.ToString().ToUpper();
            }
        }
        catch (TaskCanceledException)
        {
        }
    }
}
