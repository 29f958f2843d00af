/*
 * Wraps outgoing gRPC unary calls, blocking and asynchronous, so each one carries a bearer token
 * from the constructor argument. Each call gets a rebuilt context from BuildTypedContext and then
 * runs its continuation. An RpcException raised there is rethrown as a CodecException whose status
 * comes from MapToHttpStatus.
 */
using Grpc.Core;
using Grpc.Core.Interceptors;

#nullable enable

/// <summary>
/// The interceptor adds an authorization header with the provided <paramref name="token"/> to every call
/// and converts failed calls into a <see cref="CodecException"/>.
/// </summary>
/// <param name="token">The access token sent with each call.</param>
internal sealed class AuthHeaderInterceptor(string token) : Interceptor
{
  public override TResponse BlockingUnaryCall<TRequest, TResponse>(
    TRequest request,
    ClientInterceptorContext<TRequest, TResponse> context,
    BlockingUnaryCallContinuation<TRequest, TResponse> continuation)
  {
    var newContext = BuildTypedContext(context);

    try
    {
      return continuation(request, newContext);
    }
    catch (RpcException exception)
    {
      // For example, a NotFound failure becomes a CodecException with the status detail text and
      // WebStatusCode.NotFound, and the original exception is kept as the inner one.
      throw new CodecException(exception.Status.Detail, MapToHttpStatus(exception), exception);
    }
  }

  public override AsyncUnaryCall<TResponse> AsyncUnaryCall<TRequest, TResponse>(
    TRequest request,
    ClientInterceptorContext<TRequest, TResponse> context,
    AsyncUnaryCallContinuation<TRequest, TResponse> continuation)
  {
    var newContext = BuildTypedContext(context);

    try
    {
      // Only exceptions thrown while the call is being started reach the catch below; a failure
      // reported later through the returned call's response task passes out unchanged.
      return continuation(request, newContext);
    }
    catch (RpcException exception)
    {
      throw new CodecException(exception.Status.Detail, MapToHttpStatus(exception), exception);
    }
  }

  private ClientInterceptorContext<TRequest, TResponse> BuildTypedContext<TRequest, TResponse>(
    ClientInterceptorContext<TRequest, TResponse> context)
    where TRequest : class
    where TResponse : class
  {
    var headers = new Metadata();

    var options = context.Options;

    headers.Add("Authorization", $"Bearer {token}");

    // WithHeaders returns a copy whose headers are this new collection, so headers already set on
    // the incoming options are not kept.
    options = options.WithHeaders(headers);

    return new ClientInterceptorContext<TRequest, TResponse>(context.Method, context.Host, options);
  }

  /// <summary>
  /// Codes with no arm of their own, such as Cancelled, fall through to Unknown.
  /// </summary>
  internal static WebStatusCode MapToHttpStatus(RpcException exception) => exception.StatusCode switch
  {
    StatusCode.Unknown => WebStatusCode.Unknown,
    StatusCode.DeadlineExceeded => WebStatusCode.Processing,
    StatusCode.InvalidArgument => WebStatusCode.BadRequest,
    StatusCode.Unauthenticated => WebStatusCode.Unauthorized,
    StatusCode.Internal => WebStatusCode.InternalServerError,
    StatusCode.Unavailable => WebStatusCode.ServiceUnavailable,
    StatusCode.NotFound => WebStatusCode.NotFound,
    StatusCode.AlreadyExists => WebStatusCode.AlreadyExists,
    StatusCode.PermissionDenied => WebStatusCode.PermissionDenied,
    StatusCode.ResourceExhausted => WebStatusCode.ResourceExhausted,
    StatusCode.FailedPrecondition => WebStatusCode.FailedPrecondition,
    _ => WebStatusCode.Unknown,
  };
}
