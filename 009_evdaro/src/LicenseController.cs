using evdaro.Licensing;
using evdaro.Licensing.Wpf.Windows;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;
using ScreensServer;
using System;
using System.Threading.Tasks;
using System.Windows.Media;

/// <summary>
/// Class to handle activation retrieval.
/// </summary>
internal sealed class LicenseController : LicenseGuard
{
    /// <summary>
    /// The application instance.
    /// </summary>
    private App app;

    /// <summary>
    /// Gets the current state.
    /// </summary>
    internal LicenseMode? State { get; private set; } = null;

    /// <summary>
    /// State to apply.
    /// </summary>
    private LicenseMode? pendingState;

    /// <summary>
    /// The menu item to activate.
    /// </summary>
    private System.Windows.Controls.Button licenseMenuItem;

    /// <summary>
    /// The license information.
    /// </summary>
    private string licenseInformation;

    /// <summary>
    /// Gets the log messages.
    /// </summary>
    private System.Collections.Generic.List<string> logMessages = new ();

    /// <summary>
    /// Creates a new instance of the <see cref="LicenseController"/> class.
    /// </summary>
    public LicenseController() : base(System.Windows.Application.Current as App, StringTable.mds(17850))
    {
        // Set the application instance.
        this.app = System.Windows.Application.Current as App;

        // Set the online activation settings.
        if (app.Helper.Settings.Value.OnlineActivation == null)
        {
            // The settings object is filled in here so AddOnlineActivation below always receives a
            // non-null value, and the new instance lives in the shared settings for later saves.
            app.Helper.Settings.Value.OnlineActivation = new LicenseSettings();
        }

        // Set the online activation values.
        this.AddOnlineActivation(app.Helper.Settings.Value.OnlineActivation);

        // Set the dongle values.
        if (!evdaro.Environment.IsOsArm)
        {
            // Dongle licensing is registered only off ARM; on ARM only the other sources can yield
            // a license, with the number passed as 1 here and 2 for the other dongle.
            this.CreateDongleLicensing(1);
        }

        // Set the algedongle values.
        this.CreateDaldemexDongleLicensing(app.Helper.GetFilename(app.Helper.DocumentsPath, StringTable.mds(18227)), 2);

        // Set the xml licensing.
        this.CreateXmlLicensing(null, null);
    }

    /// <summary>
    /// Method to initialize the license check.
    /// </summary>
    /// <returns>The task of the process.</returns>
    public override async Task Initialize()
    {
        // Get the license menu item.
        this.licenseMenuItem = (this.app.MainWindow as MainWindow).LicenseMenuItem;

        // Initialize the license check.
        await base.Initialize();
    }

    /// <summary>
    /// Method to check the license.
    /// </summary>
    /// <returns>The task of the process.</returns>
    public override async Task CheckLicense()
    {
        // Check the license.
        await base.CheckLicense();

        // Check the license in the main window.
        this.app.Dispatcher.Invoke(this.CheckMainWindowLicense);
    }

