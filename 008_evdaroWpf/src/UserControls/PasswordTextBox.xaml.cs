/*
 * Mirrors a PasswordBox's text into a bindable Password dependency property and back again. Typing
 * runs PasswordBox_PasswordChanged, which writes the property while _isUpdating is set. Any change
 * to the property runs PasswordChangedCallback, which copies the value into the box unless that
 * flag is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace evdaro.Wpf.UserControls
{
    /// <summary>
    /// Interaction logic for PasswordTextBox.xaml
    /// </summary>
    public partial class PasswordTextBox : UserControl
    {
        /// <summary>
        /// Binds two-way by default with UpdateSourceTrigger.PropertyChanged, so a bound source
        /// gets every keystroke rather than waiting for focus loss.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordTextBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, PasswordChangedCallback, null, false, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));
        private bool _isUpdating = false;

        public PasswordTextBox()
        {
            InitializeComponent();
        }

        private static void PasswordChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PasswordTextBox control)
            {
                control.CheckSourceUpdate();
            }
        }

        /// <summary>
        /// Gets or sets the password shown in the password box.
        /// </summary>
        public string Password
        {
            get => (string)GetValue(PasswordProperty);
            set => SetValue(PasswordProperty, value);
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Set before the write so that the callback it triggers does not push the same text
            // back into the box.
            _isUpdating = true;
            this.Password = PasswordBox.Password;
            _isUpdating = false;
        }

        private void CheckSourceUpdate()
        {
            if (!_isUpdating)
                PasswordBox.Password = Password;
        }
    }
}
