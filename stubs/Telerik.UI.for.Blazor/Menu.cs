// Stand-in for Telerik UI for Blazor: TelerikMenu, a horizontal menu built from the items' Text,
// Url, Items and Disabled fields (and an icon class field); children open on hover or click, and
// OnClick is raised for every item clicked, parents included.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikMenu<TItem> : ComponentBase
    {
        [Parameter] public IEnumerable<TItem>? Data { get; set; }
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string UrlField { get; set; } = "Url";
        [Parameter] public string ItemsField { get; set; } = "Items";
        [Parameter] public string DisabledField { get; set; } = "Disabled";
        [Parameter] public string IconField { get; set; } = "Icon";
        [Parameter] public EventCallback<TItem> OnClick { get; set; }

        readonly HashSet<object> _open = new();

        async Task Click(TItem item, bool hasChildren)
        {
            if (Fields.Get<bool>(item, DisabledField)) return;
            if (hasChildren) _open.Add(item!);
            else _open.Clear();
            await OnClick.InvokeAsync(item);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "k-menu k-menu-horizontal");
            builder.AddAttribute(2, "role", "menubar");
            builder.AddAttribute(3, "style", "display:flex;list-style:none;margin:0;padding:0;");
            RenderItems(builder, Data, true);
            builder.CloseElement();
        }

        void RenderItems(RenderTreeBuilder builder, IEnumerable<TItem>? items, bool root)
        {
            foreach (var item in items ?? [])
            {
                if (item is null) continue;
                var children = (Fields.Get(item, ItemsField) as IEnumerable<TItem>)?.ToList();
                var hasChildren = children is { Count: > 0 };
                var disabled = Fields.Get<bool>(item, DisabledField);
                var url = Fields.Get(item, UrlField)?.ToString();
                var icon = Fields.Get(item, IconField)?.ToString();

                builder.OpenElement(10, "li");
                builder.AddAttribute(11, "class", "k-item k-menu-item" + (disabled ? " k-disabled" : ""));
                builder.AddAttribute(12, "role", "menuitem");
                builder.AddAttribute(13, "style", "position:relative;" + (root ? "" : "white-space:nowrap;"));
                builder.AddAttribute(14, "onmouseenter", EventCallback.Factory.Create(this, () => { if (hasChildren) _open.Add(item); }));
                builder.AddAttribute(15, "onmouseleave", EventCallback.Factory.Create(this, () => { _open.Remove(item); }));
                builder.OpenElement(16, url is null || disabled ? "span" : "a");
                if (url is not null && !disabled) builder.AddAttribute(17, "href", url);
                builder.AddAttribute(18, "class", "k-link k-menu-link");
                builder.AddAttribute(19, "style", "display:flex;align-items:center;padding:6px 12px;cursor:pointer;color:inherit;text-decoration:none;");
                builder.AddAttribute(20, "onclick", EventCallback.Factory.Create(this, () => Click(item, hasChildren)));
                if (!string.IsNullOrEmpty(icon))
                {
                    builder.OpenElement(21, "span");
                    builder.AddAttribute(22, "class", icon);
                    builder.CloseElement();
                }
                builder.AddContent(23, Fields.Get(item, TextField)?.ToString());
                if (hasChildren && root) builder.AddContent(24, " \u25BE");
                builder.CloseElement();
                if (hasChildren && _open.Contains(item))
                {
                    builder.OpenElement(25, "ul");
                    builder.AddAttribute(26, "class", "k-menu-group");
                    builder.AddAttribute(27, "role", "menu");
                    // Nested groups open to the left of their item (right:100%), unlike Telerik,
                    // which opens submenus to the right in a left-to-right page.
                    builder.AddAttribute(28, "style", "position:absolute;z-index:1000;list-style:none;margin:0;padding:4px 0;background:#fff;color:#212121;"
                        + "border:1px solid #ddd;box-shadow:0 2px 8px rgba(0,0,0,.2);min-width:100%;"
                        + (root ? "top:100%;right:0;" : "top:0;right:100%;"));
                    RenderItems(builder, children, false);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
    }
}
