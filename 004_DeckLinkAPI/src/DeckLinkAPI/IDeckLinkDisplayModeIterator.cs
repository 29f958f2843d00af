/*
 * Declares the COM iterator over an output's display modes. Next hands back the next mode, and
 * DecklinkOutput.Start stops when the result is null.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [TypeIdentifier, Guid("9C88499F-F601-4021-B80B-032E4EB41C35"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDeckLinkDisplayModeIterator
    {
        void Next([MarshalAs(UnmanagedType.Interface)] out IDeckLinkDisplayMode deckLinkDisplayMode);
    }
}
