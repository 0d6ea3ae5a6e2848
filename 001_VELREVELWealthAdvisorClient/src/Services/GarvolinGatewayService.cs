/*
 * Retrieves alert summaries, per-subscription alert details and user status from relative API
 * paths on an injected HttpClient. Query strings are built from the provider id, a
 * date-restriction flag and repeated alertSubscription values. RetrieveAlertSummary alone can
 * bypass the API path: when IsClientRequestEnabled passes and ZenvevelServices.UseProxy returns
 * false, it reads the signed-in account from user/info and asks IZenvevelWorkflowService for the
 * summary. The three detail methods share one path, one URL builder and one set of deserializer
 * options, and differ only in the DTO the response is bound to.
 */
using System;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Services;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.WebUtilities;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class GarvolinGatewayService : IGarvolinGatewayService
{
    private readonly HttpClient _httpClient;
    private readonly IZenvevelWorkflowService _zenvevelWorkflowService;
    private readonly ZenvevelConfig _zenvevelConfig;
    /// <summary>
    /// The production check feeds both IsClientRequestEnabled and the proxy decision in
    /// RetrieveAlertSummary.
    /// </summary>
    private readonly IHostEnvironmentWrapper _hostEnvironment;
    private readonly IHttpFeatureFlagService _featureFlagService;

    /// <summary>
    /// These query parameter names are shared by the summary, detail and user status requests, so
    /// every request sends identical keys.
    /// </summary>
    private const string SingleSignOnProviderId = "singleSignOnProviderId";

    private const string RestrictByDate = "restrictByDate";

    /// <summary>
    /// Used only when reading the detail responses. Case-insensitive matching lets JSON property
    /// names bind regardless of casing, and ObjectToInferredTypesConverter is registered for those
    /// payloads. WhenWritingNull applies only to serialization, so it does not change these reads.
    /// </summary>
    private readonly JsonSerializerOptions _deserializeOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        PropertyNameCaseInsensitive = true,
        Converters =
        {
            new ObjectToInferredTypesConverter()
        }
    };

    public GarvolinGatewayService
    (
        HttpClient httpClient,
        IZenvevelWorkflowService zenvevelWorkflowService,
        ZenvevelConfig zenvevelConfig,
        IHostEnvironmentWrapper hostEnvironment,
        IHttpFeatureFlagService featureFlagService)
    {
        _httpClient = httpClient;
        _zenvevelWorkflowService = zenvevelWorkflowService;
        _zenvevelConfig = zenvevelConfig;
        _hostEnvironment = hostEnvironment;
        _featureFlagService = featureFlagService;
    }

    public async Task<AlertSummary?> RetrieveAlertSummary(Guid singleSignOnProviderId, bool restrictByDate)
    {
        // Only true outside production, for the Zenvevel provider, with the feature flag on.
        var isEnabled = await IsClientRequestEnabled(singleSignOnProviderId);

        // If client-side request isn't enabled, or the proxy is used, send traffic through the API
        if (!ZenvevelServices.UseProxy(_hostEnvironment.IsProduction(), _zenvevelConfig, "workflow/tickets") && isEnabled)
        {
            // The account is fetched first because GetAlertSummaryAsync takes it as input.
            // EnsureSuccessStatusCode inside GetUserInfoAsync makes a failed lookup throw here
            // instead of handing an error response on.
            var zenvevelUserInfo = await GetUserInfoAsync();
            return await _zenvevelWorkflowService.GetAlertSummaryAsync(zenvevelUserInfo);
        }

        // This is the API path. bool.ToString() writes True or False, and the Guid is written in
        // its default hyphenated form, both escaped by AddQueryString.
        Dictionary<string, string> queryParams = new()
        {
            { RestrictByDate, restrictByDate.ToString() },
            { SingleSignOnProviderId, singleSignOnProviderId.ToString() }
        };
        var requestPath = QueryHelpers.AddQueryString("retrievealertsummary", queryParams);

        // GetFromJsonAsync throws on a non-success status and returns null when the body is JSON
        // null, which is why the result is nullable.
        return await _httpClient.GetFromJsonAsync<AlertSummary>(requestPath);
    }

    public async Task<AlertSummaryBySubscriptionDto?> RetrieveAlertSummaryBySubscription(Guid singleSignOnProviderId,
        string[] alertSubscription, bool restrictByDate)
    {
        // Produces retrievealertsummarybysubscription with the date flag, the provider id and one
        // alertSubscription entry per array element.
        var requestPath = CreateParameterizedAlertRequestUrl("retrievealertsummarybysubscription", singleSignOnProviderId, alertSubscription, restrictByDate);

        return await _httpClient.GetFromJsonAsync<AlertSummaryBySubscriptionDto>(requestPath);
    }

    public async Task<UserStatusDTO> RetrieveUserStatus(Guid singleSignOnProviderId, string? otpCode = null)
    {
        // otpCode is optional. AddQueryString skips entries whose value is null, so without a code
        // only the provider id is sent.
        Dictionary<string, string?> queryParams = new()
        {
            { SingleSignOnProviderId, singleSignOnProviderId.ToString() },
            { "otpCode", otpCode }
        };

        var requestPath = QueryHelpers.AddQueryString("retrieveuserstatus", queryParams);

        return await _httpClient.GetFromJsonAsync<UserStatusDTO>(requestPath);
    }

    public async Task<SchwabAlertDetailBySubscriptionDto?> RetrieveSchwabAlertDetailBySubscription(
        Guid singleSignOnProviderId, string[] alertSubscription, bool restrictByDate)
    {
        // All three detail methods request this same path with the same parameters. The choice of
        // DTO, and so of method, rests with the caller.
        var requestPath = CreateParameterizedAlertRequestUrl("retrievealertdetailbysubscription", singleSignOnProviderId, alertSubscription, restrictByDate);

        return await _httpClient.GetFromJsonAsync<SchwabAlertDetailBySubscriptionDto>(requestPath, _deserializeOptions);
    }

    public async Task<DocupaceAlertDetailBySubscriptionDto?> RetrieveDocupaceAlertDetailBySubscription(Guid singleSignOnProviderId,
        string[] alertSubscription, bool restrictByDate)
    {
        var requestPath = CreateParameterizedAlertRequestUrl("retrievealertdetailbysubscription", singleSignOnProviderId, alertSubscription, restrictByDate);

        return await _httpClient.GetFromJsonAsync<DocupaceAlertDetailBySubscriptionDto>(requestPath, _deserializeOptions);
    }

    public async Task<PershingAlertDetailBySubscriptionDto?> RetrievePershingAlertDetailBySubscription(
        Guid singleSignOnProviderId, string[] alertSubscription, bool restrictByDate)
    {
        var requestPath = CreateParameterizedAlertRequestUrl("retrievealertdetailbysubscription", singleSignOnProviderId, alertSubscription, restrictByDate);

        return await _httpClient.GetFromJsonAsync<PershingAlertDetailBySubscriptionDto>(requestPath, _deserializeOptions);
    }

    /// <summary>
    /// AddQueryString always inserts the ? and two parameters, which is why the subscriptions can
    /// be joined with a plain &amp;. For example, ["a b", "c"] appends
    /// &amp;alertSubscription=a+b&amp;alertSubscription=c. An empty array makes Parameterize return
    /// an empty string, leaving a bare &amp; at the end.
    /// </summary>
    private static string CreateParameterizedAlertRequestUrl(string path, Guid singleSignOnProviderId,
        string[] alertSubscription, bool restrictByDate)
    {
        Dictionary<string, string> queryParams = new()
        {
            { RestrictByDate, restrictByDate.ToString() },
            { SingleSignOnProviderId, singleSignOnProviderId.ToString() }
        };
        var requestPath = QueryHelpers.AddQueryString(path, queryParams);
        requestPath += $"&{Parameterize("alertSubscription", alertSubscription)}";

        return requestPath;
    }

    /// <summary>
    /// Writes variableName=value for each item, with the value URL-encoded and entries joined by
    /// &amp;. TrimEnd removes only the final separator, so an encoded value never loses characters.
    /// </summary>
    private static string Parameterize(string variableName, IList<string> items)
    {
        var sb = new StringBuilder();
        foreach (var item in items)
        {
            sb.Append($"{variableName}={WebUtility.UrlEncode(item)}").Append('&');
        }

        return sb.ToString().TrimEnd('&');
    }

    /// <summary>
    /// Uses GetAsync with EnsureSuccessStatusCode instead of GetFromJsonAsync, with the same
    /// outcome: a non-success status throws HttpRequestException. The body is then read as the SSO
    /// account.
    /// </summary>
    private async Task<SingleSignOnAccountDto?> GetUserInfoAsync()
    {
        var response = await _httpClient.GetAsync("user/info");
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<SingleSignOnAccountDto>();
    }

    private async Task<bool> IsClientRequestEnabled(Guid singleSignOnProviderId)
    {
        // The cheap checks run first, and the feature flag service is queried only when both hold.
        // Production traffic and other providers therefore never cause a flag lookup.
        var isEnabled =
            !_hostEnvironment.IsProduction() &&
            singleSignOnProviderId == SingleSignOnProviders.Zenvevel.Id;
        if (isEnabled)
        {
            isEnabled = await _featureFlagService.IsEnabledAsync("GARVOLIN-453-Nexus-Requests-From-Client");
        }

        return isEnabled;
    }
}
