using System.Windows;
using System.Windows.Media.Imaging;
using evdaro.Wpf.Application;
using evdaro.Wpf.Splashscreen;
using System.ComponentModel;
using System.Windows.Input;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Interaction logic for ExceptionHandlerWindow.xaml
/// </summary>
public partial class ExceptionHandlerWindow
{
	private readonly Exception _ex;
	private readonly bool _isTerminating;
	private readonly string _source;
    
    /// <summary>
    /// Points at the crash window currently open and is cleared on closing, so null means none is
    /// shown.
    /// </summary>
    public static ExceptionHandlerWindow Instance;

    /// <summary>
    /// Gets the exception.
    /// </summary>
    /// <value>The exception.</value>
    public Exception Exception => _ex;

	/// <summary>
	/// Gets a value indicating whether this instance is terminating.
	/// </summary>
	/// <value><c>true</c> if this instance is terminating; otherwise, <c>false</c>.</value>
	public bool IsTerminating => _isTerminating;

	/// <summary>
	/// Gets the name of the assembly.
	/// </summary>
	/// <value>The name of the assembly.</value>
	public string Source => _source;

	/// <summary>
	/// Gets or sets a value indicating whether the application should resume if it was terminating.
	/// </summary>
	/// <value>
	///   <c>true</c> if [application should resume] otherwise, <c>false</c>.
	/// </value>
	public bool ApplicationShouldResume { get; set; } = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="ExceptionHandlerWindow" /> class.
	/// </summary>
	/// <param name="ex">The ex.</param>
	/// <param name="isTerminating"><c>true</c> if the application is terminating.</param>
	/// <param name="source">The source.</param>
	public ExceptionHandlerWindow(Exception ex, bool isTerminating, string source)
	{
        // Set before anything else so the window is reachable as soon as it is constructed.
        Instance = this;
		_ex = ex;
		_isTerminating = isTerminating;
		_source = source;
        Window? owner = System.Windows.Application.Current?.MainWindow;
        // When this window itself became the main window, setting it as its own owner would throw,
        // so the owner is skipped.
        if (owner != this)
        {
            Owner = owner;
        }

        InitializeComponent();
	}

	/// <summary>
	/// Wired to Initialized, so the contents and icon are set before the first layout.
	/// </summary>
	private void OnInitialized(object sender, EventArgs e)
	{
		// Close any splashscreen first so it does not hide the window
		Splashscreen.Splashscreen.Instance?.Hide();

		if (IsTerminating)
			Icon = new BitmapImage(new Uri("pack://application:,,,/evdaro.Wpf;component/images/stop.png", UriKind.Absolute));
		else
			Icon = new BitmapImage(new Uri("pack://application:,,,/evdaro.Wpf;component/images/warning.png", UriKind.Absolute));

		// Lists the outer exception first, then each inner exception in order, one entry per
		// level.
		List<Exception> exs = [];
		AddException(exs, Exception);
		ExceptionsControl.ItemsSource = exs;

		TitleLabel.ToolTip = Source;

		// Only one of the shutdown and resume texts is ever visible; the red stop bar shows with
		// the shutdown text.
		ShutdownLabel.Visibility = IsTerminating ? Visibility.Visible : Visibility.Collapsed;
		ResumeLabel.Visibility = !IsTerminating ? Visibility.Visible : Visibility.Collapsed;
		StopBorder.Visibility = IsTerminating ? Visibility.Visible : Visibility.Collapsed;
	}

	/// <summary>
	/// Recursion depth equals the length of the inner-exception chain.
	/// </summary>
	void AddException(List<Exception> exs, Exception ex)
	{
		exs.Add(ex);
		if (ex.InnerException is not null)
			AddException(exs, ex.InnerException);
	}

	private void Window_Closing(object sender, CancelEventArgs e)
	{
		Instance = null;
	}

	private void ok_Click(object sender, RoutedEventArgs e)
	{
		// The caller reads ApplicationShouldResume after the dialog closes to decide whether to
		// keep running.
		ApplicationShouldResume = true;
		Close();
	}

	private void close_Click(object sender, RoutedEventArgs e)
	{
		ApplicationShouldResume = false;
		Close();
	}

	private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
	{
        // Open window for user-inputted details
        ExceptionHandlerSendErrorReportWindow errorReportWindow = new(_ex);
        // Modal over the crash window, so the user returns to it after sending or cancelling.
        errorReportWindow.ShowDialog();
    }

	private void Window_OnKeyDown(object sender, KeyEventArgs e)
	{
		// Esc behaves like OK, so the application resumes.
		if (e.Key == Key.Escape)
			ok_Click(null, null);
	}
}
