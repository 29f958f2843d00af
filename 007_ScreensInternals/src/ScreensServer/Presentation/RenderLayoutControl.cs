/*
 * Loads a layout from a XAML file into a WPF control and moves it between the render window's
 * preview area and an on-air area or transition element. It also applies packets that set
 * properties, replace the data context, call methods or start storyboards on elements inside the
 * layout. The constructor picks the panels from the render manager. ShowOnAirTask starts a
 * background task that waits briefly and then, on the UI dispatcher, runs LoadLayoutAsync, then
 * ShowLayoutAsync, then replays the packets stored in ReceivedPackets. Each state change goes
 * through OnStateAsync, which also notifies every collected IScreensElement of preview and on-air
 * changes; the in and out storyboards' Completed handlers finish the Showing and Hiding steps.
 * Packet handlers record packets in a history capped at 50 and find targets by name, tag or markup
 * id, including dotted paths and a '*' prefix form.
 */
#region Using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.Wpf.Converters;
using Screens.Controls;
using Screens.Exchange;
using Screens.Packets;
using ScreensInternals.Localization;
using Transitionals.Controls;

#endregion

namespace ScreensServer.Presentation
{
    public partial class RenderLayoutControl : ContentControl, IRenderLayoutControl
    {
        #region Private Fields

        /// <summary>
        /// Set once in the constructor; it supplies the render window panels, settings, log,
        /// globals and sources used throughout.
        /// </summary>
        private RenderManager renderManager;
        private string xamlFilename;

        /// <summary>
        ///     Defines the background task that loads the layout and shows it on air.
        /// </summary>
        private Task showOnAirTask;

        /// <summary>
        ///     Defines when the layout was last shown.
        /// </summary>
        internal DateTime LastShown;

        internal int LayoutIndex;

        /// <summary>
        ///     Defines the current state the layout.
        /// </summary>
        private LayoutStates layoutState;

