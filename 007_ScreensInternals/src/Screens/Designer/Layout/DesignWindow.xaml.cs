/*
 * Hosts a visual editor for a layout whose root, or first nested panel, is a Canvas. Its elements
 * can be dragged to move them, dragged with Left Shift held to resize them, added from menu
 * handlers, copied, reordered, removed and saved. A window is built either from a DesignLayout
 * loaded from a xaml file or around a live Canvas. Both paths resolve targetPanel, record its
 * visibility, force it visible and hook mouse handlers on each Canvas child. The mouse and menu
 * handlers share targetPanel, CurrentLayout, selectedElement and startPosition, and every edit
 * goes through MarkChanged so that closing a file layout can offer to save.
 */
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using Microsoft.Win32;
using Screens.Controls;
using ScreensInternals.Localization;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using evdaro.Wpf.Settings;
using Microsoft.Web.WebView2.Wpf;

namespace Screens.Designer.Layout;



public partial class DesignWindow : Window
{
    private DesignLayout currentLayout;
    private Panel targetPanel;
    /// <summary>
    /// Visibility of targetPanel, recorded by PrepareTargetPanel before it forces the panel
    /// visible, and restored when the window closes.
    /// </summary>
    private Visibility originalVisibility;
    /// <summary>
    /// Window-relative mouse position of the last drag step; the move handler measures each delta
    /// from it and then overwrites it, so movement is applied step by step.
    /// </summary>
    private Point startPosition;
    /// <summary>
    /// Element being dragged; it is set only between left button down and up, and the move handler
    /// does nothing while it is null.
    /// </summary>
    private FrameworkElement selectedElement;
    /// <summary>
    /// Layout loaded from a file; it stays null when the window wraps a live panel, which makes
    /// save-and-reload return early.
    /// </summary>
    private DesignLayout design;
    /// <summary>
    /// Grid background recorded after loading; the background toggle compares against it by
    /// reference and restores it.
    /// </summary>
    private Brush normalDesignGridBrush;

    private DesignLayout CurrentLayout
    {
        get => currentLayout; set => currentLayout = value;
    }


    /// <summary>
    /// Loads the layout from the xaml file, passing 240 and 80 to DesignLayout, then continues in
    /// the layout constructor.
    /// </summary>
    public DesignWindow(string xamlfilename, WindowPersistanceSettings windowPosition = null)
        : this(new DesignLayout(xamlfilename, 240, 80), windowPosition)
    {

    }

    public DesignWindow(DesignLayout layout, WindowPersistanceSettings windowPosition = null)
    {
        this.SetTheme();
        InitializeComponent();

        if (windowPosition != null)
        {
            // The persistence object is not kept in a field; only its construction with this
            // window is used.
            new WindowPersistance(this, windowPosition);
        }

        design = layout;
        LoadDesign();
        // Recorded after LoadDesign so the background toggle has the grid's normal brush to return
        // to.
        normalDesignGridBrush = DesignGrid.Background;
    }


    /// <summary>
    /// Wraps an already-live panel instead of a file, so the menu and toolbar are hidden. Only a
    /// Canvas is accepted; any other panel throws NotSupportedException after InitializeComponent
    /// has already run.
    /// </summary>
    public DesignWindow(Panel panel)
    {
        this.SetTheme();
        InitializeComponent();

        // Uses the panel's Name, or its type name when Name is empty; an unnamed Canvas gives
        // "Canvas - Design".
        Title = (string.IsNullOrEmpty(panel.Name) ? panel.GetType().Name : panel.Name) + " - Design";

        Menu.Visibility = Visibility.Collapsed;
        ToolBar.Visibility = Visibility.Collapsed;

        targetPanel = panel;

        if (panel is Canvas canvas)
        {
            CurrentLayout = new DesignLayout(canvas)
            {
                XamlContent = panel
            };

        }
        else
            throw new NotSupportedException();

        // AttachCanvasHandlers resolves the panel again from CurrentLayout.XamlContent, which here
        // is the panel itself, so CurrentLayout must be set before it runs.
        DataContext = CurrentLayout;
        PrepareTargetPanel();
        AttachCanvasHandlers();
    }


