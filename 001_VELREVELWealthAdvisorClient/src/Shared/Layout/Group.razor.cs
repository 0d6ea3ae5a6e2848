/*
 * Renders a borderless, transparent card. Its header shows the Title in bold inside a card-title
 * text element with the font size fixed at 1rem. Below it, a white body holds a rounded, bordered
 * and shadowed box that wraps ChildContent. The markup is emitted through hand-built render tree
 * calls.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

public class Group:ComponentBase
{
    [Parameter]
    public string Title { get; set; }
    
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// The sequence numbers are fixed literals that the renderer uses to match frames between
    /// renders, so keep each one unique and in source order when adding or moving elements.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "card border-0 bg-transparent");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "card-header border-0 p-0 bg-transparent");
        __builder.OpenElement(4, "text");
        __builder.AddAttribute(5, "class", "card-title");
        __builder.AddAttribute(6, "style", "font-size: 1rem");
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
