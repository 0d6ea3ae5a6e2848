/*
 * An alert response carrying typed Pershing alert details, with an item list that starts empty
 * rather than null.
 */
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Zenvevel;

namespace VELREVEL.WealthAdvisor.Shared.Services;

public class PershingAlertDetailBySubscriptionDto : AlertResponseBase
{
    public List<PershingAlertDetailDto> AlertDetailBySubscriptionItems { get; set; } = new();
}
