// Stand-in for Telerik UI for Blazor: TelerikTreeView over flat data (ParentId links a node to its
// parent, null means a root). Expansion follows ExpandedItems; a click raises SelectedItemsChanged.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikTreeView : ComponentBase
    {
        [Parameter] public IEnumerable<object>? Data { get; set; }
        [Parameter] public RenderFragment? TreeViewBindings { get; set; }
        [Parameter] public TreeViewSelectionMode SelectionMode { get; set; }
        [Parameter] public EventCallback<IEnumerable<object>> SelectedItemsChanged { get; set; }
        [Parameter] public IEnumerable<object>? ExpandedItems { get; set; }
        [Parameter] public EventCallback<IEnumerable<object>> ExpandedItemsChanged { get; set; }

        internal TreeViewBinding? Binding { get; set; }
        List<object> _expanded = new();
        List<object> _selected = new();

        protected override void OnParametersSet()
        {
            if (ExpandedItems is not null) _expanded = ExpandedItems.ToList();
        }

        /// <summary>
        /// Only the last binding to start is kept, and it is used for every level, unlike Telerik,
        /// where each TreeViewBinding can target its own Level.
        /// </summary>
        internal void BindingAdded(TreeViewBinding binding) { Binding = binding; StateHasChanged(); }

        async Task Toggle(object item)
        {
            _expanded = _expanded.Contains(item) ? _expanded.Where(x => !x.Equals(item)).ToList() : [.. _expanded, item];
            await ExpandedItemsChanged.InvokeAsync(_expanded);
        }

        /// <summary>
        /// A click always selects just the clicked item, even when SelectionMode is Multiple,
        /// unlike Telerik, where Multiple lets Ctrl or Shift clicks add items to the selection.
        /// </summary>
        async Task Select(object item)
        {
            if (SelectionMode == TreeViewSelectionMode.None) return;
            _selected = [item];
            await SelectedItemsChanged.InvokeAsync(_selected);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<TelerikTreeView>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", TreeViewBindings);
            builder.CloseComponent();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "k-treeview");
            builder.AddAttribute(6, "role", "tree");
            var b = Binding ?? new TreeViewBinding();
            var items = Data?.Where(x => x is not null).ToList() ?? new();
            RenderLevel(builder, items, b, null);
            builder.CloseElement();
        }

        void RenderLevel(RenderTreeBuilder builder, List<object> all, TreeViewBinding b, object? parentId)
        {
            var level = all.Where(x => Equals(Fields.Get(x, b.ParentIdField), parentId)).ToList();
            if (level.Count == 0) return;
            builder.OpenElement(10, "ul");
            builder.AddAttribute(11, "class", "k-treeview-group");
            builder.AddAttribute(12, "style", "list-style:none;margin:0;padding-left:" + (parentId is null ? "0" : "18px") + ";");
            foreach (var item in level)
            {
                var id = Fields.Get(item, b.IdField);
                var hasChildren = Fields.Get<bool>(item, b.HasChildrenField) || all.Any(x => Equals(Fields.Get(x, b.ParentIdField), id));
                var expanded = _expanded.Contains(item);
                var icon = Fields.Get(item, b.IconField)?.ToString();
                builder.OpenElement(13, "li");
                builder.AddAttribute(14, "class", "k-treeview-item");
                builder.AddAttribute(15, "role", "treeitem");
                builder.AddAttribute(16, "aria-expanded", hasChildren ? expanded.ToString().ToLowerInvariant() : null);
                builder.OpenElement(17, "span");
                builder.AddAttribute(18, "class", "k-treeview-toggle");
                builder.AddAttribute(19, "style", "display:inline-block;width:16px;cursor:pointer;");
                if (hasChildren)
                {
                    builder.AddAttribute(20, "onclick", EventCallback.Factory.Create(this, () => Toggle(item)));
                    builder.AddContent(21, expanded ? "\u25BE" : "\u25B8");
                }
                builder.CloseElement();
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "k-treeview-leaf" + (_selected.Contains(item) ? " k-selected" : ""));
                builder.AddAttribute(24, "style", "cursor:pointer;padding:1px 4px;" + (_selected.Contains(item) ? "background:#e0e8f5;" : ""));
                builder.AddAttribute(25, "onclick", EventCallback.Factory.Create(this, () => Select(item)));
                if (!string.IsNullOrEmpty(icon))
                {
                    builder.OpenElement(26, "span");
                    builder.AddAttribute(27, "class", $"k-icon k-i-{icon}");
                    builder.AddContent(28, icon == "folder" ? "\U0001F4C1 " : "\U0001F4C4 ");
                    builder.CloseElement();
                }
                builder.AddContent(29, Fields.Get(item, b.TextField)?.ToString());
                builder.CloseElement();
                if (hasChildren && expanded) RenderLevel(builder, all, b, id);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    public class TreeViewBinding : ComponentBase
    {
        [CascadingParameter] TelerikTreeView? TreeView { get; set; }
        [Parameter] public string IdField { get; set; } = "Id";
        [Parameter] public string ParentIdField { get; set; } = "ParentId";
        [Parameter] public string TextField { get; set; } = "Text";
        [Parameter] public string HasChildrenField { get; set; } = "HasChildren";
        [Parameter] public string IconField { get; set; } = "Icon";

        protected override void OnInitialized() => TreeView?.BindingAdded(this);
    }
}
