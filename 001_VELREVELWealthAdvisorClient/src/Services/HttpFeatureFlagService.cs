/*
 * Answers feature flag checks from a LaunchDarkly FeatureFlagsState fetched from
 * api/featureflagconfiguration/all. The whole state is cached through ILazyCacheWrapper, so
 * repeated checks within the expiry window share one request. Both public methods end in
 * IsEnabledAsync, which reads the named flag's JSON value as a boolean.
 */
using LaunchDarkly.Sdk.Server;
using System.Net.Http.Json;
using System.Threading;
using System;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Enums;
using VELREVEL.WealthAdvisor.Shared.Services;
using Microsoft.Extensions.Caching.Memory;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class HttpFeatureFlagService : IHttpFeatureFlagService
{
    private readonly HttpClient _httpClient;
    private readonly ILazyCacheWrapper _lazyCacheWrapper;

    private const string FeatureFlagsStateCacheKey = "FeatureFlagsState";

    /// <summary>
    /// The expiry is absolute, so the state is refetched once 30 seconds have passed however often
    /// it is read. A flag change can therefore take up to that long to appear here.
    /// </summary>
    private readonly MemoryCacheEntryOptions _memoryCacheEntryOptions = new MemoryCacheEntryOptions()
        .SetAbsoluteExpiration(TimeSpan.FromSeconds(30));

    public HttpFeatureFlagService(HttpClient http, ILazyCacheWrapper lazyCacheWrapper)
    {
        _httpClient = http;
        _lazyCacheWrapper = lazyCacheWrapper;
    }

    public async Task<bool> IsEnabledAsync(string featureFlag)
    {
        var state = await GetAllFlagsStateAsync();
        // An unknown flag yields a JSON null, and AsBool reads any non-boolean value as false, so
        // missing flags count as disabled.
        return state.GetFlagValueJson(featureFlag).AsBool;
    }

    public Task<bool> IsFlagEnabledAsync(FeatureFlags featureFlag) => IsEnabledAsync(featureFlag.GetStringValue());

    private async Task<FeatureFlagsState> GetAllFlagsStateAsync()
    {
        // The key is prefixed with the class name so it stays apart from other cache entries.
        // ExecutionAndPublication lets a single caller run the fetch while concurrent callers wait
        // for that same result.
        return await _lazyCacheWrapper.GetOrCreateAsync(
            GetType().Name + FeatureFlagsStateCacheKey,
            async () =>
            {
                return await _httpClient.GetFromJsonAsync<FeatureFlagsState>(
                    "api/featureflagconfiguration/all");
            },
            _memoryCacheEntryOptions,
            LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
