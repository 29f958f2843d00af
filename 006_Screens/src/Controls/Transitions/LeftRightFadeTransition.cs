/*
 * Transition that plays two storyboards, found by key on a shared resource element, on the
 * outgoing and incoming content. Before each run, the offsets are set from Width. The outgoing
 * content's last DoubleAnimation ends at plus Width, and the incoming content's last one starts at
 * minus Width.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Transitionals;

namespace Screens.Controls.Transitions
{
	/// <summary>
	/// Represents a left - right fade transition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class LeftRightFadeTransition : Transitionals.Transitions.StoryboardTransition
	{
		private static readonly LeftRightFadeTransitionFrameworkElement _resources = new();
		public static readonly DependencyProperty WidthProperty;

		static LeftRightFadeTransition()
		{
			AcceptsNullContentProperty.OverrideMetadata(typeof(LeftRightFadeTransition), new FrameworkPropertyMetadata(NullContentSupport.Both));
			IsNewContentTopmostProperty.OverrideMetadata(typeof(LeftRightFadeTransition), new FrameworkPropertyMetadata(false));
			// The transition's own Width property, with a default of 384, used only for those
			// offsets.
			WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(LeftRightFadeTransition), new UIPropertyMetadata(384d));

		}
		public LeftRightFadeTransition()
		{
			OldContentStyle = (Style)_resources.FindResource("OldContentStyle");
			OldContentStoryboard = (Storyboard)_resources.FindResource("OldContentStoryboard");
			NewContentStyle = (Style)_resources.FindResource("NewContentStyle");
			NewContentStoryboard = (Storyboard)_resources.FindResource("NewContentStoryboard");
		}
		protected override void BeginTransition(Transitionals.Controls.TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
		{
			// Set before the base call, so the storyboards it starts use the current Width; with
			// 384 the values are 384 and -384. Last throws if a storyboard holds no
			// DoubleAnimation.
			OldContentStoryboard!.Children.OfType<DoubleAnimation>().Last().To = Width;
			NewContentStoryboard!.Children.OfType<DoubleAnimation>().Last().From = -1d * Width;
			base.BeginTransition(transitionElement, oldContent, newContent);
		}
		protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
		{
			// Copies a new Duration into both storyboards.
			OldContentStoryboard!.Duration = newDuration;
			NewContentStoryboard!.Duration = newDuration;
		}
		[Localizability(LocalizationCategory.CheckBox)]
		public double Width
		{
			get { return (double)GetValue(WidthProperty); }
			set { SetValue(WidthProperty, value); }
		}
	}
}
