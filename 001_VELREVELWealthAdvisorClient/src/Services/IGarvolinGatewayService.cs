/*
 * Declares async gateway calls for alerts and user status, each keyed by a single sign-on provider
 * id. Alert methods take a restrictByDate flag. The per-subscription variants also take an array
 * of subscription names and return either a summary or a Schwab, Docupace or Pershing detail DTO.
 */
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Services;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IGarvolinGatewayService
{
	Task<AlertSummary> RetrieveAlertSummary(Guid singleSignOnProviderId, bool restrictByDate);
	Task<AlertSummaryBySubscriptionDto> RetrieveAlertSummaryBySubscription(Guid singleSignOnProviderId, string[] alertSubscription, bool restrictByDate);
	/// <summary>
	/// otpCode defaults to null, so callers may omit it when asking for status.
	/// </summary>
	Task<UserStatusDTO> RetrieveUserStatus(Guid singleSignOnProviderId, string? otpCode = null);
	Task<SchwabAlertDetailBySubscriptionDto> RetrieveSchwabAlertDetailBySubscription(Guid singleSignOnProviderId, string[] alertSubscription, bool restrictByDate);
	Task<DocupaceAlertDetailBySubscriptionDto> RetrieveDocupaceAlertDetailBySubscription(Guid singleSignOnProviderId, string[] alertSubscription, bool restrictByDate);
	Task<PershingAlertDetailBySubscriptionDto> RetrievePershingAlertDetailBySubscription(Guid singleSignOnProviderId, string[] alertSubscription, bool restrictByDate);
}
