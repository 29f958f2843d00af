/*
 * Wraps a service response as a success flag, optional status and error codes, a message and a
 * list of fully qualified License objects.
 */
using System.Collections.Generic;

#nullable enable

internal class LicenseResponse4
{
    private bool isSuccess;

    private int? statusCode;

    private string? message;

    /// <summary>
    /// Unassigned, so Licenses reads null until set; the setter keeps the given list rather than
    /// copying it.
    /// </summary>
    private List<Babel.Licensing.Service.Management.License> licenses;

    /// <summary>
    /// StatusCode and ErrorCode are set independently, and nothing here keeps them consistent with
    /// IsSuccess.
    /// </summary>
    private int? errorCode;

    public bool IsSuccess
    {
        get
        {
            return isSuccess;
        }
        set
        {
            isSuccess = value;
        }
    }
    public int? StatusCode
    {
        get
        {
            return statusCode;
        }
        set
        {
            statusCode = value;
        }
    }
    public string? Message
    {
        get
        {
            return message;
        }
        set
        {
            message = value;
        }
    }
    public List<Babel.Licensing.Service.Management.License> Licenses
    {
        get
        {
            return licenses;
        }
        set
        {
            licenses = value;
        }
    }
    public int? ErrorCode
    {
        get
        {
            return errorCode;
        }
        set
        {
            errorCode = value;
        }
    }
}
