/*
 * Client-side gateway that forwards alert summary, per-subscription alert detail and user-status
 * requests to an injected service. Each alert call also sends a restrict-by-date flag. The flag is
 * worked out on every call from the provider id and the hosting environment, so the same gateway
 * sends different flags in production than elsewhere. User-status lookups pass straight through
 * with the optional one-time code.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;

using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public class GarvolinGateway : IGarvolinGateway
{
    private readonly IGarvolinGatewayService garvolinGatewayService;
    private readonly IWebAssemblyHostEnvironment webAssemblyHostEnvironment;
    public GarvolinGateway(IGarvolinGatewayService garvolinGatewayService, IWebAssemblyHostEnvironment webAssemblyHostEnvironment)
    {
        this.garvolinGatewayService = garvolinGatewayService;
        this.webAssemblyHostEnvironment = webAssemblyHostEnvironment;
    }

    /// <summary>
    /// The alert methods await the service result directly. Their only added work is deriving the
    /// date-restriction flag for the given provider.
    /// </summary>
    public async Task<AlertSummary> RetrieveAlertSummary(Guid singleSignOnProviderId)
    {
        return await garvolinGatewayService.RetrieveAlertSummary(singleSignOnProviderId, ComputeRestrictByDate(singleSignOnProviderId));
    }

    public async Task<AlertSummaryBySubscriptionDto> RetrieveAlertSummaryBySubscription(Guid singleSignOnProviderId, string[] alertSubscription)
    {
        return await garvolinGatewayService.RetrieveAlertSummaryBySubscription(singleSignOnProviderId, alertSubscription, ComputeRestrictByDate(singleSignOnProviderId));
    }

    public async Task<SchwabAlertDetailBySubscriptionDto> RetrieveSchwabAlertDetailBySubscription(Guid singleSignOnProviderId, string[] alertSubscription)
    {
        return await garvolinGatewayService.RetrieveSchwabAlertDetailBySubscription(singleSignOnProviderId, alertSubscription, ComputeRestrictByDate(singleSignOnProviderId));
    }

    public async Task<DocupaceAlertDetailBySubscriptionDto> RetrieveDocupaceAlertDetailBySubscription(Guid singleSignOnProviderId, string[] alertSubscription)
    {
        return await garvolinGatewayService.RetrieveDocupaceAlertDetailBySubscription(singleSignOnProviderId, alertSubscription, ComputeRestrictByDate(singleSignOnProviderId));
    }

    public async Task<PershingAlertDetailBySubscriptionDto> RetrievePershingAlertDetailBySubscription(Guid singleSignOnProviderId, string[] alertSubscription)
    {
        return await garvolinGatewayService.RetrievePershingAlertDetailBySubscription(singleSignOnProviderId, alertSubscription, ComputeRestrictByDate(singleSignOnProviderId));
    }

    /// <summary>
    /// Unlike the alert calls, no date-restriction flag is sent here. A null otpCode is passed on
    /// as it is.
    /// </summary>
    public async Task<UserStatusDTO> RetrieveUserStatus(Guid singleSignOnProviderId, string? otpCode = null)
    {
        return await garvolinGatewayService.RetrieveUserStatus(singleSignOnProviderId, otpCode);
    }

    /// <summary>
    /// This is true only for a non-Docupace provider running in the Production environment. For
    /// example, Docupace in Production gives false, because the first test fails. Any provider in
    /// Development gives false, because IsProduction() is false there.
    /// </summary>
    private bool ComputeRestrictByDate(Guid singleSignOnProviderId)
    {
        return singleSignOnProviderId != SingleSignOnProviders.Docupace.Id && webAssemblyHostEnvironment.IsProduction();
    }
}
