/*
 * A WPF control that edits and drives one GenericLayout, which it takes from its DataContext.
 * Button clicks go to that layout's lifecycle and list operations: load, show, unload, remove,
 * duplicate and move. The combo boxes for filename, element and property are rebuilt from the
 * client's AvailableRenderLayous each time they load, and the entered text is kept. Dropping files
 * on the filename box writes their paths into it. A static Instance points at the most recently
 * constructed control.
 */
using evdaro.Screens;
using Screens.Packets;
using ScreensClient.Screens;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ScreensClient.Layouts
{
    public partial class LayoutControl : UserControl
    {
        /// <summary>
        /// Taken once in the constructor from Application.Current and its MainWindow. The handlers
        /// assume both are the app's own types.
        /// </summary>
        private App app;
        private MainWindow mainWindow;
        private static LayoutControl instance;

        public LayoutControl()
        {
            // Every new control overwrites Instance, so only the last one created is reachable
            // through it.
            Instance = this;

            InitializeComponent();

            app = Application.Current as App;
            mainWindow = app.MainWindow as MainWindow;
        }

        /// <summary>
        /// Read from DataContext on every access. It is null when the DataContext is not a
        /// GenericLayout, and the handlers do not check for that.
        /// </summary>
        public GenericLayout Layout
        {
            get { return DataContext as GenericLayout; }
        }

        public static LayoutControl Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        /// <summary>
        /// One button advances the layout by one state per click: None loads, Loaded shows, Shown
        /// resends the properties.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            if (Layout.State == LayoutStates.None)
            {
                // With ShowWithoutLoading set, a single click goes from None straight to shown.
                // Otherwise a second click is needed to show.
                if (app.Helper.Config.Value.ShowWithoutLoading)
                {
                    Layout.LoadAndShow();
                }
                else
                {
                    Layout.Load();
                }
            }
            else if (Layout.State == LayoutStates.Loaded)
            {
                Layout.Show();
            }
            else if (Layout.State == LayoutStates.Shown)
            {
                Layout.SendProps();
            }
        }

        private void btnUnload_Click(object sender, RoutedEventArgs e)
        {
            Layout.Unload();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            Layout.Remove();
        }

        /// <summary>
        /// The filename list is rebuilt on each load. The text is saved before Items.Clear and
        /// written back afterwards, so the current filename survives the rebuild.
        /// </summary>
        private void LayoutFilenames_OnLoaded(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            var oldvalue = cb.Text;
            cb.Items.Clear();

            foreach (var l in app.ScreensClient.AvailableRenderLayous.Layouts)
            {
                cb.Items.Add(l.Filename);
            }

            cb.Text = oldvalue;
        }

        private void btnAddProp_Click(object sender, RoutedEventArgs e)
        {
            var layout = Layout;
            // The new empty property goes into the wrapped LayoutPacket's Properties, so it is
            // saved with the layout's configuration.
            layout.Layout.Properties.Add(new SetPropertyPacket());
        }

        private void btnRemoveProp_Click(object sender, RoutedEventArgs e)
        {
            var layout = Layout;
            // The clicked button's DataContext is its row's SetPropertyPacket, which identifies
            // the entry to remove.
            var property = ((sender as FrameworkElement).DataContext as SetPropertyPacket);
            layout.Layout.Properties.Remove(property);
        }

        private void Elements_OnLoaded(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            var oldvalue = cb.Text;
            // The layout's filename is matched case-insensitively. If no available layout matches,
            // the combo box is left as it was.
            var layout = app.ScreensClient.AvailableRenderLayous.Layouts.FirstOrDefault(a => string.Equals(a.Filename, Layout.Layout.Filename, StringComparison.InvariantCultureIgnoreCase));

            if (layout != null)
            {
                cb.Items.Clear();               

                foreach (var l in layout.Elements)
                {
                    cb.Items.Add(l.ElementName);
                }

                cb.Text = oldvalue;
            }
        }

        private void Properties_OnLoaded(object sender, EventArgs e)
        {
            var cb = sender as ComboBox;
            var prop = cb.DataContext as SetPropertyPacket;
            var oldvalue = cb.Text;
            var layout = app.ScreensClient.AvailableRenderLayous.Layouts.FirstOrDefault(a => string.Equals(a.Filename, Layout.Layout.Filename, StringComparison.InvariantCultureIgnoreCase));

            if (layout != null)
            {
                // Element names are compared case-sensitively with ==, unlike the filename match
                // above.
                var layoutelement = layout.Elements.FirstOrDefault(a => a.ElementName == prop.ElementName);

                if (layoutelement != null)
                {
                    cb.Items.Clear();

                    foreach (var l in layoutelement.Properties)
                    {
                        var value = l.PropertyName;
                        cb.Items.Add(value);

                        // If the previous text is one of the listed properties, it is selected.
                        // Otherwise the Text assignment below restores a typed value that is not
                        // in the list.
                        if (value == oldvalue)
                        {
                            cb.SelectedItem = value;
                        }
                    }

                    if (cb.SelectedItem == null)
                    {
                        cb.Text = oldvalue;
                    }
                }
            }
        }

        private void btnLayoutFilename_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A drop on the layout only runs the file-drop check; the dropped files are not read.
        /// </summary>
        private void Layout_Drop(object sender, DragEventArgs e)
        {
            GeneralControl_PreviewDragOver(e);
        }

        /// <summary>
        /// Only file drops are accepted. Other data gets DragDropEffects.None, and file drops are
        /// marked handled.
        /// </summary>
        private void GeneralControl_PreviewDragOver(DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.None;
            }

            else
            {
                e.Handled = true;
            }
        }

        private void Filename_Drop(object sender, DragEventArgs e)
        {
            var textBox = sender as TextBox;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = e.Data.GetData(DataFormats.FileDrop) as string[];

                // One file sets its path directly. Several are joined with "|", so x and y become
                // "x|y". That is the same separator the method-call values are split on in
                // GenericLayout.
                if (files.Length == 1)
                {
                    textBox.Text = files[0];
                }

                else if (files.Length > 1)
                {
                    textBox.Text = string.Join("|", files);
                }
            }
        }

        private void Filename_PreviewDragOver(object sender, DragEventArgs e)
        {
            GeneralControl_PreviewDragOver(e);
        }

        private void btnLayoutDuplicate_Click(object sender, RoutedEventArgs e)
        {
            Layout.Duplicate();
        }

        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {
            Layout.MoveDown();
        }

        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {
            Layout.MoveUp();
        }
    }
}
