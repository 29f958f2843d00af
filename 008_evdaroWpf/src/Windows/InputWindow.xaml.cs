using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using System.Windows;
using System.Windows.Input;

namespace evdaro.Wpf.Windows
{
    /// <summary>
    /// Interaction logic for InputWindow.xaml
    /// </summary>
    public partial class InputWindow : Window
    {
        private bool _Aborted = true;

        public InputWindow()
        {
            this.SetTheme();

            InitializeComponent();
        }

        /// <summary>
        /// T can be string, int, byte or bool. 'value' is always converted to a string for editing,
        /// the entered text is parsed back into T.
        /// </summary>
        public static InputWindowReturn<T> Show<T>(string title, string message, T value)
        {
            InputWindow window = new InputWindow();

            window.Title = title;
            window.MessageLabel.Content = message;
            // Throws when value is null, since ToString is called on it directly.
            window.StringValueTextBox.Text = value!.ToString();
            window.StringValueTextBox.SelectAll();
            window.StringValueTextBox.Focus();

            window.StringValueGrid.Visibility = Visibility.Visible;
            window.ChoicesGrid.Visibility = Visibility.Collapsed;

            // Closing by the title bar leaves _Aborted at its initial true, so only Enter counts
            // as confirmation.
            window.ShowDialog();

            InputWindowReturn<T> @return = new InputWindowReturn<T>();

            @return.Aborted = window._Aborted;
            // Starts true so the string branch, which cannot fail, needs no parse check.
            @return.OutputIsValid = true;

            // When __value__ is a string the output is the Text.
            if (typeof(T) == typeof(string))
            {
                @return.Value = (T)(object)window.StringValueTextBox.Text;
            }

            // When __value__ is an int, Text-box input is parsed as an int.
            else if (typeof(T) == typeof(int))
            {
                // On a failed parse Value becomes 0 and OutputIsValid false; e.g. "300" fails for
                // byte and yields 0.
                @return.OutputIsValid = int.TryParse(window.StringValueTextBox.Text, out int i);
                @return.Value = (T)(object)i;
            }

            // When __value__ is a byte, Text-box input is parsed as an byte.
            else if (typeof(T) == typeof(byte))
            {
                @return.OutputIsValid = byte.TryParse(window.StringValueTextBox.Text, out byte b);
                @return.Value = (T)(object)b;
            }

            // When __value__ is a bool, Text-box input is parsed as a bool.
            else if (typeof(T) == typeof(bool))
            {
                // Accepts only "True"/"False" in any case, so "1" or "yes" gives false with
                // OutputIsValid false.
                @return.OutputIsValid = bool.TryParse(window.StringValueTextBox.Text, out bool b);
                @return.Value = (T)(object)b;
            }

            return @return;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Confirm
                _Aborted = false;
                this.Close();
                return;
            }

            if (e.Key == Key.Escape)
            {
                // Abort
                _Aborted = true;
                this.Close();
            }
        }
    }
}
