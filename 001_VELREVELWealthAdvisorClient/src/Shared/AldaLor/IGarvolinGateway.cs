using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

/// <summary>
/// A wrapper around the GARVOLIN Gateway to make up for the lack of multiple instances.
/// </summary>
public interface IGarvolinGateway
{
    /// <summary>
    /// Unlike IGarvolinGatewayService, these methods take no restrictByDate flag.
    /// </summary>
    Task<AlertSummary> RetrieveAlertSummary(Guid singleSignOnProviderId);
    Task<AlertSummaryBySubscriptionDto> RetrieveAlertSummaryBySubscription(
        Guid singleSignOnProviderId,
        string[] alertSubscription);
    Task<SchwabAlertDetailBySubscriptionDto> RetrieveSchwabAlertDetailBySubscription(
        Guid singleSignOnProviderId,
        string[] alertSubscription);
    Task<DocupaceAlertDetailBySubscriptionDto> RetrieveDocupaceAlertDetailBySubscription(
        Guid singleSignOnProviderId,
        string[] alertSubscription);
    Task<PershingAlertDetailBySubscriptionDto> RetrievePershingAlertDetailBySubscription(
        Guid singleSignOnProviderId,
        string[] alertSubscription);
    /// <summary>
    /// Passes through the optional one-time code to the gateway.
    /// </summary>
    Task<UserStatusDTO> RetrieveUserStatus(Guid singleSignOnProviderId, string? otpCode = null);
}
