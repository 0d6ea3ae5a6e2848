/*
 * Covers its container with a darkened overlay holding a spinning progress circle, shown or hidden
 * through the Visible parameter.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared;

public class OverlayProgressCircular : ComponentBase
{
    [Parameter]
    public bool Visible { get; set;}

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudOverlay>(0);
        // Visible is passed through unchanged, so the parent toggles the overlay by changing this
        // parameter and re-rendering.
        __builder.AddComponentParameter(1, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(Visible));
        __builder.AddComponentParameter(2, "DarkBackground", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        // Absolute positions the overlay within its nearest positioned ancestor rather than over
        // the whole viewport, so only that area is blocked.
        __builder.AddComponentParameter(3, "Absolute", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudProgressCircular>(5);
            __builder2.AddComponentParameter(6, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Secondary));
            // Indeterminate makes the circle spin without showing any progress value.
            __builder2.AddComponentParameter(7, "Indeterminate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
