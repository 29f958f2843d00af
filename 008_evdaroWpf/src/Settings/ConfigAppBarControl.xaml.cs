/*
 * Drives new, load, save and save-as for the helper's config file, and keeps a most-recent-first
 * list of config paths as extra context-menu entries. `Initialize` must run before any menu click
 * or `AddToJumpList` call, because it fills the public delegate fields that those handlers call
 * without null checks. Every path that creates or loads a file ends in `_addJumpList`. That
 * delegate moves the path to the front of `Settings.LastLoadedConfigFilenames` and then rebuilds
 * the menu entries. `Initialize` also subscribes to `SettingsLoaded`, so the shown name follows
 * later loads.
 */
using evdaro.Settings;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Strings = evdaro.Wpf.Localization.Strings;

namespace evdaro.Wpf.Settings
{
    /// <summary>
    /// Interaction logic for ConfigAppBarControl.xaml
    /// </summary>
    public partial class ConfigAppBarControl : UserControl
    {
        public Action _onSettings;
        public Func<OpenFileDialog> _getOpenFileDialog;
        public Func<SaveFileDialog> _getSaveFileDialog;
        public Action _onNew;
        public Action<string> _onLoad;
        public Action _onQueryLoad;
        public Action _onSave;
        public Action _onSaveAs;
        public Action<string> _addJumpList;
        public Action _refreshJumplist;

        public ConfigAppBarControl()
        {
            InitializeComponent();
        }