    /// <summary>
    /// Binds the window to design, then resolves targetPanel: the content itself when it is a
    /// Panel, otherwise the first Panel found among its visual children.
    /// </summary>
    private void LoadDesign()
    {
        Title = Path.GetFileName(design.Filename) + " - Design";
        FilenameTextBlock.Text = design.Filename;
        // CurrentLayout and design are the same object after this, so a filename changed by Save
        // As is also the one save-and-reload reads back.
        CurrentLayout = design;
        DataContext = design;

        targetPanel = design.XamlContent as Panel;
        if (targetPanel == null)
            targetPanel = design.XamlContent.FindVisualChild<Panel>();

        PrepareTargetPanel();

        AttachCanvasHandlers();
    }


    private void DesignWindow_Closing(object sender, CancelEventArgs e)
    {
        // Only file layouts with unsaved changes prompt. Cancel keeps the window open, Yes
        // restores the panel's visibility before calling Save so the save sees the panel as it was
        // before designing, and No closes without saving.
        if (CurrentLayout.IsFileLayout && CurrentLayout.HasChanges)
        {
            var result = MessageBox.Show(Strings.SaveUnsavedChanges, Strings.Warning, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (result == MessageBoxResult.Cancel)
            {
                e.Cancel = true;
                return;
            }

            if (result == MessageBoxResult.Yes)
            {
                targetPanel.Visibility = originalVisibility;
                CurrentLayout.Save();
            }
        }

        // Runs on every close that is not cancelled, including after the No answer.
        if (targetPanel != null)
            targetPanel.Visibility = originalVisibility;
    }


    /// <summary>
    /// Records the panel's visibility before forcing Visible so closing can undo it. When the panel
    /// has no background, the design grid brush is darkened: White stops become black at alpha 200
    /// and WhiteSmoke stops become black.
    /// </summary>
    private void PrepareTargetPanel()
    {
        if (targetPanel != null)
        {
            originalVisibility = targetPanel.Visibility;
            if (targetPanel.Visibility != Visibility.Visible)
                targetPanel.Visibility = Visibility.Visible;

            if (targetPanel.Background == null)
            {
                DesignGridBrush.GradientStops.Where(stop => stop.Color == Colors.White).ForEach(stop => stop.Color = Color.FromArgb(200, 0, 0, 0));
                DesignGridBrush.GradientStops.Where(stop => stop.Color == Colors.WhiteSmoke).ForEach(stop => stop.Color = Colors.Black);
            }
        }
    }


    /// <summary>
    /// Resolves targetPanel again from CurrentLayout rather than trusting the field, so
    /// CurrentLayout must be set first. Only a Canvas gets handlers, and the foreach cast requires
    /// every child to be a FrameworkElement.
    /// </summary>
    private void AttachCanvasHandlers()
    {
        targetPanel = CurrentLayout.XamlContent as Panel;
        if (targetPanel == null)
            targetPanel = CurrentLayout.XamlContent.FindVisualChild<Panel>();

        if (targetPanel is Canvas)
        {
            targetPanel.IsMouseDirectlyOverChanged += DesignWindow_IsMouseDirectlyOverChanged;

            foreach (FrameworkElement element in (targetPanel as Canvas).Children)
                AttachElementHandlers(element);
        }
    }


    /// <summary>
    /// Mirror of AttachCanvasHandlers. It must see the same CurrentLayout and children that were
    /// hooked, which is why save-and-reload calls it before replacing design.
    /// </summary>
    private void DetachCanvasHandlers()
    {
        targetPanel = CurrentLayout.XamlContent as Panel;
        if (targetPanel == null)
            targetPanel = CurrentLayout.XamlContent.FindVisualChild<Panel>();

        if (targetPanel is Canvas)
        {
            targetPanel.IsMouseDirectlyOverChanged -= DesignWindow_IsMouseDirectlyOverChanged;

            foreach (FrameworkElement element in (targetPanel as Canvas).Children)
                DetachElementHandlers(element);
        }
    }

    private void DesignWindow_Closed(object? sender, EventArgs e)
    {
        // Unhooks the Canvas children so a live panel passed into the window no longer calls into
        // it after closing.
        DetachCanvasHandlers();
        ContentControl.Content = null; // dispose current datacontext (mediaplayback)
    }

    /// <summary>
    /// Works only for windows built from a layout object. It saves under the current filename. When
    /// there is a filename, it unhooks the old content and loads a fresh DesignLayout from the
    /// file, and LoadDesign then hooks the new elements.
    /// </summary>
    private void MenuItemSaveAndReloadLayout_Click(object sender, RoutedEventArgs e)
    {
        if (design == null)
            return;
        SaveLayout(CurrentLayout.Filename);

        if (!string.IsNullOrEmpty(design.Filename))
        {
            DetachCanvasHandlers();
            design = new DesignLayout(design.Filename, 240, 80);
            LoadDesign();
        }
    }

    /// <summary>
    /// Starts in the current file's directory. On confirm, SaveLayout retargets CurrentLayout to
    /// the chosen file, so later saves and reloads use it.
    /// </summary>
    private void MenuItemSaveLayoutAs_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new SaveFileDialog();

        dialog.InitialDirectory = System.IO.Path.GetDirectoryName(CurrentLayout.Filename);

        dialog.Filter = "Layout (*.xaml)|*.xaml";
        if (dialog.ShowDialog() == true)
        {
            SaveLayout(dialog.FileName);
        }
    }


