/*
 * Renders a single SSO link for the BlackDiamond provider. Its fallback URL is read from the
 * configuration key "BlackDiamondConfig:LoginUrl".
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public class BlackDiamondMenuItem : ComponentBase
{
    [Inject] private IConfiguration Configuration { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.NavMenuSsoLink>(0);
        __builder.AddComponentParameter(1, "SingleSignOnProviderId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Guid>(SingleSignOnProviders.BlackDiamond.Id));
        __builder.AddComponentParameter(2, "LinkText", "BlackDiamond");
        // The IConfiguration indexer returns null for a missing key, so FallbackUrl can be null
        // when the key is not configured.
        __builder.AddComponentParameter(3, "FallbackUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Configuration["BlackDiamondConfig:LoginUrl"]));
        __builder.CloseComponent();
    }
}
