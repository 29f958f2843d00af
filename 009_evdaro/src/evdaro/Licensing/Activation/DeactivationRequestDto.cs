/*
 * Has the same fields as the activation request and is posted to the deactivation endpoint.
 */
using System;

namespace evdaro.Licensing.Activation
{
    [Serializable]
    internal class DeactivationRequestDto : ActivationRequestDto
    {
    }
}
