/*
 * Shows a source's latest result both as raw text and as a tree built from its converted Value.
 * The window takes the source as its data context once loaded. It refreshes on load, on the manual
 * button, and whenever auto-refresh becomes checked. A button on each tree node copies a binding
 * expression built from the source name and the node's path.
 */
using System.Windows;
using System.Windows.Controls;
using evdaro.Wpf.Extensions;

namespace ScreensInternals.Sources;

public partial class SourceResultWindow
{
    private readonly SourceBase _source;

    public SourceResultWindow(SourceBase source)
    {
        this.SetTheme();
        InitializeComponent();

        _source = source;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
        DataContext = _source;
        Refresh();
    }

    /// <summary>
    /// Refreshes only when the box ends up checked; unchecking does nothing.
    /// </summary>
    private void AutoRefreshChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (AutoRefreshCheckBox.IsChecked.GetValueOrDefault()) Refresh();
    }

    private void ManualRefresh(object sender, RoutedEventArgs e)
    {
        Refresh();
    }

    private void Refresh()
    {
        var result = _source.ResultBase;


        string text;
        // The raw text depends on the response type, and unknown types leave the window unchanged.
        switch (result)
        {
            case HttpSourceResponse httpSourceResponse:
                text = httpSourceResponse.ResponseString;
                break;

            case FileSourceResponse fileSourceResponse:
                text = fileSourceResponse.FileContent;
                break;

            case PortSourceResponse portSourceResponse:
                text = portSourceResponse.Line;
                break;

            default:
                return;
        }

        RawContentTextBlock.Text = text;
        var parent = TreeNode.CreateTree(result.Value);
        // Detaching the top-level nodes removes the "Root." prefix from every path, so key "temp"
        // has Path "temp".
        parent.Children.ForEach(c => c.Parent = null);


        ObjectTreeView.ItemsSource = parent.Children;
    }

    private void CopyBindingClick(object sender, RoutedEventArgs e)
    {
        var node = (sender as Button).DataContext as TreeNode;

        // For a source named Weather and node path "items.[0].name", the clipboard gets {Binding
        // Sources.Weather.Value.items.[0].name}.
        if (node == null) return;

        $"{{Binding Sources.{_source.BaseSettings.Name}.Value.{node.Path}}}".CopyToClipboard();
    }
}
