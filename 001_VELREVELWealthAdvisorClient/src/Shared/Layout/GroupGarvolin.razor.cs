/*
 * Renders the same bordered card as Group, with the bold title in the header and ChildContent in a
 * white rounded box below. The only difference is that the title element's inline style comes from
 * the TitleStyle parameter.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

public class GroupGarvolin:ComponentBase
{
    [Parameter]
    public string Title { get; set; }
    
    [Parameter]
    public RenderFragment? ChildContent { get; set; }
    
    /// <summary>
    /// The default is the style Group hard-codes, so an instance that never sets TitleStyle renders
    /// the same markup as Group. Setting it replaces the whole style string, so include a font size
    /// if one is still wanted.
    /// </summary>
    [Parameter]
    public string TitleStyle { get; set; } = "font-size: 1rem";

    /// <summary>
    /// As in Group, each sequence number must stay unique and in source order so the renderer can
    /// match frames between renders.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "card border-0 bg-transparent");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "card-header border-0 p-0 bg-transparent");
        __builder.OpenElement(4, "text");
        __builder.AddAttribute(5, "class", "card-title");
        __builder.AddAttribute(6, "style", TitleStyle);
        __builder.OpenElement(7, "b");
        __builder.AddContent(8, Title);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(9, "\n    ");
        __builder.OpenElement(10, "div");
        __builder.AddAttribute(11, "class", "card-body p-0 bg-white");
        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "pt-1 shadow-sm border-secondary-2");
        __builder.AddAttribute(14, "style", "border-radius: 5px; border: 1px solid;");
        __builder.OpenElement(15, "div");
        __builder.AddAttribute(16, "class", "p-2 h-100");
        // A null ChildContent adds nothing, which leaves an empty padded box.
        __builder.AddContent(17, ChildContent);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
