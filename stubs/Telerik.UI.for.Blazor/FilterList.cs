// Stand-in for Telerik UI for Blazor: TelerikFilterList, a select of the filter operators that
// suit the column's type.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.DataSource;

namespace Telerik.Blazor.Components.Common.Filters.FilterList
{
    public class TelerikFilterList : ComponentBase
    {
        [CascadingParameter(Name = "InternalTabIndex")] int? InternalTabIndex { get; set; }
        [Parameter] public Type? PropType { get; set; }
        [Parameter] public string? PopupWidth { get; set; }
        [Parameter] public FilterOperator Value { get; set; }
        [Parameter] public EventCallback<FilterOperator> ValueChanged { get; set; }

        async Task Select(ChangeEventArgs e)
        {
            if (!Enum.TryParse<FilterOperator>(e.Value?.ToString(), out var op)) return;
            Value = op;
            await ValueChanged.InvokeAsync(op);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "select");
            builder.AddAttribute(1, "class", "k-dropdownlist k-picker k-filterlist");
            builder.AddAttribute(2, "tabindex", InternalTabIndex);
            builder.AddAttribute(3, "aria-label", "Filter operator");
            builder.AddAttribute(4, "value", Value.ToString());
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Select));
            foreach (var (op, text) in Telerik.Blazor.Components.FilterOperators.For(PropType))
            {
                builder.OpenElement(6, "option");
                builder.AddAttribute(7, "value", op.ToString());
                builder.AddContent(8, text);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
