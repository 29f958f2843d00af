// Stand-in for the video card's COM API (the members that 004 calls and its interfaces don't hold); the card is a device and is not here: the iterator finds no card.
namespace DeckLinkAPI
{
    using global::System.Runtime.InteropServices;

    public interface IDeckLinkVideoFrame
    {
        [PreserveSig]
        int GetRowBytes();
    }

    public enum _BMDDisplayMode
    {
        bmdModeHD1080i50,
        bmdModeHD720p50,
        bmdModeHD1080p25,
        bmdModeHD1080p50
    }

    public enum _BMDVideoOutputFlags
    {
        bmdVideoOutputFlagDefault
    }

    public enum _BMDPixelFormat
    {
        bmdFormat8BitBGRA
    }

    public enum _BMDFrameFlags
    {
        bmdFrameFlagDefault
    }

    /// <summary>
    /// Walks the cards installed in this machine. No card driver is present here, so Next yields
    /// null at once, which callers take as the end of the list.
    /// </summary>
    public class CDeckLinkIterator
    {
        public void Next(out IDeckLink deckLinkInstance)
        {
            deckLinkInstance = null;
        }
    }
}
