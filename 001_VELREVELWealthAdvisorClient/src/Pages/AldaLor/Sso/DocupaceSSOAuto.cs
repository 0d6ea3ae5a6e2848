/*
 * Maps /docupacesso, with optional context and id segments, to the shared SSOAuto component for
 * SingleSignOnProviders.Docupace and forwards both route values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Sso;

using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

[Route("/docupacesso/{context?}/{id?}")]
public class DocupaceSSOAuto : ComponentBase
{
    /// <summary>
    /// Comes from the first optional segment, so for /docupacesso/a/b Context is a and Id is b; any
    /// missing segment arrives as null.
    /// </summary>
    [Parameter] public string? Context { get; set; }
    [Parameter] public string? Id { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SSOAuto>(0);
        __builder.AddComponentParameter(1, "SingleSignOnProvider", SingleSignOnProviders.Docupace);
        __builder.AddComponentParameter(2, "Context", Context);
        __builder.AddComponentParameter(3, "Id", Id);
        __builder.CloseComponent();
    }
}
