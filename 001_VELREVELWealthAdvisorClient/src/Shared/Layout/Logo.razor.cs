/*
 * Renders a single img element whose class, style, source and alt text come directly from the
 * parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

public class Logo:ComponentBase
{
    /// <summary>
    /// EditorRequired only makes tooling warn when LogoUrl is not set. At run time a missing value
    /// leaves src out of the img.
    /// </summary>
    [EditorRequired]
    [Parameter]
    public string LogoUrl { get; set; }
    
    [Parameter]
    public string? Class { get; set; }
    
    [Parameter]
    public string? Style { get; set; }
    
    [Parameter]
    public string Alt { get; set; } = "Logo";

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "img");
        // A null Class or Style drops that attribute from the img instead of writing an empty one.
        __builder.AddAttribute(1, "class", Class);
        __builder.AddAttribute(2, "style", Style);
        __builder.AddAttribute(3, "src", LogoUrl);
        __builder.AddAttribute(4, "alt", Alt);
        __builder.CloseElement();
    }
}
