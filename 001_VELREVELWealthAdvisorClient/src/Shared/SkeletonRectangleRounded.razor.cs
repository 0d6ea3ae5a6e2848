/*
 * Draws a MudBlazor rectangle placeholder with rounded corners at a size given by the caller, for
 * use while content loads.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared;

public class SkeletonRectangleRounded : ComponentBase
{
    [Parameter]
    public string Width { get; set; }

    [Parameter]
    public string Height { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudSkeleton>(0);
        // Width and Height are CSS size strings such as "100%" or "40px", passed through without
        // any change or check.
        __builder.AddComponentParameter(1, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Width));
        __builder.AddComponentParameter(2, "Height", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Height));
        __builder.AddComponentParameter(3, "SkeletonType", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.SkeletonType>(global::MudBlazor.SkeletonType.Rectangle));
        __builder.AddComponentParameter(4, "Class", "rounded");
        __builder.CloseComponent();
    }
}
