namespace VELREVEL.WealthAdvisor.Shared.Schwab;

/// <summary>
/// Schwab alert subscriptions. Callers send the member names (via nameof) as the
/// alertSubscription values of the gateway's summary and detail requests, so a member must keep
/// the exact spelling of the subscription it stands for, including "TransferofAssets".
/// </summary>
public enum SchwabAlertSubscription
{
    AccountChange,
    DepositsWithdrawals,
    MoneyMovement,
    NewAccount,
    NewIssues,
    TransferofAssets,
    ServiceTeamNotice,
    /// <summary>
    /// Requested only outside production.
    /// </summary>
    MarketingDistribution
}
