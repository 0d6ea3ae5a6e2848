/*
 * Delegating handler that adds the fixed X-CSRF header with value 1 to every outgoing request,
 * then passes the request on to the inner handler.
 */
namespace VELREVEL.WealthAdvisor.Client.Auth;

public class AntiforgeryHandler : DelegatingHandler
{
    internal const string HeaderName = "X-CSRF";
    internal const string HeaderValue = "1";

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        request.Headers.Add(HeaderName, HeaderValue);

        return base.SendAsync(request, cancellationToken);
    }
}
