using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using evdaro.Wpf.CommandBindings;
using evdaro.Wpf.Extensions;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Lists the keyboard bindings, one row each: a key pressed in the keys box becomes the binding's
/// keys (Back or Delete clears them), and + and − add or remove a binding for the row's command.
/// The bindings are saved when the window closes.
/// </summary>
public class EditKeyboardBindingsWindow : Window
{
    private readonly KeyboardBindings _bindings;
    private readonly StackPanel _rows = new() { Margin = new Thickness(8) };

    public EditKeyboardBindingsWindow(KeyboardBindings bindings)
    {
        _bindings = bindings;
        Title = "Keyboard Bindings";
        Width = 700;
        Height = 500;
        Owner = System.Windows.Application.Current.MainWindow;
        Content = new ScrollViewer { Content = _rows };
        this.SetTheme();
        Fill();
        Closed += (_, _) => _bindings.Save();
    }

    public static void Show(KeyboardBindings bindings)
    {
        new EditKeyboardBindingsWindow(bindings).ShowDialog();
    }

    private void Fill()
    {
        _rows.Children.Clear();
        foreach (var binding in _bindings.Settings.KeyboardBindings.ToList())
        {
            var row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
            var keys = new TextBox { Text = binding.Keys, Width = 160, IsReadOnly = true, IsReadOnlyCaretVisible = true };
            keys.PreviewKeyDown += (_, e) =>
            {
                var key = e.Key == Key.System ? e.SystemKey : e.Key;
                if (key is Key.LeftCtrl or Key.RightCtrl or Key.LeftAlt or Key.RightAlt or Key.LeftShift or Key.RightShift or Key.LWin or Key.RWin or Key.Tab)
                    return;
                keys.Text = key is Key.Back or Key.Delete ? binding.Parse(ModifierKeys.None, Key.None) : binding.Parse(Keyboard.Modifiers, key);
                e.Handled = true;
            };
            var global = new CheckBox { Content = "Global", IsChecked = binding.IsGlobalBinding, Margin = new Thickness(6, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };
            global.Click += (_, _) => binding.IsGlobalBinding = global.IsChecked == true;
            var timingChannel = new TextBox { Width = 80, ToolTip = "Timing channel, e.g. \"C0\" or \"2/C0\"" };
            timingChannel.SetBinding(TextBox.TextProperty, new Binding(nameof(KeyboardBinding.TimingChannel)) { Source = binding, Mode = BindingMode.TwoWay });
            var add = new Button { Content = "+", Width = 24, Margin = new Thickness(6, 0, 0, 0) };
            add.Click += (_, _) => { _bindings.AddBinding(binding.Command!).LocalizedCommand = binding.LocalizedCommand; Fill(); };
            var remove = new Button { Content = "−", Width = 24, Margin = new Thickness(2, 0, 0, 0) };
            remove.Click += (_, _) => { _bindings.RemoveBinding(binding); Fill(); };
            foreach (var element in new FrameworkElement[] { remove, add, timingChannel, global, keys })
            {
                DockPanel.SetDock(element, Dock.Right);
                row.Children.Add(element);
            }
            row.Children.Add(new TextBlock { Text = binding.LocalizedCommand ?? binding.Command, VerticalAlignment = VerticalAlignment.Center });
            _rows.Children.Add(row);
        }
    }
}
