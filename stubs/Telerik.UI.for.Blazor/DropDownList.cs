// Stand-in for Telerik UI for Blazor: TelerikDropDownList as a native select. Text and value are
// read from the items by field name; OnChange is raised after ValueChanged.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikDropDownList<TItem, TValue> : ComponentBase
    {
        [CascadingParameter] EditContext? EditContext { get; set; }
        [Parameter] public IEnumerable<TItem>? Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string ValueField { get; set; } = "Value";
        [Parameter] public string? DefaultText { get; set; }
        [Parameter] public TValue Value { get; set; } = default!;
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>>? ValueExpression { get; set; }
        [Parameter] public EventCallback<object> OnChange { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string? Id { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? AriaLabelledBy { get; set; }
        /// <summary>
        /// ItemHeight and PageSize are accepted but never read; in Telerik they drive the popup's
        /// virtual scrolling, which this native select does not have.
        /// </summary>
        [Parameter] public int? ItemHeight { get; set; }
        [Parameter] public int? PageSize { get; set; }
        [Parameter] public RenderFragment? DropDownListSettings { get; set; }

        List<TItem> _items = new();

        protected override void OnParametersSet() => _items = Data?.ToList() ?? new();

        TValue? ValueOf(TItem item)
        {
            var raw = typeof(TItem) == typeof(TValue) && string.IsNullOrEmpty(ValueField) ? item : Fields.Get(item, ValueField);
            if (raw is null) return default;
            if (raw is TValue v) return v;
            var target = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
            return Telerik.DataSource.FilterEngine.ConvertTo(raw, target) is TValue c ? c : default;
        }

        async Task Select(ChangeEventArgs e)
        {
            var index = int.TryParse(e.Value?.ToString(), out var i) ? i : -1;
            Value = (index >= 0 && index < _items.Count ? ValueOf(_items[index]) : default)!;
            await ValueChanged.InvokeAsync(Value);
            if (EditContext is not null && ValueExpression is not null)
                EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
            await OnChange.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var selected = _items.FindIndex(x => EqualityComparer<TValue>.Default.Equals(ValueOf(x), Value));
            builder.OpenElement(0, "select");
            builder.AddAttribute(1, "id", Id);
            builder.AddAttribute(2, "class", "k-dropdownlist k-picker " + Class);
            builder.AddAttribute(3, "style", Width is null ? null : $"width:{Width};");
            builder.AddAttribute(4, "disabled", !Enabled);
            builder.AddAttribute(5, "aria-labelledby", AriaLabelledBy);
            builder.AddAttribute(6, "value", selected.ToString());
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Select));
            if (DefaultText is not null || selected < 0)
            {
                builder.OpenElement(8, "option");
                builder.AddAttribute(9, "value", "-1");
                builder.AddContent(10, DefaultText);
                builder.CloseElement();
            }
            for (var i = 0; i < _items.Count; i++)
            {
                builder.OpenElement(11, "option");
                builder.AddAttribute(12, "value", i.ToString());
                builder.AddContent(13, Fields.Get(_items[i], TextField)?.ToString());
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddContent(14, DropDownListSettings);
        }
    }

    public class DropDownListPopupSettings : ComponentBase
    {
        /// <summary>
        /// Height is never read, so it changes nothing here; in Telerik it sets the height of the
        /// dropdown popup.
        /// </summary>
        [Parameter] public string? Height { get; set; }
    }
}
