/*
 * Declares the COM configuration interface, reached by casting a device object. Its one method
 * sets an int value for a configuration id.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("912F634B-2D4E-40A4-8AAB-8D80B73F1289")]
    [ComImport]
    public interface IDeckLinkConfiguration
    {
        void SetFlag([In] _BMDDeckLinkConfigurationID cfgID, [In] int value);
    }
}
