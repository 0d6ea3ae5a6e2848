/*
 * Reports a failed service call, keeping the error text, an optional HTTP status, and whether the
 * failure was reported inside a successful HTTP response rather than by its status.
 */
using System.Net;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
public class ZenvevelRequestException : Exception
{
    public string ErrorDescription { get; }
    public HttpStatusCode? StatusCode { get; }
    public bool IsInnerFailure { get; }

    public ZenvevelRequestException(string errorDescription, HttpStatusCode? statusCode = null, bool? isInnerFailure = false) :
        base(errorDescription)
    {
        ErrorDescription = errorDescription;
        StatusCode = statusCode;
        // A null argument is treated as false.
        IsInnerFailure = isInnerFailure ?? false;
    }

    /// <summary>
    /// Wraps a cause exception; IsInnerFailure keeps its default of false here.
    /// </summary>
    public ZenvevelRequestException(string errorDescription, Exception innerException, HttpStatusCode? statusCode = null) :
    base(errorDescription, innerException)
    {
        ErrorDescription = errorDescription;
        StatusCode = statusCode;
    }
}
