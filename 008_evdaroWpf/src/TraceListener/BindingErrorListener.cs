/*
 * Passes WPF data-binding error messages to a callback. The constructor attaches the listener to
 * the binding trace source and sets it to report errors only; complete lines reach the callback.
 */
using System;
using System.Diagnostics;

namespace evdaro.Wpf.TraceListener
{
  public class BindingErrorListener : System.Diagnostics.TraceListener
  {
    private readonly Action<string> _errorHandler;

    public BindingErrorListener(Action<string> errorHandler)
    {
      _errorHandler = errorHandler;

      PresentationTraceSources.DataBindingSource.Listeners.Add(this);
      PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Error;
    }

    public override void WriteLine(string? message)
    {
      _errorHandler?.Invoke(message!);
    }

    /// <summary>
    /// Partial writes are dropped, so the callback only ever gets whole lines from WriteLine.
    /// </summary>
    public override void Write(string? message)
    {
    }
  }
}
