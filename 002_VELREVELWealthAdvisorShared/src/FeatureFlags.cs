using VELREVEL.WealthAdvisor.Shared.Enums.System;

namespace VELREVEL.WealthAdvisor.Shared;

/// <summary>
/// Feature flags checked by name through IHttpFeatureFlagService.IsFlagEnabledAsync; each member
/// carries its flag key (as served by api/featureflagconfiguration/all) in StringValue, read with
/// GetStringValue().
/// </summary>
public enum FeatureFlags
{
    [StringValue("GARVOLIN-577-Announcements")]
    Announcements,

    [StringValue("GARVOLIN-Commissions-Dashboard")]
    CommissionsDashboard
}
