namespace VELREVEL.WealthAdvisor.Shared.Alerts;

public class AlertSummaryBySubscriptionDto : AlertResponseBase
{
    public List<AlertSummaryBySubscriptionItem> AlertSummaryBySubscriptionItems { get; set; } = new();
}

/// <summary>
/// The count of alerts under one subscription; AlertSubscription is the key the details grid
/// filters on.
/// </summary>
public class AlertSummaryBySubscriptionItem
{
    public string AlertSubscription { get; set; }
    public int NumAlerts { get; set; }
}
