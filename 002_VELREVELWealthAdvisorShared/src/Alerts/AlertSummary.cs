/*
 * Holds five alert counts (total, today, needing attention, open, closed) alongside the status and
 * error fields inherited from AlertResponseBase.
 */
namespace VELREVEL.WealthAdvisor.Shared.Alerts;

public class AlertSummary : AlertResponseBase
{
    public int NumAlerts { get; set; }
    public int NumAlertsToday { get; set; }
    public int NumAlertsNeedsAttention { get; set; }
    public int NumAlertsOpen { get; set; }
    public int NumAlertsClosed { get; set; }
}
