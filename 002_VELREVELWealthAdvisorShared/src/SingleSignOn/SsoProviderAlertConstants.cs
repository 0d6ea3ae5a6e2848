namespace VELREVEL.WealthAdvisor.Shared.SingleSignOn;

/// <summary>
/// Alert providers that the alerts menu labels by what they deliver rather than by company name.
/// The values are the provider ids as strings (lower-case, as Guid.ToString() writes them), and
/// they are const so callers can use them as switch labels.
/// </summary>
public static class SsoProviderAlertConstants
{
    /// <summary>
    /// Zenvevel: its alerts are service requests, shown on the workflow page.
    /// </summary>
    public const string IntegrityAllianceServiceRequest = SingleSignOnProviderIds.Zenvevel;

    /// <summary>
    /// Docupace: its alerts are new-account work items.
    /// </summary>
    public const string IntegrityAllianceNewAccounts = SingleSignOnProviderIds.Docupace;
}
