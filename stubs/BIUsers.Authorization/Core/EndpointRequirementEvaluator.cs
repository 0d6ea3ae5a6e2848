// Stand-in for the BIUsers.Authorization permission evaluator: asks the effective-permissions
// endpoint which permissions the caller holds on the tenant, and caches the answer per user and tenant.
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json.Serialization;
using BIPermissions.Models;
using BIUsers.Authorization.Blazor;
using Microsoft.Extensions.Caching.Memory;

namespace BIUsers.Authorization.Core;

public sealed class EndpointRequirementEvaluator : IAuthorizationRequirementEvaluator
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly BIBlazorAuthorizationOptions _options;
    private readonly IMemoryCache _cache;

    public EndpointRequirementEvaluator(IHttpClientFactory httpClientFactory, BIBlazorAuthorizationOptions options, IMemoryCache cache)
    {
        _httpClientFactory = httpClientFactory;
        _options = options;
        _cache = cache;
    }

    public async Task<bool> UserHasPermission(ClaimsPrincipal user, PermissionType permission, string tenantId)
    {
        if (user.Identity?.IsAuthenticated != true)
        {
            return false;
        }

        var granted = await GetPermissionsAsync(user, tenantId);
        return granted.Contains(permission.ToString());
    }

    private async Task<HashSet<string>> GetPermissionsAsync(ClaimsPrincipal user, string tenantId)
    {
        if (!_options.EnableCaching || _options.CacheEntryExpirationSeconds <= 0)
        {
            return await FetchAsync(tenantId) ?? [];
        }

        // The pending request itself is cached, so views that render together share one call.
        var key = $"BIUsers.EffectivePermissions|{user.FindFirst("sub")?.Value}|{tenantId}";
        var request = _cache.GetOrCreate(key, entry =>
        {
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(_options.CacheEntryExpirationSeconds);
            return FetchAsync(tenantId);
        })!;

        HashSet<string>? permissions = null;
        try
        {
            permissions = await request;
        }
        finally
        {
            // A failed call is not cached: the next check asks again.
            if (permissions is null)
            {
                _cache.Remove(key);
            }
        }

        return permissions ?? [];
    }

    // Null when the endpoint did not answer with a permissions list.
    private async Task<HashSet<string>?> FetchAsync(string tenantId)
    {
        if (_options.EffectiveAuthorizationDetailsEndpoint is null)
        {
            throw new InvalidOperationException("EffectiveAuthorizationDetailsEndpoint is not configured.");
        }

        var uri = new UriBuilder(_options.EffectiveAuthorizationDetailsEndpoint)
        {
            Query = "tenantId=" + Uri.EscapeDataString(tenantId ?? string.Empty),
        }.Uri;

        var client = _httpClientFactory.CreateClient(BIBlazorAuthorizationOptions.HttpClientName);
        using var response = await client.GetAsync(uri);
        if (!response.IsSuccessStatusCode)
        {
            return null;
        }

        var answer = await response.Content.ReadFromJsonAsync<EffectivePermissionsAnswer>();
        return answer?.Permissions is null ? null : new HashSet<string>(answer.Permissions, StringComparer.Ordinal);
    }

    private sealed class EffectivePermissionsAnswer
    {
        [JsonPropertyName("permissions")]
        public List<string>? Permissions { get; set; }
    }
}
