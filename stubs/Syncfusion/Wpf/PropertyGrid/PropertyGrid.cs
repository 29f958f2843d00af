// Stand-in for Syncfusion's PropertyGrid: lists the selected object's browsable properties by category, each with a custom editor, a check box, a combo box or a text box.
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.Windows.PropertyGrid;

public class PropertyGrid : ContentControl
{
    public static readonly DependencyProperty SelectedObjectProperty =
        DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).RefreshPropertygrid()));

    public object? SelectedObject
    {
        get => GetValue(SelectedObjectProperty);
        set => SetValue(SelectedObjectProperty, value);
    }

    public PropertyExpandModes PropertyExpandMode { get; set; }
    /// <summary>
    /// SearchBoxVisibility, ButtonPanelVisibility and DisableAnimationOnObjectSelection are only
    /// stored in this stub; Syncfusion's PropertyGrid acts on them.
    /// </summary>
    public Visibility ButtonPanelVisibility { get; set; }
    public Visibility SearchBoxVisibility { get; set; }
    public Visibility DescriptionPanelVisibility { get; set; }
    public bool DisableAnimationOnObjectSelection { get; set; }
    public UpdateSourceMode UpdateSourceMode { get; set; }
    public bool EnableGrouping { get; set; }
    public ListSortDirection SortDirection { get; set; }
    public CustomEditorCollection CustomEditorCollection { get; } = new();

    public event EventHandler<AutoGeneratingPropertyGridItemEventArgs>? AutoGeneratingPropertyGridItem;
    public event EventHandler<CollectionEditorOpeningEventArgs>? CollectionEditorOpening;

    /// <summary>
    /// Rebuilds the rows from SelectedObject.
    /// </summary>
    public void RefreshPropertygrid()
    {
        var panel = new StackPanel();
        Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        if (SelectedObject is not { } selected)
            return;

        var items = new List<(string Category, PropertyItem Item)>();
        foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(selected))
        {
            if (!descriptor.IsBrowsable)
                continue;
            var item = new PropertyItem(selected, descriptor);
            var args = new AutoGeneratingPropertyGridItemEventArgs(item) { Category = descriptor.Category, ExpandMode = PropertyExpandMode };
            AutoGeneratingPropertyGridItem?.Invoke(this, args);
            items.Add((EnableGrouping ? args.Category ?? "" : "", item));
        }

        var sorted = SortDirection == ListSortDirection.Ascending
            ? items.OrderBy(i => i.Category).ThenBy(i => i.Item.DisplayName)
            : items.OrderBy(i => i.Category).ThenByDescending(i => i.Item.DisplayName);
        foreach (var group in sorted.GroupBy(i => i.Category))
        {
            if (group.Key.Length > 0)
                panel.Children.Add(new TextBlock { Text = group.Key, FontWeight = FontWeights.Bold, Margin = new Thickness(2, 6, 2, 2) });
            foreach (var (_, item) in group)
                panel.Children.Add(CreateRow(selected, item));
        }
    }

    private FrameworkElement CreateRow(object selected, PropertyItem item)
    {
        // Here DescriptionPanelVisibility only adds the description as a row tooltip, whereas
        // Syncfusion's PropertyGrid shows it in a panel below the grid.
        var row = new Grid { ToolTip = DescriptionPanelVisibility == Visibility.Visible && item.Description.Length > 0 ? item.Description : null };
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        row.Children.Add(new TextBlock { Text = item.DisplayName, Margin = new Thickness(2) });
        var view = new PropertyViewItem();
        Grid.SetColumn(view, 1);
        row.Children.Add(view);
        var customEditor = CustomEditorCollection.FirstOrDefault(c => c.HasPropertyType && c.PropertyType == item.PropertyType)?.Editor;
        if (customEditor != null)
        {
            view.Content = customEditor.Create(selected.GetType().GetProperty(item.Name)!);
            customEditor.Attach(view, item);
        }
        else
        {
            view.Content = CreateEditor(item);
        }
        return row;
    }

    private FrameworkElement CreateEditor(PropertyItem item)
    {
        var type = Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType;
        var binding = new Binding(nameof(PropertyItem.Value))
        {
            Source = item,
            Mode = item.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceMode == UpdateSourceMode.LostFocus ? UpdateSourceTrigger.LostFocus : UpdateSourceTrigger.PropertyChanged,
            ValidatesOnExceptions = true,
        };
        FrameworkElement editor;
        if (type == typeof(bool))
        {
            editor = new CheckBox();
            editor.SetBinding(CheckBox.IsCheckedProperty, binding);
        }
        else if (type.IsEnum)
        {
            editor = new ComboBox { ItemsSource = Enum.GetValues(type) };
            editor.SetBinding(ComboBox.SelectedItemProperty, binding);
        }
        else if (type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type))
        {
            var button = new Button { Content = "(Collection)" };
            button.Click += (_, _) => OpenCollectionEditor(item);
            editor = button;
        }
        else
        {
            editor = new TextBox();
            editor.SetBinding(TextBox.TextProperty, binding);
        }
        editor.IsEnabled = item.CanWrite || editor is Button;
        return editor;
    }

    /// <summary>
    /// Shows the collection's items in a list, with a property grid for the selected one.
    /// </summary>
    private void OpenCollectionEditor(PropertyItem item)
    {
        var list = new ListBox { ItemsSource = item.Value as IEnumerable, MinWidth = 150 };
        var grid = new PropertyGrid { PropertyExpandMode = PropertyExpandMode, UpdateSourceMode = UpdateSourceMode, EnableGrouping = EnableGrouping, SortDirection = SortDirection };
        list.SelectionChanged += (_, _) => grid.SelectedObject = list.SelectedItem;
        var panel = new DockPanel();
        DockPanel.SetDock(list, Dock.Left);
        panel.Children.Add(list);
        panel.Children.Add(grid);
        var window = new Window { Title = item.DisplayName, Content = panel, Width = 600, Height = 400, Owner = Window.GetWindow(this) };
        CollectionEditorOpening?.Invoke(this, new CollectionEditorOpeningEventArgs(window));
        window.ShowDialog();
    }
}
