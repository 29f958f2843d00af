namespace evdaro.Communication.Timing.Evdaro;

/// <summary>
/// Same numbers as the C3Timing and Feibot passing types; keep them in step.
/// </summary>
public enum PassingType
{
    New = 0,
    DecoderRetransmission = 1,
    Totzeit = 2,
    ManualRetransmission = 3,
    Manual = 4,
    NotLastContact = 5
}
