using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Logging;

namespace VELREVEL.WealthAdvisor.Client.Auth;

/// <summary>
/// Reads the signed-in user from the BFF: GET bff/user (relative to the host base address,
/// through the "WealthAdvisor.API" client, so it carries X-CSRF: 1) answers 200 with the claims as
/// [{"type":"sub","value":"…"}, …], or 401 when nobody is signed in.
/// </summary>
public class BffAuthenticationStateProvider : AuthenticationStateProvider
{
    private const string UserEndpoint = "bff/user";

    /// <summary>
    /// Every caller within this window shares one answer (and one request while it is in flight),
    /// so the many components asking at start-up do not each reach the server.
    /// </summary>
    private static readonly TimeSpan CacheDuration = TimeSpan.FromSeconds(5);

    private static readonly ClaimsPrincipal Anonymous = new(new ClaimsIdentity());

    private readonly HttpClient _httpClient;
    private readonly ILogger<BffAuthenticationStateProvider> _logger;

    private Task<AuthenticationState> _cachedState;
    private DateTimeOffset _cachedAt;

    public BffAuthenticationStateProvider(IHttpClientFactory httpClientFactory, ILogger<BffAuthenticationStateProvider> logger)
    {
        _httpClient = httpClientFactory.CreateClient("WealthAdvisor.API");
        _logger = logger;
    }

    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var now = DateTimeOffset.UtcNow;
        if (_cachedState is null || now - _cachedAt >= CacheDuration)
        {
            _cachedAt = now;
            _cachedState = FetchAuthenticationStateAsync();
        }

        return _cachedState;
    }

    /// <summary>
    /// Any answer other than 200 with a claims array (401, another status, a network or JSON
    /// error) gives the anonymous principal.
    /// </summary>
    private async Task<AuthenticationState> FetchAuthenticationStateAsync()
    {
        try
        {
            using var response = await _httpClient.GetAsync(UserEndpoint);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return new AuthenticationState(Anonymous);
            }

            if (!response.IsSuccessStatusCode)
            {
                _logger.LogWarning("GET {Endpoint} answered {StatusCode}; treating the user as signed out", UserEndpoint, (int)response.StatusCode);
                return new AuthenticationState(Anonymous);
            }

            var claims = (await response.Content.ReadFromJsonAsync<List<BffClaim>>() ?? new List<BffClaim>())
                .Where(c => !string.IsNullOrEmpty(c.Type))
                .Select(c => new Claim(c.Type, ValueText(c.Value)))
                .ToList();

            var identity = new ClaimsIdentity(claims, "bff", "name", "role");
            return new AuthenticationState(new ClaimsPrincipal(identity));
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "GET {Endpoint} failed; treating the user as signed out", UserEndpoint);
            return new AuthenticationState(Anonymous);
        }
    }

    /// <summary>
    /// The BFF sends most values as strings but some as numbers or booleans (e.g.
    /// bff:session_expires_in); those keep their JSON text.
    /// </summary>
    private static string ValueText(JsonElement value) => value.ValueKind switch
    {
        JsonValueKind.String => value.GetString(),
        JsonValueKind.Undefined or JsonValueKind.Null => string.Empty,
        _ => value.GetRawText()
    };

    private sealed record BffClaim(string Type, JsonElement Value);
}
