
/*
 * Holds the choices for a hostnames window: the selected host and two display filters, with
 * localhost shown by default. Only SelectedHost raises a change notification, so bound views
 * follow that property when it is set.
 */
namespace evdaro.Wpf.Windows
{
    public class HostnamesWindowSettings : NotifyPropertyChanged
    {
        private string? _SelectedHost;
        private bool _ShowLocalhost = true;
        private bool _ShowBroadcastAddresses;

        public string? SelectedHost
        {
            get => _SelectedHost;
            set
            {
                _SelectedHost = value;
                OnPropertyChanged(nameof(SelectedHost));
            }
        }

        public bool ShowLocalhost
        {
            get => _ShowLocalhost;
            set => _ShowLocalhost = value;
        }

        public bool ShowBroadcastAddresses
        {
            get => _ShowBroadcastAddresses;
            set => _ShowBroadcastAddresses = value;
        }
    }
}
