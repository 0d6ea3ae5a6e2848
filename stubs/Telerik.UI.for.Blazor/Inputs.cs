// Stand-in for Telerik UI for Blazor: TelerikButton (type submit unless told otherwise),
// TelerikTextBox and TelerikTextArea (ValueChanged on every input, telling an enclosing EditForm).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    /// <summary>
    /// Icon is a plain string placed after "k-icon k-i-" here, unlike Telerik, where Icon takes a
    /// font or SVG icon object.
    /// </summary>
    public class TelerikButton : ComponentBase
    {
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public ButtonType ButtonType { get; set; } = ButtonType.Submit;
        [Parameter] public string? Icon { get; set; }
        [Parameter] public string? ThemeColor { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", ButtonType.ToString().ToLowerInvariant());
            builder.AddAttribute(3, "class", $"k-button k-button-solid-{ThemeColor ?? "base"} {Class}");
            builder.AddAttribute(4, "disabled", !Enabled);
            if (OnClick.HasDelegate) builder.AddAttribute(5, "onclick", OnClick);
            if (!string.IsNullOrEmpty(Icon))
            {
                builder.OpenElement(6, "span");
                builder.AddAttribute(7, "class", $"k-icon k-i-{Icon}");
                builder.CloseElement();
            }
            builder.AddContent(8, ChildContent);
            builder.CloseElement();
        }
    }

    public abstract class TelerikTextInputBase : ComponentBase
    {
        [CascadingParameter] EditContext? EditContext { get; set; }
        [Parameter] public string? Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>>? ValueExpression { get; set; }
        [Parameter] public string? Id { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public string? AutoComplete { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public int? TabIndex { get; set; }
        [Parameter] public string? AriaLabelledBy { get; set; }

        protected abstract string ElementName { get; }
        protected abstract string CssClass { get; }

        /// <summary>
        /// ValueChanged fires on every input event with no delay, unlike Telerik's TextBox, which
        /// waits for its DebounceDelay (150 ms by default) after the last keystroke.
        /// </summary>
        async Task OnInput(ChangeEventArgs e)
        {
            Value = e.Value?.ToString();
            await ValueChanged.InvokeAsync(Value);
            if (EditContext is not null && ValueExpression is not null)
                EditContext.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, ElementName);
            builder.AddAttribute(2, "id", Id);
            builder.AddAttribute(3, "class", $"{CssClass} k-input {Class}");
            builder.AddAttribute(4, "style", Width is null ? null : $"width:{Width};");
            builder.AddAttribute(5, "autocomplete", AutoComplete);
            builder.AddAttribute(6, "tabindex", TabIndex);
            builder.AddAttribute(7, "aria-labelledby", AriaLabelledBy);
            builder.AddAttribute(9, "value", Value);
            builder.AddAttribute(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInput));
            builder.CloseElement();
        }
    }

    public class TelerikTextBox : TelerikTextInputBase
    {
        protected override string ElementName => "input";
        protected override string CssClass => "k-textbox";
    }

    public class TelerikTextArea : TelerikTextInputBase
    {
        protected override string ElementName => "textarea";
        protected override string CssClass => "k-textarea";
    }
}
