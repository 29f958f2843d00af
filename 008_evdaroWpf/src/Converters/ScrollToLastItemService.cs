/*
 * A ListBox behavior that keeps the view at the last item as items arrive, for as long as the
 * user's most recent scroll ended at the bottom. Once the ListBox is loaded, it finds the vertical
 * ScrollBar in the first ScrollViewer of the visual tree and the default collection view of
 * ItemsSource. Finished scrolls update isLastItemVisible, and every collection change scrolls to
 * the end only while that flag is set. OnDetaching unhooks the Scroll and CollectionChanged
 * handlers.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using evdaro.Wpf.Extensions;

namespace evdaro.Wpf.Converters
{
    public class ScrollToLastItemService : Behavior<ListBox>
    {
        private ICollectionView dataView;
        private ScrollBar verticalScrollBar;
        /// <summary>
        /// Starts true so that items added before any user scroll still keep the list following its
        /// end.
        /// </summary>
        private bool isLastItemVisible = true;
        protected override void OnAttached()
        {
            ListBox listBox = this.AssociatedObject;
            if (listBox != null)
            {
                // The ScrollViewer and ScrollBar exist only once the template has been applied, so
                // an unloaded ListBox waits for Loaded.
                if (listBox.IsLoaded)
                {
                    AttachedObject_Loaded(listBox, null);
                }
                else
                {

                    listBox.Loaded += AttachedObject_Loaded;
                }
            }
            base.OnAttached();
        }

        private void AttachedObject_Loaded(object sender, RoutedEventArgs e)
        {
            var listBox = this.AssociatedObject;

            // The visual tree must contain a ScrollViewer with a vertical ScrollBar; First throws
            // if either is missing.
            var scrollbars = listBox.FindVisualChildren<ScrollViewer>().First().FindVisualChildren<ScrollBar>().ToList();

            this.verticalScrollBar = scrollbars.First(a => a.Orientation == Orientation.Vertical);
            this.verticalScrollBar.Scroll += VerticalScrollBar_Scroll;

            // With a null ItemsSource there is no view, so no handler is hooked and new items
            // never trigger scrolling.
            this.dataView = CollectionViewSource.GetDefaultView(listBox.ItemsSource);
            if (dataView != null)
                this.dataView.CollectionChanged += DataView_CollectionChanged;
        }


        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Intermediate drag and step events are ignored, so the flag reflects only where the
            // user finally let go.
            if (e.ScrollEventType != ScrollEventType.EndScroll) return;

            var scrollBar = sender as ScrollBar;
            if (scrollBar == null) return;

            //this is "our" scrollbar, so the event originated from here
            if (e.NewValue >= scrollBar.Maximum)// value >= max can only occur when scrolling to the end
            {
                this.isLastItemVisible = true;
                return;
            }

            //the last movement was not to the end => the last item is not visible
            this.isLastItemVisible = false;
        }
        private void DataView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every kind of change (add, remove, reset) scrolls while the flag is set, so a
            // removal also jumps to the end.
            if (this.isLastItemVisible)
            {
                ScrollToLastItem();
            }
        }
        protected override void OnDetaching()
        {
            if (verticalScrollBar != null)
            {
                this.verticalScrollBar.Scroll -= VerticalScrollBar_Scroll;
            }

            if (this.dataView != null)
            {
                this.dataView.CollectionChanged -= DataView_CollectionChanged;
            }
            base.OnDetaching();
        }
        public void ScrollToItem(object item)
        {
            ListBox listBox = this.AssociatedObject;
            if (listBox != null)
            {
                listBox.ScrollIntoView(item);
            }
        }
        public void ScrollToLastItem()
        {
            ListBox listBox = this.AssociatedObject;
            if (listBox != null)
            {
                // An empty list, or a null last item, leaves the scroll position unchanged.
                object lastItem = listBox.Items.Count > 0 ? listBox.Items[listBox.Items.Count - 1] : null;
                if (lastItem != null)
                {
                    ScrollToItem(lastItem);
                }
            }
        }
    }
}
