/*
 * Holds the outcome of an activation: either a message copied from a toggle's reason, or an
 * exception, with HasError telling the two apart.
 */
using System;

internal class ActivationResult4
{
    private string message;

    private readonly Exception error;

    public string Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
        }
    }

    public Exception Error => error;

    public bool HasError => Error != null;

    public ActivationResult4(FeatureToggle result)
    {
        // Error stays null here, so HasError is false.
        Message = result.Reason;
    }

    public ActivationResult4(Exception error)
    {
        this.error = error;
    }
}
