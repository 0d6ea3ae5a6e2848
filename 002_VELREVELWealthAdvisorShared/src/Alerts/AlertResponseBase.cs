/*
 * Carries the HTTP status, error code and error description that alert responses inherit.
 */
using System.Net;

namespace VELREVEL.WealthAdvisor.Shared.Alerts;

public class AlertResponseBase
{
    public HttpStatusCode HttpStatusCode { get; set; }

    public string ErrorCode { get; set; }

    public string ErrorDescription { get; set; }
}
