using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace evdaro.Wpf.Controls;

/// <summary>
/// Base of the icons: hosts the children a derived icon builds in InitializeStyleOverrides and
/// tells it when its foreground, or the foreground of its visual parent, changes.
/// </summary>
public abstract class IconElement : FrameworkElement
{
    public static readonly DependencyProperty ForegroundProperty =
        TextElement.ForegroundProperty.AddOwner(typeof(IconElement),
            new FrameworkPropertyMetadata(SystemColors.ControlTextBrush, FrameworkPropertyMetadataOptions.Inherits, OnForegroundChanged));

    private static readonly DependencyProperty VisualParentForegroundProperty =
        DependencyProperty.Register(nameof(VisualParentForeground), typeof(Brush), typeof(IconElement),
            new PropertyMetadata(null, OnVisualParentForegroundChanged));

    private Grid? _layoutRoot;

    /// <summary>
    /// True while the foreground is not set on the icon itself, so the visual parent's one is shown.
    /// </summary>
    private protected bool useVisualParentForeground;

    public Brush Foreground
    {
        get => (Brush)GetValue(ForegroundProperty);
        set => SetValue(ForegroundProperty, value);
    }

    protected Brush VisualParentForeground => (Brush)GetValue(VisualParentForegroundProperty);

    private protected UIElementCollection InternalChildren
    {
        get
        {
            EnsureLayoutRoot();
            return _layoutRoot!.Children;
        }
    }

    private protected abstract void InitializeStyleOverrides();

    private protected virtual void UpdateForegroundOverrides()
    {
    }

    private protected virtual void OnAdditionalForegroundPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var icon = (IconElement)d;
        icon.useVisualParentForeground = DependencyPropertyHelper.GetValueSource(icon, ForegroundProperty).BaseValueSource <= BaseValueSource.Inherited;
        icon.UpdateForegroundOverrides();
    }

    private static void OnVisualParentForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((IconElement)d).OnAdditionalForegroundPropertyChanged(e);
    }

    protected override void OnVisualParentChanged(DependencyObject oldParent)
    {
        base.OnVisualParentChanged(oldParent);
        useVisualParentForeground = DependencyPropertyHelper.GetValueSource(this, ForegroundProperty).BaseValueSource <= BaseValueSource.Inherited;
        if (VisualTreeHelper.GetParent(this) is { } parent)
            SetBinding(VisualParentForegroundProperty, new Binding { Path = new PropertyPath(TextElement.ForegroundProperty), Source = parent });
        else
            ClearValue(VisualParentForegroundProperty);
    }

    private void EnsureLayoutRoot()
    {
        if (_layoutRoot != null)
            return;
        _layoutRoot = new Grid { Background = Brushes.Transparent };
        AddVisualChild(_layoutRoot);
        InitializeStyleOverrides();
    }

    protected override int VisualChildrenCount => 1;

    protected override Visual GetVisualChild(int index)
    {
        EnsureLayoutRoot();
        return _layoutRoot!;
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        EnsureLayoutRoot();
        _layoutRoot!.Measure(availableSize);
        return _layoutRoot.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        EnsureLayoutRoot();
        _layoutRoot!.Arrange(new Rect(finalSize));
        return finalSize;
    }
}
