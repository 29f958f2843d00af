/*
 * Event data that holds a single settable Exception for its handlers.
 */
using System;

namespace evdaro.Communication;

public class DeserializationExceptionEventArgs : EventArgs
{
    private Exception exception;

    public Exception Exception { get => exception; set => exception = value; }
}
