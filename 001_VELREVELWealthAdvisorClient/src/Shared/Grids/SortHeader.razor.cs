/*
 * Renders a grid column header as its text in a span, followed by an icon span whose CSS class
 * reflects the current sort direction. Ascending shows an up arrow, descending shows a custom down
 * arrow, and null or any other value shows a third icon.
 */
using Telerik.DataSource;
using Telerik.DataSource.Extensions;

using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Grids;

public class SortHeader : ComponentBase
{
    [Parameter]
    public ListSortDirection? CurrentDirection { get; set; }

    [Parameter]
    public string Text { get; set; } = null!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddContent(1, Text);
        builder.CloseElement();

        // Each branch uses its own sequence number, so the render-tree diff treats the three icon
        // variants as distinct content.
        switch (CurrentDirection)
        {
            case ListSortDirection.Ascending:
                builder.AddMarkupContent(2, "<span class=\"k-icon k-i-arrow-60-up\"></span>");
                break;
            case ListSortDirection.Descending:
                builder.AddMarkupContent(3, "<span class=\"k-icon k-i-arrow-60-down-custom\"></span>");
                break;
            default:
                builder.AddMarkupContent(4, "<span class=\"k-icon k-i-arrows-kpi\"></span>");
                break;
        }
    }
}
