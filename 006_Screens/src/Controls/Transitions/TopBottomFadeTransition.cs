/*
 * Transition that plays two storyboards, found by key on a shared resource element, on the
 * outgoing and incoming content. Before each run, the offsets are set from Height. The outgoing
 * content's last DoubleAnimation ends at plus Height, and the incoming content's last one starts
 * at minus Height.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Transitionals;

namespace Screens.Controls.Transitions
{
	/// <summary>
	/// Represents a top-bottom fade transition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class TopBottomFadeTransition : Transitionals.Transitions.StoryboardTransition
	{
		private static readonly TopBottomFadeTransitionFrameworkElement _resources = new();
		public static readonly DependencyProperty HeightProperty;

		static TopBottomFadeTransition()
		{
			AcceptsNullContentProperty.OverrideMetadata(typeof(TopBottomFadeTransition), new FrameworkPropertyMetadata(NullContentSupport.Both));
			IsNewContentTopmostProperty.OverrideMetadata(typeof(TopBottomFadeTransition), new FrameworkPropertyMetadata(false));
			// The transition's own Height property, with a default of 896, used only for those
			// offsets.
			HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(TopBottomFadeTransition), new UIPropertyMetadata(896d));
		}
		public TopBottomFadeTransition()
		{
			OldContentStyle = (Style)_resources.FindResource("OldContentStyle");
			OldContentStoryboard = (Storyboard)_resources.FindResource("OldContentStoryboard");
			NewContentStyle = (Style)_resources.FindResource("NewContentStyle");
			NewContentStoryboard = (Storyboard)_resources.FindResource("NewContentStoryboard");
		}
		protected override void BeginTransition(Transitionals.Controls.TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
		{
			// Set before the base call, so the storyboards it starts use the current Height; with
			// 896 the values are 896 and -896. Last throws if a storyboard holds no
			// DoubleAnimation.
			OldContentStoryboard!.Children.OfType<DoubleAnimation>().Last().To = Height;
			NewContentStoryboard!.Children.OfType<DoubleAnimation>().Last().From = -1d * Height;
			base.BeginTransition(transitionElement, oldContent, newContent);
		}
		protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
		{
			// Copies a new Duration into both storyboards.
			OldContentStoryboard!.Duration = newDuration;
			NewContentStoryboard!.Duration = newDuration;
		}
		[Localizability(LocalizationCategory.CheckBox)]
		public double Height
		{
			get { return (double)GetValue(HeightProperty); }
			set { SetValue(HeightProperty, value); }
		}
	}
}
