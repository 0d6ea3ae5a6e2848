/*
 * Shows the terms-of-use disclosure component to signed-in users through AuthorizeView and a short
 * login prompt to everyone else; the page holds no state, and all of its content comes from
 * TermsOfUseDisclosure.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.Information;

using VELREVEL.WealthAdvisor.Client.Shared.Disclosures;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

[Route("/information/terms-of-use")]
public class TermsOfUse : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        // Sequence 2 is used inside the Authorized fragment and 3 and 4 outside it, so every
        // source position keeps a distinct number.
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderTermsOfUse));
        builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderNotAuthorized));
        builder.CloseComponent();
    }

    private static void RenderTermsOfUse(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TermsOfUseDisclosure>(2);
        builder.CloseComponent();
    }

    private static void RenderNotAuthorized(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(4, "<p>I'm sorry, I can't display anything until you log in</p>");
    }
}
