/*
 * Result of one file read: the raw file text, settable only within this assembly and Screens, on
 * top of the base result data.
 */
using System.Diagnostics.CodeAnalysis;

namespace ScreensInternals.Sources
{
    public class FileSourceResponse(): SourceBaseData
    {
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private string _fileContent;

        public string FileContent
        {
            get => _fileContent;
            internal set => _fileContent = value;
        }
    }
}