        /// <summary>
        ///     Contains the global regular expression to default namespace assembly.
        /// </summary>
        private static string regex = @"\""clr-namespace:Screens.Exchange.UserControls;assembly=(?'assemblyName'\w*)\""";

        /// <summary>
        /// Matches a quoted clr-namespace value for Screens.Exchange.UserControls with any
        /// word-character assembly name, capturing that name in the assemblyName group;
        /// ParseXamlLine uses it to decide whether a line needs retargeting.
        /// </summary>
        private static Regex compiledRegex = new Regex(regex);
        /// <summary>
        ///     Defines all the elements this layout contains.
        /// </summary>
        private List<IScreensElement> loadedElements = new List<IScreensElement>();

        /// <summary>
        /// These flags select the on-air panel in the constructor; the background flag also makes a
        /// scaled layout fill the screen.
        /// </summary>
        private readonly bool isBackgroundLayout;
        private readonly bool isForegroundLayout;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initialises a new instance of the <see cref="RenderLayoutControl" /> class.
        /// </summary>
        public RenderLayoutControl(
            RenderManager renderManager,
            string xamlFilename,
            string uniqueName,
            bool isBackgroundLayout,
            bool isForegroundLayout)
        {
            this.renderManager = renderManager;
            this.XamlFilename = xamlFilename;
            this.isBackgroundLayout = isBackgroundLayout;
            this.isForegroundLayout = isForegroundLayout;

            // Background takes precedence when both flags are true. Every kind of layout shares
            // PreviewLayoutArea as its preview panel; only the on-air target differs.
            if (isBackgroundLayout)
            {
                this.PreviewPanel = renderManager.RenderWindow.PreviewLayoutArea;
                this.OnAirPanel = renderManager.RenderWindow.BackgroundLayoutArea;
            }
            else if (isForegroundLayout)
            {
                this.PreviewPanel = renderManager.RenderWindow.PreviewLayoutArea;
                this.OnAirPanel = renderManager.RenderWindow.ForegroundLayoutArea;
            }
            else
            {
                this.PreviewPanel = renderManager.RenderWindow.PreviewLayoutArea;
                // With a transition mode, only TransitionPanel is set and OnAirPanel stays null,
                // so ShowLayoutAsync and RemoveLayoutAsync take their transition branches for
                // overlay layouts.
                if (renderManager.Settings.TransitionMode != TransitionModes.None)
                    this.TransitionPanel = renderManager.RenderWindow.TransitionElement;
                else
                    this.OnAirPanel = renderManager.RenderWindow.OverlayLayoutArea;
            }
            
            // The unique name becomes the WPF Name, which ToString and every log message use to
            // identify the layout.
            this.Name = uniqueName;
            // The three handlers attached here have empty bodies in this class.
            this.Loaded += OnLoaded;
            this.Initialized += OnInitialized;
            this.Unloaded += OnUnloaded;
        }

        public override string ToString()
        {
            // For a layout named intro loaded from intro.xaml this yields "intro (intro.xaml)".
            return $"{this.Name} ({this.XamlFilename})";
        }
        

        #endregion

        #region Event Handling

        /// <summary>
        ///     The event raised when the screen is initialised.
        /// </summary>
        private void OnInitialized(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        ///     The event raised when the screen is loaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///     The event raised when the screen is unloaded.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Public Properties

        public string XamlFilename
        {
            get { return xamlFilename; }
            set { xamlFilename = value; }
        }

        public Panel PreviewPanel { get; set; }

        /// <summary>
        /// Null for overlay layouts in transition mode; log messages fall back to TransitionPanel's
        /// name when it is null.
        /// </summary>
        public Panel OnAirPanel { get; set; }

        public TransitionElement TransitionPanel { get; set; }

        /// <summary>
        /// Written only through OnStateAsync in this class; UnloadLayoutAsync compares it by enum
        /// order, so the order of LayoutStates members matters.
        /// </summary>
        public LayoutStates State
        {
            get { return layoutState; }
            set { layoutState = value; }
        }

        /// <summary>
        ///     Defines a collection of packets this layout has received, but not processed yet. This happens when we have synced a layout state from another instance (e.g. API)
        ///     that did not originally process the packets. So this allows a state snapshot to be copied around that we can process when it's time.
        /// </summary>
        public List<object> ReceivedPackets { get; set; } = new List<object>();

        #endregion

        #region Private Functions

        /// <summary>
        ///     Starts loading and showing the layout in the background, unless this is already running.
        /// </summary>
        internal async Task ShowOnAirTask()
        {
            // The null check keeps a second call from starting another load while one is pending;
            // ShowOnAir clears the field when it finishes. This method returns as soon as the task
            // has started, not when the layout is shown.
            if (this.showOnAirTask == null)
            {
                // The task wraps an async void method, so the task counts as complete at
                // ShowOnAir's first await; that is why the field is reset inside ShowOnAir rather
                // than by the task's completion.
                this.showOnAirTask = new Task(this.ShowOnAir);
                this.showOnAirTask.Start();
            }
        }

        private async void ShowOnAir()
        {
            // Blocks the thread-pool thread for 200 ms before any work is handed to the UI thread.
            Thread.Sleep(200);
            try
            {
                // Dispatcher.Invoke runs LoadAndShowLayoutAsync on the UI thread up to its first
                // await and hands back its Task; awaiting that Task here lets the catch below see
                // failures from the whole load, show and replay sequence.
                await this.Dispatcher.Invoke<Task>(this.LoadAndShowLayoutAsync);
            }
            catch (Exception ex)
            {
                // Logged here, as an exception leaving this async void would end the process.
                this.renderManager.Log.Log(ex);
            }
            // Runs after success and after a logged failure alike, so a later ShowOnAirTask call
            // can start again.
            this.showOnAirTask = null;
        }

        private async Task LoadAndShowLayoutAsync()
        {
            // Loading must come first: it sets Content, LoadedElement, the storyboards and the
            // element list that ShowLayoutAsync and the replayed packets rely on.
            await this.LoadLayoutAsync();
            await this.ShowLayoutAsync();

            // Process the packets received before the layout was shown
            foreach (var packet in this.ReceivedPackets)
            {
                // Only these three packet types are replayed. The first test is separate from the
                // else-if pair, which links only the data-context and method cases. Each handler
                // calls HistoryAdd, which finds the packet already listed and leaves the list
                // unchanged, so this foreach over ReceivedPackets is not disturbed.
                if (packet is SetPropertyPacket setPropertyPacket)
                    this.SetProperty(setPropertyPacket);
                if (packet is SetDataContextPropertyPacket dataContextPacket)
                    this.SetDataContextProperty(dataContextPacket);
                else if (packet is CallMethodPacket callMethodPacket)
                    this.CallMethod(callMethodPacket);
            }
        }

        /// <summary>
        ///     Temporarily stores the local storyboards for when layout is to be shown or hidden.
        /// </summary>
        public Storyboard StoryboardIn { get; private set; }

        /// <summary>
        /// Found in LoadLayoutAsync under the key StoryboardOut or Out; its Completed handler
        /// removes the layout from the render.
        /// </summary>
        public Storyboard StoryboardOut { get; private set; }

        /// <summary>
        /// The parsed root element before any Viewbox wrapping; storyboards are looked up from it,
        /// and AnimateStoryboard targets it when a packet names no element.
        /// </summary>
        public FrameworkElement LoadedElement { get; private set; }


        #endregion

        #region Public Functions

        private Dictionary<string, object> dataContextObject = new Dictionary<string, object>();


        /// <summary>
        ///     Load the layout file into memory (after it's deemed complete).
        /// </summary>
        public async Task LoadLayoutAsync()
        {
            // Any parse error inside the try below is caught and logged; execution then continues
            // to preview placement, storyboard lookup and the Loaded state.
            this.renderManager.Log.Log(
                LogTypes.Debug,
                StringExtensions.Format(Strings.LoadingLayout, this.Name, this.XamlFilename));

            // Check that file even exists
            if (!string.IsNullOrEmpty(this.XamlFilename) && File.Exists(this.XamlFilename))
            {
                try
                {
                    var control = LoadFromFile(this.XamlFilename);

                    // Runs before sizing and before the Loaded state, so every IScreensElement in
                    // the tree is already in loadedElements when OnStateAsync notifies them.
                    this.FixXaml(control);


                    // Sizes are truncated to whole pixels, so a width of 1920.6 becomes 1920,
                    // while an unset (NaN) size stays NaN so the control can size itself.
                    this.Width = !double.IsNaN(control.Width) ? (int)control.Width : double.NaN;
                    this.Height = !double.IsNaN(control.Height) ? (int)control.Height : double.NaN;

                    Viewbox viewbox = null;


                    var binding = control.GetBindingExpression(WidthProperty);

                    // If forced width/height in settings, set dimensions accordingly
                    if (this.renderManager.Settings.ForceLayoutWidth > 0 &&
                        this.renderManager.Settings.ForceLayoutHeight > 0)
                    {
                        // Forced sizes go onto the parsed control only. The comparison below still
                        // uses the size read from the file, because this.Width and this.Height
                        // were copied before these lines.
                        control.Width = (double)this.renderManager.Settings.ForceLayoutWidth;
                        control.Height = (double)this.renderManager.Settings.ForceLayoutHeight;
                    }

                    // NaN never equals anything, so a layout without an explicit width or height
                    // always counts as mismatching and takes this branch.
                    if (this.Width != this.renderManager.RenderWindow.PreviewLayoutArea.Width ||
                        this.Height != this.renderManager.RenderWindow.PreviewLayoutArea.Height)
                    {
                        this.renderManager.Log.Log(
                            LogTypes.Warning,
                            (this.renderManager.Settings.ScaleLayouts
                                ? Strings.RenderScreenDimensionsDoNotMatchScaling
                                : Strings.RenderScreenDimensionsDoNotMatchNoScaling));

                        // With scaling on, this control takes the render screen size and a Viewbox
                        // scales the layout into it, keeping its aspect ratio by default. With
                        // scaling off, the layout keeps its own size and only the warning is
                        // logged.
                        if (this.renderManager.Settings.ScaleLayouts)
                        {
                            this.Width = this.renderManager.Settings.RenderScreenWidth;
                            this.Height = this.renderManager.Settings.RenderScreenHeight;

                            viewbox = new Viewbox { Child = control };

                            // Background layers stretch to fill the screen instead of letterboxing
                            if (this.isBackgroundLayout)
                            {
                                // UniformToFill covers the whole area and crops the overflow
                                // instead of leaving bars. For example, a 1280x1024 layout on a
                                // 1920x1080 screen is scaled to 1920 wide and its top and bottom
                                // are cut.
                                viewbox.Stretch = Stretch.UniformToFill;
                            }
                        }
                    }
                    // Packet lookups start from Content, so when a Viewbox is present they begin
                    // at the Viewbox and reach the layout through it.
                    this.Content = viewbox ?? (UIElement)control;

                    // Stays the unwrapped control even when a Viewbox holds it.
                    this.LoadedElement = control;
                    
                    // Each load creates a new data context exposing the render manager, globals
                    // and sources to the layout's bindings. SetDataContextProperty casts
                    // DataContext to this type, so it needs a completed load.
                    this.DataContext = new RenderLayoutControlDataContext {
                        RenderManager = this.renderManager,
                        Globals = this.renderManager.Globals,
                        Sources = this.renderManager.SourceGlobals
                    };

                    this.renderManager.Log.Log(
                        LogTypes.Debug,
                        StringExtensions.Format(Strings.LayoutLoaded, this.Name, this.XamlFilename));
                }
                catch (Exception ex)
                {
                    // The error is only logged; the steps after this catch still run for the
                    // failed layout.
                    this.renderManager.Log.Log(
                        ex,
                        StringExtensions.Format(
                            Strings.LayoutNotLoadedError,
                            this.Name,
                            this.XamlFilename,
                            ex.Message));
                }
                // The control is placed in the preview area only if it is in neither the preview
                // area nor the on-air area, so reloading a layout that is on air leaves it where
                // it is.
                if (this.PreviewPanel != null && !this.PreviewPanel.Children.Contains(this))
                {
                    if ((this.OnAirPanel == null || !this.OnAirPanel.Children.Contains(this))
                                )
                    {
                        try
                        {
                            // Panel.Children.Add throws when the control already has another
                            // visual parent, such as the transition element; that exception is
                            // swallowed.
                            this.PreviewPanel.Children.Add(this);
                        }
                        catch (Exception) { }
                    }
                }
                // The in storyboard is looked up as StoryboardIn first and In second;
                // TryFindResource searches the element and then its ancestors' and the
                // application's resources. A failed load leaves LoadedElement null, so both
                // storyboards become null.
                StoryboardIn = LoadedElement?.TryFindResource("StoryboardIn") as Storyboard;
                if(StoryboardIn == null)
                    StoryboardIn = LoadedElement?.TryFindResource("In") as Storyboard;
                if (StoryboardIn != null)
                {
                    // The handler removes itself when it runs, so each load adds one subscription
                    // for the next play of the animation.
                    StoryboardIn.Completed += OnTransitionInCompleted;
                }

                StoryboardOut = LoadedElement?.TryFindResource("StoryboardOut") as Storyboard;
                if (StoryboardOut == null)
                    StoryboardOut = LoadedElement?.TryFindResource("Out") as Storyboard;
                if (StoryboardOut != null)
                {
                    StoryboardOut.Completed += OnTransitionOutCompleted;
                }

                // Moves the elements from None to Preview. This also happens when parsing failed,
                // because only a missing file skips this step.
                await this.OnStateAsync(LayoutStates.Loaded);
            }
            else
            {
                // For a missing file, nothing else happens and State keeps its previous value;
                // LoadAndShowLayoutAsync still goes on to ShowLayoutAsync.
                this.renderManager.Log.Log(LogTypes.Error,
                    StringExtensions.Format(Strings.LayoutDoesNotExist, this.XamlFilename));
            }
        }

        /// <summary>
        /// For animated layouts the Shown state, and with it the elements' Preview to OnAir change,
        /// arrives only after the in animation has finished.
        /// </summary>
        private async void OnTransitionInCompleted(object? sender, EventArgs e)
        {
            StoryboardIn.Completed -= OnTransitionInCompleted;
            await OnStateAsync(LayoutStates.Shown);
        }

        private async void OnTransitionOutCompleted(object? sender, EventArgs e)
        {
            StoryboardOut.Completed -= OnTransitionOutCompleted;
            // The out animation finishing is what removes an animated layout; UnloadLayoutAsync
            // only starts it.
            await RemoveLayoutAsync();
        }

        /// <summary>
        ///     Helper function to parse the XAML from a file into a FrameworkElement.
        /// </summary>
        /// <param name="xamlFilename">file to parse into memory</param>
        /// <returns>parsed layout</returns>
        public static FrameworkElement? LoadFromFile(string xamlFilename)
        {
            // Parse line by line so that we don't load the xaml resource dictionary
            string xamlString = "";


                // Each line is rewritten on its own by ParseXamlLine and rejoined with newlines,
                // so the rewrite rules see one line at a time and an attribute split across lines
                // is not matched. Loose XAML given to XamlReader.Parse cannot carry x:Class, which
                // is why that attribute is stripped.
                foreach(var line in File.ReadAllLines(xamlFilename))
                {
                    var parsedLine = ParseXamlLine(line);
                    xamlString += parsedLine + Environment.NewLine;
                }
                
                var xaml = XamlReader.Parse(xamlString);

                // Returns null when the parsed root is not a FrameworkElement.
                return xaml as FrameworkElement;

            }

        internal static string ParseXamlLine(string line)
        {
            // Removes the whole x:Class attribute with its value. In `<UserControl x:Class="A.B"
            // Width="10">`, the search starts 9 characters after x:Class, just past the opening
            // quote, so the next quote found is the closing one and the text x:Class="A.B" is
            // removed.
            int classStart = line.IndexOf("x:Class=");
            if (classStart >= 0)
            {
                var findStart = classStart;
                var findEnd = line.IndexOf("\"", findStart+9 );
                var hiddenElement = line.Substring(findStart, findEnd-findStart+1);
                line = line.Replace(hiddenElement, "");
            }
            // A line that references an external resource dictionary is blanked entirely, so that
            // dictionary is never loaded.
            if (line.IndexOf("<ResourceDictionary Source=") >= 0)
                line = "";

            // Any matched namespace whose assembly differs from the one holding ClockElement is
            // retargeted. For example, "clr-namespace:Screens.Exchange.UserControls;assembly=Old"
            // becomes "clr-namespace:Screens.Controls;assembly=" followed by that assembly's name.
            // The replace uses the whole pattern, so every match on the line is rewritten at once;
            // a line whose only matches already name that assembly is left alone.
            string assemblyname = typeof(ClockElement).Assembly.GetName().Name!;
            foreach (Match m in compiledRegex.Matches(line))
            {
                if (m.Success && m.Groups["assemblyName"].Value != assemblyname)
                    line = Regex.Replace(line, regex, $"\"clr-namespace:Screens.Controls;assembly={assemblyname}\"");
            }

            return line;
        }
        
        /// <summary>
        /// The isDynamicElement flag keeps only the template root that is passed in out of
        /// loadedElements. Its descendants are visited with false, so IScreensElements nested
        /// inside generated list items are added each time a template is instantiated. Every
        /// element still gets the layout's file name.
        /// </summary>
        private void FixXaml(DependencyObject framework, bool isDynamicElement = false)
        {
            if (framework is IScreensElement screenElement)
            {
                if (!isDynamicElement)
                    this.loadedElements.Add(screenElement);

                // Bind to parent's XAML file
                screenElement.XamlFilename = this.XamlFilename;
            }
            
            // The List's item template is replaced by a generated one. Each item built from it
            // gets BindXaml and FixXaml applied to the content loaded from the original template.
            if (framework is List list)
            {
                // Each generated item gets its bindings and elements fixed up like the layout itself
                if (list.ItemTemplate != null)
                {
                    // The original template is captured before the replacement so the factory
                    // keeps loading from it rather than from itself.
                    var dataTemplate = list.ItemTemplate;
                    list.ItemTemplate = TemplateGenerator.CreateDataTemplate(() =>
                    {
                        try
                        {
                            var content = dataTemplate.LoadContent();
                            this.BindXaml(content);
                            this.FixXaml(content, true);
                            return content;
                        }
                        catch (XamlParseException ex)
                        {
                            // A failed item is logged and the factory returns null instead of
                            // content.
                            this.renderManager.Log.Log(ex, "Error parsing XAML: " + ex.Message);
                        }
                        catch (Exception ex)
                        {
                            this.renderManager.Log.Log(ex, "Error parsing XAML: " + ex.Message);
                        }
                        return null;
                    });
                }
            }
            else if (framework is Image image)
            {
                // An Image without a Source takes it from a Tag holding an absolute URI or file
                // path; a bad URI or a failed image load is ignored and the image stays empty.
                if (image.Source == null)
                {
                    if (image.Tag != null)
                    {
                        try
                        {
                            image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(image.Tag.ToString()!));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // The recursion follows logical children only and skips non-DependencyObject children
            // such as plain strings.
            foreach (var child in LogicalTreeHelper.GetChildren(framework))
                if (child is DependencyObject)
                    FixXaml(child as DependencyObject, false);
        }


        /// <summary>
        /// This will link string binding calls to the correct place in the control.
        /// </summary>
        /// <param name="framework"></param>
        private void BindXaml(DependencyObject framework)
        {
            // Used only on generated list item content. A named element gets its text or file
            // property bound to a path equal to its own name, resolved against the item's data, so
            // a TextBlock named Title shows the item's Title. The first matching type wins.
            if (framework is TextBlock textBlock)
            {
                if (!string.IsNullOrEmpty(textBlock.Name))
                {
                    // Replace all the template binding to global
                    textBlock.SetBinding(TextBlock.TextProperty,textBlock.Name);
                }
            }
            else if (framework is TextElement textElement)
            {
                if (!string.IsNullOrEmpty(textElement.Name))
                {
                    // Replace all the template binding to global
                    textElement.SetBinding(TextElement.TextProperty, textElement.Name);
                }
            }
            else if (framework is ImageElement imageElement)
            {
                if (!string.IsNullOrEmpty(imageElement.Name))
                {
                    // Replace all the template binding to global  
                    imageElement.SetBinding(ImageElement.FilenameProperty, imageElement.Name);
                }
            }
            else if (framework is AnimatedGifElement animatedElement)
            {
                if (!string.IsNullOrEmpty(animatedElement.Name))
                {
                    // Replace all the template binding to global  
                    animatedElement.SetBinding(AnimatedGifElement.FilenameProperty, animatedElement.Name);
                }
            }

            // Named elements at any depth of the item are bound, not only the root.
            foreach (var child in LogicalTreeHelper.GetChildren(framework))
                if (child is DependencyObject)
                    BindXaml(child as DependencyObject);
        }


        /// <summary>
        ///     Show the layout immediately.
        /// </summary>
        public async Task ShowLayoutAsync()
        {
            // A layout that is already Shown is left untouched, so a repeated call does not
            // restart its animation or move it.
            if (this.State != LayoutStates.Shown)
            {
                // The layout becomes the render manager's current layout before any panel changes.
                this.renderManager.CurrentLayout = this;

                // Remember when we last showed the layout, we'll need this later
                this.LastShown = DateTime.Now;

                // We start by Showing
                if (this.TransitionPanel != null)
                {
                    // In transition mode the layout leaves the preview area and becomes the
                    // transition element's content, which triggers the change between the old and
                    // new content. State becomes Shown at once; StoryboardIn is not played on this
                    // path.
                    this.PreviewPanel?.Children.Remove(this);
                    this.Visibility = Visibility.Visible;
                    this.TransitionPanel.Content = this;

                    await this.OnStateAsync(LayoutStates.Shown);
                }
                else
                {
                    this.PreviewPanel?.Children.Remove(this);

                    // The Contains check prevents a second Add, which would throw because the
                    // control already has this panel as its parent.
                    if (!this.OnAirPanel.Children.Contains(this))
                        this.OnAirPanel.Children.Add(this);

                    this.Visibility = Visibility.Visible;
                    // With an in storyboard, the state is set to Showing and the animation is
                    // started; Shown is set later by OnTransitionInCompleted.
                    if (StoryboardIn != null)
                    {
                        await OnStateAsync(LayoutStates.Showing);

                        if (this.State != LayoutStates.Shown)
                        {
                            this.renderManager.Log.Log(
                                LogTypes.Debug,
                                StringExtensions.Format(
                                    Strings.LayoutShowingWithAnimation,
                                    this.Name));
                            StoryboardIn.Begin();
                        }
                    }
                    else
                    {
                        // Without an in storyboard, the layout goes on air in this call.
                        await this.OnStateAsync(LayoutStates.Shown);

                    }
                }

                this.renderManager.Log.Log(
                    LogTypes.Debug,
                    StringExtensions.Format(Strings.LayoutShown, this.Name));
            }
        }

        /// <summary>
        ///     Unload the layout, using the out animation when the layout has one.
        /// </summary>
        public async Task UnloadLayoutAsync()
        {
            // Only None, Preview, Loaded, Showing and Shown come before Hiding in the enum, so a
            // layout already hiding or unloaded is not animated out again. Removal happens when
            // the out storyboard completes. Without an out storyboard, removal is immediate in any
            // state.
            if (this.StoryboardOut != null)
            {
                // The layout is removed once the out animation has completed
                if (this.State <= LayoutStates.Shown)
                {
                    await this.OnStateAsync(LayoutStates.Hiding);

                    this.renderManager.Log.Log(
                        LogTypes.Debug,
                        StringExtensions.Format(
                            Strings.LayoutUnloadingWithAnimation,
                            this.Name,
                            this.OnAirPanel?.Name ?? this.TransitionPanel.Name));
                    this.StoryboardOut.Begin();
                }
            }
            else
            {
                await this.RemoveLayoutAsync();
            }
        }

        /// <summary>
        ///     Remove the layout from the render immediately.
        /// </summary>
        private async Task RemoveLayoutAsync()
        {
            // Finally, remove the layout from the render
            this.PreviewPanel?.Children.Remove(this);
            // The layout is taken out of both areas, since it may be in either one.
            this.OnAirPanel?.Children.Remove(this);

            // In transition mode the content is swapped for an empty, fully transparent Grid
            // (alpha 0) so the transition plays out to nothing. This branch neither sets Unloaded
            // nor notifies the elements.
            if (this.TransitionPanel?.Content == this)
            {
                TransitionPanel.Content = new Grid() { Background = new SolidColorBrush(Color.FromArgb(0,0,0,0))};
            }
            else
            {
                // Unloaded moves the elements from OnAir to None.
                await this.OnStateAsync(LayoutStates.Unloaded);
            }

            this.renderManager.Log.Log(
                LogTypes.Debug,
                StringExtensions.Format(
                    Strings.LayoutUnloaded,
                    this.Name,
                    this.OnAirPanel?.Name ?? this.TransitionPanel.Name));
        }

        /// <summary>
        /// Only Loaded, Shown and Unloaded notify elements; Showing and Hiding just update State.
        /// The notification tasks are not awaited, so elements may still be working when State
        /// changes. State is written last.
        /// </summary>
        private async Task OnStateAsync(LayoutStates state)
        {
            if (state == LayoutStates.Loaded)
                this.loadedElements.ForEach(e => e.OnStateChangedAsync(States.None, States.Preview));
            else if (state == LayoutStates.Shown)
                this.loadedElements.ForEach(e => e.OnStateChangedAsync(States.Preview, States.OnAir));
            else if (state == LayoutStates.Unloaded)
                this.loadedElements.ForEach(e => e.OnStateChangedAsync(States.OnAir, States.None));
            this.State = state;
        }

        #endregion

        public Dictionary<string, object> DataContextObject
        {
            get { return dataContextObject; }
            set { dataContextObject = value; }
        }

        public void SetProperty(SetPropertyPacket packet)
        {
            // A packet arriving while there is no Content is dropped before it is recorded, so it
            // is not replayed later either.
            if (this.Content == null) // just in case
                return;
            
            this.HistoryAdd(packet);
            
            if (!string.IsNullOrEmpty(packet.ElementName))
            {
                // Every asterisk is removed and the rest is used as a prefix, so Score* matches
                // Score1 and ScoreHome. A name of just * becomes an empty prefix, which matches
                // every FrameworkElement because Name defaults to an empty string.
                if (packet.ElementName.Contains("*"))
                {
                    var elementName = packet.ElementName.Replace("*", "");

                    var result = FindElementsWith(this.Content as DependencyObject, element => ElementNameMatches(element, elementName));
                    SetPropertyInList(packet, result);
                    return;
                }
                
                // Without a wildcard the name is resolved as an exact id or a dotted path, and
                // every match is updated.
                var elements = FindElementByName(this.Content as DependencyObject, packet.ElementName);
                SetPropertyInList(packet, elements);
                return;

            }
            // A packet without an element name targets the layout control itself.
            SetElementProperty(packet, this);
        }

        /// <summary>
        /// Returns the best matching ID we can find for an element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private string GetSingleId(FrameworkElement element)
        {
            // Name is highest priority
            if (!element.Name.IsNullOrEmpty())
                return element.Name;
            // Tag is next
            if (element.Tag is string tag)
                return tag;
            // The rest of this is what usually works
            return Screens.Controls.Markup.GetId(element);
        }

        private bool ElementIdMatches(FrameworkElement element, string name)
        {
            return element.Name == name || (element.Tag as string) == name ||
                   Screens.Controls.Markup.GetId(element) == name;
        }

        /// <summary>
        /// True when the Name, the string Tag or the markup id starts with the prefix; any one of
        /// the three is enough.
        /// </summary>
        private bool ElementNameMatches(FrameworkElement element, string name)
        {
            return element.Name?.StartsWith(name) == true || (element.Tag as string)?.StartsWith(name) == true ||
                   Screens.Controls.Markup.GetId(element)?.StartsWith(name) == true;
        }

        /// <summary>
        /// Depth-first over logical children, adding a parent before its descendants; the source
        /// itself is never tested.
        /// </summary>
        private List<FrameworkElement> FindElementsWith(DependencyObject source, Predicate<FrameworkElement> test)
        {
            List<FrameworkElement> results = new List<FrameworkElement>();

            // The "child" items 
            foreach (FrameworkElement element in LogicalTreeHelper.GetChildren(source).OfType<FrameworkElement>())
            {
                if (test(element))
                    results.Add(element);
                results.AddRange(FindElementsWith(element, test));
            }
            return results;
        }

        /// <summary>
        /// Dotted names narrow the search level by level. For Panel.Title, a child whose id is
        /// Panel passes Title to its own subtree, while its siblings keep the full name. A child
        /// whose id equals the full name is added and its subtree is still searched. Children
        /// without an id pass the name down unchanged, so unnamed containers between the parts are
        /// skipped.
        /// </summary>
        private List<FrameworkElement> FindElementByName(DependencyObject source, string name)
        {
            // Keep a copy of our original, so we can try again if we need to
            var originalName = name;

            List<FrameworkElement> results = new List<FrameworkElement>();

            // The "child" items 
            foreach (FrameworkElement element in LogicalTreeHelper.GetChildren(source).OfType<FrameworkElement>())
            {
                // On every recursion must reset to original state unless we find a part that matches
                name = originalName;

                // Either match the name (name/tag) or the id of an element (which is IDxxx)
                // We need to do it this way because the LogicalTreeHelper method requires a name - but Id is not a real name
                var elementId = GetSingleId(element);

                if (!elementId.IsNullOrEmpty())
                {
                    if (elementId == name)
                        results.Add(element);
                    else
                    {
                        // Only the first segment is consumed at each level, so A.B.C becomes B.C
                        // below an element with id A.
                        if (name.Contains("."))
                        {
                            var firstPart = name.Substring(0, name.IndexOf("."));
                            if (elementId == firstPart)
                                name = name.Substring(firstPart.Length + 1);
                        }
                    }
                }

                results.AddRange(FindElementByName(element, name));
            }

            return results;
        }

        private void SetPropertyInList(SetPropertyPacket packet, List<FrameworkElement> elements)
        {
            // Every matching element receives the property; when there is none, a warning with the
            // layout, element, property and value is logged.
            if (elements != null && elements.Count > 0)
            {
                elements.ForEach(el=>
                {
                    SetElementProperty(packet, el);
                });
                    
            }
            else // element seems not to exist in the layout
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToSetPropertyElementDoesNotExist, packet.LayoutName,
                        packet.ElementName, packet.PropertyName, packet.Value));
            }
        }

        private void HistoryAdd(BaseLayoutPacket packet)
        {
            // BypassHistory packets are never stored, and a packet already in the list is not
            // added again.
            if (packet.BypassHistory) return;
            if (!this.ReceivedPackets.Contains(packet))
                this.ReceivedPackets.Add(packet);
            // The history keeps the newest 50 packets; adding the 51st removes the oldest at index
            // 0.
            while (this.ReceivedPackets.Count > 50)
                this.ReceivedPackets.RemoveAt(0);
        }

        /// <summary>
        /// Set the data context property from a packet
        /// </summary>
        /// <param name="packet"></param>
        internal void SetDataContextProperty(SetDataContextPropertyPacket packet)
        {
            // The data context's Local value is replaced by the packet's value.
            HistoryAdd(packet);
            ((RenderLayoutControlDataContext)this.DataContext).Local = packet.DataContext;

        }

        public void CallMethod(CallMethodPacket packet)
        {
            this.HistoryAdd(packet);

            List<FrameworkElement> elements;
            if (!string.IsNullOrEmpty(packet.ElementName))
            {
                // Targets are found by exact id or dotted path only; the asterisk form is not
                // handled here.
                elements = this.FindElementByName(this.Content as DependencyObject, packet.ElementName);
            }
            else
            {
                // With no element name, the method is looked up on the layout control itself,
                // whose public methods include those it inherits from ContentControl.
                elements = new List<FrameworkElement>() { this };
            }

            if (elements.Any())
            {
                if (!string.IsNullOrEmpty(packet.MethodName))
                {
                    elements.ForEach(element =>
                    {
                        if (element is IScreensElement screenElement)
                        {
                            // An IScreensElement first receives the packet without awaiting, and
                            // then the named method is also invoked by reflection, so both can act
                            // on the same packet.
                            screenElement.OnPacketReceivedAsync(packet);
                        }
                        CallMethodInList(packet, element);
                    });


                }
                else
                {
                    this.renderManager.Log.Log(LogTypes.Warning,
                        StringExtensions.Format(Strings.UnableToCallMethodMethodNull, packet.LayoutName,
                            packet.ElementName, packet.MethodName,
                            string.Join(", ", packet.Values ?? new object[0])));
                }

            }
            else // element seems not to exist in the layout
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToCallMethodElementDoesNotExist, packet.LayoutName,
                        packet.ElementName, packet.MethodName,
                        string.Join(", ", packet.Values ?? new object[0])));
            }
        }

        /// <summary>
        /// Converts each packet value to the parameter's type using the invariant culture.
        /// </summary>
        private UniversalValueConverter converter = new UniversalValueConverter();

        private void CallMethodInList(CallMethodPacket packet, FrameworkElement element)
        {
            // Of overloads, the one taking as many values as the packet holds is called.
            var methodInfo = element.GetType().GetMethods().Where(m => m.Name == packet.MethodName).OrderBy(m => m.GetParameters().Length != (packet.Values?.Length ?? 0)).FirstOrDefault();
            // Ordering by a bool puts count-matching overloads first; a stable sort keeps
            // GetMethods order among them. With Show() and Show(string) and one value,
            // Show(string) is chosen. If no overload matches the count, the first method with that
            // name is taken and the count check below logs a warning.
            if (methodInfo != null)
            {
                var parameters = methodInfo.GetParameters();
                // Null Values counts as zero, so a parameterless method can be called with no
                // values and the conversion loop does not run.
                if (parameters.Length == (packet.Values?.Length ?? 0))
                {
                    try
                    {
                        object[] convertedParameters = new object[parameters.Length];
                        for (int i = 0; i < convertedParameters.Length; i++)
                        {
							var param = parameters[i];
                            object value = packet.Values[i];
                            object resultant = converter.Convert(value, param.ParameterType, null, System.Globalization.CultureInfo.InvariantCulture);
                            convertedParameters[i] = resultant;
                        }
                        // Conversion failures and exceptions from the invoked method end up in
                        // this catch and are logged with the incompatible-types message.
                        methodInfo.Invoke(element, convertedParameters);
                    }
                    catch (Exception e)
                    {
                        this.renderManager.Log.Log(LogTypes.Warning,
                        StringExtensions.Format(Strings.UnableToCallMethodTypesIncompatible, packet.LayoutName,
                            packet.ElementName, packet.MethodName,
                            string.Join(", ", packet.Values ?? new object[0]), e.Message));
                    }
                }
                else
                {
                    renderManager.Log.Log(LogTypes.Warning,
                        StringExtensions.Format(Strings.UnableToCallMethodParameterCountInvalid,
                            packet.LayoutName,
                            packet.ElementName, packet.MethodName, string.Join(", ", packet.Values ?? new object[0]),
                            parameters.Length, packet.Values?.Length ?? 0));
                }
            }
            else
            {
                renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToCallMethodMethodDoesNotExist, packet.LayoutName,
                        packet.ElementName, packet.MethodName,
                        string.Join(", ", packet.Values ?? new object[0])));
            }
        }

        /// <summary>
        /// Without an element name, the storyboard runs on the layout root; null entries, such as a
        /// root left null by a failed load, are filtered out before starting.
        /// </summary>
        internal void AnimateStoryboard(AnimateStoryboardPacket packet)
        {
            List<FrameworkElement> elements;
            if (!string.IsNullOrEmpty(packet.ElementName))
            {
                elements = this.FindElementByName(this.Content as DependencyObject, packet.ElementName);
            }
            else
            {
                elements = new List<FrameworkElement>() { this.LoadedElement };
            }

            if (elements.Any())
            {
                if (!string.IsNullOrEmpty(packet.StoryboardName))
                {
                    elements.Where(el => el != null).ForEach(element =>
                    {
                        this.AnimateStoryboard(packet, element);
                    });
                }
                else
                {
                    this.renderManager.Log.Log(LogTypes.Warning,
                        StringExtensions.Format(Strings.UnableToAnimiateStoryboardNameNull, packet.LayoutName,
                            packet.ElementName, packet.StoryboardName));
                }

            }
            else // element seems not to exist in the layout
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToAnimateStoryboardElementDoesNotExist, packet.LayoutName,
                        packet.ElementName, packet.StoryboardName));
            }
        }

        /// <summary>
        /// TryFindResource searches the element, then its ancestors and the application resources.
        /// Begin with the element resolves the storyboard's target names in that element's name
        /// scope.
        /// </summary>
        private void AnimateStoryboard(AnimateStoryboardPacket packet, FrameworkElement element)
        {
            // this starts the animation
            if (element.TryFindResource(packet.StoryboardName) is Storyboard sb)
            {
                sb.Begin(element);
            }
            else
            {
                this.renderManager.Log.Log(LogTypes.Warning,
                    StringExtensions.Format(Strings.UnableToAnimateStoryboardStoryboardDoesNotExist, packet.LayoutName,
                        packet.ElementName, packet.StoryboardName));
            }
        }

        /// <summary>
        /// Add a control for received updates
        /// </summary>
        /// <param name="screensElement"></param>
        public void AddControl(IScreensElement screensElement)
        {
            // Only add to layout if needed
            if (this.loadedElements.Contains(screensElement)) return;
            // A new element is brought up to date: in Loaded it gets None to Preview, and in Shown
            // it gets that and then Preview to OnAir. In any other state it gets nothing now and
            // only receives the changes that OnStateAsync sends later.
            this.loadedElements.Add(screensElement);

            if (this.State == LayoutStates.Loaded)
            {
                screensElement.OnStateChangedAsync(States.None,States.Preview);
                
            }
            else if (this.State == LayoutStates.Shown)
            {
                screensElement.OnStateChangedAsync(States.None,States.Preview);
                screensElement.OnStateChangedAsync(States.Preview, States.OnAir);
            }
        }
    }

    /// <summary>
    /// UnloadLayoutAsync compares states by their order here, so inserting or reordering members
    /// changes which states can still be animated out.
    /// </summary>
    public enum LayoutStates
    {
        None,
        Preview,
        Loaded,
        Showing,
        Shown,
        Hiding,
        OnAir,
        Unloading,
        Unloaded
    }
}
