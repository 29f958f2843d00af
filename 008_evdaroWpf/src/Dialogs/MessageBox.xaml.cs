/*
 * Implements a modal message dialog on a ChromelessWindow, configured by a MessageBoxSettings
 * object that also serves as its DataContext. Callers build settings through the Create factories
 * or the WPF-style Show overloads, which map MessageBoxButton and MessageBoxImage onto
 * MessageBoxTypes and MessageBoxIcons. Show moves to the UI thread, constructs the window and
 * blocks in ShowDialog. The constructor picks the default, cancel and focused buttons from the
 * type and DefaultResult. Each click handler turns its button into a MessageBoxResults according
 * to the type and closes the window, and Show then reads Result back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using evdaro.Extensions;
using evdaro.Wpf.Extensions;
using Syncfusion.Windows.Shared;

namespace evdaro.Wpf.Dialogs
{
    using Application = System.Windows.Application;
    public partial class MessageBox : ChromelessWindow
    {
        /// <summary>
        /// Kept so the click handlers can map the pressed button to a result using the dialog type.
        /// </summary>
        private readonly MessageBoxSettings _Settings;

        /// <summary>
        /// Stays null until a button or Escape sets it. Closing the window any other way leaves it
        /// null, which Show reports as None.
        /// </summary>
        private MessageBoxResults? _Result;
        public MessageBoxResults? Result
        {
            get => _Result;
            set => _Result = value;
        }

        public MessageBox(MessageBoxSettings settings)
        {
            this._Settings = settings;

            this.SetTheme();

            // Falls back to the application's main window when no owner is given. The title bar
            // brushes below are looked up on this owner, so the result must not be null.
            this.Owner = settings.Owner ?? Application.Current.MainWindow;
            this.Icon = Application.Current.MainWindow.Icon;

            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // A title identical to the message is blanked so the same text is not shown twice.
            // This changes the caller's settings object.
            if (settings.Title == settings.Message)
            {
                settings.Title = "";
            }

            // The settings object is the binding source for the XAML, so title, message, icon and
            // button texts are read from it.
            this.DataContext = settings;

            this.InitializeComponent();

            // FindResource throws when a key cannot be resolved, so the owner must resolve both
            // keys. These brushes are assigned before the switch below because SetFocus copies
            // TitleBarBackground and TitleBarForeground onto the chosen button.
            if (this.Owner.FindResource("AppSpecificTitleBarBackgroundBrushActivated") is Brush appSpecificTitleBarBackgroundBrushActivated)
            {
                this.TitleBarBackground = appSpecificTitleBarBackgroundBrushActivated;
                this.ResizeBorderBrush = appSpecificTitleBarBackgroundBrushActivated;
            }

            if (this.Owner.FindResource("AppSpecificTitleBarForegroundBrushActivated") is Brush appSpecificTitleBarForegroundBrushActivated)
            {
                this.TitleBarForeground = appSpecificTitleBarForegroundBrushActivated;
            }

            // For the standard types, Button1 is the Enter button and the last visible button is
            // the Escape button. DefaultResult then picks which button is focused and highlighted.
            // For example, YesNo with DefaultResult No makes Button1 default and Button2 cancel,
            // and gives Button2 focus.
            switch (settings.Type)
            {
                case MessageBoxTypes.Ok:

                    this.Button1.IsDefault = true;

                    if (settings.DefaultResult == MessageBoxResults.Ok || settings.DefaultResult == MessageBoxResults.Button1)
                    {
                        this.SetFocus(this.Button1);
                    }

                    break;

                case MessageBoxTypes.OkCancel:
                case MessageBoxTypes.YesNo:

                    this.Button1.IsDefault = true;

                    if (settings.DefaultResult == MessageBoxResults.Yes || settings.DefaultResult == MessageBoxResults.Ok || settings.DefaultResult == MessageBoxResults.Button1)
                    {
                        this.SetFocus(this.Button1);
                    }

                    this.Button2.IsCancel = true;

                    if (settings.DefaultResult == MessageBoxResults.No || settings.DefaultResult == MessageBoxResults.Cancel || settings.DefaultResult == MessageBoxResults.Button2)
                    {
                        this.SetFocus(this.Button2);
                    }

                    break;

                case MessageBoxTypes.YesNoCancel:

                    this.Button1.IsDefault = true;

                    if (settings.DefaultResult == MessageBoxResults.Yes || settings.DefaultResult == MessageBoxResults.Button1)
                    {
                        this.SetFocus(this.Button1);
                    }

                    // Within each case the conditions are disjoint, so a single DefaultResult
                    // focuses at most one button.
                    if (settings.DefaultResult == MessageBoxResults.No || settings.DefaultResult == MessageBoxResults.Button2)
                    {
                        this.SetFocus(this.Button2);
                    }

                    this.Button3.IsCancel = true;

                    if (settings.DefaultResult == MessageBoxResults.Cancel || settings.DefaultResult == MessageBoxResults.Button3)
                    {
                        this.SetFocus(this.Button3);
                    }

                    break;

                // Custom sets no default or cancel button. Only a DefaultResult of Button1,
                // Button2 or Button3 marks one, through SetFocus.
                case MessageBoxTypes.Custom:

                    if (settings.DefaultResult == MessageBoxResults.Button1)
                    {
                        this.SetFocus(this.Button1);
                    }

                    if (settings.DefaultResult == MessageBoxResults.Button2)
                    {
                        this.SetFocus(this.Button2);
                    }

                    if (settings.DefaultResult == MessageBoxResults.Button3)
                    {
                        this.SetFocus(this.Button3);
                    }

                    break;
            }
        }

        /// <summary>
        /// Gives the button logical and keyboard focus and makes it the Enter button. It also
        /// paints the button in the title bar colours so the preselected choice stands out.
        /// </summary>
        private void SetFocus(Button button)
        {
            button.Focus();

            Keyboard.Focus(button);

            button.IsDefault = true;
            button.Background = this.TitleBarBackground;
            button.Foreground = this.TitleBarForeground;
        }

        /// <summary>
        /// Each of these wrappers builds settings through the matching factory and returns the
        /// dialog's MessageBoxResults unchanged.
        /// </summary>
        public static MessageBoxResults ShowOk(MessageBoxIcons icon, string title, string message, string? okButtonText = null, MessageBoxResults? defaultResult = null)
        {
            return MessageBox.Show(MessageBoxSettings.CreateOk(icon, title, message, okButtonText, defaultResult));
        }

        public static MessageBoxResults ShowOkCancel(MessageBoxIcons icon, string title, string message, string? okButtonText = null, string? cancelButtonText = null, MessageBoxResults? defaultResult = null)
        {
            return MessageBox.Show(MessageBoxSettings.CreateOkCancel(icon, title, message, okButtonText, cancelButtonText, defaultResult));
        }

        public static MessageBoxResults ShowCustom(MessageBoxIcons icon, string title, string message, string button1Text, string? button2Text = null, string? button3Text = null, MessageBoxResults? defaultResult = null)
        {
            return MessageBox.Show(MessageBoxSettings.CreateCustom(icon, title, message, button1Text, button2Text, button3Text, defaultResult));
        }

        /// <summary>
        /// When called off the UI thread, it re-enters itself through Dispatcher.Invoke. The caller
        /// blocks until the dialog closes and receives its result.
        /// </summary>
        public static MessageBoxResults Show(MessageBoxSettings settings)
        {
            var dispatcher = Application.Current.Dispatcher;

            if (dispatcher != null && dispatcher.CheckAccess() == false)
            {
                return dispatcher.Invoke(() => MessageBox.Show(settings));
            }

            var messageBox = new MessageBox(settings);

            messageBox.ShowDialog();

            // Closing without a button, for instance from the title bar, leaves Result null, and
            // it is reported as None.
            return messageBox.Result ?? MessageBoxResults.None;
        }

        /// <summary>
        /// Button1 means Ok or Yes depending on the type, or Button1 for Custom. A type not listed
        /// throws NotImplementedException and the window stays open.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            switch (this._Settings.Type)
            {
                case MessageBoxTypes.Ok:
                case MessageBoxTypes.OkCancel:

                    this.Result = MessageBoxResults.Ok;
                    break;

                case MessageBoxTypes.YesNo:
                case MessageBoxTypes.YesNoCancel:

                    this.Result = MessageBoxResults.Yes;
                    break;

                case MessageBoxTypes.Custom:

                    this.Result = MessageBoxResults.Button1;
                    break;

                default:
                    throw new NotImplementedException();
            }

            this.Close();
        }

        /// <summary>
        /// Button2 is Cancel for OkCancel and No for the two yes/no types. With type Ok it has no
        /// mapping and throws.
        /// </summary>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            switch (this._Settings.Type)
            {
                case MessageBoxTypes.OkCancel:

                    this.Result = MessageBoxResults.Cancel;
                    break;

                case MessageBoxTypes.YesNo:
                case MessageBoxTypes.YesNoCancel:

                    this.Result = MessageBoxResults.No;
                    break;

                case MessageBoxTypes.Custom:

                    this.Result = MessageBoxResults.Button2;
                    break;

                default:
                    throw new NotImplementedException();
            }

            this.Close();
        }

        /// <summary>
        /// Button3 maps only for YesNoCancel, where it means Cancel, and for Custom.
        /// </summary>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            switch (this._Settings.Type)
            {
                case MessageBoxTypes.YesNoCancel:

                    this.Result = MessageBoxResults.Cancel;
                    break;

                case MessageBoxTypes.Custom:

                    this.Result = MessageBoxResults.Button3;
                    break;

                default:
                    throw new NotImplementedException();
            }

            this.Close();
        }

        /// <summary>
        /// Escape records None before closing.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Result = MessageBoxResults.None;

                this.Close();
            }
        }

        /// <summary>
        /// Uses the Information icon, a single OK button, an empty title and the main window as
        /// owner.
        /// </summary>
        public static MessageBoxResult Show(string message)
        {
            return MessageBox.Show(null, message, "", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.None);
        }

        public static MessageBoxResult Show(string message, string title, MessageBoxButton button, MessageBoxImage image, MessageBoxResult? defaultResult = MessageBoxResult.None)
        {
            return MessageBox.Show(null, message, title, button, image, defaultResult);
        }

        /// <summary>
        /// Translates WPF MessageBox arguments into settings, shows the dialog through the
        /// settings-based Show, and maps the result back to MessageBoxResult.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string message, string title, MessageBoxButton button, MessageBoxImage image, MessageBoxResult? defaultResult = MessageBoxResult.None)
        {
            var settings = new MessageBoxSettings()
            {
                Owner = owner ?? Application.Current?.MainWindow,
                Message = message,
                Title = title
            };

            // Each button set gets its matching type and localized texts. Its buttons are made
            // Visible explicitly because every MessageBoxSettings button starts Collapsed.
            switch (button)
            {
                case MessageBoxButton.OK:

                    settings.Type = MessageBoxTypes.Ok;
                    settings.Buttons[0].Text = Localization.Strings.OkButton;
                    settings.Buttons[0].Visibility = Visibility.Visible;
                    break;

                case MessageBoxButton.OKCancel:

                    settings.Type = MessageBoxTypes.OkCancel;
                    settings.Buttons[0].Text = Localization.Strings.OkButton;
                    settings.Buttons[0].Visibility = Visibility.Visible;
                    settings.Buttons[1].Text = Localization.Strings.CancelButton;
                    settings.Buttons[1].Visibility = Visibility.Visible;
                    break;

                case MessageBoxButton.YesNoCancel:

                    settings.Type = MessageBoxTypes.YesNoCancel;
                    settings.Buttons[0].Text = Localization.Strings.YesButton;
                    settings.Buttons[0].Visibility = Visibility.Visible;
                    settings.Buttons[1].Text = Localization.Strings.NoButton;
                    settings.Buttons[1].Visibility = Visibility.Visible;
                    settings.Buttons[2].Text = Localization.Strings.CancelButton;
                    settings.Buttons[2].Visibility = Visibility.Visible;
                    break;

                case MessageBoxButton.YesNo:

                    settings.Type = MessageBoxTypes.YesNo;
                    settings.Buttons[0].Text = Localization.Strings.YesButton;
                    settings.Buttons[0].Visibility = Visibility.Visible;
                    settings.Buttons[1].Text = Localization.Strings.NoButton;
                    settings.Buttons[1].Visibility = Visibility.Visible;
                    break;

                default:
                    throw new NotImplementedException();
            }

            // Error, Question, Warning and Information are handled. Hand and Stop share Error's
            // value, Exclamation shares Warning's and Asterisk shares Information's, so those map
            // too. Any other image, such as None, throws.
            switch (image)
            {
                case MessageBoxImage.Error:

                    settings.Icon = MessageBoxIcons.Error;
                    break;

                case MessageBoxImage.Question:

                    settings.Icon = MessageBoxIcons.Question;
                    break;

                case MessageBoxImage.Warning:

                    settings.Icon = MessageBoxIcons.Warning;
                    break;

                case MessageBoxImage.Information:

                    settings.Icon = MessageBoxIcons.Information;
                    break;

                default:
                    throw new NotImplementedException();
            }

            // Only Ok, Cancel, Yes and No map across. None and the Custom button results become
            // MessageBoxResult.None.
            switch (MessageBox.Show(settings))
            {
                case MessageBoxResults.Ok:

                    return MessageBoxResult.OK;

                case MessageBoxResults.Cancel:

                    return MessageBoxResult.Cancel;

                case MessageBoxResults.Yes:

                    return MessageBoxResult.Yes;

                case MessageBoxResults.No:

                    return MessageBoxResult.No;
            }

            return MessageBoxResult.None;
        }
    }

    /// <summary>
    /// Bundles everything a dialog shows. It is also the DataContext the XAML binds to, with
    /// IconGlyph and IconBrush computed from Icon.
    /// </summary>
    public class MessageBoxSettings
    {
        private Window? _Owner;
        public Window? Owner
        {
            get => this._Owner;
            set => this._Owner = value;
        }

        private string? _Title;
        public string? Title
        {
            get => this._Title;
            set => this._Title = value;
        }

        private string? _Message;
        public string? Message
        {
            get => this._Message;
            set => this._Message = value;
        }

        private string? _Information;
        public string? Information
        {
            get => this._Information;
            set => this._Information = value;
        }

        private MessageBoxTypes _Type;
        public MessageBoxTypes Type
        {
            get => this._Type;
            set => this._Type = value;
        }

        private MessageBoxIcons _Icon;
        public MessageBoxIcons Icon
        {
            get => this._Icon;
            set => this._Icon = value;
        }

        private List<MessageBoxButtonSettings> _Buttons;
        public List<MessageBoxButtonSettings> Buttons
        {
            get => this._Buttons;
            set => this._Buttons = value;
        }

        /// <summary>
        /// Three button entries always exist, so code can index 0 to 2 without checks. Each starts
        /// Collapsed with no text, and only the ones a factory or Show sets become visible.
        /// </summary>
        public MessageBoxSettings()
        {
            this.Buttons = new()
            {
                 new(),
                 new(),
                 new()
            };
        }

        /// <summary>
        /// Builds an Ok dialog with only the first button shown. Without okButtonText, the
        /// localized OK label is used.
        /// </summary>
        internal static MessageBoxSettings CreateOk(MessageBoxIcons icon, string title, string message, string? okButtonText = null, MessageBoxResults? defaultResult = null)
        {
            var result = new MessageBoxSettings()
            {
                Icon = icon,
                Type = MessageBoxTypes.Ok,
                Title = title,
                Message = message,
                DefaultResult = defaultResult,
            };

            result.Buttons[0].Visibility = Visibility.Visible;
            result.Buttons[0].Text = okButtonText ?? Localization.Strings.OkButton;

            return result;
        }

        /// <summary>
        /// Shows the first two buttons. Null texts fall back to the localized OK and Cancel labels.
        /// </summary>
        internal static MessageBoxSettings CreateOkCancel(MessageBoxIcons icon, string title, string message, string? okButtonText = null, string? cancelButtonText = null, MessageBoxResults? defaultResult = null)
        {
            var result = new MessageBoxSettings()
            {
                Icon = icon,
                Type = MessageBoxTypes.OkCancel,
                Title = title,
                Message = message,
                DefaultResult = defaultResult,
            };

            result.Buttons[0].Visibility = Visibility.Visible;
            result.Buttons[0].Text = okButtonText ?? Localization.Strings.OkButton;
            result.Buttons[1].Visibility = Visibility.Visible;
            result.Buttons[1].Text = cancelButtonText ?? Localization.Strings.CancelButton;

            return result;
        }

        /// <summary>
        /// Button1 is always visible with the given text. Buttons 2 and 3 show only when
        /// IsNotNullOrEmpty holds for their text, so texts "Save", null and "" show just Button1.
        /// </summary>
        internal static MessageBoxSettings CreateCustom(MessageBoxIcons icon, string title, string message, string button1Text, string? button2Text = null, string? button3Text = null, MessageBoxResults? defaultResult = null)
        {
            var result = new MessageBoxSettings()
            {
                Icon = icon,
                Type = MessageBoxTypes.Custom,
                Title = title,
                Message = message,
                DefaultResult = defaultResult,
            };

            result.Buttons[0].Visibility = Visibility.Visible;
            result.Buttons[0].Text = button1Text;
            result.Buttons[1].Visibility = button2Text.IsNotNullOrEmpty() ? Visibility.Visible : Visibility.Collapsed;
            result.Buttons[1].Text = button2Text;
            result.Buttons[2].Visibility = button3Text.IsNotNullOrEmpty() ? Visibility.Visible : Visibility.Collapsed;
            result.Buttons[2].Text = button3Text;

            return result;
        }

        /// <summary>
        /// Success and Information share the same glyph. None gives an empty string, and an icon
        /// value with no case throws.
        /// </summary>
        public string IconGlyph
        {
            get
            {
                switch (this.Icon)
                {
                    case MessageBoxIcons.None:
                        return "";

                    case MessageBoxIcons.Success:

                        return "\uF27A";
                    case MessageBoxIcons.Information:

                        return "\uF27A";

                    case MessageBoxIcons.Warning:

                        return "\uF4A5";

                    case MessageBoxIcons.Error:

                        return "\uF4AB";

                    case MessageBoxIcons.Question:

                        return "\uE1E3";

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// A new brush is created on every read. None yields null, so no colour is applied.
        /// </summary>
        public Brush? IconBrush
        {
            get
            {
                switch (this.Icon)
                {
                    case MessageBoxIcons.None:
                        return null;

                    case MessageBoxIcons.Success:

                        return new SolidColorBrush(Colors.Green);
                    
                    case MessageBoxIcons.Information:

                        return new SolidColorBrush(Colors.White);

                    case MessageBoxIcons.Warning:

                        return new SolidColorBrush(Colors.Orange);

                    case MessageBoxIcons.Error:

                        return new SolidColorBrush(Colors.Red);

                    case MessageBoxIcons.Question:

                        return new SolidColorBrush(Colors.White);

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        private MessageBoxResults? _DefaultResult;
        /// <summary>
        /// The private setter is used only by the Create factories' object initializers. Settings
        /// built any other way keep DefaultResult null, so the dialog focuses no particular button.
        /// </summary>
        public MessageBoxResults? DefaultResult
        {
            get => this._DefaultResult;
            private set => this._DefaultResult = value;
        }
    }

    /// <summary>
    /// Text and visibility for one dialog button. Visibility defaults to Collapsed so unused
    /// buttons stay hidden.
    /// </summary>
    public class MessageBoxButtonSettings
    {
        private string? _Text;
        public string? Text
        {
            get => this._Text;
            set => this._Text = value;
        }

        private Visibility _Visibility = Visibility.Collapsed;
        public Visibility Visibility
        {
            get => this._Visibility;
            set => this._Visibility = value;
        }
    }
}
