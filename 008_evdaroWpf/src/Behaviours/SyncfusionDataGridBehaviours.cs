/*
 * Makes a Syncfusion SfDataGrid restore its vertical scroll position when its ItemsSource is
 * replaced. Two attached properties, an enum status and a two-way bool, mirror each other. Turning
 * either one on subscribes the grid's ItemsSourceChanged event, waiting until the grid has loaded,
 * and turning it off runs a stored unhook action. The first ItemsSourceChanged records the grid's
 * visual container and starts saving the scroll bar value on every scroll change. Each later one
 * writes the saved value back and re-measures the container.
 */
namespace evdaro.Wpf.Behaviours;
using System;
using System.Windows;
using Syncfusion.UI.Xaml.Grid.Helpers;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.Grid;

public class SyncfusionDataGridBehaviours
{
    public enum StatusType
    {
        NotKeepPosition,
        KeepPosition
    }

    public static readonly DependencyProperty KeepScrollPositionStatusProperty =
        DependencyProperty.RegisterAttached("KeepScrollPositionStatus", typeof(StatusType), typeof(SyncfusionDataGridBehaviours),
            new PropertyMetadata(StatusType.NotKeepPosition, (d, e) =>
            {
                if (d is not DependencyObject dependencyObject) return;

                if (e.NewValue is not StatusType eStatus) return;

                // Only the two named values map to a bool; any other number cast to StatusType
                // gives null, leaves the bool alone and matches neither case below.
                bool? bIsKeepScrollPosition = eStatus switch
                {
                    StatusType.NotKeepPosition => false,
                    StatusType.KeepPosition => true,
                    _ => null
                };

                // The bool is kept in step here. A dependency property callback runs only when the
                // value changes, so when the bool's callback sets the status to the value it
                // already has, the calls do not loop.
                if (bIsKeepScrollPosition.HasValue)
                {
                    SetKeepScrollPosition(dependencyObject, bIsKeepScrollPosition.Value);
                }

                switch (eStatus)
                {
                    case StatusType.NotKeepPosition:
                        Reset(dependencyObject);
                        break;
                    case StatusType.KeepPosition:
                        HookKeepScrollPosition(dependencyObject);
                        break;
                }
            }));

    public static StatusType GetKeepScrollPositionStatus(DependencyObject obj)
    {
        return (StatusType)obj.GetValue(KeepScrollPositionStatusProperty);
    }

    public static void SetKeepScrollPositionStatus(DependencyObject obj, StatusType value)
    {
        obj.SetValue(KeepScrollPositionStatusProperty, value);
    }

    public static readonly DependencyProperty KeepScrollPositionProperty =
        DependencyProperty.RegisterAttached("KeepScrollPosition", typeof(bool), typeof(SyncfusionDataGridBehaviours),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                if (d is not DependencyObject dependencyObject) return;

                if (e.NewValue is not bool bIsKeepScrollPosition) return;

                if (bIsKeepScrollPosition)
                {
                    SetKeepScrollPositionStatus(dependencyObject, StatusType.KeepPosition);
                    return;
                }

                // Setting false turns the status off only when it was on, so a status value
                // outside the enum is left as set.
                if (GetKeepScrollPositionStatus(dependencyObject) == StatusType.KeepPosition)
                {
                    SetKeepScrollPositionStatus(dependencyObject, StatusType.NotKeepPosition);
                }
            }));

    public static bool GetKeepScrollPosition(DependencyObject obj)
    {
        return (bool)obj.GetValue(KeepScrollPositionProperty);
    }

    public static void SetKeepScrollPosition(DependencyObject obj, bool value)
    {
        obj.SetValue(KeepScrollPositionProperty, value);
    }

    /// <summary>
    /// Holds the closure that removes whichever subscription was made last, either Loaded or
    /// ItemsSourceChanged, so Reset can undo it without knowing which one.
    /// </summary>
    static readonly DependencyProperty UnhookActionProperty =
        DependencyProperty.RegisterAttached("UnhookAction", typeof(Action), typeof(SyncfusionDataGridBehaviours),
            new PropertyMetadata(null));

    static Action? GetUnhookAction(DependencyObject obj) => (Action?)obj.GetValue(UnhookActionProperty);

    static void SetUnhookAction(DependencyObject obj, Action? value) => obj.SetValue(UnhookActionProperty, value);

    private static void GridLoad(object? sender, RoutedEventArgs e)
    {
        if (sender is SfDataGrid sfDataGrid)
        {
            // Unsubscribing first makes this handler run once; HookKeepScrollPosition then sees
            // IsLoaded as true and takes the ItemsSourceChanged path.
            sfDataGrid.Loaded -= GridLoad;
            HookKeepScrollPosition(sfDataGrid);
        }
    }

    private static void HookKeepScrollPosition(DependencyObject obj)
    {
        if (obj is not SfDataGrid sfDataGrid)
        {
            return;
        }

        if (!sfDataGrid.IsLoaded)
        {
            // The remove-then-add pair keeps a repeated hook from subscribing twice.
            sfDataGrid.Loaded -= GridLoad;
            sfDataGrid.Loaded += GridLoad;
            SetUnhookAction(sfDataGrid, () => sfDataGrid.Loaded -= GridLoad);
            return;
        }

        sfDataGrid.ItemsSourceChanged -= ItemsSourceChanged;
        sfDataGrid.ItemsSourceChanged += ItemsSourceChanged;
        // This replaces any stored Loaded unhook action, so Reset now removes the
        // ItemsSourceChanged handler instead.
        SetUnhookAction(sfDataGrid, () => sfDataGrid.ItemsSourceChanged -= ItemsSourceChanged);
    }

    private static void ItemsSourceChanged(object? sender, GridItemsSourceChangedEventArgs e)
    {
        if (sender is not SfDataGrid sfDataGrid) return;

        var visualContainer = sfDataGrid.GetVisualContainer();
        // The container and the saved value are stored on each grid, so every grid keeps its own
        // saved position.
        if (sfDataGrid.GetValue(TrackedContainerProperty) == null)
        {
            // The first call only starts tracking and returns, so no position is restored on the
            // first source change.
            sfDataGrid.SetValue(TrackedContainerProperty, visualContainer);

            // Every scroll change writes the current scroll bar value into SavedScrollValue on
            // this grid.
            visualContainer.ScrollRows.Changed += (_, _) => { sfDataGrid.SetValue(SavedScrollValueProperty, visualContainer.ScrollRows.ScrollBar.Value); };

            return;
        }

        // Writes the last saved value back; the default of 0 applies if no scroll change has been
        // seen yet.
        visualContainer.ScrollRows.ScrollBar.Value = (double)sfDataGrid.GetValue(SavedScrollValueProperty);

        // Invalidates the container's measure info so it lays out again with the restored scroll
        // value.
        visualContainer.InvalidateMeasureInfo();
    }

    static readonly DependencyProperty TrackedContainerProperty =
        DependencyProperty.RegisterAttached("TrackedContainer", typeof(VisualContainer), typeof(SyncfusionDataGridBehaviours),
            new PropertyMetadata(null));

    static readonly DependencyProperty SavedScrollValueProperty =
        DependencyProperty.RegisterAttached("SavedScrollValue", typeof(double), typeof(SyncfusionDataGridBehaviours),
            new PropertyMetadata(0d));

    private static void Reset(DependencyObject obj)
    {
        var action = GetUnhookAction(obj);
        // The action is cleared before it is invoked, so a second Reset, or one with nothing
        // hooked, does nothing.
        SetUnhookAction(obj, null);
        action?.Invoke();
    }
}
