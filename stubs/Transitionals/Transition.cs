// Stand-in for the Transitionals library (not served by a registry): the transition base class with the members the layout code uses.
using System.Windows;
using System.Windows.Controls;
using Transitionals.Controls;

namespace Transitionals
{
    /// <summary>
    /// Which of the two contents of a transition may be null for the transition to run.
    /// </summary>
    public enum NullContentSupport
    {
        New,
        Both
    }

    /// <summary>
    /// Animates the change from old to new content inside a TransitionElement. The element hands
    /// in one presenter per content; the transition calls EndTransition once it is done.
    /// </summary>
    public abstract class Transition : DependencyObject
    {
        public static readonly DependencyProperty AcceptsNullContentProperty =
            DependencyProperty.Register("AcceptsNullContent", typeof(NullContentSupport), typeof(Transition), new FrameworkPropertyMetadata(NullContentSupport.New));

        public static readonly DependencyProperty IsNewContentTopmostProperty =
            DependencyProperty.Register("IsNewContentTopmost", typeof(bool), typeof(Transition), new FrameworkPropertyMetadata(true));

        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(Duration), typeof(Transition),
                new FrameworkPropertyMetadata(new Duration(System.TimeSpan.FromSeconds(0.3)),
                    (d, e) => ((Transition)d).OnDurationChanged((Duration)e.OldValue, (Duration)e.NewValue)));

        public NullContentSupport AcceptsNullContent
        {
            get { return (NullContentSupport)GetValue(AcceptsNullContentProperty); }
            set { SetValue(AcceptsNullContentProperty, value); }
        }

        public bool IsNewContentTopmost
        {
            get { return (bool)GetValue(IsNewContentTopmostProperty); }
            set { SetValue(IsNewContentTopmostProperty, value); }
        }

        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        protected virtual void OnDurationChanged(Duration oldDuration, Duration newDuration)
        {
        }

        /// <summary>
        /// True when a null on either side is allowed by AcceptsNullContent; a null new content always is.
        /// </summary>
        internal bool IsNullContentAccepted(object oldContent, object newContent)
        {
            return oldContent != null || AcceptsNullContent == NullContentSupport.Both;
        }

        /// <summary>
        /// Without animation of its own a transition ends at once.
        /// </summary>
        protected internal virtual void BeginTransition(TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            EndTransition(transitionElement, oldContent, newContent);
        }

        protected void EndTransition(TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            transitionElement.OnTransitionCompleted(oldContent);
        }
    }
}
