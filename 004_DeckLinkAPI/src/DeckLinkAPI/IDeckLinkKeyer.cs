/*
 * Declares the COM keyer interface, which DecklinkOutput.Start uses to turn on external keying and
 * set a byte mix level from 0 to 255.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), TypeIdentifier, Guid("89AFCAF5-65F8-421E-98F7-96FE5F5BFBA3")]
    [ComImport]
    public interface IDeckLinkKeyer
    {
        void Enable([In] int isExternal);
        void SetLevel([In] byte level);
    }
}
