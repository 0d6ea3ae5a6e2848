/*
 * Maps /redoaksso, with an optional context segment, to SSOAuto for SingleSignOnProviders.RedOak
 * and forwards Context. For /redoaksso/abc, Context is abc, and it is null when the segment is
 * absent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Sso;

using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

[Route("/redoaksso/{context?}")]
public class RedOakSSOAuto : ComponentBase
{
    [Parameter] public string? Context { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SSOAuto>(0);
        __builder.AddComponentParameter(1, "SingleSignOnProvider", SingleSignOnProviders.RedOak);
        __builder.AddComponentParameter(2, "Context", Context);
        __builder.CloseComponent();
    }
}
