/// <summary>
/// A package that reports a failure: the exception's type and its report (CommonHelpers) as JSON.
/// </summary>
internal sealed class ExceptionReport : PackageInfo
{
    public ExceptionReport(System.Exception exception, ReportSettings settings = null)
        : base(exception.GetType().FullName, CommonHelpers.BuildExceptionReport(exception).ToJsonString())
    {
    }
}
