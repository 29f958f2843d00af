// Stand-in for the RateLimiter package: a time limiter that lets at most a number of calls pass per interval, usable as an HTTP handler.
namespace RateLimiter
{
    /// <summary>
    /// Lets at most maxCount calls start within any interval; further calls wait until the oldest
    /// start leaves the interval.
    /// </summary>
    public class TimeLimiter
    {
        private readonly int _maxCount;
        private readonly TimeSpan _interval;
        private readonly Queue<DateTime> _starts = new();
        private readonly SemaphoreSlim _lock = new(1, 1);

        private TimeLimiter(int maxCount, TimeSpan interval)
        {
            _maxCount = maxCount;
            _interval = interval;
        }

        public static TimeLimiter GetFromMaxCountByInterval(int maxCount, TimeSpan interval)
        {
            return new TimeLimiter(maxCount, interval);
        }

        public async Task Enqueue(CancellationToken cancellationToken)
        {
            await _lock.WaitAsync(cancellationToken);
            try
            {
                if (_starts.Count >= _maxCount)
                {
                    var wait = _starts.Dequeue() + _interval - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero)
                        await Task.Delay(wait, cancellationToken);
                }
                _starts.Enqueue(DateTime.UtcNow);
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}

namespace ComposableAsync
{
    public static class DispatcherExtension
    {
        /// <summary>
        /// An HTTP handler that sends each request once the limiter lets it pass.
        /// </summary>
        public static DelegatingHandler AsDelegatingHandler(this RateLimiter.TimeLimiter dispatcher)
        {
            return new DispatcherDelegatingHandler(dispatcher);
        }

        private class DispatcherDelegatingHandler : DelegatingHandler
        {
            private readonly RateLimiter.TimeLimiter _dispatcher;

            public DispatcherDelegatingHandler(RateLimiter.TimeLimiter dispatcher) : base(new HttpClientHandler())
            {
                _dispatcher = dispatcher;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
                CancellationToken cancellationToken)
            {
                await _dispatcher.Enqueue(cancellationToken);
                return await base.SendAsync(request, cancellationToken);
            }
        }
    }
}