        public void Initialize<TSettings, TConfig>(ApplicationHelper<TSettings, TConfig> helper, Action? onSettings = null)
            where TConfig : IConfig, new()
            where TSettings : ISettingsWithConfig, new()
        {
            // Without a caller-supplied action, the settings command opens the config's own
            // settings window.
            _onSettings = onSettings ?? (() =>
            {
                helper.Config.Value.ShowSettingsWindow(title: "Config");
            });
            
            _getOpenFileDialog = () =>
            {
                OpenFileDialog dialog = new()
                {
                    InitialDirectory = Path.GetDirectoryName(helper.Config.Filename),
                    Filter = $"Configs|*{helper.ConfigExtension}",
                    DefaultExt = helper.ConfigExtension,
                };

                // `Directory.Exists` is false for a null or missing folder; clearing
                // `InitialDirectory` then lets the dialog pick its own start folder.
                if (!Directory.Exists(dialog.InitialDirectory))
                {
                    dialog.InitialDirectory= null;
                }

                return dialog;
            };

            _getSaveFileDialog = () => 
            {
                SaveFileDialog dialog = new()
                {
                    InitialDirectory = Path.GetDirectoryName(helper.Config.Filename),
                    Filter = $"Configs|*{helper.ConfigExtension}",
                    DefaultExt = helper.ConfigExtension,
                };

                if (!Directory.Exists(dialog.InitialDirectory))
                {
                    dialog.InitialDirectory = null;
                }

                return dialog;
            };

            _onNew = () =>
            {
                var dialog = _getSaveFileDialog();

                if (dialog.ShowDialog() == true)
                {
                    // A new config is created at the chosen path and moved to the top of the
                    // recent list.
                    helper.Config.New(dialog.FileName);
                    _addJumpList(dialog.FileName);
                }
            };

            _onQueryLoad = () =>
            {
                var dialog = _getOpenFileDialog();

                if (dialog.ShowDialog() == true)
                {
                    _onLoad(dialog.FileName);
                }
            };

            _onLoad = (filename) =>
            {
                // This is the same `Serialize(null)` call that Save uses, so the open config is
                // written out before another file is loaded over it.
                helper.Config.Serialize(null);
                helper.Config.Load(filename);
                _addJumpList(filename);
            };

            _onSave = () =>
            {
                helper.Config.Serialize(null);
            };

            _onSaveAs = () =>
            {
                var dialog = _getSaveFileDialog();

                if (dialog.ShowDialog() == true)
                {
                    // The config is written to the new path and then loaded from it, so the helper
                    // continues with the file just saved.
                    helper.Config.Serialize(dialog.FileName);
                    helper.Config.Load(dialog.FileName);
                    _addJumpList(dialog.FileName);
                }
            };

            _addJumpList = (filename) =>
            {
                // The list is created on first use. Paths are compared without regard to case, and
                // a match is removed before insertion at index 0, so [b, a] plus "A" gives [A, b].
                helper.Settings.Value.LastLoadedConfigFilenames ??= [];
                var existingFilename = helper.Settings.Value.LastLoadedConfigFilenames.FirstOrDefault(x => x.Equals(filename, StringComparison.CurrentCultureIgnoreCase));

                if (existingFilename != null)
                {
                    helper.Settings.Value.LastLoadedConfigFilenames.Remove(existingFilename);
                }

                helper.Settings.Value.LastLoadedConfigFilenames.Insert(0, filename);

                // This calls `_refreshJumplist`, which is assigned below; it works because the
                // first call happens only at the end of `Initialize`.
                _refreshJumplist();
            };

            _refreshJumplist = () =>
            {
                // Only entries whose `Tag` is a string are removed, so other menu items stay.
                // `Cast` requires every item to be a `FrameworkElement`. The copy made by `ToList`
                // lets items be removed while looping.
                foreach (var menuItem in ContextMenu.Items.Cast<FrameworkElement>().ToList().Where(x => x.Tag is string).ToList())
                {
                    ContextMenu.Items.Remove(menuItem);
                }

                foreach (var filename in helper.Settings.Value.LastLoadedConfigFilenames)
                {
                    // `Header` shows the bare file name, while `Tag` keeps the full path that
                    // `JumpListMenuItem_Click` loads.
                    var menuItem = new MenuItem()
                    {
                        Header = Path.GetFileNameWithoutExtension(filename),
                        Tag = filename,
                    };

                    menuItem.Click += JumpListMenuItem_Click;

                    ContextMenu.Items.Add(menuItem);
                }
            };

            helper.Config.SettingsLoaded += Config_SettingsLoaded;

            // This shows the current config's name and adds its file to the list. It must follow
            // all the delegate assignments above, since `UpdateFilename` calls `_addJumpList`.
            UpdateFilename(new SettingsLoadedEventArgs()
            {
                NewSettings = helper.Config.Value,
                Filename = helper.Config.Filename,
            });

            _refreshJumplist();
        }

        private void JumpListMenuItem_Click(object sender, RoutedEventArgs e)
        {
            string filename = ((sender as MenuItem).Tag as string);
            _onLoad(filename);
        }

        private void Config_SettingsLoaded(object? sender, SettingsLoadedEventArgs e)
        {
            UpdateFilename(e);
        }

        private void UpdateFilename(SettingsLoadedEventArgs e)
        {
            // The config's own `Name` wins; if `NewSettings` is not an `IConfig` or `Name` is
            // null, the file name is used, so "C:\cfg\work.cfg" shows "work".
            string name = (e.NewSettings as IConfig)?.Name ?? Path.GetFileNameWithoutExtension(e.Filename);
            FilenameTextBlock.Text = name;
            FilenameTextBlock.ToolTip = e.Filename;
            // Every load notification also moves that file to the top of the recent list.
            _addJumpList(e.Filename);
        }

        private void NewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _onNew();
        }

        private void LoadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _onQueryLoad();
        }

        private void SaveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _onSave();
        }

        private void SaveAsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _onSaveAs();
        }

        private void SettingsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _onSettings();
        }

        /// <summary>
        /// Opens the context menu on a plain left click.
        /// </summary>
        private void ContextMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as FrameworkElement).OpenContextMenu(null);
        }

        public void AddToJumpList(string filename)
        {
            _addJumpList(filename);
        }
    }
}
