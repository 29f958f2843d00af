/*
 * Awaits a Task, a Task<T> or a Task-returning delegate between before and after callbacks, with
 * optional error handling. onBefore runs first and outside the try, so if it throws, onAfter does
 * not run. Otherwise onAfter runs in finally after success, a handled failure or a rethrow. When
 * onException is given, it receives the exception and the exception is swallowed; without it, the
 * exception is rethrown with its original stack.
 */
namespace evdaro.Extensions;

public static class TaskExtensions
{
    public static async Task<T> RunAsync<T>( this Task<T> task, Action onBefore, Action onAfter, Action<Exception>? onException = null )
    {
        onBefore();

        try
        {
            return await task;
        }
        catch (Exception e)
        {
            if (null != onException)
            {
                onException( e );

                // A handled failure gives the caller default(T), such as null or 0.
                return default(T);
            }
            else
            {
                throw;
            }
        }
        finally
        {
            onAfter();
        }
    }

    public static async Task RunAsync( this Task task, Action onBefore, Action onAfter, Action<Exception>? onException = null )
    {
        onBefore();

        try
        {
            await task;
        }
        catch (Exception e)
        {
            if (null != onException)
            {
                onException( e );
            }
            else
            {
                throw;
            }
        }
        finally
        {
            onAfter();
        }
    }

    /// <summary>
    /// Unlike the Task overloads, whose task already exists when they are called, this overload
    /// starts the work only after onBefore. A synchronous throw from action is handled the same way
    /// as a faulted task.
    /// </summary>
    public static async Task RunAsync( this Func<Task> action, Action onBefore, Action onAfter, Action<Exception>? onException = null )
    {
        onBefore();

        try
        {
            await action();
        }
        catch (Exception e)
        {
            if (null != onException)
            {
                onException( e );
            }
            else
            {
                throw;
            }
        }
        finally
        {
            onAfter();
        }
    }
}
