/*
 * A WebView2 control that navigates whenever its Url dependency property changes and reports each
 * step through the LogOccured routed event. Before navigating, it creates the core browser with
 * one environment shared by every instance, then sets Source. That environment keeps its user data
 * folder in the temp directory, under the executing assembly's name. The NavigationStarting and
 * NavigationCompleted handlers log the start, and then either success or the web error status and
 * HTTP code.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Screens.Controls
{
	public class WebbrowserElement : Microsoft.Web.WebView2.Wpf.WebView2, IScreensElement
    {
        private string _xamlFilename;

        public static readonly RoutedEvent LogOccuredEvent;
        public static DependencyProperty UrlProperty;

        static WebbrowserElement()
        {
            LogOccuredEvent = BaseWindow.LogOccuredEvent.AddOwner(typeof(VideoElement));

            UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(WebbrowserElement), new FrameworkPropertyMetadata("", PropertyChangedCallback));
        }

        public WebbrowserElement()
        {
            NavigationStarting += WebbrowserElement_NavigationStarting;
            NavigationCompleted += WebbrowserElement_NavigationCompleted;

            Initialized += WebbrowserElement_Initialized;
        }

        /// <summary>
        /// Runs as async void from the property system, so navigation goes on after the setter
        /// returns and any exception never reaches the code that set Url. It skips when the old and
        /// new values are the same object.
        /// </summary>
        private static async void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
                return;
            WebbrowserElement sender = (WebbrowserElement)d;

            await sender.NavigateAsync();
        }

        private async void WebbrowserElement_Initialized(object? sender, EventArgs e)
        {
        }

        public async Task OnStateChangedAsync(States previous, States current)
        {
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string XamlFilename
        {
            get { return _xamlFilename; }
            set { _xamlFilename = value; }
        }

        /// <summary>
        /// Failed navigations log WebErrorStatus and HttpStatusCode instead of the Url.
        /// </summary>
        private void WebbrowserElement_NavigationCompleted(object? sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (e.IsSuccess)
                RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, LogOccuredRoutedEventArgs.LogTypes.Success, "Navigation completed to " + Url + "."));
            else
                RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, LogOccuredRoutedEventArgs.LogTypes.Error, $"Navigation error: {e.WebErrorStatus} {e.HttpStatusCode}"));
        }

        private void WebbrowserElement_NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
        {
            RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, "Navigation started to " + e.Uri + "..."));
        }


		/// <summary>
		/// The core browser is created with the shared environment before Source is set, so it uses
		/// that environment's data folder. An empty or null Url does nothing; new Uri throws
		/// UriFormatException for a string that is not an absolute URI.
		/// </summary>
		private async Task NavigateAsync()
		{
            if (String.IsNullOrEmpty(Url))
                return;

			RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, LogOccuredRoutedEventArgs.LogTypes.Information, "Initializing WebBrowser Control due to navigation."));
			CoreWebView2Environment environment = await GetEnvironmentAsync();
			await EnsureCoreWebView2Async(environment);
			RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, LogOccuredRoutedEventArgs.LogTypes.Information, "WebBrowser Control initialized due to navigation with version " + environment.BrowserVersionString + "."));

			RaiseEvent(new LogOccuredRoutedEventArgs(LogOccuredEvent, this, "Navigating to new URL: " + Url + "..."));
			Source = new Uri(Url);
		}

        /// <summary>
        /// Cached after the first creation and reused by every WebbrowserElement in the process.
        /// </summary>
        private static CoreWebView2Environment _webView2Environment;

        public static async Task<CoreWebView2Environment> GetEnvironmentAsync()
        {
            if (_webView2Environment != null)
                return _webView2Environment;

            // generate user data folder path
            CoreWebView2EnvironmentOptions options = new CoreWebView2EnvironmentOptions();
            string path;
            // One folder per executing assembly name, so every instance in the same program shares
            // browser profile data such as cookies and cache.
            path = Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name);

            _webView2Environment = await CoreWebView2Environment.CreateAsync(userDataFolder: path, options: options);
            return _webView2Environment;
        }

		public string Url
		{
			get { return (string)GetValue(UrlProperty); }
			set { SetValue(UrlProperty, value); }
		}
	}
}
