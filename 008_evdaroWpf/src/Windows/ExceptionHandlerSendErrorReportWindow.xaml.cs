/*
 * Collects a description and contact details from the user for one exception and uploads them,
 * with a zipped error report, as a JSON POST. The send button hands SendErrorReport to
 * TaskExtensions.RunAsync together with Starting and Faulted as callbacks. Completed runs in the
 * same lambda, right after the upload, so it is reached only when SendErrorReport did not throw.
 * Starting locks the button during the send, Faulted shows the error and unlocks it, and Completed
 * closes the window before telling the user.
 */
using System.IO;
using System.Text;
using System.Text.Json;
using System.Net.Http;
using System.Windows;
using evdaro.Extensions;
using System.Reflection;
using evdaro.Wpf.Application;
using evdaro.Wpf.Localization;
using evdaro.Wpf.Extensions;

namespace evdaro.Wpf.Windows;

/// <summary>
/// Interaction logic for ExceptionHandlerSendErrorReportWindow.xaml
/// </summary>
public partial class ExceptionHandlerSendErrorReportWindow
{
	private readonly Exception _ex;

	/// <summary>
	/// Gets the exception.
	/// </summary>
	/// <value>The exception.</value>
	public Exception Exception => _ex;

	/// <summary>
	/// Initializes a new instance of the <see cref="ExceptionHandlerSendErrorReportWindow"/> class.
	/// </summary>
	/// <param name="ex">The exception.</param>
	public ExceptionHandlerSendErrorReportWindow(Exception ex)
	{
		_ex = ex;
		// The null-conditional leaves the window without an owner when no Application object
		// exists.
		Owner = System.Windows.Application.Current?.MainWindow;
		InitializeComponent();
	}

	private void OnInitialized(object sender, EventArgs e)
	{

	}

	/// <summary>
	/// The async void handler awaits the whole sequence; the empty lambda is passed for RunAsync's
	/// third callback.
	/// </summary>
	private async void sendButton_Click(object sender, RoutedEventArgs e)
	{
		await evdaro.Extensions.TaskExtensions.RunAsync(async () => { await SendErrorReport(); Completed(); }, Starting, () => { }, Faulted);
	}

	/// <summary>
	/// The entire zip file is read into memory and embedded in the JSON; blank or whitespace fields
	/// are replaced with fixed placeholder texts, so the report never carries an empty customer
	/// field.
	/// </summary>
	private async Task SendErrorReport()
	{
		// Build attachment file
		var ticketPath = ExceptionHandler.CreateErrorReportZipFile(Exception);

        // Build DTO for sending
        ExceptionHandler.ErrorReportDto dto = new()
        {
            License = ExceptionHandler.LicenseInformation,
            Application = Assembly.GetEntryAssembly().GetName().Name,
            Message = Exception.ToFormattedString(),
            ZipFile = File.ReadAllBytes(ticketPath),
            ZipFilename = Path.GetFileName(ticketPath),
            CustomerMessage = string.IsNullOrWhiteSpace(MessageTextBox.Text) ? "No information given" : MessageTextBox.Text,
            CustomerName = string.IsNullOrWhiteSpace(NameTextBox.Text) ? "No name given" : NameTextBox.Text,
            CustomerEmail = string.IsNullOrWhiteSpace(EmailTextBox.Text) ? "No email given" : EmailTextBox.Text,
        };

        string json = JsonSerializer.Serialize(dto);

        using HttpClient client = new()
        {
            BaseAddress = new Uri("https://app.evdaro.example")
        };

        // Create request and set content
        HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");

        // Send
        using HttpResponseMessage response = await client.PostAsync($"/api/ErrorReport/upload", content);
        // A non-success status throws here, which skips Completed and leaves the window open.
        response.EnsureSuccessStatusCode();
    }

    private void Starting()
    {
		SendButton.Content = $"Compiling Information & Sending...";
		// The disabled button stops a second click from starting a parallel upload.
		SendButton.IsEnabled = false;
    }

    private void Completed()
    {
        // Closing first keeps the confirmation box from appearing over a form that is already
        // finished.
        Close();

        // Notify user that the report has been sent
        MessageBox.Show(Strings.ErrorReportSent);
    }

    private void Faulted(Exception ex)
    {
        // Re-enabling the button lets the user retry after reading the error text.
        SendButton.Content = $"Error: {ex.Message}";
        SendButton.IsEnabled = true;
    }
}
