/*
 * Builds the privacy policy in code on the RenderTreeBuilder rather than in markup. It emits one
 * MudText heading, then one MudText body paragraph for each entry of the static Paragraphs array,
 * in array order. Nothing is read from parameters or services, so every render yields the same
 * tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.Disclosures;

/// <summary>
/// General privacy policy for the portal: a heading and a few paragraphs, no parameters.
/// </summary>
public class PrivacyPolicyDisclosure : ComponentBase
{
    /// <summary>
    /// Shared by every instance; adding, removing or reordering entries changes the rendered
    /// paragraphs one for one.
    /// </summary>
    private static readonly string[] Paragraphs =
    [
        "This site contains personal and private client information. Protecting that information is required, and its use may be restricted by applicable privacy laws.",
        "The portal collects the information needed to identify you, secure your session and provide its services, such as your name, e-mail address and activity within the portal.",
        "Client information you view or submit is used only to service the related accounts and requests. Do not copy, share or store it outside approved systems.",
        "Report any suspected loss or misuse of personal information to support without delay."
    ];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Typo", Typo.h4);
        builder.AddComponentParameter(2, "GutterBottom", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(title => title.AddContent(4, "Privacy Policy")));
        builder.CloseComponent();

        // Sequence numbers 5 to 9 repeat on each pass because they mark a position in this code,
        // not an item. The foreach variable is fresh per iteration, so each ChildContent lambda
        // renders its own paragraph.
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
