/*
 * Maps /questsso to the shared SSOAuto component with SingleSignOnProviders.QuestCe and no route
 * values, so every other behavior comes from SSOAuto.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Sso;

using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

[Route("/questsso")]
public class QuestCESSOAuto : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SSOAuto>(0);
        __builder.AddComponentParameter(1, "SingleSignOnProvider", SingleSignOnProviders.QuestCe);
        __builder.CloseComponent();
    }
}
