/*
 * Shows the system time, the competition Clock and the offsets between them, refreshed by a
 * DispatcherTimer every 0.1 seconds, and offers buttons to set, reset or internet-sync Clock.
 * While loaded, the control registers itself in the static Instance, so other code can reach
 * OnImpulseOrPassingReceived. That method either syncs Clock once to an incoming time or reports
 * how far the incoming time is from Clock.
 */
using evdaro.Competition;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace evdaro.Wpf.UserControls
{
    /// <summary>
    /// Interaction logic for SyncUserControl.xaml
    /// </summary>
    public partial class SyncUserControl : UserControl
    {
        private DispatcherTimer _Timer;
        public static SyncUserControl? Instance { get; private set; }
        private DateTime _LastUpdateForInternetDelay;

        public SyncUserControl()
        {
            InitializeComponent();

            _Timer = new DispatcherTimer();
            _Timer.Interval = TimeSpan.FromSeconds(0.1);
            _Timer.Tick += _Timer_Tick;

            // Runs one tick right away so the text blocks are filled before the timer starts on
            // Loaded.
            _Timer_Tick(null, null);
        }

        #region User control

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SyncUserControl.Instance = this;

            _Timer.Start();
        }

        private async void _Timer_Tick(object? sender, EventArgs? e)
        {
            DateTime timeNow = DateTime.Now;

            SystemClockTextBlock.Text = timeNow.ToString("HH:mm:ss.f");
            var internetTime = Clock.DateTimeNow;
            ProcessClockTextBlock.Text = internetTime.ToString("HH:mm:ss.f");
            LocalSyncPanel.Visibility = Clock.IsLocallySynced ? Visibility.Visible : Visibility.Collapsed;

            // _LastUpdateForInternetDelay starts at DateTime.MinValue, so the first tick always
            // queries. After that a query runs about every 5 seconds: one made at 12:00:00.0 is
            // followed by the first tick at or after 12:00:05.0.
            var delayFromInternetTime = internetTime.Subtract(_LastUpdateForInternetDelay);
            if (delayFromInternetTime.TotalSeconds >= 5)
            {
                // Stamped before the await so that ticks arriving while the request is pending do
                // not start more requests.
                _LastUpdateForInternetDelay = timeNow;
                TimeSpan? delay = await GetTimeDifferenceToInternetTime();
                // A null result leaves the text block empty. The backslashes escape the
                // separators, which TimeSpan custom formats require.
                DiffToInternetTimeTextBlock.Text = delay?.ToString("hh\\:mm\\:ss\\.f");
            }

            DiffToLocalTimeTextBlock.Text = Clock.GetTimeDifferenceToCurrentTime(Time.FromDateTime(timeNow)).ToDifferenceString();
        }

        private async Task<TimeSpan?> GetTimeDifferenceToInternetTime()
        {
            var time  = await Clock.GetTimeFromInternetAsync();
            // If the lookup returns null, the subtraction gives null instead of throwing.
            return (time - DateTimeOffset.Now);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SyncUserControl.Instance = null;

            _Timer.Stop();
        }

        #endregion

        #region Software clock synchronization

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Environment.SyncWindows();
        }

        private async void SyncFromInternetButton_Click(object sender, RoutedEventArgs e)
        {
            var time = await Clock.GetTimeFromInternetAsync();
            if (time is not null)
            {
                // The result is converted to local time and only its DateTime part is passed, so
                // Clock receives local wall-clock time.
                time = time?.ToLocalTime();
                Clock.Set(time!.Value.DateTime);
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            Clock.Reset();
        }

        #endregion

        #region Impulse synchronization

        private void SyncToImpulseCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SyncToImpulseTextBlock.Text = "Waiting for impulse or passing...";
        }

        public void OnImpulseOrPassingReceived(Time time)
        {
            // A checked box means a one-shot sync: Clock is set to the received time and the box
            // is cleared, so later impulses only report differences.
            if (SyncToImpulseCheckBox.IsChecked ?? false)
            {
                Clock.Set(time);
                SyncToImpulseTextBlock.Text = $"Synced to {time.ToTimeOfDayString()}.";
                SyncToImpulseCheckBox.IsChecked = false;
            }
            else
            {
                var ourTime = evdaro.Competition.Clock.Now;
                var diff = time.Subtract(ourTime);
                SyncToImpulseTextBlock.Text = $"Impulse vs. software clock: {diff.ToDifferenceString()}";
            }
        }

        #endregion

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
