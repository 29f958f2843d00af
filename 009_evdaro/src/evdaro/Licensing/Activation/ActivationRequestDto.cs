/*
 * Holds the key code plus machine, user and time-zone details that LicenseManager posts as JSON
 * for online activation.
 */
using System;

namespace evdaro.Licensing.Activation
{
    [Serializable]
    internal class ActivationRequestDto
    {
        public string KeyCode { get; set; }
        public string MachineId { get; set; }
        public string MachineName { get; set; }
        public string UserName { get; set; }
        public string LocalTimeZone { get; set; }
        public TimeSpan LocalTimeOffset { get; set; }
    }
}
