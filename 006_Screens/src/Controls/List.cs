/*
 * Shows a DataTable a few rows at a time in a WPF items control and steps through it on a
 * DispatcherTimer. A table can arrive through the Data property, either coerced dependency
 * property or SetData, and each one gets numbered in an added Index column. The visible window is
 * a RowFilter on the table's DefaultView, recomputed from currentIndex whenever a tick or apply
 * happens. Each tick moves currentIndex by RowIncrementPerChange and marks a pass finished near
 * the end. On the following tick it raises Finished and, if DelayUpdate held back a newer table,
 * swaps that table in and starts over. The timer is rebuilt on each apply and stopped when the
 * control is unloaded.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace Screens.Controls
{
    [Obsolete("Use ListElement instead")]
    public class List : ItemsControl
    {
        /// <summary>
        /// Created anew by StartScroll; StopScroll stops it and detaches the handler but keeps the
        /// reference.
        /// </summary>
        private DispatcherTimer tmr;

        /// <summary>
        /// Start position after an apply; a negative value holds the first window for extra ticks
        /// because RowFilter clamps negative positions to 0.
        /// </summary>
        private int minIndex;
        /// <summary>
        /// Position of the last row, which is the row count minus one.
        /// </summary>
        private int maxIndex;
        /// <summary>
        /// Position of the first visible row; it can be negative right after an apply.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Count of completed passes, sent with each Finished event; nothing here resets it.
        /// </summary>
        private int finishedCount;

        private Screens.Packets.ListData data;
        /// <summary>
        /// Set by a tick when the next step would pass maxIndex; the following tick consumes it.
        /// </summary>
        private bool finished = false;
        /// <summary>
        /// Table held back while DelayUpdate is on and a pass is running; a later SetData
        /// overwrites it before it is used.
        /// </summary>
        private Screens.Packets.ListData newData = null;

        public const string catList = "List";

        public static DependencyProperty ChangeIntervalProperty;
        public static DependencyProperty RowIncrementPerChangeProperty;
        public static DependencyProperty RowsVisibleProperty;
        public static DependencyProperty RowBackgroundProperty;
        public static DependencyProperty AlternateRowBackgroundProperty;
        public static DependencyProperty SuppressFinishedProperty;
        public static DependencyProperty RowElementMarginProperty;
        public static DependencyProperty DelayUpdateProperty;
        public static DependencyProperty UpdateAndStartAgainProperty;
        public static DependencyProperty DataProperty;
        public static DependencyProperty ItemsSourceProperty;

        public static readonly RoutedEvent LogOccuredEvent;
        public static readonly RoutedEvent FinishedEvent;
        public static readonly RoutedEvent FinishCountdownEvent;

        static List()
        {
            ChangeIntervalProperty = DependencyProperty.Register("ChangeInterval", typeof(TimeSpan), typeof(List), new FrameworkPropertyMetadata(new TimeSpan(0, 0, 10), new PropertyChangedCallback(OnChangeIntervalChanged)));
            RowIncrementPerChangeProperty = DependencyProperty.Register("RowIncrementPerChange", typeof(int), typeof(List), new FrameworkPropertyMetadata(1, new PropertyChangedCallback(OnRowIncrementPerChangeChanged)));
            RowsVisibleProperty = DependencyProperty.Register("RowsVisible", typeof(int), typeof(List), new FrameworkPropertyMetadata(5, new PropertyChangedCallback(OnRowsVisibleChanged)));
            RowBackgroundProperty = DependencyProperty.Register("RowBackground", typeof(Brush), typeof(List), new FrameworkPropertyMetadata(Brushes.White, new PropertyChangedCallback(OnRowBackgroundChanged)));
            AlternateRowBackgroundProperty = DependencyProperty.Register("AlternateRowBackground", typeof(Brush), typeof(List), new FrameworkPropertyMetadata(Brushes.WhiteSmoke, new PropertyChangedCallback(OnAlternateRowBackgroundChanged)));
            SuppressFinishedProperty = BaseWindow.SuppressFinishedProperty.AddOwner(typeof(List));
            DelayUpdateProperty = DependencyProperty.Register("DelayUpdate", typeof(bool), typeof(List), new FrameworkPropertyMetadata(false));
            UpdateAndStartAgainProperty = DependencyProperty.Register("UpdateAndStartAgain", typeof(bool), typeof(List), new FrameworkPropertyMetadata(true));
            // Both table properties coerce to null after handing a non-null table to SetData, so
            // the dependency values stay null and the table is kept in the data field.
            DataProperty = DependencyProperty.Register("Data", typeof(DataTable), typeof(List),
                new FrameworkPropertyMetadata(null,
                new CoerceValueCallback(OnDataChanged)));
            // The ItemsSource assignment in ApplyData sets the CLR property inherited from
            // ItemsControl, since List declares no CLR ItemsSource of its own.
            ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(DataTable), typeof(List),
				new FrameworkPropertyMetadata(null,
				new CoerceValueCallback(OnItemsSourceChanged)));

			LogOccuredEvent = BaseWindow.LogOccuredEvent.AddOwner(typeof(List));
            FinishedEvent = BaseWindow.FinishedEvent.AddOwner(typeof(List));
            FinishCountdownEvent = BaseWindow.FinishCountdownEvent.AddOwner(typeof(List));
        }

		/// <summary>
		/// Coerce callback: a DataTable is wrapped in a new ListData and passed to SetData; any
		/// other value, including null, is dropped.
		/// </summary>
		private static object OnItemsSourceChanged(DependencyObject sender, object baseValue)
		{
			List list = sender as List;
			DataTable value = baseValue as DataTable;

			if (value != null)
			{
				list.SetData(new Packets.ListData { Table = value});
			}

			return null;
		}

		private static object OnDataChanged(DependencyObject sender, object baseValue)
        {
            List list = sender as List;
            DataTable value = baseValue as DataTable;

            if (value != null)
            {
                list.SetData(new Packets.ListData { Table = value });
            }

            return null;
        }

        /// <summary>
        /// Returns the ListData currently shown, not one still waiting in newData.
        /// </summary>
        public Packets.ListData Data
        {
            get { return data; }
            set { if (value == null) data = value; SetData(value); }
        }

        public bool SuppressFinished
        {
            get { return (bool)GetValue(SuppressFinishedProperty); }
            set { SetValue(SuppressFinishedProperty, value); }
        }

        /// <summary>
        /// Scrolling is done by the timer and the filter, so both scrollbars are disabled.
        /// </summary>
        public List()
            : base()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
            Focusable = false;
            BorderThickness = new Thickness();
            // Until ItemTemplate is replaced, each row is drawn as a fixed red canvas, 100 by 16.
            ItemTemplate = (DataTemplate)XamlReader.Parse("<DataTemplate xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Canvas Background=\"Red\" Width=\"100\" Height=\"16\" /></DataTemplate>");

            // Only stops the timer; nothing restarts it on reload except a later apply or setting
            // ScrollEnabled.
            Unloaded += new RoutedEventHandler(List_Unloaded);
        }

        public async Task OnStateChangedAsync(States previous, States current)
        {           
        }

        void List_Unloaded(object sender, RoutedEventArgs e)
        {
            StopScroll();
        }

        private void StopScroll()
        {
            if (tmr != null)
            {
                tmr.Stop();
                tmr.Tick -= tmr_Tick;
            }
        }

        /// <summary>
        /// Reads true whenever a timer object exists, including one already stopped; setting true
        /// starts a fresh timer only for a positive ChangeInterval.
        /// </summary>
        public bool ScrollEnabled
        {
            get
            {
                return tmr != null;
            }
            set
            {
                if (value == true && ChangeInterval.TotalSeconds > 0)
                {
                    StartScroll();
                }
                else
                {
                    StopScroll();
                }
            }
        }

        /// <summary>
        /// Any existing timer is stopped first, so repeated applies never leave two timers ticking;
        /// a zero or negative interval leaves scrolling off.
        /// </summary>
        private void StartScroll()
        {
            if (tmr != null)
            {
                StopScroll();
            }
            if (ChangeInterval.TotalSeconds <= 0)
                return;

            tmr = new DispatcherTimer();
            tmr.Interval = ChangeInterval;
            tmr.Tick += 
                new EventHandler(tmr_Tick);
            tmr.Start();
        }

        /// <summary>
        /// With DelayUpdate off, the table is applied at once. With it on, the first table is
        /// applied at once and later ones wait in newData until the tick after a pass finishes.
        /// </summary>
        public void SetData(Screens.Packets.ListData data)
        {
            if (DelayUpdate == false)
            {
                
                this.data = data;
                ApplyData();
                return;                 
            }

            if(this.data != null) //store in buffer and apply it when finished with current Visible rows
            {
                newData = data;
                return;
            }

            this.data = data;
            ApplyData();
        }

        /// <summary>
        /// Numbers the rows 0 to n-1 in the Index column that the filter strings compare against,
        /// then shows the first window and restarts the timer; with null data it only stops
        /// scrolling.
        /// </summary>
        private void ApplyData()
        {
            if (UpdateAndStartAgain == true)
                currentIndex = 0;

            if (data != null)
            {
                int i = 0;
                // The column is added once per table; applying the same table again just renumbers
                // it.
                if (!data.Table.Columns.Contains("Index"))
                {
                    data.Table.Columns.Add("Index", typeof(int)); //for filter use
                }

                foreach(DataRow r in data.Table.Rows)
                {
                    r["Index"] = i++;
                }
                DefineIndices();
                currentIndex = minIndex;                                      
                data.Table.DefaultView.RowFilter = RowFilter;
                ItemsSource = data.Table.DefaultView;
                StartScroll();
            }
            else
            {
                StopScroll();
            }
        }

        /// <summary>
        /// Example: RowsVisible 5, RowIncrementPerChange 1 and 12 rows give rowIncrement 2,
        /// minIndex -2 and maxIndex 11. Ticks then go -1, 0, 1, so the window 0..4 stays for three
        /// intervals. When both counts are equal, minIndex is 0.
        /// </summary>
        private void DefineIndices()
        {
            if (data == null)
                return;

            int rowIncrement = RowIncrementPerChange == RowsVisible ? 0 : RowIncrementPerChange * 2;
				minIndex = -1 * rowIncrement;   
                maxIndex = data.Table.Rows.Count - 1;
        }

        void tmr_Tick(object sender, EventArgs e)
        {           
            
            try
            {                
                // Finished is raised one tick after the last window appeared, so that window stays
                // up for a full interval.
                if (finished) //finished one time through list
                {
					finishedCount++;
					if (!SuppressFinished)
                        RaiseEvent(new FinishedRoutedEventArgs(FinishedEvent, this, finishedCount, this.Name, this.GetType()));
                    
                    finished = false;

                    // A buffered table takes over only here; ApplyData shows its first window and
                    // restarts the timer, so this tick does not advance.
                    if (DelayUpdate == true && newData != null)
                    {
                        data = newData;
                        newData = null;
                        ApplyData();                       
                        return;
                    }

                }


                currentIndex += RowIncrementPerChange;
                
                // Wraps to 0 rather than minIndex, so later passes skip the extra hold on the
                // first window.
                if (currentIndex > maxIndex) //reset index
                    currentIndex = 0;                            

                // With the 12-row example, currentIndex 11 sets finished because 11+1 > 11. The
                // next tick reaches 12, wraps to 0 and shows 0..4 again.
                if (currentIndex + RowIncrementPerChange > maxIndex) //mark as finished
                    finished = true;

                // Assigning a new RowFilter makes the DefaultView refilter, and the bound items
                // follow it.
                data.Table.DefaultView.RowFilter = RowFilter;
            }
			catch (Exception ex)
            {
                // Errors while stepping are reported through LogOccured instead of escaping the
                // dispatcher tick.
                RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, "Exception when changing UserControls:List.tmr_Tick: " + ex.Message));
            }
            
        }

        /// <summary>
        /// Written as side effects of the RowFilter getter; they hold the bounds of the last
        /// computed window.
        /// </summary>
        int indexFrom;
        int indexTo;

        /// <summary>
        /// Builds a half-open Index range and needs data to be set. When the counts differ, the
        /// window slides back so it never runs past the last row: with 12 rows, a start of 9 gives
        /// 9..14, which becomes 7..12. When they are equal, the last page may be short (10..15
        /// shows rows 10 and 11), and a start past maxIndex falls back to 0.
        /// </summary>
        private string RowFilter
        {
            get
            {               
                indexFrom = currentIndex >= 0 ? currentIndex : 0;
                indexTo = indexFrom + RowsVisible;

                if (RowsVisible != RowIncrementPerChange)
                {
                    while (indexTo > data.Table.Rows.Count)
                    {
                        indexTo--;
                        indexFrom--;
                    }
                }
                else
                {
                    if (indexFrom > maxIndex)
                    {
                        indexFrom = 0;
                        indexTo = indexFrom + RowsVisible;
                    }
                }

                return "Index>=" + indexFrom.ToString() + " AND Index<" + indexTo.ToString();
            }
        }
        /// <summary>
        /// Set number of rows to show and number of rows to increment at every Host:ChangeInterval
        /// </summary>
        public void SetRowsAndPerChange(int rows)
        {
            // Equal counts switch to page mode. The filter is reapplied now, but minIndex and the
            // timer keep their values until the next apply.
            RowsVisible = rows;
            RowIncrementPerChange = rows;

            if (data != null)
            {
                data.Table.DefaultView.RowFilter = RowFilter;
            }
        }

        /// <summary>
        /// A running timer is restarted so the new interval takes effect at once; a stopped timer
        /// gets the new interval from the next StartScroll.
        /// </summary>
        private static void OnChangeIntervalChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            List list = sender as List;
            list.SetCurrentValue(ChangeIntervalProperty, e.NewValue);

            if (list.tmr != null)
            {
                if (list.tmr.IsEnabled == true)
                {
                    list.tmr.Stop();
                    list.tmr.Interval = list.ChangeInterval;
                    list.tmr.Start();
                }
            }
        }

        [Category(catList)]
        public TimeSpan ChangeInterval
        {
            get { return (TimeSpan)GetValue(ChangeIntervalProperty); }
            set { SetValue(ChangeIntervalProperty, value); }
        }


        /// <summary>
        /// Takes effect at the next tick or apply; minIndex, which depends on both counts, is only
        /// recomputed by ApplyData.
        /// </summary>
        private static void OnRowIncrementPerChangeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            List list = sender as List;
            list.SetCurrentValue(RowIncrementPerChangeProperty, e.NewValue);
        }

        [Category(catList)]
        public int RowIncrementPerChange
        {
            get { return (int)GetValue(RowIncrementPerChangeProperty); }
            set { SetValue(RowIncrementPerChangeProperty, value); }
        }

        private static void OnRowsVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            List list = sender as List;
            list.SetCurrentValue(RowsVisibleProperty, e.NewValue);
        }

        [Category(catList)]
        public int RowsVisible
        {
            get { return (int)GetValue(RowsVisibleProperty); }
            set { SetValue(RowsVisibleProperty, value); }
        }

        [Category(catList)]
        public bool DelayUpdate
        {
            get { return (bool)GetValue(DelayUpdateProperty); }
            set { SetValue(DelayUpdateProperty, value); }
        }

        [Category(catList)]
        public bool UpdateAndStartAgain
        {
            get { return (bool)GetValue(UpdateAndStartAgainProperty); }
            set { SetValue(UpdateAndStartAgainProperty, value); }
        }

        private static void OnRowBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            List list = sender as List;
            list.SetCurrentValue(RowBackgroundProperty, e.NewValue);

        }

        [Category(catList)]
        public Brush RowBackground
        {
            get { return (Brush)GetValue(RowBackgroundProperty); }
            set { SetValue(RowBackgroundProperty, value); }
        }

        private static void OnAlternateRowBackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            List list = sender as List;
            list.SetCurrentValue(AlternateRowBackgroundProperty, e.NewValue);
        }

        [Category(catList)]
        public Brush AlternateRowBackground
        {
            get { return (Brush)GetValue(AlternateRowBackgroundProperty); }
            set { SetValue(AlternateRowBackgroundProperty, value); }
        }
    }
}
