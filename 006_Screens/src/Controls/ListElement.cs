/*
 * Shows a window of rows from a list and moves through it on a DispatcherTimer, raising Finished
 * each time the last rows have been shown. Data arrives through Data, its dependency property or
 * SetNextData. Depending on the delay-mode properties, a list is either applied at once or held in
 * pending fields until the timer tick picks it up, after the current page or after the last page.
 * ApplyData derives the index range and GetView slices the visible rows from the current index.
 * StartScroll and StopScroll own the timer, and ScrollEnabled reports whether that timer exists.
 * Reaching the Done state stops scrolling.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using evdaro.Wpf.Extensions;
using Screens.Controls.Extensions;
using Screens.Packets;

namespace Screens.Controls;

public class ListElement : ItemsControl, IScreensElement
{
    public ListElement()
    {
        HorizontalContentAlignment = HorizontalAlignment.Center;

        ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
        ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Disabled);

        Focusable = false;
        BorderThickness = new Thickness();

        // Every item is drawn with this fixed template parsed from inline XAML, a red 100 by 16
        // canvas that ignores the item's content, unless ItemTemplate is set again later.
        ItemTemplate = (DataTemplate)XamlReader.Parse("<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Canvas Background=\"Red\" Width=\"100\" Height=\"16\" /></DataTemplate>");
    }

    /// <summary>
    /// Exists only while scrolling, so ScrollEnabled is true exactly when this is non-null.
    /// </summary>
    private DispatcherTimer? _tmr;
    /// <summary>
    /// ApplyData sets these. _minIndex can be negative so the first page stays up for extra ticks,
    /// _maxIndex is the last row of _data, and _currentIndex is the first row GetView shows.
    /// </summary>
    private int _minIndex;
    private int _maxIndex;
    private int _currentIndex;
    /// <summary>
    /// Running total of completed passes; nothing here resets it, so each Finished event reports
    /// the count so far.
    /// </summary>
    private int finishedCount;
    /// <summary>
    /// Set on the tick that shows the last rows; the following tick consumes it to raise Finished
    /// and apply any list waiting for the last page.
    /// </summary>
    private bool _isFinished;

    /// <summary>
    /// Only Done has an effect: it stops the timer and leaves the current page on screen, while
    /// Preview and OnAir leave scrolling as it is.
    /// </summary>
    public async Task OnStateChangedAsync(States previous, States current)
    {
        switch (current)
        {
            case States.Preview:
            case States.OnAir:
                break;
            case States.Done:
                StopScroll();
                break;
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Hidden from designer serialization and only stored here.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string XamlFilename
    {
        get => _xamlFilename;
        set => _xamlFilename = value;
    }

    /// <summary>
    /// Setting true with a positive ChangeInterval restarts from _minIndex even if already
    /// scrolling; setting false, or true with a zero or negative interval, stops the timer and
    /// keeps the current page.
    /// </summary>
    public bool ScrollEnabled
    {
        get { return _tmr != null; }
        set
        {
            if (value)
            {
                if (ChangeInterval.TotalSeconds > 0)
                {
                    StartScroll();
                    return;
                }
            }

            StopScroll();
        }
    }

    /// <summary>
    /// Always rewinds to _minIndex and refreshes the view, even when no timer is created; stopping
    /// an existing timer first means only one timer ever ticks.
    /// </summary>
    void StartScroll()
    {
        if (_tmr != null)
            StopScroll();

        _currentIndex = _minIndex;
        ItemsSource = GetView();
        if (ChangeInterval.TotalSeconds <= 0)
            return;

        _tmr = new DispatcherTimer
        {
            Interval = ChangeInterval
        };
        _tmr.Tick += tmr_Tick;
        _tmr.Start();
    }

    /// <summary>
    /// Does nothing without a timer; otherwise it detaches the handler and drops the timer, which
    /// turns ScrollEnabled false.
    /// </summary>
    void StopScroll()
    {
        if (_tmr != null)
        {
            _tmr.Stop();
            _tmr.Tick -= tmr_Tick;
            _tmr = null;
        }
    }

    /// <summary>
    /// Hands itself to an IRenderLayoutControl ancestor, when FindVisualParent returns one, before
    /// the base class raises Initialized.
    /// </summary>
    protected override void OnInitialized(EventArgs e)
    {
        //Add to render layout
        this.FindVisualParent<IRenderLayoutControl>()?.AddControl(this);

        base.OnInitialized(e);
    }

    /// <summary>
    /// _data is the list being shown. _newDataForNextPage is taken by the next tick, with
    /// _resetScrollPositionNextPage deciding whether that tick starts at row 0. _newDataForLastPage
    /// waits until a pass has finished.
    /// </summary>
    IList? _data;
    string _xamlFilename = null!;
    IList? _newDataForNextPage;
    bool _resetScrollPositionNextPage;
    IList? _newDataForLastPage;

    /// <summary>
    /// Serves as the coerce callback of DataProperty. A list value is routed into SetNextData, and
    /// the stored dependency-property value is always coerced to null, so the list is only
    /// reachable through _data.
    /// </summary>
    private static object OnDataPropertyChanged(DependencyObject sender, object? value)
    {
        if (sender is ListElement ctrl && value is IList data)
            ctrl.SetNextData(data);

        return null!;
    }

    /// <summary>
    /// The getter returns _data, not the dependency property. Setting null clears _data without
    /// refreshing the view, because SetNextData then finds no current data and ignores the null.
    /// </summary>
    public IList? Data
    {
        get => _data;
        set
        {
            if (value == null) _data = value;
            SetNextData(value);
        }
    }

    /// <summary>
    /// Data is checked. When the data is different, It is applied on the next data offers.
    /// This could be differently or simultaneously according to configuration.
    /// </summary>
    /// <param name="lst"></param>
    public void SetNextData(IList? lst)
    {
        // With no current list the mode checks are skipped and the list is applied further down.
        if (_data != null)
        {
            // The IsDifferent result chooses the settings: the
            // DataChangedDelayMode/DataChangedMode pair when it returns false, the
            // DataContentChanged pair when it returns true.
            if (!_data.IsDifferent(lst))
            {
                //Data is not different
                if (DataChangedDelayMode == DataChangedDelayModes.AfterCurrentPage)
                {
                    // Replaces any list already waiting for the next page; passing null here
                    // cancels the waiting list.
                    _newDataForNextPage = lst;
                    _resetScrollPositionNextPage = DataChangedMode == DataChangedPositionModes.StartFromBeginning;
                    return;
                }
                else if (DataChangedDelayMode == DataChangedDelayModes.AfterLastPage)
                {
                    // The position mode is not consulted for this case; the list takes effect on
                    // the tick after a pass finishes.
                    _newDataForLastPage = lst;
                    return;
                }
                else if (DataChangedDelayMode == DataChangedDelayModes.Now)
                {
                    // In Now mode a null list is not applied, and the code further down ignores
                    // null as well.
                    if (lst != null)
                    {
                        _data = lst;
                        ApplyData();

                        // StartFromBeginning rewinds to _minIndex and restarts the timer.
                        // Otherwise the index is kept and only the view is rebuilt, so a shorter
                        // list can show fewer rows or none until the next tick wraps.
                        if (DataChangedMode == DataChangedPositionModes.StartFromBeginning)
                        {
                            StartScroll();
                        }
                        else
                        {
                            ItemsSource = GetView();
                        }
                    }
                }
            }
            else
            {
                //Data is different
                if (DataContentChangedDelayMode == DataChangedDelayModes.AfterCurrentPage)
                {
                    // Handled the same way as the branch above but driven by the content settings;
                    // with their defaults (Now, StartFromBeginning) such a list is applied at once
                    // and scrolling restarts.
                    _newDataForNextPage = lst;
                    _resetScrollPositionNextPage = DataContentChangedMode == DataChangedPositionModes.StartFromBeginning;
                    return;
                }
                else if (DataContentChangedDelayMode == DataChangedDelayModes.AfterLastPage)
                {
                    _newDataForLastPage = lst;
                    return;
                }
                else if (DataContentChangedDelayMode == DataChangedDelayModes.Now)
                {
                    if (lst != null)
                    {
                        _data = lst;
                        ApplyData();

                        if (DataContentChangedMode == DataChangedPositionModes.StartFromBeginning)
                        {
                            StartScroll();
                        }
                        else
                        {
                            ItemsSource = GetView();
                        }
                    }
                }
            }
        }

        // Reached when there was no current list and after either Now branch; it sets _data and
        // the range again. Scrolling starts only when no timer runs, so a running scroll is not
        // rewound here; with a non-positive ChangeInterval no timer ever exists, so every call
        // rewinds to _minIndex.
        if (lst != null)
        {
            _data = lst;
            ApplyData();

            if (!ScrollEnabled)
            {
                StartScroll();
            }
        }
    }

    /// <summary>
    /// With RowsVisible 5 and RowIncrementPerChange 1 the buffer is 2, so StartScroll begins at -2
    /// and rows 0–4 stay up for the ticks at -2, -1 and 0. When the increment equals RowsVisible,
    /// the list moves in whole pages and there is no buffer. An empty list gives _maxIndex -1.
    /// </summary>
    private void ApplyData()
    {
        if (_data == null) return;

        var buffer = RowIncrementPerChange == RowsVisible
            ? 0
            : RowIncrementPerChange * 2;

        _minIndex = -1 * buffer;
        _maxIndex = _data.Count - 1;
    }

    /// <summary>
    /// Each tick first deals with a finished pass or with a list waiting for the next page. It then
    /// advances _currentIndex by RowIncrementPerChange, wraps to 0 past _maxIndex, and marks the
    /// pass finished when the next step would pass the end. Example with 10 rows, increment 1 and 5
    /// visible: index 8 shows rows 8–9, index 9 shows row 9 and sets _isFinished, and the next tick
    /// raises Finished and moves from 10 to 0.
    /// </summary>
    private void tmr_Tick(object? sender, EventArgs e)
    {
        try
        {
            if (_isFinished)
            {
                _isFinished = false;
                // Counted even when SuppressFinished is true.
                finishedCount++;
                if (!SuppressFinished)
                {
                    RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, finishedCount, Name, GetType()));
                }

                // A list waiting for the last page wins and discards any next-page list. The index
                // is kept, so with a longer list it continues past the old end, and it only wraps
                // if the step passes the new _maxIndex.
                if (_newDataForLastPage != null)
                {
                    _data = _newDataForLastPage;
                    _newDataForLastPage = null;
                    _newDataForNextPage = null;
                    _resetScrollPositionNextPage = false;
                    ApplyData();
                }
            }
            else if (_newDataForNextPage != null)
            {
                // A next-page list replaces the data and cancels any list waiting for the last
                // page.
                _data = _newDataForNextPage;
                _newDataForLastPage = null;
                _newDataForNextPage = null;
                // A reset goes one increment before 0, so the next line advances it to the first
                // row.
                if (_resetScrollPositionNextPage)
                {
                    _currentIndex = -RowIncrementPerChange;
                }

                _resetScrollPositionNextPage = false;
                ApplyData();
            }

            // Example with 10 rows and increment equal to RowsVisible (5): the index goes from 0
            // to 5, 5 + 5 > 9 marks the pass finished while rows 5–9 show, and the following tick
            // reaches 10 and wraps to 0.
            _currentIndex += RowIncrementPerChange;

            //Check if content has been used fully
            if (_currentIndex > _maxIndex)
            {
                // Wraps to 0, not to _minIndex, so the buffer ticks only happen after StartScroll.
                _currentIndex = 0;
            }

            //Check if we have reached the end of the list
            if (_currentIndex + RowIncrementPerChange > _maxIndex)
            {
                // With an empty list _maxIndex is -1, so every tick wraps to 0 and sets this flag
                // again, and Finished is raised on every tick after the first.
                _isFinished = true;
            }

            ItemsSource = GetView();
        }
        catch (Exception ex)
        {
            // Only the message is reported, as an Information entry because the string-only
            // constructor is used, and the timer keeps running.
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, "Exception when changing UserControls:List.tmr_Tick: " + ex.Message));
        }
    }

    /// <summary>
    /// Negative indexes show from row 0, missing data gives an empty sequence, and at most
    /// RowsVisible rows are returned. The skip count is fixed when this runs, so an index change
    /// shows only after ItemsSource is set again.
    /// </summary>
    private IEnumerable GetView()
    {
        return (_data?
                .Cast<object>()
                .Skip(_currentIndex >= 0 ? _currentIndex : 0) ?? new Collection<object>())
            .Take(RowsVisible);
    }

    /// <summary>
    /// Property-grid category name shared by the list settings below.
    /// </summary>
    public const string catList = "List";

    public static DependencyProperty ChangeIntervalProperty;
    public static DependencyProperty RowIncrementPerChangeProperty;
    public static DependencyProperty RowsVisibleProperty;
    public static DependencyProperty RowBackgroundProperty;
    public static DependencyProperty AlternateRowBackgroundProperty;
    public static DependencyProperty SuppressFinishedProperty;
    public static DependencyProperty RowElementMarginProperty;

    public static DependencyProperty DataChangedDelayModeProperty;
    public static DependencyProperty DataContentChangedDelayModeProperty;
    public static DependencyProperty DataChangedModeProperty;
    public static DependencyProperty DataContentChangedModeProperty;

    public static DependencyProperty DataProperty;

    /// <summary>
    /// These come from AddOwner on BaseWindow's events, so they are the same RoutedEvent
    /// identifiers, and handlers for BaseWindow's events also receive events raised here.
    /// </summary>
    public static readonly RoutedEvent LogOccuredEvent;
    public static readonly RoutedEvent FinishedEvent;
    public static readonly RoutedEvent FinishCountdownEvent;

    /// <summary>
    /// Defaults are a 10-second interval, one row per step and five rows visible. Lists that
    /// IsDifferent reports as not different wait for the current page and keep the position, while
    /// lists reported as different apply at once and start from the beginning.
    /// </summary>
    static ListElement()
    {
        ChangeIntervalProperty = DependencyProperty.Register("ChangeInterval", typeof(TimeSpan), typeof(ListElement), new FrameworkPropertyMetadata(new TimeSpan(0,0,10), OnChangeIntervalChanged));
        RowIncrementPerChangeProperty = DependencyProperty.Register("RowIncrementPerChange", typeof(int), typeof(ListElement), new FrameworkPropertyMetadata(1, OnRowIncrementPerChangeChanged));
        RowsVisibleProperty = DependencyProperty.Register("RowsVisible", typeof(int), typeof(ListElement), new FrameworkPropertyMetadata(5, OnRowsVisibleChanged));
        RowBackgroundProperty = DependencyProperty.Register("RowBackground", typeof(Brush), typeof(ListElement), new FrameworkPropertyMetadata(Brushes.White, OnRowBackgroundChanged));
        AlternateRowBackgroundProperty = DependencyProperty.Register("AlternateRowBackground", typeof(Brush), typeof(ListElement), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, OnAlternateRowBackgroundChanged));
        // Shares BaseWindow's SuppressFinished identifier through AddOwner.
        SuppressFinishedProperty = BaseWindow.SuppressFinishedProperty.AddOwner(typeof(ListElement));

        DataChangedDelayModeProperty = DependencyProperty.Register("DataChangedDelayMode", typeof(DataChangedDelayModes), typeof(ListElement), new FrameworkPropertyMetadata(DataChangedDelayModes.AfterCurrentPage));
        DataContentChangedDelayModeProperty = DependencyProperty.Register("DataContentChangedDelayMode", typeof(DataChangedDelayModes), typeof(ListElement), new FrameworkPropertyMetadata(DataChangedDelayModes.Now));
        DataChangedModeProperty = DependencyProperty.Register("DataChangedMode", typeof(DataChangedPositionModes), typeof(ListElement), new FrameworkPropertyMetadata(DataChangedPositionModes.KeepPosition));
        DataContentChangedModeProperty = DependencyProperty.Register("DataContentChangedMode", typeof(DataChangedPositionModes), typeof(ListElement), new FrameworkPropertyMetadata(DataChangedPositionModes.StartFromBeginning));

        // The third argument makes OnDataPropertyChanged a coerce callback rather than a change
        // callback; the default value is null.
        DataProperty = DependencyProperty.Register(nameof(Data), typeof(IList), typeof(ListElement), new FrameworkPropertyMetadata(default, null, OnDataPropertyChanged));

        //Overridden Events
        LogOccuredEvent = BaseWindow.LogOccuredEvent.AddOwner(typeof(ListElement));
        FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(ListElement));
        FinishCountdownEvent = BaseWindow.FinishCountdownEvent.AddOwner(typeof(ListElement));
    }

    /// <summary>
    /// When true, passes are still counted but no Finished event is raised.
    /// </summary>
    public bool SuppressFinished
    {
        get { return (bool)GetValue(SuppressFinishedProperty); }
        set { SetValue(SuppressFinishedProperty, value); }
    }

    /// <summary>
    /// These change callbacks only set the current value to the new value. A running timer keeps
    /// its old Interval until StartScroll creates a new one.
    /// </summary>
    private static void OnChangeIntervalChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((ListElement)sender).SetCurrentValue(ChangeIntervalProperty, e.NewValue);
    }

    [System.ComponentModel.Category(catList)]
    public TimeSpan ChangeInterval
    {
        get { return (TimeSpan)GetValue(ChangeIntervalProperty); }
        set { SetValue(ChangeIntervalProperty, value); }
    }

    /// <summary>
    /// Read on each tick, but the buffer in ApplyData is recomputed only when data is applied.
    /// </summary>
    private static void OnRowIncrementPerChangeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((ListElement)sender).SetCurrentValue(RowIncrementPerChangeProperty, e.NewValue);
    }

    [System.ComponentModel.Category(catList)]
    public int RowIncrementPerChange
    {
        get { return (int)GetValue(RowIncrementPerChangeProperty); }
        set { SetValue(RowIncrementPerChangeProperty, value); }
    }

    /// <summary>
    /// Read by every GetView call; the buffer in ApplyData depends on it only when ApplyData next
    /// runs.
    /// </summary>
    private static void OnRowsVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((ListElement)sender).SetCurrentValue(RowsVisibleProperty, e.NewValue);
    }

    [System.ComponentModel.Category(catList)]
    public int RowsVisible
    {
        get { return (int)GetValue(RowsVisibleProperty); }
        set { SetValue(RowsVisibleProperty, value); }
    }
        
    [System.ComponentModel.Category(catList)]
    public DataChangedDelayModes DataChangedDelayMode
    {
        get { return (DataChangedDelayModes)GetValue(DataChangedDelayModeProperty); }
        set { SetValue(DataChangedDelayModeProperty, value); }
    }

    [System.ComponentModel.Category(catList)]
    public DataChangedDelayModes DataContentChangedDelayMode
    {
        get { return (DataChangedDelayModes)GetValue(DataContentChangedDelayModeProperty); }
        set { SetValue(DataContentChangedDelayModeProperty, value); }
    }

    [System.ComponentModel.Category(catList)]
    public DataChangedPositionModes DataChangedMode
    {
        get { return (DataChangedPositionModes)GetValue(DataChangedModeProperty); }
        set { SetValue(DataChangedModeProperty, value); }
    }

    [System.ComponentModel.Category(catList)]
    public DataChangedPositionModes DataContentChangedMode
    {
        get { return (DataChangedPositionModes)GetValue(DataContentChangedModeProperty); }
        set { SetValue(DataContentChangedModeProperty, value); }
    }

    private static void OnRowBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((ListElement)sender).SetCurrentValue(RowBackgroundProperty, e.NewValue);
    }

    [System.ComponentModel.Category(catList)]
    public Brush RowBackground
    {
        get { return (Brush)GetValue(RowBackgroundProperty); }
        set { SetValue(RowBackgroundProperty, value); }
    }

    private static void OnAlternateRowBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        ((ListElement)sender).SetCurrentValue(AlternateRowBackgroundProperty, e.NewValue);
    }

    [System.ComponentModel.Category(catList)]
    public Brush AlternateRowBackground
    {
        get { return (Brush)GetValue(AlternateRowBackgroundProperty); }
        set { SetValue(AlternateRowBackgroundProperty, value); }
    }

    /// <summary>
    /// Now applies the list inside SetNextData, AfterCurrentPage on the next tick, and
    /// AfterLastPage on the tick after a pass has finished.
    /// </summary>
    public enum DataChangedDelayModes
    {
        Now, AfterCurrentPage, AfterLastPage
    };

    /// <summary>
    /// StartFromBeginning rewinds to _minIndex under Now and to row 0 under AfterCurrentPage;
    /// AfterLastPage ignores it.
    /// </summary>
    public enum DataChangedPositionModes
    {
        KeepPosition, StartFromBeginning
    };
}
