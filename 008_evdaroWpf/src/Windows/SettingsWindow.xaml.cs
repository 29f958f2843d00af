/*
 * Opens a themed dialog, owned by the application's main window, that edits any object through a
 * property grid and can take a custom title. The grid's defaults are applied before the object is
 * assigned to it. The Initialized and Closing handlers do nothing.
 */
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using System;
using System.ComponentModel;
using System.Windows;

namespace evdaro.Wpf.Windows
{
    using Application = System.Windows.Application;
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsWindow(object selectedObject, string? title = null)
        {
            this.Owner = Application.Current.MainWindow;

            this.SetTheme();

            InitializeComponent();

            PropertyGrid.ApplyDefaults();

            PropertyGrid.SelectedObject = selectedObject;

            if (title != null)
                this.Title = title;
        }

        private void Window_Initialized(object sender, EventArgs e)
        {

        }

        private void Window_Closing(object? sender, CancelEventArgs e)
        {

        }
    }
}
