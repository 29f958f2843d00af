/// <summary>
/// Eight numbered steps plus a Reset value, used for internal state tracking.
/// </summary>
internal enum InternalState
{
    Step0,
    Step1,
    Step2,
    Step3,
    Step4,
    Step5,
    Step6,
    Step7,
    Reset,
}
