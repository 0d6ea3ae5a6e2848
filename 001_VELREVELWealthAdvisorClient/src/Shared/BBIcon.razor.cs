/*
 * Shows an SVG from the icons folder inside a span that carries the icon class plus any classes
 * and style from the caller, and forwards clicks on the span to the caller's callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace VELREVEL.WealthAdvisor.Client.Shared;

public class BBIcon : ComponentBase
{
    /// <summary>
    /// Name of the svg file under the wwwroot/icons folder. only file name is needed, don't include .svg extension
    /// </summary>
    [Parameter]
    public string Icon { get; set; }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Style { get; set; }

    [Parameter]
    public EventCallback<MouseEventArgs> OnClickCallback { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "span");
        // A null Class leaves just "icon " with a trailing space.
        __builder.AddAttribute(1, "class", "icon " + Class);
        __builder.AddAttribute(2, "style", Style);
        __builder.AddAttribute(3, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClickCallback));
        __builder.OpenElement(4, "img");
        // The path is relative, so it resolves against the page's base address; a null Icon yields
        // icons/.svg.
        __builder.AddAttribute(5, "src", "icons/" + Icon + ".svg");
        __builder.AddAttribute(6, "alt", "Icon");
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
