/*
 * Declares the COM video output interface, obtained by casting a device object.
 * DecklinkOutput.Start lists display modes, enables output in one mode and creates a frame; Render
 * then sends that frame synchronously, and Stop disables output.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [TypeIdentifier, Guid("BE2D9020-461E-442F-84B7-E949CB953B9D"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDeckLinkOutput
    {
        // keep the vtable slots of methods that are not used here
        void ReservedSlot1();
        void ReservedSlot2();
        void GetDisplayModeIterator([MarshalAs(UnmanagedType.Interface)] out IDeckLinkDisplayModeIterator iterator);
        void ReservedSlot3();
        void EnableVideoOutput([In] _BMDDisplayMode displayMode, [In] _BMDVideoOutputFlags flags);
        void DisableVideoOutput();
        void ReservedSlot5();
        void CreateVideoFrame([In] int width, [In] int height, [In] int rowBytes, [In] _BMDPixelFormat pixelFormat,
            [In] _BMDFrameFlags flags, [MarshalAs(UnmanagedType.Interface)] out IDeckLinkMutableVideoFrame outFrame);
        void ReservedSlot6();
        /// <summary>
        /// Methods without PreserveSig turn a failing HRESULT into an exception, which is how
        /// DecklinkOutput.Render detects a failed send.
        /// </summary>
        void DisplayVideoFrameSync([In, MarshalAs(UnmanagedType.Interface)] IDeckLinkVideoFrame theFrame);
    }
}
