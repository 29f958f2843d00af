namespace Screens.Controls.Transitions
{
	/// <summary>
	/// Represents a FadeInOutTransitionFrameworkElement FrameworkElement.
	/// This allows using the Style.Resources property for storing Storyboards instead of putting them in Style.Setters property.
	/// Storyboards in Style.Setters property can sometimes lead to problems where they'll unexpectedly reapply when parent Style is reapplied,
	/// and thus restart themselves.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class FadeInOutTransitionFrameworkElement
	{
		/// <summary>
		/// Loads the XAML resources that the transition looks up by key.
		/// </summary>
		public FadeInOutTransitionFrameworkElement()
		{
			InitializeComponent();
		}
	}
}
