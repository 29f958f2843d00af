namespace evdaro.Communication.Timing.Feibot;

/// <summary>
/// Numbers match the C3Timing and Evdaro passing types; keep them in step.
/// </summary>
public enum PassingType
{
    /// <summary>
    /// first time read chip
    /// </summary>
    New = 0,

    /// <summary>
    /// decoder resend
    /// </summary>
    DecoderRetransmission = 1,

    /// <summary>
    /// less than minimal time since last passing (the decoder logs this...)
    /// </summary>
    Totzeit = 2,

    /// <summary>
    /// manual retransmission/resend by user
    /// </summary>
    ManualRetransmission = 3,

    /// <summary>
    /// manual by user
    /// </summary>
    Manual = 4,

    /// <summary>
    /// not last contact (more than one passing at once)
    /// </summary>
    NotLastContact = 5
}
