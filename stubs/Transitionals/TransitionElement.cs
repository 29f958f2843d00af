// Stand-in for the Transitionals library (not served by a registry): the content control that swaps its content through a transition.
using System.Windows;
using System.Windows.Controls;

namespace Transitionals.Controls
{
    public delegate void TransitionEventHandler(object sender, TransitionEventArgs e);

    public class TransitionEventArgs : RoutedEventArgs
    {
        public TransitionEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }

    /// <summary>
    /// Shows its Content through a presenter in a grid. When Content changes while transitions are
    /// enabled, the old presenter stays until the transition has moved the new one in.
    /// TransitionBeginning and TransitionEnded bubble, so an outer element hears an inner one.
    /// </summary>
    public class TransitionElement : ContentControl
    {
        public static readonly DependencyProperty TransitionProperty =
            DependencyProperty.Register("Transition", typeof(Transition), typeof(TransitionElement), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty TransitionsEnabledProperty =
            DependencyProperty.Register("TransitionsEnabled", typeof(bool), typeof(TransitionElement), new FrameworkPropertyMetadata(true));

        public static readonly RoutedEvent TransitionBeginningEvent =
            EventManager.RegisterRoutedEvent("TransitionBeginning", RoutingStrategy.Bubble, typeof(TransitionEventHandler), typeof(TransitionElement));

        public static readonly RoutedEvent TransitionEndedEvent =
            EventManager.RegisterRoutedEvent("TransitionEnded", RoutingStrategy.Bubble, typeof(TransitionEventHandler), typeof(TransitionElement));

        private readonly Grid _host = new Grid();
        private ContentPresenter _currentPresenter;

        static TransitionElement()
        {
            // The template is the default value, not a local one, so a layout saved from the
            // designer doesn't carry it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TransitionElement), new FrameworkPropertyMetadata(typeof(TransitionElement)));
            TemplateProperty.OverrideMetadata(typeof(TransitionElement), new FrameworkPropertyMetadata(new ControlTemplate(typeof(TransitionElement))
            {
                VisualTree = new FrameworkElementFactory(typeof(Border), "PART_Host")
            }));
        }

        public TransitionElement()
        {
            _currentPresenter = new ContentPresenter();
            _host.Children.Add(_currentPresenter);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template's border holds the grid with the content presenters.
            if (_host.Parent is Border oldHost)
                oldHost.Child = null;
            if (GetTemplateChild("PART_Host") is Border host)
                host.Child = _host;
        }

        public Transition Transition
        {
            get { return (Transition)GetValue(TransitionProperty); }
            set { SetValue(TransitionProperty, value); }
        }

        public bool TransitionsEnabled
        {
            get { return (bool)GetValue(TransitionsEnabledProperty); }
            set { SetValue(TransitionsEnabledProperty, value); }
        }

        public event TransitionEventHandler TransitionBeginning
        {
            add { AddHandler(TransitionBeginningEvent, value); }
            remove { RemoveHandler(TransitionBeginningEvent, value); }
        }

        public event TransitionEventHandler TransitionEnded
        {
            add { AddHandler(TransitionEndedEvent, value); }
            remove { RemoveHandler(TransitionEndedEvent, value); }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            var transition = Transition;
            if (!TransitionsEnabled || transition == null || !transition.IsNullContentAccepted(oldContent, newContent))
            {
                // No transition: the new content replaces the old one at once.
                foreach (ContentPresenter presenter in _host.Children)
                    presenter.Content = null;
                _host.Children.Clear();
                _currentPresenter = new ContentPresenter { Content = newContent };
                _host.Children.Add(_currentPresenter);
                return;
            }

            // A transition still running is cut short: only the presenter showing the old content
            // takes part in the next one.
            var oldPresenter = _currentPresenter;
            for (int i = _host.Children.Count - 1; i >= 0; i--)
            {
                if (_host.Children[i] is ContentPresenter presenter && presenter != oldPresenter)
                {
                    _host.Children.RemoveAt(i);
                    presenter.Content = null;
                }
            }

            var newPresenter = new ContentPresenter { Content = newContent };
            if (transition.IsNewContentTopmost)
                _host.Children.Add(newPresenter);
            else
                _host.Children.Insert(0, newPresenter);
            _currentPresenter = newPresenter;

            RaiseEvent(new TransitionEventArgs(TransitionBeginningEvent, this));
            transition.BeginTransition(this, oldPresenter, newPresenter);
        }

        /// <summary>
        /// Called by the transition: the old presenter leaves, the new one keeps showing Content.
        /// </summary>
        internal void OnTransitionCompleted(ContentPresenter oldContent)
        {
            if (oldContent != _currentPresenter)
            {
                _host.Children.Remove(oldContent);
                oldContent.Content = null;
            }
            RaiseEvent(new TransitionEventArgs(TransitionEndedEvent, this));
        }
    }
}
