/*
 * Defines a storyboard transition whose styles and storyboards come from one shared resource
 * element created in the static constructor. Before each transition, the last DoubleAnimation of
 * each storyboard is set from Height. The old content ends at plus Height and the new content
 * starts at minus Height.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Transitionals;
using Transitionals.Controls;
using Transitionals.Transitions;

namespace Screens.Controls.Transitions;

[ComVisible(false)]
public class TopBottomFadeTransition : StoryboardTransition
{
    /// <summary>
    /// Shared by every instance; its resources supply the styles and storyboards that each
    /// constructor looks up.
    /// </summary>
    private static TopBottomFadeTransitionFrameworkElement _resources;
    public static readonly DependencyProperty HeightProperty;

    #region Constructors

    static TopBottomFadeTransition()
    {
        _resources = new TopBottomFadeTransitionFrameworkElement();

        // Null content is accepted on both the old and the new side, and new content is not placed
        // above the old.
        AcceptsNullContentProperty.OverrideMetadata(typeof(TopBottomFadeTransition), new FrameworkPropertyMetadata(NullContentSupport.Both));
        IsNewContentTopmostProperty.OverrideMetadata(typeof(TopBottomFadeTransition), new FrameworkPropertyMetadata(false));

        // Height defaults to 896 when it is not set.
        HeightProperty = DependencyProperty.Register(nameof(Height), typeof(double), typeof(TopBottomFadeTransition), new UIPropertyMetadata(896d));
    }

    public TopBottomFadeTransition()
    {
        OldContentStyle = (Style)_resources.FindResource("OldContentStyle");
        OldContentStoryboard = (Storyboard)_resources.FindResource("OldContentStoryboard");

        NewContentStyle = (Style)_resources.FindResource("NewContentStyle");
        NewContentStoryboard = (Storyboard)_resources.FindResource("NewContentStoryboard");
    }

    #endregion

    protected override void BeginTransition(TransitionElement transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
    {
        // Only the last DoubleAnimation in each storyboard changes; with Height 896 the old
        // content ends at 896 and the new content starts at -896.
        OldContentStoryboard.Children.OfType<DoubleAnimation>().Last().To = 1d * Height;
        NewContentStoryboard.Children.OfType<DoubleAnimation>().Last().From = -1d * Height;

        base.BeginTransition(transitionElement, oldContent, newContent);
    }

    /// <summary>
    /// Applies the new duration to both storyboards without calling the base method.
    /// </summary>
    protected override void OnDurationChanged(Duration oldDuration, Duration newDuration)
    {
        OldContentStoryboard.Duration = newDuration;
        NewContentStoryboard.Duration = newDuration;
    }

    #region Properties

    [Localizability(LocalizationCategory.CheckBox)]
    public double Height
    {
        get => (double)GetValue(HeightProperty);
        set => SetValue(HeightProperty, value);
    }

    #endregion
}
