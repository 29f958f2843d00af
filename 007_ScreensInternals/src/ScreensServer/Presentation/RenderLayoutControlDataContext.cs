/*
 * Exposes local, global and source objects plus a render manager as a bindable data context. Of
 * the setters, only Local's raises PropertyChanged, so bindings learn only of changes to Local.
 */
using System.ComponentModel;


using System.Runtime.CompilerServices;

namespace ScreensServer.Presentation
{
    public class RenderLayoutControlDataContext : INotifyPropertyChanged
    {
        private object _local;
        private object _globals;
        private object _sources;
        private RenderManager _renderManager;

        public object Local
        {
            get
            {
                return _local;
            }
            set
            {
                _local = value;
                // Raises the event on every assignment, even when the new value equals the old
                // one.
                NotifyPropertyChanged("Local");
            }
        }

        public object Globals
        {
            get
            {
                return _globals;
            }
            // No notification is raised here, so bindings are not told when Globals is reassigned.
            set
            {
                _globals = value;
            }
        }

        public object Sources
        {
            get
            {
                return _sources;
            }
            set
            {
                _sources = value;
            }
        }

        public RenderManager RenderManager
        {
            get { return _renderManager; }
            set { _renderManager = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

/// <summary>
/// Called without an argument, CallerMemberName supplies the calling member's name. The
/// null-conditional invoke does nothing when no handler is attached.
/// </summary>
public void NotifyPropertyChanged([CallerMemberName]string propertyName=null)
{
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
    }
}
