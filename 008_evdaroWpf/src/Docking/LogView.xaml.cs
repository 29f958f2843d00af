/*
 * Shows the application's log entries in a dockable list. The view subscribes to the shared logger
 * in OnOpened and unsubscribes in OnClosed, so it only receives entries while open. Each new entry
 * is moved onto the UI thread, filtered by the four checkboxes and inserted at the top of the
 * list. The list also lets the user drag an entry out, clear the list, remove sticky messages, and
 * double-click an entry to copy its time and announce it through a static event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using evdaro.Competition;
using evdaro.Logging;

namespace evdaro.Wpf.Docking
{
    using Application = System.Windows.Application;
    /// <summary>
    /// Interaction logic for LogView.xaml
    /// </summary>
    public partial class LogView : UserControl, IDockingView
    {
        /// <summary>
        /// Set on every left press and read by the mouse-move handler to measure drag distance.
        /// </summary>
        private Point _startPoint = new Point();
        public LogView()
        {
            InitializeComponent();
        }

        public string Title => "Log";

        public ImageSource Icon => null;

        public void OnClosed()
        {
            Logging.Logging.Default.LogOccured -= OnLogOccured;
        }

        public void OnOpened()
        {
            Logging.Logging.Default.LogOccured += OnLogOccured;
            // Binds the view to the shared logger, which the XAML bindings use.
            DataContext = Logging.Logging.Default;
        }

        /// <summary>
        /// Logging can come from any thread, but the list can only be changed on the UI thread.
        /// </summary>
        private void OnLogOccured(object a, LoggingEventArgs b)
        {
            Action action = delegate
            {
                InsertLogEntry(b);
            };

            // During shutdown there may be no Application, and then the entry is dropped.
            if (Application.Current == null)
            {
                return;
            }

            if (Application.Current.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Invoke is synchronous, so the logging thread waits until the entry has been
                // inserted.
                Dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// The checkboxes are read when an entry arrives, so toggling one later does not add or
        /// remove entries already listed.
        /// </summary>
        private void InsertLogEntry(LoggingEventArgs logEventArgs)
        {
            // Comparing with false means a checkbox in the null, indeterminate state still lets
            // entries through.
            if (logEventArgs.Type == LogTypes.Success
                && ShowSuccessCheckBox.IsChecked == false)
            {
                return;
            }

            if (logEventArgs.Type == LogTypes.Information
                && ShowInformationCheckBox.IsChecked == false)
            {
                return;
            }

            if (logEventArgs.Type == LogTypes.Warning
                && ShowWarningCheckBox.IsChecked == false)
            {
                return;
            }

            // Errors and exceptions share one checkbox.
            if ((logEventArgs.Type == LogTypes.Error
                || logEventArgs.Type == LogTypes.Exception)
                && ShowErrorCheckBox.IsChecked == false)
            {
                return;
            }

            // Inserting at index 0 keeps the newest entry at the top.
            LogListBox.Items.Insert(0, logEventArgs);
        }

        private void OnLoggingListBoxPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPoint = e.GetPosition(null);
        }

        private void OnLoggingListBoxMouseMove(object sender, MouseEventArgs e)
        {
            var position = e.GetPosition(null);

            var diff = _startPoint - position;
            // A drag starts only once the pointer has moved farther than the system's minimum
            // distance on either axis while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    var listBox = sender as ListBox;
                    // The element under the pointer carries its row's entry as DataContext, so
                    // blank space in the list gives null and no drag starts.
                    var logEventArgs = (e.OriginalSource as FrameworkElement).DataContext as LoggingEventArgs;

                    if (logEventArgs == null)
                    {
                        return;
                    }

                    // Initialize the drag & drop operation
                    DragDrop.DoDragDrop(listBox, logEventArgs, DragDropEffects.Move);
                }
            }
        }

        private void OnClearButtonClick(object sender, RoutedEventArgs e)
        {
            // Also resets the logger's repeated-message state, so earlier messages are not treated
            // as repeats after the list is emptied.
            Logging.Logging.Default.ResetRepeatedMessages();
            LogListBox.Items.Clear();
        }

        private void OnRemoveStickyMessage(object sender, RoutedEventArgs e)
        {
            // The clicked control sits inside a row, so its DataContext is that row's entry.
            var logEventArgs = (sender as FrameworkElement).DataContext as LoggingEventArgs;

            if (logEventArgs == null)
            {
                return;
            }

            Logging.Logging.Default.RemoveStickyLog(logEventArgs.LogId);
        }

        private void OnLoggingListBoxDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = (e.OriginalSource as FrameworkElement).DataContext as LoggingEventArgs;

            if (item == null)
            {
                return;
            }

            // Entries without a time in their text ignore the double-click.
            var time = item.TimeWithinText;

            if (time != null)
            {
                Environment.SetClipboard(time.ToString());

                OnTimeDoubleClicked(item, time);
            }
        }

        /// <summary>
        /// The event is static, so one handler receives double-clicks from every LogView instance,
        /// and the sender is always null.
        /// </summary>
        public static event EventHandler<TimeDoubleClickedEventArgs> TimeDoubleClicked;

        private static void OnTimeDoubleClicked(LoggingEventArgs item, Time time)
        {
            var args = new TimeDoubleClickedEventArgs
            {
                Item = item,
                Timestamp = time
            };
            TimeDoubleClicked?.Invoke(null, args);
        }
    }
}
