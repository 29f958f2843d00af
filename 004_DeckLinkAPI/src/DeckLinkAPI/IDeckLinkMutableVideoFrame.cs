/*
 * Declares the COM interface of a writable video frame. GetRowBytes gives its stride, and GetBytes
 * gives a pointer to pixel memory that DecklinkOutput.Render fills each frame.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("69E2639F-40DA-4E19-B6F2-20ACE815C390"), TypeIdentifier]
    public interface IDeckLinkMutableVideoFrame : IDeckLinkVideoFrame
    {
        // keep the vtable slots of methods that are not used here
        void ReservedSlot1();
        void ReservedSlot2();
        [return: MarshalAs(UnmanagedType.I4)]
        [PreserveSig]
        new int GetRowBytes();
        void ReservedSlot3();
        void ReservedSlot4();
        void GetBytes(out IntPtr buffer);
    }
}
