/*
 * Transition that plays two storyboards on the outgoing and incoming content; the storyboards and
 * their styles are looked up by key on a resource element. Before each run, the offsets are set
 * from Height. The outgoing content's last DoubleAnimation ends at minus Height, and the incoming
 * content's last one starts at plus Height.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Transitionals;

namespace Screens.Controls.Transitions
{
	/// <summary>
	/// Represents a bottom-top fade transition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BottomTopFadeTransition : Transitionals.Transitions.StoryboardTransition
	{
		/// <summary>
		/// Created once per type and used only as the source of the style and storyboard resources.
		/// </summary>
		private static readonly BottomTopFadeTransitionFrameworkElement _resources = new();
		public static readonly DependencyProperty HeightProperty;

		static BottomTopFadeTransition()
		{
			// Accepts null content on either side and keeps the new content from being marked
			// topmost.
			AcceptsNullContentProperty.OverrideMetadata(typeof(BottomTopFadeTransition), new FrameworkPropertyMetadata(NullContentSupport.Both));
			IsNewContentTopmostProperty.OverrideMetadata(typeof(BottomTopFadeTransition), new FrameworkPropertyMetadata(false));
			HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(BottomTopFadeTransition), new UIPropertyMetadata(896d));

		}
		public BottomTopFadeTransition()
		{
			OldContentStyle = (Style)_resources.FindResource("OldContentStyle");
			OldContentStoryboard = (Storyboard)_resources.FindResource("OldContentStoryboard");
			NewContentStyle = (Style)_resources.FindResource("NewContentStyle");
			NewContentStoryboard = (Storyboard)_resources.FindResource("NewContentStoryboard");
		}
		protected override void BeginTransition(Transitionals.Controls.TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
		{
			// Set before the base call, so the storyboards it starts use the current Height; with
			// the default of 896 the values are -896 and 896. Last throws if a storyboard holds no
			// DoubleAnimation.
			OldContentStoryboard!.Children.OfType<DoubleAnimation>().Last().To = -1d * Height;
			NewContentStoryboard!.Children.OfType<DoubleAnimation>().Last().From = Height;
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
