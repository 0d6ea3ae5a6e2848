/*
 * Renders one commission statement tile in one of three states chosen from its parameters. It
 * shows an unavailable notice when IsError is set, a 68px skeleton placeholder while Url is still
 * null, and otherwise a link that opens Url in a new tab. The link body is built by nested render
 * fragments. BuildLinkContent lays out a row, BuildCardContent places an accent bar, the text
 * column and the icon, and BuildTextContent writes the bold title and the faded description.
 */
using VELREVEL.WealthAdvisor.Client.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Components.Commissions;

public class CommissionStatementUrl : ComponentBase
{
    [Parameter] public string Title { get; set; } = default!;
    [Parameter] public string Description { get; set; } = default!;
    [Parameter] public string Icon { get; set; } = default!;
    [Parameter] public string Url { get; set; } = default!;
    [Parameter] public bool IsError { get; set; }

    /// <summary>
    /// Only null counts as loading; an empty string is treated as a ready address and renders the
    /// link.
    /// </summary>
    private bool IsLoading => Url == null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Checked before loading, so an error wins even while Url is still null, and the skeleton
        // never shows for a failed statement.
        if (IsError)
        {
            // Only Title is forwarded; Description, Icon and Url are not shown in this state.
            builder.OpenComponent<CommissionUnavailable>(0);
            builder.AddComponentParameter(1, "Title", Title);
            builder.CloseComponent();
            return;
        }

        if (IsLoading)
        {
            builder.OpenComponent<SkeletonRectangleRounded>(2);
            builder.AddComponentParameter(3, "Width", "100%");
            builder.AddComponentParameter(4, "Height", "68px");
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudLink>(5);
        builder.AddComponentParameter(6, "Href", Url);
        builder.AddComponentParameter(7, "Target", "_blank");
        // The cast turns the method group into the link's child content delegate, which is invoked
        // when MudLink renders.
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildLinkContent);
        builder.CloseComponent();
    }

    private void BuildLinkContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(9);
        builder.AddComponentParameter(10, "Spacing", 4);
        builder.AddComponentParameter(11, "Class", "pb-1");
        builder.AddComponentParameter(12, "Row", true);
        builder.AddComponentParameter(13, "Justify", Justify.FlexStart);
        builder.AddComponentParameter(14, "AlignItems", AlignItems.Center);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)BuildCardContent);
        builder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(16);
        // Same accent literal as GarvolinClientConfiguration.AccentColor and
        // CommissionsConstants.PaperIconStyle. A brand colour change must touch all three.
        builder.AddComponentParameter(17, "Style", "background-color: #051d43");
        // An 8px by 60px strip that acts as a coloured bar beside the text column.
        builder.AddComponentParameter(18, "Width", "8px");
        builder.AddComponentParameter(19, "Height", "60px");
        builder.CloseComponent();
        builder.AddMarkupContent(20, "\n            ");

        builder.OpenComponent<MudStack>(21);
        builder.AddComponentParameter(22, "Spacing", 1);
        builder.AddComponentParameter(23, "AlignItems", AlignItems.Start);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)BuildTextContent);
        builder.CloseComponent();
        // The sequence jumps from 24 to 36 because BuildTextContent, rendered inside the stack
        // above, uses 25 to 35, so numbers stay unique across these fragments.
        builder.AddMarkupContent(36, "\n            ");

        builder.OpenComponent<MudIcon>(37);
        builder.AddComponentParameter(38, "Icon", Icon);
        builder.AddComponentParameter(39, "Title", Title);
        builder.AddComponentParameter(40, "Size", Size.Large);
        builder.AddComponentParameter(41, "Style", "opacity: 50%");
        builder.CloseComponent();
    }

    private void BuildTextContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(25);
        builder.AddComponentParameter(26, "Typo", Typo.h6);
        // The lambda reads Title when the fragment runs, so a re-render shows the current
        // parameter value.
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.OpenElement(28, "b");
            titleBuilder.AddContent(29, Title);
            titleBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\n                ");

        builder.OpenComponent<MudText>(31);
        builder.AddComponentParameter(32, "Typo", Typo.subtitle1);
        builder.AddComponentParameter(33, "Style", "opacity: 50%");
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(descriptionBuilder =>
        {
            descriptionBuilder.AddContent(35, Description);
        }));
        builder.CloseComponent();
    }
}
