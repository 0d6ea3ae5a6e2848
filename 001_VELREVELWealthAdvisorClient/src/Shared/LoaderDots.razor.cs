/*
 * Draws three dark-blue dots in a loader container, centered both ways within the full height of
 * its parent.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared;

public class LoaderDots : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The markup is one fixed string with no parameters, so every instance looks the same.
        __builder.AddMarkupContent(0, "<div style=\"display: flex; justify-content: center; align-items: center; height: 100%;\"><div class=\"loader mt-5\"><div style=\"background-color: #051d43\" class=\"loader-dot dot1\"></div>\n        <div style=\"background-color: #051d43\" class=\"loader-dot dot2\"></div>\n        <div style=\"background-color: #051d43\" class=\"loader-dot dot3\"></div></div></div>");
    }
}
