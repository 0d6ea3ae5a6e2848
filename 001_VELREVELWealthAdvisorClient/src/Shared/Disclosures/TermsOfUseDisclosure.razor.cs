/*
 * Renders the terms of use as fixed MudBlazor text assembled directly on the RenderTreeBuilder.
 * The output is an h4 heading with a bottom gutter, followed by one body1 paragraph with the mb-3
 * spacing class for each string in Paragraphs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.Disclosures;

/// <summary>
/// General terms of use for the portal: a heading and a few paragraphs, no parameters.
/// </summary>
public class TermsOfUseDisclosure : ComponentBase
{
    /// <summary>
    /// Static, so all instances share one array; each entry becomes exactly one paragraph, in the
    /// order listed.
    /// </summary>
    private static readonly string[] Paragraphs =
    [
        "This portal is provided to authorized users for conducting business on behalf of their firm and clients. By signing in, you agree to use it only for that purpose.",
        "You are responsible for keeping your sign-in credentials confidential and for all activity under your account. Notify support promptly if you suspect unauthorized access.",
        "Information in the portal, including market data and documents from third parties, is provided for informational purposes, may be delayed, and should be verified before it is relied upon.",
        "Access may be monitored, changed, suspended or ended at any time. Continued use of the portal means you accept the terms in effect at that time."
    ];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "GutterBottom", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(title => title.AddContent(4, "Terms of Use")));
        builder.CloseComponent();

        // Each pass reopens MudText at sequence 5, since sequence numbers name a spot in the build
        // code and the diff matches repeated items by their order. Each ChildContent lambda
        // captures that iteration's own paragraph variable.
        foreach (var paragraph in Paragraphs)
        {
            builder.OpenComponent<MudText>(5);
            builder.AddComponentParameter(6, "Typo", Typo.body1);
            builder.AddComponentParameter(7, "Class", "mb-3");
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(9, paragraph)));
            builder.CloseComponent();
        }
    }
}
