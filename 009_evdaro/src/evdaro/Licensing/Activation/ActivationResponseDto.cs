/*
 * Holds the activation service's JSON reply. LicenseManager stores XmlFileContent as the licence
 * on success. When the call throws, it builds a reply itself with Message HttpException and the
 * caught Exception.
 */
using System;

namespace evdaro.Licensing.Activation
{
    [Serializable]
    internal class ActivationResponseDto
    {
        public bool IsSuccess { get; set; }
        public ActivationMessages Message { get; set; }
        public string ActivationId { get; set; }
        public Exception Exception { get; set; }
        public string XmlFileContent { get; set; }
        public string OtherMachineName { get; set; }
        public string OtherMachineId { get; set; }
        public string OtherUserName { get; set; }
        public TimeSpan? ReactivationTimeout { get; set; }
        public string RevocationReason { get; set; }
    }
}
