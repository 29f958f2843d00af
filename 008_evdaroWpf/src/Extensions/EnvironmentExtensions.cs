namespace evdaro.Wpf;

public static class EnvironmentExtensions
{
    extension(evdaro.Environment)
    {
        /// <summary>
        /// Puts the text on the clipboard; a clipboard held by another process leaves it unchanged.
        /// </summary>
        public static void SetClipboard(string text)
        {
            evdaro.Wpf.Extensions.StringExtensions.CopyToClipboard(text);
        }
    }
}
