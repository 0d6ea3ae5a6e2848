/*
 * An alert response carrying typed Schwab alert details, with an item list that starts empty
 * rather than null.
 */
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Services.Schwab.Alerts;

namespace VELREVEL.WealthAdvisor.Shared.Services;

public class SchwabAlertDetailBySubscriptionDto : AlertResponseBase
{
    public List<SchwabAlertDetailDto> AlertDetailBySubscriptionItems { get; set; } = new();
}
