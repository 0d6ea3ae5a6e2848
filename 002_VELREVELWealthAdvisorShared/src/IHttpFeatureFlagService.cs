/*
 * Checks a feature flag either by its raw key string or by a FeatureFlags member.
 */
namespace VELREVEL.WealthAdvisor.Shared;

public interface IHttpFeatureFlagService
{
    Task<bool> IsEnabledAsync(string featureFlag);

    Task<bool> IsFlagEnabledAsync(FeatureFlags featureFlag);
}
