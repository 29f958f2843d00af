/*
 * Carries the result of an InputWindow dialog back to its caller. InputWindow.Show fills Value,
 * Aborted and OutputIsValid. When parsing fails, Value gets the default that TryParse outputs: for
 * example, the text "abc" for an int gives 0 with OutputIsValid false.
 */
namespace evdaro.Wpf.Windows
{
    public class InputWindowReturn<T>
    {
        private string? _Title;
        private string? _Message;
        private T? _Input;
        private T? _Value;
        private bool _OutputIsValid;
        private bool _Aborted;

        public string? Title
        {
            get => _Title;
            set => _Title = value;
        }

        public string? Message
        {
            get => _Message;
            set => _Message = value;
        }

        public T? Input
        {
            get => _Input;
            set => _Input = value;
        }

        public T? Value
        {
            get => _Value;
            set => _Value = value;
        }

        public bool OutputIsValid
        {
            get => _OutputIsValid;
            set => _OutputIsValid = value;
        }

        /// <summary>
        /// If user aborted the window (ex. Escape-key).
        /// </summary>
        public bool Aborted
        {
            get => _Aborted;
            set => _Aborted = value;
        }

        /// <summary>
        /// True only when parsing succeeded and the user confirmed with Enter. Closing the dialog
        /// any other way leaves Aborted true.
        /// </summary>
        public bool ShouldContinue => OutputIsValid && !Aborted;
    }
}
