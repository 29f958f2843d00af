/*
 * Pages through an item list on screen, showing ItemsVisible slots at a time and moving to the
 * next page on each tick of a DispatcherTimer. StartScroll builds an ItemsControl with one Grid
 * per slot and renders the first page. Each tick advances _currentPageIndex, and RefreshView swaps
 * each slot's content, fading old controls out and new ones in with a per-slot stagger. New lists
 * arrive through the Items property and SetNewItems, which applies them at once or holds them
 * until the next page or the end of a full cycle, depending on the delay and position mode
 * properties. When the last page is shown, the cycle counts as finished; the following tick raises
 * Finished and takes up any list held for that point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using evdaro.Wpf.Extensions;
using Screens.Controls.Extensions;

namespace Screens.Controls;

/// <summary>
/// A ContentControl whose Content is replaced by a generated ItemsControl each time scrolling
/// starts, so anything assigned to Content is overwritten.
/// </summary>
public class ItemsElement : ContentControl, IScreensElement {
    /// <summary>
    /// Chooses when a new list takes effect in SetNewItems: immediately, on the next timer tick, or
    /// on the tick after the last page has been shown.
    /// </summary>
    public enum DataChangedDelayModes {
        Now = 0,
        AfterCurrentPage = 1,
        AfterLastPage = 2,
    }
    /// <summary>
    /// Chooses whether applying a new list keeps the current page index (reset to 0 only if it no
    /// longer exists) or restarts from page 0.
    /// </summary>
    public enum DataChangedPositionModes {
        KeepPosition = 0,
        StartFromBeginning = 1,
    }
    /// <summary>
    /// Non-null only while paging is running; ScrollEnabled reads its state from this field.
    /// </summary>
    DispatcherTimer _tmr;
    /// <summary>
    /// Number of pages for _currentItems, recomputed by ApplyItems; zero when the list is empty.
    /// </summary>
    int _countPages;
    /// <summary>
    /// One Grid per visible slot, used as the ItemsSource of _itemsControl; slot i always shows
    /// item i of the current page.
    /// </summary>
    List<Grid> _itemContainers;
    /// <summary>
    /// Zero-based page shown in the slots; page p covers items p*ItemsVisible up to
    /// (p+1)*ItemsVisible-1.
    /// </summary>
    int _currentPageIndex;
    /// <summary>
    /// Number of completed cycles, incremented on the tick after the last page and passed in
    /// FinishedRoutedEventArgs.
    /// </summary>
    int finishedCount;
    /// <summary>
    /// Set by the tick that shows the last page and consumed by the next tick, so Finished fires
    /// one interval after the last page appears.
    /// </summary>
    bool _isFinished;
    string _xamlFilename;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename { get => _xamlFilename; set => _xamlFilename = value; }

    public const string catList = "List";

    // Using a DependencyProperty as the backing store for ChangeInterval.   This enables animation, styling, binding, etc...
    public static DependencyProperty ChangeIntervalProperty;
    /// <summary>
    /// Each of these fields is assigned once in the static constructor.
    /// </summary>
    public static DependencyProperty RowIncrementPerChangeProperty;
    public static DependencyProperty ItemsVisibleProperty;
    public static DependencyProperty ItemBackgroundProperty;
    public static DependencyProperty AlternateItemBackgroundProperty;
    public static DependencyProperty SuppressFinishedProperty;
    public static DependencyProperty RowElementMarginProperty;
    public static DependencyProperty DataChangedDelayModeProperty;
    public static DependencyProperty DataContentChangedDelayModeProperty;
    public static DependencyProperty DataChangedModeProperty;
    public static DependencyProperty DataContentChangedModeProperty;
    public static DependencyProperty ItemsProperty;
    public static DependencyProperty ItemDataTemplateProperty;
    public static DependencyProperty ItemsPanelProperty;
    public static DependencyProperty OrientationProperty;
    public static DependencyProperty StoryboardInProperty;
    public static DependencyProperty StoryboardOutProperty;
    public static DependencyProperty PerItemDelayProperty;
    /// <summary>
    /// Shared with BaseWindow through AddOwner in the static constructor.
    /// </summary>
    public static readonly RoutedEvent LogOccuredEvent;
    public static readonly RoutedEvent FinishedEvent;
    public static readonly RoutedEvent FinishCountdownEvent;
    Storyboard _defaultStoryboardIn;
    Storyboard _defaultStoryboardOut;
    /// <summary>
    /// Item controls whose in-animation has already started; stops a repeated Loaded event from
    /// restarting it, and entries are dropped when the control's out-animation completes.
    /// </summary>
    List<FrameworkElement> _loadedItemControls = [];

    ItemsControl _itemsControl;
    /// <summary>
    /// A list waiting for the next tick, written by the AfterCurrentPage modes.
    /// </summary>
    IList _newItemsForNextPage;
    /// <summary>
    /// Whether the held next-page list should restart paging from page 0.
    /// </summary>
    bool _resetScrollPositionNextPage;
    /// <summary>
    /// A list waiting until a full cycle has finished, written by the AfterLastPage modes; it takes
    /// precedence and clears any next-page list.
    /// </summary>
    IList _newItemsForLastPage;
    /// <summary>
    /// The list being paged; stays unchanged when Items is set to null.
    /// </summary>
    IList _currentItems;

    public ItemsElement() {
        HorizontalContentAlignment = HorizontalAlignment.Stretch;

        // Scroll bars are hidden because paging, not scrolling, moves through the list.
        ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Hidden);
        ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Hidden);

        Focusable = false;

        // Until ItemDataTemplate is replaced, each item renders as a fixed 100 by 16 red canvas.
        ItemDataTemplate = (DataTemplate)XamlReader.Parse("<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
            "<Canvas Background=\"Red\" Width=\"100\" Height=\"16\" /></DataTemplate>");

        // Shared by both default storyboards: the out fade runs from 0 to 0.5 s, and the in fade
        // stays transparent for that time, then reaches full opacity at 1 s, so old and new
        // content do not overlap visibly.
        var fadeDurationSeconds = 0.5f;
        this._defaultStoryboardOut = new Storyboard();
        var fadeOutAnim = new DoubleAnimation(1d, 0d, new Duration(TimeSpan.FromSeconds(fadeDurationSeconds)));
        Storyboard.SetTargetProperty(fadeOutAnim, new PropertyPath(OpacityProperty));
        _defaultStoryboardOut.Children.Add(fadeOutAnim);

        this._defaultStoryboardIn = new Storyboard();
        var fadeInAnim = new DoubleAnimationUsingKeyFrames {
            KeyFrames = [
                new LinearDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(TimeSpan.Zero)),
                new LinearDoubleKeyFrame(0.0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(fadeDurationSeconds))),
                new LinearDoubleKeyFrame(1.0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(fadeDurationSeconds * 2)))
            ],
        };
        Storyboard.SetTargetProperty(fadeInAnim, new PropertyPath(OpacityProperty));
        this._defaultStoryboardIn.Children.Add(fadeInAnim);
    }

    /// <summary>
    /// Only the OnAir and Off states act; OnAir rebuilds and restarts paging, Off stops the timer
    /// but leaves the current page on screen.
    /// </summary>
    public async Task OnStateChangedAsync(States previous, States current) {
        if (current == States.OnAir) {
            StartScroll();
        } else if (current == States.Off) {
            StopScroll();
        }
    }

    public bool ScrollEnabled {
        // A running timer exists only if StartScroll ran with a positive ChangeInterval, so this
        // stays false after a start with a zero interval.
        get => _tmr != null;
        set {
            // Setting true restarts from page 0 even when paging is already running, because
            // StartScroll stops and rebuilds first.
            if (value && ChangeInterval.TotalSeconds > 0) {
                StartScroll();
            } else {
                StopScroll();
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole view, resets to page 0 and draws it; the timer interval is read only
    /// here, so a later ChangeInterval change takes effect at the next start.
    /// </summary>
    void StartScroll() {
        // Clears _currentView, so RefreshView below treats any non-empty first page as changed and
        // fills the fresh slots.
        StopScroll();

        this._itemsControl = new ItemsControl {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };

        if (ItemsPanel != null) {
            _itemsControl.ItemsPanel = ItemsPanel;
        } else {
            // The default panel is a StackPanel whose orientation is read from the Orientation
            // property when scrolling starts.
            string defaultPanelStyle = $"<ItemsPanelTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
                $"<StackPanel Orientation=\"{Orientation}\" IsItemsHost=\"true\" /></ItemsPanelTemplate>";
            _itemsControl.ItemsPanel = (ItemsPanelTemplate)XamlReader.Parse(defaultPanelStyle);
        }

        Content = _itemsControl;

        _itemContainers = [];
        // The number of slots is fixed here; changing ItemsVisible later affects page math but not
        // the slot count until the next start.
        for (int i = 0; i < ItemsVisible; i++) {
            _itemContainers.Add(new Grid());
        }
        _itemsControl.ItemsSource = _itemContainers;

        _currentPageIndex = 0;
        RefreshView();
        // With a zero or negative interval the first page stays static and no timer is created.
        if (ChangeInterval.TotalSeconds <= 0) {
            return;
        }

        _tmr = new DispatcherTimer();
        _tmr.Interval = this.ChangeInterval;
        _tmr.Tick += tmr_Tick;
        _tmr.Start();
    }

    void StopScroll() {
        // Forgets the drawn view so the next RefreshView redraws every slot.
        _currentView = null;

        if (_tmr != null) {
            _tmr.Stop();
            _tmr.Tick -= tmr_Tick;
            _tmr = null;
        }
    }

    List<object> _currentView;
    /// <summary>
    /// Rebuilds the visible slots from _currentItems. Slots past the end of the list get null
    /// content.
    /// </summary>
    void RefreshView() {

        // Slot contents are compared by reference with the previous view; if every slot holds the
        // same object, nothing is re-animated, e.g. a single-page list whose ticks keep producing
        // the same page.
        var oldView = _currentView;
        // Page slice: with 12 items, ItemsVisible 5 and page 2, Skip(10).Take(5) yields 2 items,
        // so slots 2 to 4 get null.
        _currentView = [.. (_currentItems ?? Array.Empty<object>()).Cast<object>().Skip(_currentPageIndex * ItemsVisible).Take(ItemsVisible)];

        bool areDifferent = false;
        for (int i = 0; i < ItemsVisible; i++) {
            var newElement = _currentView != null && i < _currentView.Count ? _currentView[i] : null;
            var oldElement = oldView != null && i < oldView.Count ? oldView[i] : null;
            if (newElement != oldElement) {
                areDifferent = true;
                break;
            }
        }

        if (!areDifferent) {
            return;
        }

        // Every slot is replaced once any one differs, so all slots animate together with their
        // staggers.
        for (int i = 0; i < ItemsVisible; i++) {
            var item = i < _currentView.Count ? _currentView[i] : null;
            var itemContainer = _itemContainers[i];

            // The slot Grids never get an explicit size, so these copy NaN and the control sizes
            // itself.
            var newItemControl = new ContentControl {
                Width = itemContainer.Width,
                Height = itemContainer.Height,
                ContentTemplate = ItemDataTemplate,
                Content = item,
            };

            // The slot's first child is the previous control; a control still fading out from an
            // earlier change may sit after it.
            ContentControl oldItemControl = itemContainer.Children.Count > 0 ?
                itemContainer.Children[0] as ContentControl :
                null;
            // Stagger grows with slot index: with the 500 ms default, slot 3 starts 1.5 s after
            // slot 0.
            var delay = TimeSpan.FromSeconds(PerItemDelay.TotalSeconds * i);

            if (oldItemControl != null) {
                // Animates the templated root inside the ContentPresenter rather than the
                // ContentControl itself.
                var oldContent = oldItemControl
                    .FindVisualChild<ContentPresenter>()
                    .FindVisualChild<FrameworkElement>();

                var currentStoryBoardOut = StoryboardOut ?? _defaultStoryboardOut;
                // The handler removes itself when it runs, then removes the old control from the
                // slot and from _loadedItemControls.
                EventHandler completedEvent = null;
                completedEvent = (s, a) => {
                    currentStoryBoardOut.Completed -= completedEvent;
                    currentStoryBoardOut.Stop(this);
                    itemContainer.Children.Remove(oldItemControl);
                    _loadedItemControls.Remove(oldItemControl);
                };
                currentStoryBoardOut.Completed += completedEvent;
                // The same storyboard instance serves every slot, so its BeginTime is set right
                // before each Begin to apply this slot's delay.
                currentStoryBoardOut.BeginTime = delay;
                currentStoryBoardOut.Begin(oldContent);
            }

            var currentStoryBoardIn = StoryboardIn ?? _defaultStoryboardIn;

            // The template's visual tree exists only once the control has loaded, so the
            // in-animation is started from Loaded.
            RoutedEventHandler RowLoaded = null;
            RowLoaded = (s, a) => {
                if (_loadedItemControls.Contains(newItemControl)) {
                    return;
                }
                _loadedItemControls.Add(newItemControl);

                var newContent = newItemControl.FindVisualChild<ContentPresenter>().FindVisualChild<FrameworkElement>();
                currentStoryBoardIn.BeginTime = delay;
                currentStoryBoardIn.Begin(newContent);
            };
            newItemControl.Loaded += RowLoaded;

            // The new control is added while the old one may still be fading, so both share the
            // Grid cell during the change.
            itemContainer.Children.Add(newItemControl);
        }
    }

    /// <summary>
    /// A list that IsDifferent reports as different from the current one uses the
    /// DataContentChanged modes; otherwise the DataChanged modes apply; the very first list skips
    /// both and is shown at once.
    /// </summary>
    public void SetNewItems(IList newItems) {
        if (_currentItems != null) {
            if (_currentItems.IsDifferent(newItems)) {
                if (DataContentChangedDelayMode == DataChangedDelayModes.AfterCurrentPage) {
                    // Held lists are picked up in tmr_Tick; a later call overwrites an earlier
                    // held list.
                    _newItemsForNextPage = newItems;
                    _resetScrollPositionNextPage = DataContentChangedMode == DataChangedPositionModes.StartFromBeginning;
                    return;
                } else if (DataContentChangedDelayMode == DataChangedDelayModes.AfterLastPage) {
                    _newItemsForLastPage = newItems;
                    return;
                } else if (DataContentChangedDelayMode == DataChangedDelayModes.Now) {
                    // A null list is ignored here and in the final block, so the current list
                    // keeps showing.
                    if (newItems != null) {
                        this._currentItems = newItems;
                        ApplyItems();
                        if (DataContentChangedMode == DataChangedPositionModes.StartFromBeginning) {
                            StartScroll();
                        } else {
                            RefreshView();
                        }
                    }
                }
            } else {
                if (DataChangedDelayMode == DataChangedDelayModes.AfterCurrentPage) {
                    _newItemsForNextPage = newItems;
                    _resetScrollPositionNextPage = DataChangedMode == DataChangedPositionModes.StartFromBeginning;
                    return;
                } else if (DataChangedDelayMode == DataChangedDelayModes.AfterLastPage) {
                    _newItemsForLastPage = newItems;
                    return;
                } else if (DataChangedDelayMode == DataChangedDelayModes.Now) {
                    if (newItems != null) {
                        this._currentItems = newItems;
                        ApplyItems();
                        if (DataChangedMode == DataChangedPositionModes.StartFromBeginning) {
                            StartScroll();
                        } else {
                            RefreshView();
                        }
                    }
                }
            }
        }

        // Reached on the very first list and also after either Now branch. In both cases
        // ApplyItems resets the page index to 0 only when it is past the last page. Scrolling is
        // started only if it is not already running.
        if (newItems != null) {
            // On the first list ApplyItems computes the page count; StartScroll then draws page 0.
            this._currentItems = newItems;
            ApplyItems();
            // When ChangeInterval is not positive this is always true, so each new list rebuilds
            // the view from page 0.
            if (!ScrollEnabled) {
                StartScroll();
            }
        }
    }

    /// <summary>
    /// Assumes ItemsVisible is above zero; keeps _currentPageIndex when that page still exists.
    /// </summary>
    void ApplyItems() {
        if (_currentItems == null) {
            return;
        }
        // Ceiling division: 12 items with ItemsVisible 5 gives 2 + 1 = 3 pages; 10 items gives
        // exactly 2.
        _countPages = _currentItems.Count / ItemsVisible + ((_currentItems.Count % ItemsVisible > 0) ? 1 : 0);
        if (_currentPageIndex >= _countPages) {
            _currentPageIndex = 0;
        }
    }

    /// <summary>
    /// Runs on the UI thread via DispatcherTimer; any exception is reported through LogOccuredEvent
    /// instead of being rethrown.
    /// </summary>
    void tmr_Tick(object sender, EventArgs e) {
        try {
            if (_isFinished) {
                _isFinished = false;
                finishedCount++;

                // finishedCount still increases when the event is suppressed.
                if (!SuppressFinished) {
                    RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, finishedCount, Name, GetType()));
                }

                // A list held for the end of the cycle replaces both held lists and always
                // restarts, since index -1 becomes 0 below.
                if (_newItemsForLastPage != null) {
                    this._currentItems = _newItemsForLastPage;
                    _newItemsForLastPage = null;
                    _newItemsForNextPage = null;
                    this._resetScrollPositionNextPage = false;
                    this._currentPageIndex = -1;
                    ApplyItems();
                }
            } else if (_newItemsForNextPage != null) {
                // A list held for the next page is applied on this tick; index -1 is set only for
                // StartFromBeginning.
                this._currentItems = _newItemsForNextPage;
                _newItemsForLastPage = null;
                _newItemsForNextPage = null;
                if (this._resetScrollPositionNextPage) {
                    this._currentPageIndex = -1;
                }
                this._resetScrollPositionNextPage = false;
                ApplyItems();
            }

            // Trace with 3 pages from page 0: ticks show pages 1 and 2, the second sets
            // _isFinished, and the third raises Finished and wraps to page 0.
            _currentPageIndex++;
            // Also covers ApplyItems having shrunk _countPages; with one page the index always
            // wraps to 0.
            if (_currentPageIndex > _countPages - 1) {
                _currentPageIndex = 0;
            }
            // With one page (or none) this is true on every tick, so Finished is raised every tick
            // after the first.
            if (_currentPageIndex >= _countPages - 1) {
                _isFinished = true;
            }

            RefreshView();
        } catch (Exception ex) {
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this,
                "Exception when changing UserControls:List.tmr_Tick: " + ex.Message));
        }
    }

    /// <summary>
    /// Registers the dependency properties and reuses BaseWindow's SuppressFinished property and
    /// routed events via AddOwner.
    /// </summary>
    static ItemsElement() {
        ChangeIntervalProperty = DependencyProperty.Register("ChangeInterval", typeof(TimeSpan), typeof(ItemsElement),
            new FrameworkPropertyMetadata(new TimeSpan(0, 0, 10),
            OnChangeIntervalChanged));
        // Default of 5 slots; the value is read when slots are built and in every page
        // calculation.
        ItemsVisibleProperty = DependencyProperty.Register("ItemsVisible", typeof(int), typeof(ItemsElement), new FrameworkPropertyMetadata(5, null));
        ItemBackgroundProperty = DependencyProperty.Register("ItemBackground", typeof(Brush), typeof(ItemsElement), new FrameworkPropertyMetadata(Brushes.White, null));
        AlternateItemBackgroundProperty = DependencyProperty.Register("AlternateItemBackground", typeof(Brush), typeof(ItemsElement), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, null));
        SuppressFinishedProperty = BaseWindow.SuppressFinishedProperty.AddOwner(typeof(ItemsElement));
        DataChangedDelayModeProperty = DependencyProperty.Register("DataChangedDelayMode", typeof(DataChangedDelayModes), typeof(ItemsElement), new FrameworkPropertyMetadata(DataChangedDelayModes.AfterCurrentPage, null));
        DataContentChangedDelayModeProperty = DependencyProperty.Register("DataContentChangedDelayMode", typeof(DataChangedDelayModes), typeof(ItemsElement), new FrameworkPropertyMetadata(DataChangedDelayModes.Now, null));
        DataChangedModeProperty = DependencyProperty.Register("DataChangedMode", typeof(DataChangedPositionModes), typeof(ItemsElement), new FrameworkPropertyMetadata(DataChangedPositionModes.KeepPosition, null));
        DataContentChangedModeProperty = DependencyProperty.Register("DataContentChangedMode", typeof(DataChangedPositionModes), typeof(ItemsElement), new FrameworkPropertyMetadata(DataChangedPositionModes.StartFromBeginning, null));
        // The coerce callback is the only path from the Items property into SetNewItems and
        // returns the value unchanged.
        ItemsProperty = DependencyProperty.Register("Items", typeof(IList), typeof(ItemsElement), new FrameworkPropertyMetadata(null, null, new CoerceValueCallback(OnItemsChanged)));
        ItemDataTemplateProperty = DependencyProperty.Register("ItemDataTemplate", typeof(DataTemplate), typeof(ItemsElement), new FrameworkPropertyMetadata(null, null));
        ItemsPanelProperty = DependencyProperty.Register("ItemsPanel", typeof(ItemsPanelTemplate), typeof(ItemsElement), new FrameworkPropertyMetadata(null, null));
        OrientationProperty = DependencyProperty.Register("Orientation", typeof(System.Windows.Controls.Orientation), typeof(ItemsElement), new FrameworkPropertyMetadata(System.Windows.Controls.Orientation.Vertical, null));
        StoryboardInProperty = DependencyProperty.Register("StoryboardIn", typeof(Storyboard), typeof(ItemsElement), new FrameworkPropertyMetadata(null, null));
        StoryboardOutProperty = DependencyProperty.Register("StoryboardOut", typeof(Storyboard), typeof(ItemsElement), new FrameworkPropertyMetadata(null, null));
        // Default stagger of 500 ms between consecutive slots.
        PerItemDelayProperty = DependencyProperty.Register("PerItemDelay", typeof(TimeSpan), typeof(ItemsElement), new FrameworkPropertyMetadata(new TimeSpan(0, 0, 0, 0, 500), null));
        LogOccuredEvent = BaseWindow.LogOccuredEvent.AddOwner(typeof(ItemsElement));
        FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(ItemsElement));
        FinishCountdownEvent = BaseWindow.FinishCountdownEvent.AddOwner(typeof(ItemsElement));
    }

    /// <summary>
    /// Runs each time Items is set or re-coerced; values that are not an IList, including null,
    /// leave the displayed list as it is.
    /// </summary>
    static object OnItemsChanged(DependencyObject sender, object value) {
        ItemsElement uc = sender as ItemsElement;
        IList newItems = value as IList;
        if (newItems != null) {
            uc.SetNewItems(newItems);
        }
        return value;
    }

    public IList Items {
        get => GetValue(ItemsProperty) as IList;
        set => SetValue(ItemsProperty, value);
    }

    public bool SuppressFinished {
        get => (bool)GetValue(SuppressFinishedProperty);
        set => SetValue(SuppressFinishedProperty, value);
    }

    /// <summary>
    /// Writes the new value back as the current value; the running timer keeps its interval until
    /// StartScroll runs again.
    /// </summary>
    static void OnChangeIntervalChanged(DependencyObject sender,
        DependencyPropertyChangedEventArgs e) {
        (sender as ItemsElement).SetCurrentValue(ChangeIntervalProperty, e.NewValue);
    }

    [Category(catList)]
    public TimeSpan ChangeInterval {
        get => (TimeSpan)GetValue(ChangeIntervalProperty);
        set => SetValue(ChangeIntervalProperty, value);
    }

    [Category(catList)]
    public TimeSpan PerItemDelay {
        get => (TimeSpan)GetValue(PerItemDelayProperty);
        set => SetValue(PerItemDelayProperty, value);
    }

    /// <summary>
    /// Slots per page; also the divisor for the page count, so it must be above zero once a list is
    /// set.
    /// </summary>
    [Category(catList)]
    public int ItemsVisible {
        get => (int)GetValue(ItemsVisibleProperty);
        set => SetValue(ItemsVisibleProperty, value);
    }

    [Category(catList)]
    public DataChangedDelayModes DataChangedDelayMode {
        get => (DataChangedDelayModes)GetValue(DataChangedDelayModeProperty);
        set => SetValue(DataChangedDelayModeProperty, value);
    }

    [Category(catList)]
    public DataChangedDelayModes DataContentChangedDelayMode {
        get => (DataChangedDelayModes)GetValue(DataContentChangedDelayModeProperty);
        set => SetValue(DataContentChangedDelayModeProperty, value);
    }

    [Category(catList)]
    public DataChangedPositionModes DataChangedMode {
        get => (DataChangedPositionModes)GetValue(DataChangedModeProperty);
        set => SetValue(DataChangedModeProperty, value);
    }

    [Category(catList)]
    public DataChangedPositionModes DataContentChangedMode {
        get => (DataChangedPositionModes)GetValue(DataContentChangedModeProperty);
        set => SetValue(DataContentChangedModeProperty, value);
    }

    [Category(catList)]
    public DataTemplate ItemDataTemplate {
        get => (DataTemplate)GetValue(ItemDataTemplateProperty);
        set => SetValue(ItemDataTemplateProperty, value);
    }

    [Category(catList)]
    public ItemsPanelTemplate ItemsPanel {
        get => (ItemsPanelTemplate)GetValue(ItemsPanelProperty);
        set => SetValue(ItemsPanelProperty, value);
    }

    [Category(catList)]
    public Orientation Orientation {
        get => (Orientation)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    [Category(catList)]
    public Brush ItemBackground {
        get => (Brush)GetValue(ItemBackgroundProperty);
        set => SetValue(ItemBackgroundProperty, value);
    }
    [Category(catList)]
    public Brush AlternateItemackground {
        get => (Brush)GetValue(AlternateItemBackgroundProperty);
        set => SetValue(AlternateItemBackgroundProperty, value);
    }

    [Category(catList)]
    public Storyboard StoryboardIn {
        get => (Storyboard)GetValue(StoryboardInProperty);
        set => SetValue(StoryboardInProperty, value);
    }

    [Category(catList)]
    public Storyboard StoryboardOut {
        get => (Storyboard)GetValue(StoryboardOutProperty);
        set => SetValue(StoryboardOutProperty, value);
    }
}