    /// <summary>
    /// Method to save the settings that hold the online activation.
    /// </summary>
    /// <returns>The task of the process.</returns>
    public override Task SaveSettingsAsync()
    {
        this.app.Helper.Settings.Serialize();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Method to apply a changed activation state.
    /// </summary>
    public override void OnStateChanged()
    {
        // Reset the state.
        pendingState = null;

        // Check the activation method.
        if (Mode == ActivationMethod.Dongle)
        {
            // Set to dongle.
            this.pendingState = LicenseMode.Dongle;
        }
        else if (Mode == ActivationMethod.DaldemexDongle)
        {
            // Set to algedongle.
            this.pendingState = LicenseMode.DaldemexDongle;
        }
        else if (Mode == ActivationMethod.OnlineActivation)
        {
            // Set online activation state.
            this.UpdateOnlineActivationState();
        }
        else if (Mode == ActivationMethod.ActivationFile)
        {
            // Set activation file state.
            this.UpdateActivationFileState();
        }
        else if (Mode == ActivationMethod.OnlineTrial)
        {
            // Set online trial state.
            this.pendingState = LicenseMode.OnlineActivationTrial;
        }

        // Check whether a state has been set.
        if (!pendingState.HasValue)
        {
            // Reset to trial.
            pendingState = LicenseMode.Trial;
        }

        // Apply the state.
        this.State = pendingState;
        // A trial reached without a specific reason from the online or file branches still gets a
        // default text, so the trial button never shows an empty reason.
        if (State == LicenseMode.Trial && licenseInformation == null)
        {
            licenseInformation = StringTable.mds(17950);
        }
        // Only the plain Trial mode is watched for expiry; the activation-file and online trials
        // stop the watchdog like a full license does.
        if (this.State == LicenseMode.Trial)
        {
            // Start watching the trial expiry.
            this.StartExpiryWatchdog();
        }
        else
        {
            // Stop watching the trial expiry.
            this.StopExpiryWatchdog();
        }

        // Update the button.
        this.app.Dispatcher.Invoke(this.UpdateButton);
    }

    /// <summary>
    /// Method to get the online activation status.
    /// </summary>
    private void UpdateOnlineActivationState()
    {
        // The state is read once so both decision blocks below work on the same value even if the
        // activation object updates meanwhile.
        var state = Activation.State;

        // Every failure state of online activation, including an expired online activation, falls
        // back to plain Trial so the menu button turns orange.
        if (state == evdaro.Licensing.Xml.LicensingStates.NoLicenseFilePresent || state == evdaro.Licensing.Xml.LicensingStates.LicenseParsingError || state == evdaro.Licensing.Xml.LicensingStates.LicenseExpired || state == evdaro.Licensing.Xml.LicensingStates.RestrictionExpired || state == evdaro.Licensing.Xml.LicensingStates.LicenseForWrongProduct || state == evdaro.Licensing.Xml.LicensingStates.OnlineActivationExpired)
        {
            pendingState = LicenseMode.Trial;
        }
        else if (state == evdaro.Licensing.Xml.LicensingStates.Trial)
        {
            // A trial reported by online activation is shown as the activation-file trial, which
            // also triggers the first-run warning in UpdateButton.
            pendingState = LicenseMode.ActivationFileTrial;
        }
        else if (state == evdaro.Licensing.Xml.LicensingStates.ValidLicensePresent)
        {
            pendingState = LicenseMode.OnlineActivationValidLicensePresent;
        }
        else
        {
            // Any state not handled above throws, so a new library state surfaces as an error
            // instead of leaving the mode unset.
            throw new ArgumentOutOfRangeException();
        }

        // Only Trial gets a reason text; NoLicenseFilePresent leaves licenseInformation as it was,
        // and OnStateChanged then fills the default if still null.
        if (pendingState == LicenseMode.Trial)
        {
            if (state == evdaro.Licensing.Xml.LicensingStates.LicenseForWrongProduct)
            {
                licenseInformation = StringTable.mds(16885);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.LicenseParsingError)
            {
                licenseInformation = StringTable.mds(16697);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.LicenseExpired)
            {
                licenseInformation = StringTable.mds(21740);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.RestrictionExpired)
            {
                licenseInformation = StringTable.mds(21756);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.ValidLicensePresent)
            {
                // Reaching this branch with ValidLicensePresent cannot happen, since that state
                // sets a licensed mode above.
                licenseInformation = StringTable.mds(21550);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.OnlineActivationExpired)
            {
                licenseInformation = StringTable.mds(22377);
            }
            else if (state != evdaro.Licensing.Xml.LicensingStates.NoLicenseFilePresent)
            {
                // States such as Trial never reach here because pendingState would not be Trial;
                // this only guards against an unlisted state.
                throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Method to get the activation file status.
    /// </summary>
    private void UpdateActivationFileState()
    {
        var state = XmlLicense.State;

        // Unlike the online branch, OnlineActivationExpired is not listed, so a license file in
        // that state throws below.
        if (state == evdaro.Licensing.Xml.LicensingStates.NoLicenseFilePresent || state == evdaro.Licensing.Xml.LicensingStates.LicenseParsingError || state == evdaro.Licensing.Xml.LicensingStates.LicenseExpired || state == evdaro.Licensing.Xml.LicensingStates.RestrictionExpired || state == evdaro.Licensing.Xml.LicensingStates.LicenseForWrongProduct)
        {
            pendingState = LicenseMode.Trial;
        }
        else if (state == evdaro.Licensing.Xml.LicensingStates.Trial)
        {
            pendingState = LicenseMode.ActivationFileTrial;
        }
        else if (state == evdaro.Licensing.Xml.LicensingStates.ValidLicensePresent)
        {
            pendingState = LicenseMode.ActivationFileValidLicense;
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }

        // The same reason mapping as the online branch, but with the text entries used for license
        // files.
        if (pendingState == LicenseMode.Trial)
        {
            if (state == evdaro.Licensing.Xml.LicensingStates.LicenseForWrongProduct)
            {
                licenseInformation = StringTable.mds(23075);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.LicenseParsingError)
            {
                licenseInformation = StringTable.mds(23089);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.LicenseExpired)
            {
                licenseInformation = StringTable.mds(29722);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.RestrictionExpired)
            {
                licenseInformation = StringTable.mds(29738);
            }
            else if (state == evdaro.Licensing.Xml.LicensingStates.ValidLicensePresent)
            {
                licenseInformation = StringTable.mds(29752);
            }
            else if (state != evdaro.Licensing.Xml.LicensingStates.NoLicenseFilePresent)
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// Method to show the license information.
    /// </summary>
    /// <returns>The task of the process.</returns>
    internal async Task ShowLicenseInfo()
    {
        // Create the window.
        var window = new LicenseInformationWindow(this)
        {
            Owner = this.app.MainWindow
        };

        // Attach the theme support.
        window.SetTheme();

        // Show the window.
        window.ShowDialog();
    }

    /// <summary>
    /// Method to check the license.
    /// </summary>
    private void CheckMainWindowLicense()
    {
        // Check the main window.
        (this.app.MainWindow as MainWindow).CheckLicense();
    }

    /// <summary>
    /// Method to update the button.
    /// </summary>
    private void UpdateButton()
    {
        // Check the state.
        System.String text;
        // Each mode sets both the text and the colour: green for licensed modes and the online
        // trial, dark orange for Trial and the activation-file trial.
        switch (State)
        {
            case LicenseMode.Dongle:
                // The dongle text includes Dongle.dw between the leading and closing text entries.
                text = StringTable.mds(30476) + Dongle.dw + StringTable.mds(30510);

                // Set the background
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.Green);
                break;

            case LicenseMode.DaldemexDongle:
                text = StringTable.mds(30504);

                // Set the background
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.Green);
                break;

            case LicenseMode.ActivationFileValidLicense:
                text = StringTable.mds(30302) + XmlLicense.Licensee + StringTable.mds(30510);

                // Set the background.
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.Green);
                break;

            case LicenseMode.OnlineActivationValidLicensePresent:
                // Activation.License is dereferenced only in this mode, which is reached only when
                // the online state is ValidLicensePresent.
                text = StringTable.mds(30523) + Activation.License.Licensee + StringTable.mds(30510);

                // Set the background.
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.Green);
                break;

            case LicenseMode.OnlineActivationTrial:
                text = StringTable.mds(30412);

                // Set the background.
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.Green);
                break;

            case LicenseMode.Trial:
                // licenseInformation is never null here because OnStateChanged sets a default
                // before calling this method for Trial.
                text = StringTable.mds(30293) + licenseInformation + StringTable.mds(30510);

                // Set the background.
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.DarkOrange);
                break;

            case LicenseMode.ActivationFileTrial:
                text = StringTable.mds(30316);
                // The licensee part is appended only when the file names one, so an empty licensee
                // leaves just the base text.
                if (!System.String.IsNullOrEmpty(XmlLicense.Licensee))
                {
                    text += StringTable.mds(30314) + XmlLicense.Licensee + StringTable.mds(30510);
                }

                // Set the background.
                licenseMenuItem.Background = new SolidColorBrush(System.Windows.Media.Colors.DarkOrange);
                break;

            default:
                // A null State also lands here, so this method must only run after OnStateChanged
                // has assigned a mode.
                throw new ArgumentOutOfRangeException();
        }
        // The same text goes to the exception handler, so crash reports carry the license state
        // shown on the button.
        ExceptionHandler.LicenseInformation = text;
        this.licenseMenuItem.Content = text;

        // Check whether this is the first run.
        if (IsFirstRun)
        {
            // Check the state.
            switch (State)
            {
                // No first-run message for these modes; OnlineActivationTrial is not listed and so
                // throws on a first run.
                case LicenseMode.Trial:
                case LicenseMode.Dongle:
                case LicenseMode.ActivationFileValidLicense:
                case LicenseMode.OnlineActivationValidLicensePresent:
                case LicenseMode.DaldemexDongle:

                    // Do not show a message or throw an exception.
                    break;

                case LicenseMode.ActivationFileTrial:

                    // The warning uses the current main window as owner, so it needs the window
                    // shown before the state changes.
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.MainWindow, StringTable.mds(29123), StringTable.mds(29059), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
