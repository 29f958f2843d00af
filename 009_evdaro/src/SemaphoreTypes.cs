using System;
using System.Runtime.InteropServices;

/// <summary>
/// The POSIX timespec of sem_timedwait: seconds and nanoseconds since 1970 (UTC).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct UnixTimestamp
{
    public long Seconds;

    public long Nanoseconds;

    public static explicit operator UnixTimestamp(DateTimeOffset time)
    {
        long ticks = time.UtcTicks - DateTimeOffset.UnixEpoch.UtcTicks;
        return new UnixTimestamp { Seconds = ticks / TimeSpan.TicksPerSecond, Nanoseconds = ticks % TimeSpan.TicksPerSecond * 100 };
    }
}

/// <summary>
/// A named-semaphore call failed; the message names the errno when no text is given.
/// </summary>
internal class InfoException : Exception
{
    public InfoException(string message) : base(message)
    {
    }

    public InfoException(int errno) : base("The semaphore call failed with error " + errno + ".")
    {
    }
}

/// <summary>
/// The semaphore handle is not valid (EINVAL).
/// </summary>
internal sealed class MissingInfoException : InfoException
{
    public MissingInfoException() : base("The semaphore is not valid.")
    {
    }
}

/// <summary>
/// The named semaphore does not exist (ENOENT).
/// </summary>
internal sealed class AccessDeniedInfoException : InfoException
{
    public AccessDeniedInfoException() : base("The named semaphore does not exist.")
    {
    }
}

/// <summary>
/// Access to the named semaphore was denied (EACCES).
/// </summary>
internal sealed class UnsupportedInfoException : InfoException
{
    public UnsupportedInfoException() : base("Access to the named semaphore was denied.")
    {
    }
}

/// <summary>
/// The named semaphore already exists (EEXIST).
/// </summary>
internal sealed class QueryFailedInfoException : InfoException
{
    public QueryFailedInfoException() : base("The named semaphore already exists.")
    {
    }
}

/// <summary>
/// The vendor of a product.
/// </summary>
internal class Vendor
{
    public string Name { get; set; }
}

/// <summary>
/// A group a user belongs to.
/// </summary>
internal class ResourceInfo
{
    public string Id { get; set; }

    public string Name { get; set; }
}
