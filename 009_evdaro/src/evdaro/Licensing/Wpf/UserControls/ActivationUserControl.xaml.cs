/*
 * Handles the activate and deactivate buttons of a license panel whose DataContext must be a
 * LicenseManager; with any other DataContext both handlers return at once. Each handler wraps its
 * online call in a Func<Task> and runs it through the RunAsync extension. It passes one callback
 * that disables the clicked button and one that enables it again. The response's Message is
 * compared with ActivationMessages constants to add a line for that case, and the text is shown in
 * a message box.
 */
using evdaro.Extensions;
using evdaro.Licensing.Activation;
using evdaro.Wpf.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
namespace evdaro.Licensing.Wpf.UserControls
{
    /// <summary>
    /// Interaction logic for ActivationUserControl.xaml
    /// </summary>
    internal partial class ActivationUserControl : UserControl
    {
        public ActivationUserControl()
        {
            InitializeComponent();
        }

        private async void ActivateButton_ClickAsync(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is not LicenseManager licensing)
            {
                return;
            }

            // The window is looked up before the async work starts, so the activation message
            // boxes are owned by the window that contains this control.
            var parentWindow = this.FindVisualParent<System.Windows.Window>();
            // The first callback disables the button and the second enables it again. This
            // brackets the online call so it cannot be started twice from the same button while a
            // request is running.
            await new Func<Task>(async () =>
            {
                var activationResponse = await licensing.ActivateOnlineAsync(true);
                if (activationResponse.IsSuccess)
                {
                    var message = $"Message: {activationResponse.Message}";
                    // A successful response can mean a plain new activation or that another
                    // machine was deactivated to make room; each case adds its own line.
                    if (activationResponse.Message == ActivationMessages.Activated_NewActivation)
                    {
                        message += "\r\nActivation has been done.";
                    }
                    else if (activationResponse.Message == ActivationMessages.Activated_DeactivatedAnotherMachine)
                    {
                        message += $"\r\nMachine Id: {activationResponse.OtherMachineId} has been deactivated.";
                    }

                    System.Windows.MessageBox.Show(parentWindow, message, "License information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                else
                {
                    var message = $"Message: {activationResponse.Message}";
                    if (activationResponse.Message == ActivationMessages.KeyCodeNotFound)
                    {
                        // Shows the key/code currently held in Settings, so the user can check
                        // what was entered.
                        message += $"\r\nKey/Code '{licensing.Settings.KeyCode}' is invalid/not found!";
                    }
                    else if (activationResponse.Message == ActivationMessages.Failed_LicenseExpired)
                    {
                        message += $"\r\nYour license has expired. Please renew your license.";
                    }
                    else if (activationResponse.Message == ActivationMessages.Failed_LicenseRevoked)
                    {
                        message += $"\r\nReason: {activationResponse.RevocationReason}";
                    }
                    else if (activationResponse.Message == ActivationMessages.Failed_TooManyActivations)
                    {
                        // The hours come from LicenseManager.ShortCheckInterval.TotalHours; for
                        // example, a 24-hour interval prints "24".
                        message += $"\r\nThis key/code is activated in another machine (Id: {activationResponse.OtherMachineId}).\r\nThis license will be deactivated for this machine and activated for this new machine within {LicenseManager.ShortCheckInterval.TotalHours} hours.";
                    }
                    else if (activationResponse.Message == ActivationMessages.HttpException)
                    {
                        // Exception is dereferenced with '!', so this branch expects an
                        // HttpException response to carry its exception.
                        message += $"\r\nException Message: {activationResponse.Exception!.Message}\r\nPlease contact support with this message.";
                    }

                    System.Windows.MessageBox.Show(parentWindow, message, "License error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }).RunAsync(() => (sender as Button)!.IsEnabled = false, () => (sender as Button)!.IsEnabled = true, null);
        }

        private async void DeactivateButton_ClickAsync(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is not LicenseManager licensing)
            {
                return;
            }

            await new Func<Task>(async () =>
            {
                var activationResponse = await licensing.DeactivateOnlineAsync(true);
                if (activationResponse.IsSuccess)
                {
                    var message = $"Message: {activationResponse.Message}";

                    // Unlike the activation boxes, these message boxes are shown without an owner
                    // window.
                    System.Windows.MessageBox.Show(message, "Deactivation", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
                else
                {
                    var message = $"Message: {activationResponse.Message}";

                    System.Windows.MessageBox.Show(message, "Deactivation error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
            }).RunAsync(() => (sender as Button)!.IsEnabled = false, () => (sender as Button)!.IsEnabled = true, null);

            // Runs only after the awaited deactivation has finished. It pulls the bound source
            // value back into the key/code text box and overwrites anything typed there that was
            // not pushed to the source.
            KeyCodeTextBox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }
    }
}
