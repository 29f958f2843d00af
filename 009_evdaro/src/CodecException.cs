using System;

/// <summary>
/// A call to the licence server failed; Detail is the status as a WebStatusCode.
/// </summary>
internal sealed class CodecException : Exception
{
    public CodecException(string message, WebStatusCode detail, Exception inner = null) : base(message, inner)
    {
        Detail = detail;
    }

    public WebStatusCode Detail { get; }
}
