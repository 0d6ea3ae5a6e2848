/*
 * A status result that pairs an HTTP status code with an error code and a description.
 */
using System.Net;
namespace VELREVEL.WealthAdvisor.Shared;

public class UserStatusDTO
{
    public HttpStatusCode HttpStatusCode { get; set; }

    public string ErrorCode { get; set; }

    public string ErrorDescription { get; set; }
}
