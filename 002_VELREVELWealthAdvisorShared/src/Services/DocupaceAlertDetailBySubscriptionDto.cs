/*
 * An alert response carrying typed Docupace alert details, with an item list that starts empty
 * rather than null.
 */
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Docupace;

namespace VELREVEL.WealthAdvisor.Shared.Services;

public class DocupaceAlertDetailBySubscriptionDto : AlertResponseBase
{
    public List<DocupaceAlertDetailDto> AlertDetailBySubscriptionItems { get; set; } = new();
}
