/*
 * Builds one NavMenuSsoLink from a static provider id, fixed text, a CSS icon class and an
 * injected config value. It keeps no state and does nothing beyond rendering.
 */
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

/// <summary>
/// Commissions entry, an SSO link for the Zenvevel provider with ZenvevelConfig.LoginUrl as the
/// fallback.
/// </summary>
public class CommissionsMenu: ComponentBase
{
    /// <summary>
    /// Resolved from dependency injection as a typed object rather than read from IConfiguration,
    /// so LoginUrl is whatever the registered instance holds.
    /// </summary>
    [Inject] private ZenvevelConfig ZenvevelConfig { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices.NavMenuSsoLink>(0);
        __builder.AddComponentParameter(1, "LinkText", "Commissions");
        // A CSS class name string, not SVG markup or an icon constant.
        __builder.AddComponentParameter(2, "Icon", "iw-commissions-icon");
        __builder.AddComponentParameter(3, "SingleSignOnProviderId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Guid>(SingleSignOnProviders.Zenvevel.Id));
        __builder.AddComponentParameter(4, "FallbackUrl", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ZenvevelConfig.LoginUrl));
        __builder.CloseComponent();
    }
}
