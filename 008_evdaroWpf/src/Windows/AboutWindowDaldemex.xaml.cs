using System.Windows;
using System.Reflection;
using System.Windows.Input;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Localization;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Interaction logic for AboutWindowDaldemex.xaml
/// </summary>
public partial class AboutWindowDaldemex
{
	/// <summary>
	/// Used as the displayed name; when null the entry assembly's name is shown instead.
	/// </summary>
	private readonly string _applicationName;

	/// <summary>
	/// Initializes a new instance of the <see cref="AboutWindowDaldemex"/> class.
	/// </summary>
	/// <param name="applicationName">The application name.</param>
	public AboutWindowDaldemex(string applicationName)
	{
		this.SetTheme();
		// Defaults the owner to the main window; the static Show overrides it with the caller's
		// window.
		this.Owner = System.Windows.Application.Current.MainWindow;
		_applicationName = applicationName;
		InitializeComponent();
	}

	/// <summary>
	/// Wired to Initialized, not Loaded, so the text is set before the window is first laid out and
	/// sized to content.
	/// </summary>
	private void OnInitialized(object sender, EventArgs e)
	{
		var assemblyName = Assembly.GetEntryAssembly().GetName();
		string version = assemblyName.Version.Major.ToString() + "." + assemblyName.Version.Minor.ToString() + "." + assemblyName.Version.Build.ToString() + "." + assemblyName.Version.Revision.ToString();
		VersionTextBlock.Text = "Version " + version; ;
		NameTextBlock.Text = _applicationName ?? assemblyName.Name;
	}

	/// <summary>
	/// Shows the AboutWindow asynchronously on the UI thread. (Can be called from any thread.)
	/// </summary>
	/// <param name="applicationName">Name of the application.</param>
	/// <param name="owner">The owner.</param>
	public static void Show(string applicationName, Window owner)
	{
        AboutWindowDaldemex aboutWindow = new AboutWindowDaldemex(applicationName)
        {
            Owner = owner,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        // Modal, so Show returns only after the user closes the box.
        aboutWindow.ShowDialog();
    }

	private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		// Esc can be pressed to close the window since there is no close button.
		if (e.Key == Key.Escape)
			Close();
	}
}
