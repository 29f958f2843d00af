// Stand-in for the Transitionals library (not served by a registry): storyboard-driven transitions, the fade, fade-and-grow and translate ones among them.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Transitionals.Controls;

namespace Transitionals.Transitions
{
    /// <summary>
    /// Styles each presenter and runs one storyboard on the old and one on the new content; the
    /// transition ends when both storyboards have completed.
    /// </summary>
    public class StoryboardTransition : Transition
    {
        public Style? OldContentStyle { get; set; }
        public Storyboard? OldContentStoryboard { get; set; }
        public Style? NewContentStyle { get; set; }
        public Storyboard? NewContentStoryboard { get; set; }

        protected internal override void BeginTransition(TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            if (OldContentStyle != null)
                oldContent.Style = OldContentStyle;
            if (NewContentStyle != null)
                newContent.Style = NewContentStyle;
            // A transform that a style sets is frozen; the storyboards animate a copy of their own.
            if (oldContent.RenderTransform.IsFrozen)
                oldContent.RenderTransform = oldContent.RenderTransform.Clone();
            if (newContent.RenderTransform.IsFrozen)
                newContent.RenderTransform = newContent.RenderTransform.Clone();

            // Copies are started, so a later change to the shared storyboards can't touch a
            // running transition.
            var oldStoryboard = OldContentStoryboard?.Clone();
            var newStoryboard = NewContentStoryboard?.Clone();
            int pending = (oldStoryboard != null ? 1 : 0) + (newStoryboard != null ? 1 : 0);
            if (pending == 0)
            {
                EndTransition(transitionElement, oldContent, newContent);
                return;
            }

            EventHandler completed = (s, e) =>
            {
                if (--pending == 0)
                    EndTransition(transitionElement, oldContent, newContent);
            };
            if (oldStoryboard != null)
            {
                oldStoryboard.Completed += completed;
                oldStoryboard.Begin(oldContent);
            }
            if (newStoryboard != null)
            {
                newStoryboard.Completed += completed;
                newStoryboard.Begin(newContent);
            }
        }

        /// <summary>
        /// A storyboard holding one DoubleAnimation per property path, each running over Duration.
        /// </summary>
        internal Storyboard CreateStoryboard(params (string Path, double From, double To)[] animations)
        {
            var storyboard = new Storyboard();
            foreach (var (path, from, to) in animations)
            {
                var animation = new DoubleAnimation(from, to, Duration);
                Storyboard.SetTargetProperty(animation, new PropertyPath(path));
                storyboard.Children.Add(animation);
            }
            return storyboard;
        }

        internal void SetAnimationDuration(Duration duration)
        {
            foreach (var storyboard in new[] { OldContentStoryboard, NewContentStoryboard })
                if (storyboard != null)
                    foreach (var child in storyboard.Children)
                        child.Duration = duration;
        }
    }

    /// <summary>
    /// The old content fades out while the new content fades in.
    /// </summary>
    public class FadeTransition : StoryboardTransition
    {
        public FadeTransition()
        {
            OldContentStoryboard = CreateStoryboard(("Opacity", 1d, 0d));
            NewContentStoryboard = CreateStoryboard(("Opacity", 0d, 1d));
        }

        protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
        {
            SetAnimationDuration(newDuration);
        }
    }

    /// <summary>
    /// The old content fades out while the new content fades in and grows from its centre to full
    /// size.
    /// </summary>
    public class FadeAndGrowTransition : StoryboardTransition
    {
        public FadeAndGrowTransition()
        {
            OldContentStoryboard = CreateStoryboard(("Opacity", 1d, 0d));
            NewContentStoryboard = CreateStoryboard(("Opacity", 0d, 1d),
                ("(UIElement.RenderTransform).(ScaleTransform.ScaleX)", 0d, 1d),
                ("(UIElement.RenderTransform).(ScaleTransform.ScaleY)", 0d, 1d));
        }

        protected internal override void BeginTransition(TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            newContent.RenderTransformOrigin = new Point(0.5, 0.5);
            newContent.RenderTransform = new ScaleTransform(0, 0);
            base.BeginTransition(transitionElement, oldContent, newContent);
        }

        protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
        {
            SetAnimationDuration(newDuration);
        }
    }

    /// <summary>
    /// Both contents move by the offset from StartPoint to EndPoint: the old content from StartPoint
    /// to EndPoint while it fades out, the new content from the same distance behind StartPoint
    /// into StartPoint.
    /// </summary>
    public class TranslateTransition : StoryboardTransition
    {
        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        protected internal override void BeginTransition(TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            var start = StartPoint;
            var offset = EndPoint - start;
            OldContentStoryboard = CreateStoryboard(("Opacity", 1d, 0d),
                ("(UIElement.RenderTransform).(TranslateTransform.X)", start.X, start.X + offset.X),
                ("(UIElement.RenderTransform).(TranslateTransform.Y)", start.Y, start.Y + offset.Y));
            NewContentStoryboard = CreateStoryboard(
                ("(UIElement.RenderTransform).(TranslateTransform.X)", start.X - offset.X, start.X),
                ("(UIElement.RenderTransform).(TranslateTransform.Y)", start.Y - offset.Y, start.Y));
            oldContent.RenderTransform = new TranslateTransform();
            newContent.RenderTransform = new TranslateTransform();
            base.BeginTransition(transitionElement, oldContent, newContent);
        }
    }
}
