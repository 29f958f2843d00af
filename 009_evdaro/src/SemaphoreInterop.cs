using System;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps the POSIX named-semaphore calls in librt and turns each failing errno into a managed
/// exception.
/// </summary>
internal static class SemaphoreInterop
{
    [DllImport("librt", SetLastError = true)]
    private static extern nint sem_open([MarshalAs(UnmanagedType.LPStr)] string name, int oflag, uint mode, uint value);

    [DllImport("librt", SetLastError = true)]
    private static extern int sem_post(nint semaphore);

    [DllImport("librt", SetLastError = true)]
    private static extern int sem_wait(nint semaphore);

    [DllImport("librt", SetLastError = true)]
    private static extern int sem_timedwait(nint semaphore, ref UnixTimestamp timeout);

    [DllImport("librt", SetLastError = true)]
    private static extern int sem_unlink([MarshalAs(UnmanagedType.LPStr)] string name);

    [DllImport("librt", SetLastError = true)]
    private static extern int sem_close(nint semaphore);

    private static int LastError => Marshal.GetLastWin32Error();

    /// <summary>
    /// Returns false only when the deadline passes (errno 110); an interrupted wait (errno 4)
    /// becomes OperationCanceledException and a bad handle (errno 22) becomes MissingInfoException.
    /// </summary>
    private static bool TimedWait(nint semaphore, UnixTimestamp timeout)
    {
        if (sem_timedwait(semaphore, ref timeout) == 0)
        {
            return true;
        }
        int error = LastError;
        switch (error)
        {
            case 4:
                throw new OperationCanceledException();
            case 22:
                throw new MissingInfoException();
            case 110:
                return false;
            default:
                throw new InfoException(LastError);
        }
    }

    /// <summary>
    /// A timeout of -1 blocks with no limit; any other value becomes an absolute UTC deadline, e.g.
    /// 500 ms means now plus 0.5 s.
    /// </summary>
    internal static bool TryWait(nint semaphore, int millisecondsTimeout)
    {
        if (millisecondsTimeout == -1)
        {
            Wait(semaphore);
            return true;
        }
        return TimedWait(semaphore, (UnixTimestamp)DateTimeOffset.UtcNow.AddMilliseconds(millisecondsTimeout));
    }

    internal static nint OpenSemaphore(string name, uint initialValue)
    {
        Exception ex;
        // Flag 64 is O_CREAT, so an existing semaphore is opened and a missing one is created; the
        // octal string "777" gives mode 511, and the initial value only counts when the semaphore
        // is created.
        nint handle = sem_open(name, 64, Convert.ToUInt32("777", 8), initialValue);
        // sem_open returns a non-zero handle on success; every other outcome ends in the throw
        // below.
        if (handle != IntPtr.Zero)
        {
            return handle;
        }
        int error = LastError;
        switch (error)
        {
            case 22:
                ex = new ArgumentException("Value > {0} ({1})." + 32767u + "SEM_VALUE_MAX", "value");
                break;
            case 36:
                ex = new ArgumentException("The provided semaphore is not valid.", "s");
                break;
            case 13:
                ex = new UnsupportedInfoException();
                break;
            case 17:
                ex = new QueryFailedInfoException();
                break;
            case 4:
                ex = new OperationCanceledException();
                break;
            case 23:
                ex = new InfoException("The limit of system-wide semaphores was exceeded.");
                break;
            case 24:
                ex = new InfoException("The limit of semaphores per process was exceeded.");
                break;
            case 12:
                ex = new InsufficientMemoryException();
                break;
            default:
                ex = new InfoException(LastError);
                break;
        }
        throw ex;
    }

    /// <summary>
    /// Posts the semaphore once, waking one waiter; errno 75 (value would overflow) is reported as
    /// SemaphoreFullException.
    /// </summary>
    internal static void Release(nint semaphore)
    {
        if (sem_post(semaphore) == 0)
        {
            return;
        }
        Exception ex;
        int error = LastError;
        if (error == 22)
        {
            ex = new MissingInfoException();
        }
        else if (error == 75)
        {
            ex = new System.Threading.SemaphoreFullException();
        }
        else
        {
            ex = new InfoException(LastError);
        }
        throw ex;
    }

    private static void Wait(nint semaphore)
    {
        Exception ex;
        if (sem_wait(semaphore) == 0)
        {
            return;
        }
        int error = LastError;
        if (error == 4)
        {
            ex = new OperationCanceledException();
        }
        else if (error != 22)
        {
            ex = new InfoException(LastError);
        }
        else
        {
            ex = new MissingInfoException();
        }
        throw ex;
    }

    /// <summary>
    /// With throwOnError false every failure, including a thrown exception, is swallowed, so
    /// disposal can call this unguarded.
    /// </summary>
    internal static void Close(nint semaphore, bool throwOnError = false)
    {
        try
        {
            if (sem_close(semaphore) == 0 || !throwOnError)
            {
                return;
            }
            if (LastError != 22)
            {
                throw new InfoException(LastError);
            }
            throw new MissingInfoException();
        }
        catch (Exception)
        {
            if (throwOnError)
            {
                throw;
            }
        }
    }

    /// <summary>
    /// Removes the name system-wide; processes that still hold the semaphore keep using it until
    /// they close it.
    /// </summary>
    internal static void Unlink(string name, bool throwOnError = false)
    {
        try
        {
            if (sem_unlink(name) == 0 || !throwOnError)
            {
                return;
            }
            int error = LastError;
            switch (error)
            {
                case 2:
                    throw new AccessDeniedInfoException();
                case 13:
                    throw new UnsupportedInfoException();
                case 36:
                    throw new ArgumentException("The path points to a file to which caller does not have sufficient privilege. A more specific error code is given by errno..", "name");
                default:
                    throw new InfoException(LastError);
            }
        }
        catch (Exception)
        {
            if (throwOnError)
            {
                throw;
            }
        }
    }
}
