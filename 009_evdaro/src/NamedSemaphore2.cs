using System;
using System.Runtime.Versioning;

[SupportedOSPlatform("Linux")]
internal sealed class NamedSemaphore2 : ISession, IDisposable
{
    private readonly string name;

    private readonly bool unlinkOnDispose;

    private readonly nint handle;

    private bool disposed;

    private object syncRoot = new object();

    internal NamedSemaphore2(string name, bool unlinkOnDispose = false)
    {
        // The "Global\\" prefix is added here, so the name given to sem_open and later to
        // sem_unlink always carries it; callers pass the bare name.
        this.name = name = "Global\\" + name;
        // Initial value 0 means a creator starts with no signal, so Wait blocks until some process
        // calls Start.
        handle = SemaphoreInterop.OpenSemaphore(name, 0u);
        this.unlinkOnDispose = unlinkOnDispose;
    }

    ~NamedSemaphore2()
    {
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The lock and the disposed flag make repeated or concurrent disposal close the handle only
    /// once; Close and Unlink here never throw.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        object obj = syncRoot;
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(obj, ref lockTaken);
            if (disposed)
            {
                return;
            }
            SemaphoreInterop.Close(handle);
            if (unlinkOnDispose)
            {
                SemaphoreInterop.Unlink(name);
            }
            disposed = true;
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(obj);
            }
        }
    }

    /// <summary>
    /// Signals one waiter, possibly in another process that opened the same name.
    /// </summary>
    public void Start()
    {
        SemaphoreInterop.Release(handle);
    }

    public bool Wait(int millisecondsTimeout)
    {
        return SemaphoreInterop.TryWait(handle, millisecondsTimeout);
    }
}
