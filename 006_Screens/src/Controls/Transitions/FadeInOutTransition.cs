/*
 * Fade transition whose styles and storyboards are found by key on a resource element created once
 * per type. An extra constructor sets Duration directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Transitionals;

namespace Screens.Controls.Transitions
{
	/// <summary>
	/// Represents the FadeInOut transition.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FadeInOutTransition : Transitionals.Transitions.StoryboardTransition
	{
		private static readonly FadeInOutTransitionFrameworkElement _resources = new FadeInOutTransitionFrameworkElement();

		static FadeInOutTransition()
		{
			AcceptsNullContentProperty.OverrideMetadata(typeof(FadeInOutTransition), new FrameworkPropertyMetadata(NullContentSupport.Both));
			IsNewContentTopmostProperty.OverrideMetadata(typeof(FadeInOutTransition), new FrameworkPropertyMetadata(false));
		}
		/// <summary>
		/// Chains to the parameterless constructor first, so the styles and storyboards are
		/// assigned before Duration is set.
		/// </summary>
		public FadeInOutTransition(TimeSpan duration) : this()
		{
			Duration = duration;
		}
		public FadeInOutTransition()
		{
			OldContentStyle = (Style)_resources.FindResource("OldContentStyle");
			OldContentStoryboard = (Storyboard)_resources.FindResource("OldContentStoryboard");
			NewContentStyle = (Style)_resources.FindResource("NewContentStyle");
			NewContentStoryboard = (Storyboard)_resources.FindResource("NewContentStoryboard");
		}
		/// <summary>
		/// Left empty, so Duration is not copied into the storyboards here; their timing comes from
		/// the resources.
		/// </summary>
		protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
		{
		}
		/// <summary>
		/// Only forwards to the base implementation, without changing any animation values.
		/// </summary>
		protected override void BeginTransition(Transitionals.Controls.TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
		{
			base.BeginTransition(transitionElement, oldContent, newContent);
		}
	}
}
