/*
 * Sends Zenvevel API calls as form POSTs that carry a signed token. SendRequestAsync validates its
 * arguments into a request and logs and traces the call. TryRequestAsync then has the JWT service
 * sign that request and chooses the target URL and the client. GetFileStreamAsync is a separate
 * plain download through the injected client.
 */
using System.IO;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Logging;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public class ZenvevelApiService(
    ZenvevelConfig zenvevelConfig,
    IZenvevelJwtService zenvevelJwtService,
    HttpClient httpClient,
    IHttpClientFactory httpClientFactory,
    IHostEnvironmentWrapper hostEnvironment,
    ILogger<ZenvevelApiService> logger,
    TelemetryClient? telemetryClient = null) : IZenvevelApiService
{
    public const string ZenvevelProxyClient = "ZenvevelProxy";

    // Zenvevel endpoint path constants
    private const string EndpointPath = "PHP/Nexus/API/endpoint.php";

    // Zenvevel request form field name
    private const string Data = "data";

    /// <summary>
    /// The telemetry trace records only service and username. Validation failures from
    /// CreateZenvevelRequest throw before anything is logged or sent.
    /// </summary>
    public async Task<HttpResponseMessage> SendRequestAsync(string username, string service, string method,
        Dictionary<string, object>? parameters = null)
    {
        var request = CreateZenvevelRequest(username, service, method, parameters);

        logger.LogInformation("Sending Zenvevel {Service} request for {Username}: {Parameters}", request.Service,
            request.Username, request.Parameters);

        telemetryClient?.TrackTrace("Zenvevel Request", Microsoft.ApplicationInsights.DataContracts.SeverityLevel.Information,
            new Dictionary<string, string> { { "Service", service }, { "Username", username } });

        return await TryRequestAsync(request);
    }

    /// <summary>
    /// EnsureSuccessStatusCode throws HttpRequestException on a non-2xx status. On success the
    /// caller receives the content stream and must dispose it.
    /// </summary>
    public async Task<Stream> GetFileStreamAsync(string url)
    {
        var response = await httpClient.GetAsync(url);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStreamAsync();
    }

    /// <summary>
    /// The null checks run before the service and method checks. A null argument therefore raises
    /// ArgumentNullException rather than ArgumentException.
    /// </summary>
    private static ZenvevelRequest CreateZenvevelRequest(
        string username,
        string service,
        string method,
        IDictionary<string, object>? parameters = null)
    {
        ArgumentNullException.ThrowIfNull(username, nameof(username));
        ArgumentNullException.ThrowIfNull(service, nameof(service));
        ArgumentNullException.ThrowIfNull(method, nameof(method));

        if (!ZenvevelServices.IsValidService(service))
        {
            throw new ArgumentException("Invalid service", nameof(service));
        }

        if (!ZenvevelMethods.IsValidMethod(method))
        {
            throw new ArgumentException("Invalid method", nameof(method));
        }
        return new ZenvevelRequest(username, method, service, parameters);
    }

    /// <summary>
    /// The relative request is built first and only then may be retargeted. This order lets the
    /// forms check replace the default endpoint.
    /// </summary>
    private async Task<HttpResponseMessage> TryRequestAsync(ZenvevelRequest zenvevelRequest)
    {
        var request = BuildHttpRequest(await zenvevelJwtService.GetSignedToken(zenvevelRequest));

        // An absolute forms URL overrides the relative path, so the client's BaseAddress is not
        // used for this call.
        if (ZenvevelServices.UseProdFormsEnv(hostEnvironment.IsProduction(), zenvevelConfig, zenvevelRequest.Service))
        {
            request.RequestUri = new Uri($"{zenvevelConfig.FormsApiBaseUrl}{EndpointPath}");
        }

        // The named proxy client is used only when UseProxy returns true and the config is not
        // marked IsClient. Otherwise the injected client sends the request.
        if (ZenvevelServices.UseProxy(hostEnvironment.IsProduction(), zenvevelConfig, zenvevelRequest.Service)
            && !zenvevelConfig.IsClient)
        {
            return await CreateProxyHttpClient().SendAsync(request);
        }
        return await httpClient.SendAsync(request);
    }

    /// <summary>
    /// The token is the only form field. The URI is relative, so the sending client needs a
    /// BaseAddress to resolve it.
    /// </summary>
    private static HttpRequestMessage BuildHttpRequest(string token)
    {
        return new HttpRequestMessage(HttpMethod.Post, EndpointPath)
        {
            Content = new FormUrlEncodedContent(new Dictionary<string, string> { { Data, token } })
        };
    }

    private HttpClient CreateProxyHttpClient()
    {
        return httpClientFactory.CreateClient(ZenvevelProxyClient);
    }
}
