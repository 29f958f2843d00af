namespace evdaro.Decklink
{
    /// <summary>
    /// Video formats that DecklinkOutput.Start maps onto the card's display modes.
    /// </summary>
    public enum DecklinkOutputFormats
    {
        Format1080i50,
        Format720p50,
        Format1080p25,
        Format1080p50
    }
}
