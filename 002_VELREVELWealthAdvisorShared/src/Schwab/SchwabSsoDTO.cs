/*
 * Carries user, URL, token and channel strings plus an HTTP status and an error code and
 * description, so one object can report either outcome.
 */
namespace VELREVEL.WealthAdvisor.Shared.Schwab
{
    using System.Net;

    public class SchwabSsoDTO
    {
        public string UserId { get; set; }
        public string SsoUrl { get; set; }
        public string Token { get; set; }
        public string ConsumerChannel { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
    }
}
