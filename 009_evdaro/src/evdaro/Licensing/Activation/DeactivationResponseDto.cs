/*
 * Holds the deactivation reply. LicenseManager builds one itself, with HttpException and the
 * caught Exception, when sending or parsing throws.
 */
using System;

namespace evdaro.Licensing.Activation
{
    [Serializable]
    internal class DeactivationResponseDto
    {
        public bool IsSuccess { get; set; }
        public DeactivationMessages Message { get; set; }
        public Exception Exception { get; set; }
    }
}
