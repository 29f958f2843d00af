/*
 * Shows a modal text-entry dialog and returns the typed text, or null when it is cancelled. The
 * static Show helpers build an InputBoxSettings, pass it to the constructor, block on ShowDialog
 * and then read Result. The constructor themes the window, picks its owner, binds the settings as
 * DataContext and copies the owner's title-bar brushes. The click and key handlers are the only
 * places that set Result before closing.
 */
using System.Windows;
using System.Windows.Input;
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;

namespace evdaro.Wpf.Dialogs
{
    using Application = System.Windows.Application;
    /// <summary>
    /// Interaction logic for InputBox.xaml
    /// </summary>
    public partial class InputBox
    {
        /// <summary>
        /// Kept alongside DataContext but not read again after construction.
        /// </summary>
        private readonly InputBoxSettings _settings;
        /// <summary>
        /// Stays null unless the OK handler runs, so closing by any other path returns null.
        /// </summary>
        public string Result { get; set; }

        public InputBox(InputBoxSettings settings)
        {
            _settings = settings;

            // Themes the window before InitializeComponent builds the XAML content.
            this.SetTheme();

            // Falls back to the main window, which must already exist because its resources and
            // icon are read below.
            Owner = settings.Owner ?? Application.Current.MainWindow;

            Icon = Application.Current.MainWindow.Icon;

            // A title equal to the message is blanked so the same text is not shown twice; this
            // changes the caller's settings object.
            if (settings.Title == settings.Message)
            {
                settings.Title = "";
            }

            // Set before InitializeComponent so the XAML bindings find the settings as soon as
            // they are created.
            DataContext = settings;

            InitializeComponent();

            // FindResource throws when the key is absent, so the null check below only covers a
            // resource that is not a Brush.
            var titleBarBackgroundBrush =
                Owner.FindResource("AppSpecificTitleBarBackgroundBrushActivated") as System.Windows.Media.Brush;

            if (titleBarBackgroundBrush is not null)
            {
                TitleBarBackground = titleBarBackgroundBrush;
                ResizeBorderBrush = titleBarBackgroundBrush;
            }

            var titleBarForegroundBrush =
                Owner.FindResource("AppSpecificTitleBarForegroundBrushActivated") as System.Windows.Media.Brush;

            TitleBarForeground = titleBarForegroundBrush;

            // Both known layouts make Button1 react to Enter and Button2 react to Escape; any
            // other type leaves the buttons without these roles.
            switch (settings.Type)
            {
                case InputBoxTypes.OkCancel:
                    Button1.IsDefault = true;
                    Button2.IsCancel = true;
                    break;
                case InputBoxTypes.Custom:
                    Button1.IsDefault = true;
                    Button2.IsCancel = true;
                    break;
                default:
                    break;
            }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Only the multiline case lets Enter insert a line break, so in single-line mode Enter
            // still reaches the default button.
            if (settings.IsMultiline)
            {
                InputTextBox.TextWrapping = TextWrapping.Wrap;
                InputTextBox.AcceptsReturn = true;
            }
            else
            {
                InputTextBox.TextWrapping = TextWrapping.Wrap;
            }

            // Selecting all the text the box already holds lets the user replace it by simply
            // typing.
            InputTextBox.Focus();
            InputTextBox.SelectAll();
        }

        public static string ShowOkCancel(
            string title, 
            string message, 
            string inputText = "",
            string okButtonText = null, 
            string cancelButtonText = null,
            InputBoxResults? defaultResult = null)
        {
            // No multiline flag is passed, so this path always gives a single-line box.
            return Show(InputBoxSettings.BuildWithOkCancel(title, message, inputText, okButtonText, cancelButtonText, defaultResult));
        }

        public static string ShowCustom(
            string title,
            string message,
            string inputText,
            string button1Text,
            string button2Text = null,
            string button3Text = null,
            InputBoxResults? defaultResult = null)
        {
            return Show(InputBoxSettings.BuildWithCustom(title, message, inputText, button1Text, button2Text, button3Text, defaultResult));
        }

        public static string Show(InputBoxSettings settings)
        {
            var box = new InputBox(settings);

            // Blocks until the window closes, so Result is final when it is read.
            box.ShowDialog();

            return box.Result;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Result = InputTextBox.Text;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = null;
            Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels even when no button is marked IsCancel.
            if (e.Key == Key.Escape)
            {
                Result = null;
                Close();
            }
        }

        /// <summary>
        /// The argument order differs from ShowOkCancel: Show("Name?", "Rename") uses "Rename" as
        /// the title and "Name?" as the message.
        /// </summary>
        public static string Show(string prompt, string title = "", string inputText = "")
        {
            return ShowOkCancel(title, prompt, inputText);
        }
    }
}
