/*
 * An alert response whose items are ExpandoObject instances, so each item's members are added at
 * runtime.
 */
using VELREVEL.WealthAdvisor.Shared.Alerts;
using System.Dynamic;

namespace VELREVEL.WealthAdvisor.Shared.Services;
public class AlertDetailBySubscriptionDto : AlertResponseBase
{
    public List<ExpandoObject> AlertDetailBySubscriptionItems { get; set; }
}
