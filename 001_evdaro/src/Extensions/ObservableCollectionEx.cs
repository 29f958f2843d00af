/*
 * Observable collection whose change events can be paused. While SupressNotification is true, each
 * change only sets a pending flag. Setting it back to false raises one Reset event if anything
 * changed meanwhile. The constructor copies the given items into a new list.
 */
using System.Collections.Specialized;

namespace evdaro.Extensions
{
    public class ObservableCollectionEx<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        private bool _resetStatePending;
        private bool _supressNotification;

        public ObservableCollectionEx(IEnumerable<T> collection) : base(new List<T>(collection ?? throw new ArgumentNullException("collection")))
        {
        }

        public bool SupressNotification
        {
            get { return _supressNotification; }
            set
            {
                _supressNotification = value;

                if (!_supressNotification && _resetStatePending)
                {
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    _resetStatePending = false;
                }
            }
        }



        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (SupressNotification)
            {
                // Remembers that listeners missed a change, so the next unsuppression can raise
                // the Reset.
                _resetStatePending = true;
                return;
            }

            base.OnCollectionChanged(e);
        }
    }
}