    /// <summary>
    /// The filename is assigned before Save so the layout is written there, and the layout keeps
    /// that filename afterwards.
    /// </summary>
    private void SaveLayout(string filename)
    {
        CurrentLayout.Filename = filename;
        CurrentLayout.Save();
    }

    private void ButtonClose_Click(object sender, RoutedEventArgs e)
    {
        // Saves without asking before closing, whereas other ways of closing go through the prompt
        // in DesignWindow_Closing.
        SaveLayout(CurrentLayout.Filename);
        this.Close();
    }

    private void MenuItemAddTextBlock_Click(object sender, RoutedEventArgs e)
    {
        var element = new TextBlock { Width = 96, Height = 24, Foreground = new SolidColorBrush(Colors.White), Text = "New Text" };

        AddElement(element);
    }

    /// <summary>
    /// Hooks each per-element mouse event. It must stay symmetric with DetachElementHandlers so
    /// that reload and close unhook every one.
    /// </summary>
    private void AttachElementHandlers(FrameworkElement element)
    {
        element.MouseRightButtonDown += Element_MouseRightButtonDown;
        element.PreviewMouseRightButtonDown += Element_PreviewMouseRightButtonDown;
        element.PreviewMouseRightButtonUp += Element_PreviewMouseRightButtonUp;
        element.PreviewMouseLeftButtonDown += Element_PreviewMouseLeftButtonDown;
        element.PreviewMouseLeftButtonUp += Element_PreviewMouseLeftButtonUp;
        element.PreviewMouseMove += Element_PreviewMouseMove;
        element.IsMouseDirectlyOverChanged += Element_IsMouseDirectlyOverChanged;
    }

    private void DetachElementHandlers(FrameworkElement element)
    {
        element.MouseRightButtonDown -= Element_MouseRightButtonDown;
        element.PreviewMouseRightButtonDown -= Element_PreviewMouseRightButtonDown;
        element.PreviewMouseRightButtonUp -= Element_PreviewMouseRightButtonUp;
        element.PreviewMouseLeftButtonDown -= Element_PreviewMouseLeftButtonDown;
        element.PreviewMouseLeftButtonUp -= Element_PreviewMouseLeftButtonUp;
        element.PreviewMouseMove -= Element_PreviewMouseMove;
        element.IsMouseDirectlyOverChanged -= Element_IsMouseDirectlyOverChanged;
    }

    private void Element_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        FrameworkElement element = sender as FrameworkElement;

