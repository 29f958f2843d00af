/*
 * Routes unhandled exceptions from the AppDomain and the WPF dispatcher, as well as manual
 * reports, into one handler. The handler logs the exception, copies a formatted message to the
 * clipboard and, when no exception window is open yet, shows one modally on the UI thread. The
 * window's ApplicationShouldResume answer is returned, and each caller shuts the application down
 * when that answer is false. Separately, CreateErrorReportZipFile writes a zip to the desktop that
 * holds an environment-and-exception text file and a screenshot.
 */
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using evdaro.Wpf.Windows;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace evdaro.Wpf.Application;

public class ExceptionHandler
{
    private static string _licenseInformation;
    public static string LicenseInformation { get => _licenseInformation; set => _licenseInformation = value; }

    /// <summary>
    /// The app parameter is not used; both hooks are registered statically, and the dispatcher hook
    /// is added only if Application.Current already exists. Each call adds another subscription.
    /// </summary>
    public static void Start(System.Windows.Application app)
    {
        AppDomain.CurrentDomain.UnhandledException += OnAppDomainUnhandledException;

        if (System.Windows.Application.Current is not null)
            System.Windows.Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
    }

    private static void OnTaskSchedulerUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
    }

    private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        // Setting Handled to false lets WPF treat the exception as unhandled; the application is
        // also shut down.
        bool handled = HandleException(e.Exception, catchError: false, caller: "Current_DispatcherUnhandledException");
        e.Handled = handled;

        if (!handled)
        {
            System.Windows.Application.Current.Shutdown();
        }
    }

    private static void OnAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // IsTerminating is passed as catchError, so the shown message says the application will
        // terminate exactly when the runtime is ending the process.
        if (!HandleException(e.ExceptionObject as Exception, e.IsTerminating, caller: "CurrentDomain_UnhandledException"))
        {
            System.Windows.Application.Current.Shutdown();
        }
    }

    public static void ShowException(Exception ex)
    {
        if (!HandleException(ex, false, caller: "Manual"))
        {
            System.Windows.Application.Current.Shutdown();
        }
    }

    private static bool HandleException(Exception e, bool catchError, string caller)
    {
        // With catchError true the text reads "the application will terminate"; with false it
        // reads "the application will resume but might be in an unstable mode".
        string restartOrStop = "the application will " + (catchError == true ? "terminate" : "resume but might be in an unstable mode");

        string exMessage = "An unhandled exception occured, " + restartOrStop + ".\n\n";
        exMessage += e.ToFormattedString();

        // Only one handler window is shown at a time. While one is open, further exceptions are
        // logged and copied to the clipboard but not displayed, and resumeApplication stays true.
        if (ExceptionHandlerWindow.Instance is not null)
            exMessage += " - another instance of the exception handler window is already open, this one will only be logged.";

        exMessage += "\n\n" + caller;
        // Any exception thrown by logging is swallowed, so it cannot replace the one being
        // reported.
        try
        {
            evdaro.Logging.Logging.Default?.Log(e, exMessage);
        }
        catch (Exception)
        {

        }

        Environment.SetClipboard(exMessage);

        bool resumeApplication = true;
        if (ExceptionHandlerWindow.Instance is null)
        {
            // The window must be created on the dispatcher thread. From another thread, Invoke
            // runs it there and blocks until the dialog closes, so resumeApplication is read only
            // after the user answers.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    ExceptionHandlerWindow exceptionWindow = new(e, catchError, caller);
                    exceptionWindow.ShowDialog();
                    resumeApplication = exceptionWindow.ApplicationShouldResume;
                });
            }
            else
            {
                ExceptionHandlerWindow exceptionWindow = new(e, catchError, caller);
                exceptionWindow.ShowDialog();
                resumeApplication = exceptionWindow.ApplicationShouldResume;
            }
        }

        return resumeApplication;
    }

   
    internal static string CreateErrorReportZipFile(Exception e)
    {
        // Uses a 24-hour clock, so a morning and an evening crash get different names.
        string zipName = $"{DateTime.Now:yyyy-MM-dd HH-mm-ss} Application Exception {System.Reflection.Assembly.GetEntryAssembly().GetName().Name}.zip".ToSafeFilename('_');
        // The report goes to the current user's desktop under a timestamped name that includes the
        // entry assembly's name.
        string zipPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop), zipName);


        // The using declaration disposes the archive when the method returns, after both entries
        // have been added, which completes the zip file.
        using var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create);
        string infoFilename = System.IO.Path.GetTempFileName();

        // create environment details
        StreamWriter info = new(infoFilename);
        info.WriteLine("Assembly: " + System.Reflection.Assembly.GetEntryAssembly().FullName);
        info.WriteLine(".NET Runtime: " + System.Reflection.Assembly.GetEntryAssembly().ImageRuntimeVersion);
        info.WriteLine($"Process Architecture: {RuntimeInformation.ProcessArchitecture}");
        info.WriteLine($"OS Version: {System.Environment.OSVersion}");
        info.WriteLine($"OS Architecture: {RuntimeInformation.OSArchitecture}");
        info.WriteLine("Runtime Identifier: " + RuntimeInformation.RuntimeIdentifier);
        info.WriteLine("Framework Description: " + RuntimeInformation.FrameworkDescription);
        info.WriteLine("Architecture: " + (Environment.IsX64 ? "x64" : "x86"));
        info.WriteLine("Culture: " + System.Threading.Thread.CurrentThread.CurrentCulture.Name);
        info.WriteLine("UI Culture: " + System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        info.WriteLine("Machine: " + System.Environment.MachineName);
        info.WriteLine("License: " + LicenseInformation);

        info.WriteLine("\n\n\n");
        info.WriteLine(System.Reflection.Assembly.GetEntryAssembly().FullName);
        info.WriteLine(e.ToFormattedString());
        // Closing the writer flushes the text to disk before CreateEntryFromFile reads the file.
        info.Close();

        // Both temporary files keep their temp names on disk; the zip entry names give them their
        // .txt and .jpg names.
        string screenshotFilename = System.IO.Path.GetTempFileName();
        BitmapExtensions.GetScreenshot().Save(screenshotFilename, ImageFormat.Jpeg);

        zip.CreateEntryFromFile(infoFilename, "information.txt");
        zip.CreateEntryFromFile(screenshotFilename, "screenshot.jpg");

        // Returns the full path of the zip on the desktop.
        return zipPath;
    }

    /// <summary>
    /// Plain data holder that carries the zipped report bytes and file name together with license,
    /// application, message and user-entered contact fields.
    /// </summary>
    public class ErrorReportDto
    {
        public string License { get; set; }
        public string Application { get; set; }
        public byte[] ZipFile { get; set; }
        public string Message { get; set; }
        public string ZipFilename { get; set; }
        public string CustomerMessage { get; set; }
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
    }
}
