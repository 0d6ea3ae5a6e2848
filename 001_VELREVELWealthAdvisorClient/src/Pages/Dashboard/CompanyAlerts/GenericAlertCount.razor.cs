/*
 * Shows a count above a label, each as a centred, full-width line of secondary-coloured text
 * inside a MudStack, with the count in the larger h5 style.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Pages.Dashboard.CompanyAlerts;

public class GenericAlertCount : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The integer arguments are render-tree sequence numbers, which Blazor's diffing uses to
        // match frames between renders, so each must stay a fixed literal that is unique within
        // this method.
        builder.OpenComponent<MudBlazor.MudStack>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)((builder2) =>
        {
            builder2.OpenComponent<MudBlazor.MudText>(2);
            builder2.AddComponentParameter(3, "Align", MudBlazor.Align.Center);
            builder2.AddComponentParameter(4, "Typo", MudBlazor.Typo.h5);
            builder2.AddComponentParameter(5, "Color", MudBlazor.Color.Secondary);
            builder2.AddComponentParameter(6, "Style", "width: 100%;");
            builder2.AddAttribute(7, "ChildContent", (RenderFragment)((builder3) =>
            {
                {
                    builder3.AddContent(8, Count);
                }
            }));
            builder2.CloseComponent();
            builder2.AddMarkupContent(9, "\n    ");
            builder2.OpenComponent<MudBlazor.MudText>(10);
            builder2.AddComponentParameter(11, "Align", MudBlazor.Align.Center);
            builder2.AddComponentParameter(12, "Color", MudBlazor.Color.Secondary);
            builder2.AddComponentParameter(13, "Style", "width: 100%;");
            builder2.AddAttribute(14, "ChildContent", (RenderFragment)((builder3) =>
            {
                {
                    builder3.AddContent(15, Label);
                }
            }));
            builder2.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Count is a string, so the caller formats the number before passing it; a null Count or Label
    /// renders an empty line.
    /// </summary>
    [Parameter]
    public string Count { get; set; }

    [Parameter]
    public string Label { get; set; }
}