        // Shows the hover adorner while the pointer is directly over the element and removes it
        // when the pointer leaves.
        if ((bool)e.NewValue == true)
            Adorners.ShowAdorner(element, typeof(HoveredElementAdorner));
        else
            Adorners.RemoveAdorner(element, typeof(HoveredElementAdorner));
    }


    private void Element_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    private void Element_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
    }


    private void Element_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Starts dragging: the move handler works from this element and position until the button
        // goes up. The element is also selected in the element list.
        selectedElement = sender as FrameworkElement;
        startPosition = e.GetPosition(null);
        // Capture keeps move and up events coming to this element even if a fast drag leaves its
        // bounds.
        selectedElement.CaptureMouse();
        Cursor = Cursors.SizeAll;
        // Finds the wrapper holding this exact instance; the result is null if the element was
        // never wrapped.
        CurrentLayout.SelectedElement = CurrentLayout.Elements.FirstOrDefault(w => w.Element == selectedElement);
        // Marking it handled stops the press from continuing to the element's own content.
        e.Handled = true;
    }

    private void Element_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        (sender as FrameworkElement).ReleaseMouseCapture();
        // Clearing the field ends the drag; later moves fail the null check in the move handler.
        selectedElement = null;
        Cursor = Cursors.Arrow;
    }

    /// <summary>
    /// Each move applies the delta from the last position, then resets startPosition. A step from
    /// (100,50) to (110,45) gives a change of (-10,5). Moving sets Left to Left + 10 and Top to Top
    /// - 5, while with Left Shift held Width grows by 10 and Height shrinks by 5, each clamped at
    /// 0.
    /// </summary>
    private void Element_PreviewMouseMove(object sender, MouseEventArgs e)
    {
        if (selectedElement != null && e.LeftButton == MouseButtonState.Pressed)
        {
            var position = e.GetPosition(null);

            var change = startPosition - position;

            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                selectedElement.Width = Math.Max(0, selectedElement.Width - change.X);
                selectedElement.Height = Math.Max(0, selectedElement.Height - change.Y);

                MarkChanged();
            }
            else
            {
                if (targetPanel is Canvas)
                {
                    Canvas.SetLeft(selectedElement, Canvas.GetLeft(selectedElement) - change.X);
                    Canvas.SetTop(selectedElement, Canvas.GetTop(selectedElement) - change.Y);

                    MarkChanged();
                }
            }

            startPosition = position;
        }
    }



    private void Element_MouseRightButtonDown(object? sender, MouseButtonEventArgs e)
    {
        var element = sender as FrameworkElement;
        // A right-click opens the property editor for the element.
        SelectElement(element);
    }

    private void ButtonOptions_Click(object sender, RoutedEventArgs e)
    {
        var button = sender as System.Windows.Controls.Button;
        button.ContextMenu.IsOpen = true;
    }

    private void DesignWindow_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
    {

    }
    private void MarkChanged()
    {
        // Single point where edits mark the layout dirty; the close prompt depends on this flag.
        CurrentLayout.HasChanges = true;
    }
    /// <summary>
    /// Sets the canvas position, hooks the handlers, and appends the element to the panel and its
    /// wrapper to CurrentLayout.Elements. Appending to both keeps them at matching indexes, which
    /// the move-up and move-down handlers rely on because they share one index. The new wrapper
    /// becomes the selection.
    /// </summary>
    private void AddElement(FrameworkElement element, int left = 0, int top = 0)
    {
        Canvas.SetLeft(element, left);
        Canvas.SetTop(element, top);
        AttachElementHandlers(element);
        targetPanel.Children.Add(element);
        var wrapper = new ElementWrapper(element);
        CurrentLayout.Elements.Add(wrapper);
        CurrentLayout.SelectedElement = wrapper;
        MarkChanged();
    }

    private void ButtonAddImage_Click(object sender, RoutedEventArgs e)
    {
        var element = new Image { Width = 20, Height = 20 };
        AddElement(element, 10, 10);
    }

    private void MenuItemAddText_Click(object sender, RoutedEventArgs e)
    {
        var element = new TextElement { Width = 80, Height = 20, Foreground = new SolidColorBrush(Colors.White), Text = "New Text" };
        AddElement(element, 0, 0);
    }

    private void ButtonAddClock_Click(object sender, RoutedEventArgs e)
    {
        var element = new ClockElement { Width = 80, Height = 20, Foreground = new SolidColorBrush(Colors.White) };
        AddElement(element, 0, 0);
    }

    private void MenuItemSlideshowElement_Click(object sender, RoutedEventArgs e)
    {
        var element = new SlideshowElement { Width = 100, Height = 100 };

        AddElement(element, 0, 0);
    }

    private void ButtonBindSelectedElementInfo(object sender, RoutedEventArgs e)
    {
        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement)
        {
            SelectElement(selectedLayoutElement.Element);
        }
    }

    private void SelectElement(FrameworkElement element)
    {
        // Replaces the info panel with a new property editor bound to the element itself, not to
        // its wrapper. It also marks the layout changed, so a later close will prompt even if
        // nothing was edited.
        SelectedElementInfoPanel.Children.Clear();
        SelectedElementInfoPanel.Children.Add(new EditPropertiesUserControl { DataContext = element });
        this.MarkChanged();
    }

    private void MenuItemAddScrollingTextElement_Click(object sender, RoutedEventArgs e)
    {
        var element = new ScrollingTextElement { Width = 100, Height = 20, ScrollMode = ScrollingTextElement.ScrollModes.Ticker, Text = "ticker text that will tick on and on and on and on and so on", Foreground = new SolidColorBrush(Colors.White) };
        AddElement(element, 0, 0);
    }

    private void MenuItemCountdownElement_Click(object sender, RoutedEventArgs e)
    {
        // The countdown target is fixed at 80 minutes after the moment the element is created.
        var element = new TargetTimeElement { Width = 100, Height = 20, Foreground = new SolidColorBrush(Colors.White), TargetTime = DateTime.Now.AddMinutes(80) };
        AddElement(element, 0, 0);

    }

    private void MenuItemAddRectangle_Click(object sender, RoutedEventArgs e)
    {
        var element = new System.Windows.Shapes.Rectangle { Width = 40, Height = 20, Fill = new SolidColorBrush(Colors.White) };
        AddElement(element, 0, 0);
    }

    private void MenuItemAddVideo_Click(object sender, RoutedEventArgs e)
    {
        var element = new VideoElement { Width = 40, Height = 20 };
        AddElement(element, 0, 0);
    }

    private void MenuItemAddWebview_Click(object sender, RoutedEventArgs e)
    {
        var element = new WebView2 { Width = 40, Height = 20, Source = new Uri("http://www.google.com") };
        AddElement(element, 0, 0);
    }

    private void MenuItemStopwatchElement_Click(object sender, RoutedEventArgs e)
    {
        var element = new StopwatchElement { Width = 40, Height = 20 };
        AddElement(element, 0, 0);
    }

    private void MenuItemListViewElement_Click(object sender, RoutedEventArgs e)
    {
        // Width is a quarter of the layout width. The item template is parsed from inline XAML
        // with the WPF presentation namespace as default, and draws each item as a red 320x24
        // canvas.
        var element = new ListElement { Width = CurrentLayout.Width / 4, Height = 50 };
        var xaml = @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><Canvas Background=""Red"" Width=""320"" Height=""24""></Canvas></DataTemplate>";
        element.ItemTemplate = (DataTemplate)XamlReader.Parse(xaml);

        AddElement(element, 0, 0);
    }

    private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement)
            SelectElement(selectedLayoutElement.Element);
    }

    private void ListBox_KeyDown(object sender, KeyEventArgs e)
    {
        // The Delete key removes the selected entry from both the panel and the element list.
        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement && e.Key == Key.Delete)
        {
            RemoveLayoutWrapper(selectedLayoutElement);
        }
    }


    private void RemoveLayoutWrapper(ElementWrapper element)
    {
        // Removes the element from the panel first, then its wrapper from the list, and then flags
        // the change.
        targetPanel.Children.Remove(element.Element);
        CurrentLayout.Elements.Remove(element);
        MarkChanged();
    }


    /// <summary>
    /// Sets a brush property, found by name on the layout's root content through reflection. A
    /// color gives a new SolidColorBrush and null gives null. A missing property is ignored, and an
    /// exception from SetValue is swallowed before MarkChanged runs.
    /// </summary>
    private void ColorPickerBackgroundColor_ColorChanged(string property, Color? color)
    {


        if (CurrentLayout.XamlContent != null)
        {
            var brush = color.HasValue ? new SolidColorBrush(color.Value) : null;
            var prop = CurrentLayout.XamlContent.GetType().GetProperty(property);
            if (prop != null)
            {
                try
                {
                    prop.SetValue(CurrentLayout.XamlContent, brush);
                    MarkChanged();
                }
                catch (Exception)
                {

                }


            }

        }
    }

    private void MenuItemRemoveItem_Click(object sender, RoutedEventArgs e)
    {

        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement)
        {
            RemoveLayoutWrapper(selectedLayoutElement);
        }
    }

    /// <summary>
    /// Moves the element one slot earlier in both collections, so it is drawn behind its former
    /// previous sibling because later children draw on top. Index 0 and -1 (element not found) do
    /// nothing.
    /// </summary>
    private void MenuItemMoveDownItem_Click(object sender, RoutedEventArgs e)
    {

        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement)
        {
            var index = targetPanel.Children.IndexOf(selectedLayoutElement.Element);
            if (index > 0)
            {
                targetPanel.Children.Remove(selectedLayoutElement.Element);
                targetPanel.Children.Insert(index - 1, selectedLayoutElement.Element);

                CurrentLayout.Elements.Remove(selectedLayoutElement);
                CurrentLayout.Elements.Insert(index - 1, selectedLayoutElement);
                MarkChanged();
            }
        }
    }

    /// <summary>
    /// Moves the element one slot later in both collections, so it is drawn above its former next
    /// sibling; the last child stays where it is.
    /// </summary>
    private void MenuItemMoveUpItem_Click(object sender, RoutedEventArgs e)
    {

        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement)
        {
            var index = targetPanel.Children.IndexOf(selectedLayoutElement.Element);
            if (index < targetPanel.Children.Count - 1)
            {
                targetPanel.Children.Remove(selectedLayoutElement.Element);
                targetPanel.Children.Insert(index + 1, selectedLayoutElement.Element);

                CurrentLayout.Elements.Remove(selectedLayoutElement);
                CurrentLayout.Elements.Insert(index + 1, selectedLayoutElement);
                MarkChanged();
            }
        }
    }

    private void MenuItemEditItemName_Click(object sender, RoutedEventArgs e)
    {
        if (ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement)
        {
            // Opens the property editor for the selected entry, as a double-click does.
            SelectElement(selectedLayoutElement.Element);
        }
    }

    private void MenuItemToggleLayoutViewBackground_Click(object sender, RoutedEventArgs e)
    {
        // Reference comparison with the recorded brush, so each click switches between the normal
        // brush and dark red.
        if (DesignGrid.Background == normalDesignGridBrush)
        {
            DesignGrid.Background = new SolidColorBrush(Colors.DarkRed);
        }
        else
            DesignGrid.Background = normalDesignGridBrush;
    }

    private void MenuItemAddImageElement_Click(object sender, RoutedEventArgs e)
    {
        var element = new ImageElement { Width = 40, Height = 20 };

        AddElement(element, 0, 0);
    }

    private void MenuItemAddAnimatedGifElement_Click(object sender, RoutedEventArgs e)
    {
        var element = new AnimatedGifElement { Width = 40, Height = 20 };

        AddElement(element, 0, 0);
    }

    private void MenuItemAddVideoElementFfmpeg_Click(object sender, RoutedEventArgs e)
    {
        var element = new VideoElementFfmpeg { Width = 40, Height = 20 };

        AddElement(element, 0, 0);
    }

    /// <summary>
    /// Handle color change from designer color picker
    /// </summary>
    private void ColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        // Sends the picker's new color to the Background property of the layout root, by name.
        this.ColorPickerBackgroundColor_ColorChanged("Background", (Color)e.NewValue);
    }

    private void MenuItemCopyItem_Click(object sender, RoutedEventArgs e)
    {
        if (!(ElementsListBox.SelectedItem is ElementWrapper selectedLayoutElement))
            return;

        // A round trip through XAML gives a separate copy with the serialized properties. Event
        // handlers are not serialized, and AddElement hooks them again.
        var element = XamlReader.Parse(XamlWriter.Save(selectedLayoutElement.Element)) as FrameworkElement;
        // With no Name set the copy is named "Copy"; a number is added when that name is already
        // used by another element on the panel.
        element.Name = UniqueCopyName(element.Name);
        AddElement(element, 0, 0);
    }

    /// <summary>
    /// Appends "Copy", then tries "Copy2", "Copy3" and so on until no FrameworkElement child on the
    /// panel has that name. With Clock and ClockCopy present, copying Clock gives ClockCopy2.
    /// </summary>
    private string UniqueCopyName(string name)
    {
        var baseName = name + "Copy";
        var candidate = baseName;
        var number = 2;
        while (targetPanel.Children.OfType<FrameworkElement>().Any(child => child.Name == candidate))
            candidate = baseName + number++;
        return candidate;
    }


    /// <summary>
    /// Handle control key commands
    /// </summary>
    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        // Only the left Control key counts. The save-and-reload handler never reads its sender or
        // args, so null is passed for both.
        if (e.Key == Key.S && Keyboard.IsKeyDown(Key.LeftCtrl))
        {
            MenuItemSaveAndReloadLayout_Click(null, null);
        }
    }
}
