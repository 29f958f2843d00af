using evdaro.Logging;
using evdaro.Settings;
using evdaro.Wpf.Application;
using evdaro.Wpf.Extensions;
using ScreensInternals.Sources;
using ScreensServer.Presentation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows;

namespace ScreensServer
{
    /// <summary>
    /// Interaction logic for App.xaml.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Gets or sets the helper.
        /// </summary>
        public ApplicationHelper<Settings, Config> Helper { get; set; }

        /// <summary>
        /// Gets or sets the log.
        /// </summary>
        public Logging Log { get; set; }

        /// <summary>
        /// Gets or sets the RenderManager.
        /// </summary>
        public RenderManager RenderManager { get; set; }

        /// <summary>
        /// Gets or sets the activation.
        /// </summary>
        internal LicenseController LicenseController { get; set; }

        /// <summary>
        /// Method to be called on startup.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override async void OnStartup(StartupEventArgs e)
        {
            // Attach the exception handler.
            this.AttachExceptionHandler();

            // Create the helper.
            this.Helper = new ApplicationHelper<Settings, Config>(StringTable.mds(17435), StringTable.mds(18103), e.Args, null, new List<JsonConverter> { new CustomJsonConverter<SourceBaseSettings>(new[] { typeof(HttpSourceSettings), typeof(PortSourceSettings), typeof(FileSourceSettings) }) }, null, null);

            // Get the log.
            this.Log = this.Helper.GetLogging(Helper.Settings.Value.DebugMode);

            // Set the theme and language.
            this.SetTheme(Helper.Settings.Value.Theme);
            // Theme and language are applied before any window is created so the main and license
            // windows open with them.
            this.SetLanguage(Helper.Settings.Value.Locale);

            // Check whether to prevent the system from sleeping.
            if (Helper.Settings.Value.PreventSystemFromSleeping)
            {
                // Sleep prevention is requested only when the setting is on; nothing here turns it
                // back off on exit.
                evdaro.Environment.PreventSystemToSleep();
            }

            // Prepare the assembly resolver.
            AppDomain.CurrentDomain.AssemblyResolve += this.OnAssemblyResolve;
            // The type resolver always returns null, so it never changes how a type is resolved.
            AppDomain.CurrentDomain.TypeResolve += this.OnTypeResolve;

            // Start the render manager.
            this.RenderManager = new RenderManager(this.Dispatcher, this.Helper.Settings.Value.RenderManager, this.Helper.Config.Value.RenderManager, this.Log);

            // Start the license manager.
            this.LicenseController = new LicenseController();

            // Show the main window.
            this.MainWindow = new MainWindow();
            // The license controller is built before the main window, but its Initialize reads
            // MainWindow.LicenseMenuItem and so must run after this Show.
            this.MainWindow.Show();

            // The base startup runs only after the async steps above have finished.
            base.OnStartup(e);
        }

        /// <summary>
        /// Handles the type resolution.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event arguments.</param>
        /// <returns>The assembly.</returns>
        private Assembly OnTypeResolve(object sender, ResolveEventArgs args)
        {
            // Returning null lets the runtime continue its normal failure path.
            return null;
        }

        /// <summary>
        /// Handles the assembly resolution.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The event arguments.</param>
        /// <returns>The assembly.</returns>
        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only assembly names with this prefix are redirected; all others fall through to the
            // default failure.
            if (args.Name.StartsWith(StringTable.mds(17838)))
            {
                // The file is loaded from the folder of the entry assembly, not the working
                // directory.
                return Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), StringTable.mds(17277)));
            }

            // Null tells the runtime this handler could not supply the assembly.
            return null;
        }

        /// <summary>
        /// Method to be called on exit.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Close the helper.
            this.Helper.Close();

            // Stop the render manager.
            this.RenderManager.Stop();

            // The helper is closed before the render manager stops, and the base exit runs last.
            base.OnExit(e);
        }
    }
}
