using System.Runtime.InteropServices;

namespace ScreensServer.Presentation
{
    /// <summary>
    /// The Win32 POINT structure, as it is laid out inside MINMAXINFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct POINT
    {
        public int x;
        public int y;
    }
}
