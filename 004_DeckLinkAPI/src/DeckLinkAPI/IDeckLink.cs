/*
 * Declares the COM interface used to read a DeckLink device's display name and model name. Each
 * name comes back as a BSTR, which the marshaller turns into a .NET string.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [Guid("C418FBDD-0587-48ED-8FE5-640F0A14AF91"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier]
    [ComImport]
    public interface IDeckLink
    {
        void GetModelName([MarshalAs(UnmanagedType.BStr)] out string modelName);
        void GetDisplayName([MarshalAs(UnmanagedType.BStr)] out string displayName);
    }
}
