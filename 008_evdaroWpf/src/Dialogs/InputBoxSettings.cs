/*
 * Holds everything the input dialog binds to: title, message, initial text, the type and exactly
 * three button slots. The two internal builders fill these settings for an OK/Cancel layout or a
 * custom layout with up to three labelled buttons. The dialog reads Owner, Title, Message, Type
 * and IsMultiline when it is constructed.
 */
using System.Collections.Generic;
using System.Windows;
using evdaro.Extensions;
using evdaro.Wpf.Localization;

namespace evdaro.Wpf.Dialogs
{
    public class InputBoxSettings
    {
        public Window Owner { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string InputText { get; set; }
        public string Information { get; set; }
        public InputBoxTypes Type { get; set; }
        /// <summary>
        /// Always starts with three entries, and the builders address them by index 0 to 2.
        /// </summary>
        public List<MessageBoxButtonSettings> Buttons { get; set; }

        public InputBoxSettings()
        {
            // All three slots are created up front so the builders can index them without checking
            // the list's length.
            Buttons = new List<MessageBoxButtonSettings>()
            {
                new MessageBoxButtonSettings(),
                new MessageBoxButtonSettings(),
                new MessageBoxButtonSettings()
            };
        }

        /// <summary>
        /// Buttons[2] is not touched here, so the third slot keeps its default state.
        /// </summary>
        internal static InputBoxSettings BuildWithOkCancel(
            string title,
            string message,
            string inputText = "",
            string okButtonText = null,
            string cancelButtonText = null,
            InputBoxResults? defaultResult = null,
            bool isMultiline = false)
        {
            var settings = new InputBoxSettings
            {
                Title = title,
                Message = message,
                InputText = inputText,
                DefaultResult = defaultResult
            };

            settings.Buttons[0].Visibility = Visibility.Visible;
            // A null label falls back to the localized text, but an empty string is kept as given.
            settings.Buttons[0].Text = okButtonText ?? Strings.OkButton;

            settings.Buttons[1].Visibility = Visibility.Visible;
            settings.Buttons[1].Text = cancelButtonText ?? Strings.CancelButton;

            settings.IsMultiline = isMultiline;

            return settings;
        }

        internal static InputBoxSettings BuildWithCustom(
            string title,
            string message,
            string inputText,
            string button1Text,
            string button2Text,
            string button3Text,
            InputBoxResults? defaultResult = null)
        {
            var settings = new InputBoxSettings
            {
                Title = title,
                Message = message,
                InputText = inputText,
                DefaultResult = defaultResult
            };

            // The first button is shown even when button1Text is null or empty.
            settings.Buttons[0].Visibility = Visibility.Visible;
            settings.Buttons[0].Text = button1Text;

            // Buttons 2 and 3 collapse when their text is null or empty; for example,
            // ShowCustom("T", "M", "", "Yes", "No") shows Yes and No and hides the third slot.
            settings.Buttons[1].Visibility = button2Text.IsNotNullOrEmpty() ? Visibility.Visible : Visibility.Collapsed;
            settings.Buttons[1].Text = button2Text;

            settings.Buttons[2].Visibility = button3Text.IsNotNullOrEmpty() ? Visibility.Visible : Visibility.Collapsed;
            settings.Buttons[2].Text = button3Text;

            return settings;
        }

        /// <summary>
        /// The private setters mean only the builders in this class can set these two values.
        /// </summary>
        public InputBoxResults? DefaultResult { get; private set; }
        public bool IsMultiline { get; private set; }
    }
}
