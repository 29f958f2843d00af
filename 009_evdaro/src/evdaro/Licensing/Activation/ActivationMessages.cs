/*
 * Numbers the replies to activation and deactivation requests in bands: success at 0 to 2, key
 * code problems at 11 and 12, failures in the 20s and HTTP errors at 31. Both enums use the same
 * numbers for the shared names.
 */
using System;

namespace evdaro.Licensing.Activation
{
    [Serializable()]
    internal enum ActivationMessages
    {
        Activated = 0,
        Activated_DeactivatedAnotherMachine = 1,
        Activated_NewActivation = 2,
        KeyCodeNotFound = 11,
        KeyCodeEmpty = 12,
        Failed_TooManyActivations = 21,
        Failed_LicenseExpired = 22,
        Failed_LicenseRevoked = 23,
        HttpException = 31
    }

    [Serializable()]
    internal enum DeactivationMessages
    {
        Deactivated = 0,
        KeyCodeNotFound = 11,
        KeyCodeEmpty = 12,
        Failed_ActivatedOnDifferentMachine = 22,
        Failed_NoActivationFound = 23,
        HttpException = 31
    }
}
