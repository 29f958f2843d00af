/*
 * Transition that applies outgoing and incoming styles and storyboards, found by key on a resource
 * element created once per type, and accepts null content on either side.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Transitionals;

namespace Screens.Controls.Transitions
{
	/// <summary>
	/// Represents the FadeInOut-Grow transition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FadeInOutGrowTransition : Transitionals.Transitions.StoryboardTransition
	{
		private static readonly FadeInOutGrowTransitionFrameworkElement _resources = new FadeInOutGrowTransitionFrameworkElement();

		static FadeInOutGrowTransition()
		{
			AcceptsNullContentProperty.OverrideMetadata(typeof(FadeInOutGrowTransition), new FrameworkPropertyMetadata(NullContentSupport.Both));
			IsNewContentTopmostProperty.OverrideMetadata(typeof(FadeInOutGrowTransition), new FrameworkPropertyMetadata(false));
		}
		public FadeInOutGrowTransition()
		{
			OldContentStyle = (Style)_resources.FindResource("OldContentStyle");
			OldContentStoryboard = (Storyboard)_resources.FindResource("OldContentStoryboard");
			NewContentStyle = (Style)_resources.FindResource("NewContentStyle");
			NewContentStoryboard = (Storyboard)_resources.FindResource("NewContentStoryboard");
		}
		/// <summary>
		/// Left empty, so a changed Duration is not copied into the storyboards; their timing comes
		/// from the resources.
		/// </summary>
		protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
		{
		}
	}
}
