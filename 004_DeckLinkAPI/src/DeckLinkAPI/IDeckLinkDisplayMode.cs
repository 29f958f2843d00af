/*
 * Declares the COM interface for one display mode: its mode id, its frame size in pixels, and its
 * frame rate as a duration and time scale pair.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [Guid("3EB2C1AB-0A3D-4523-A3AD-F40D7FB14E78"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    [ComImport]
    public interface IDeckLinkDisplayMode
    {
        // keeps the vtable slot of a method that is not used here
        void ReservedSlot1();
        /// <summary>
        /// PreserveSig makes the native return value the result itself instead of an HRESULT, so
        /// these getters never turn a failure code into an exception.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I4)]
        [PreserveSig]
        _BMDDisplayMode GetDisplayMode();
        [PreserveSig]
        int GetWidth();
        [PreserveSig]
        int GetHeight();
        void GetFrameRate(out long frameDuration, out long timeScale);
    }
}
