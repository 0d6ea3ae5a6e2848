// Stand-in for Telerik UI for Blazor: TelerikTabStrip and TabStripTab. A tab click raises
// ActiveTabIndexChanged; only the active tab's content is rendered.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikTabStrip : ComponentBase
    {
        [Parameter] public TabPosition TabPosition { get; set; }
        [Parameter] public int ActiveTabIndex { get; set; }
        [Parameter] public EventCallback<int> ActiveTabIndexChanged { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        readonly List<TabStripTab> _tabs = new();

        internal int IndexOf(TabStripTab tab) => _tabs.IndexOf(tab);
        internal void Add(TabStripTab tab) { _tabs.Add(tab); StateHasChanged(); }
        internal void Remove(TabStripTab tab) => _tabs.Remove(tab);

        async Task Activate(int index)
        {
            if (ActiveTabIndexChanged.HasDelegate) await ActiveTabIndexChanged.InvokeAsync(index);
            else ActiveTabIndex = index;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-tabstrip k-tabstrip-" + TabPosition.ToString().ToLowerInvariant());
            builder.OpenElement(2, "ul");
            builder.AddAttribute(3, "class", "k-tabstrip-items");
            builder.AddAttribute(4, "role", "tablist");
            builder.AddAttribute(5, "style", "display:flex;list-style:none;margin:0;padding:0;border-bottom:1px solid #ccc;");
            for (var i = 0; i < _tabs.Count; i++)
            {
                var index = i;
                var active = i == ActiveTabIndex;
                builder.OpenElement(6, "li");
                builder.AddAttribute(7, "class", "k-item" + (active ? " k-active" : ""));
                builder.AddAttribute(8, "role", "tab");
                builder.AddAttribute(9, "aria-selected", active.ToString().ToLowerInvariant());
                builder.AddAttribute(10, "style", "padding:6px 14px;cursor:pointer;margin-bottom:-1px;"
                    + (active ? "border:1px solid #ccc;border-bottom-color:#fff;background:#fff;font-weight:bold;" : "border:1px solid transparent;"));
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create(this, () => Activate(index)));
                builder.AddContent(12, _tabs[i].Title);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.OpenComponent<CascadingValue<TelerikTabStrip>>(13);
            builder.AddComponentParameter(14, "Value", this);
            builder.AddComponentParameter(15, "IsFixed", true);
            builder.AddComponentParameter(16, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    public class TabStripTab : ComponentBase, IDisposable
    {
        [CascadingParameter] TelerikTabStrip? TabStrip { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void OnInitialized() => TabStrip?.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (TabStrip is null || TabStrip.IndexOf(this) != TabStrip.ActiveTabIndex) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-tabstrip-content k-active");
            builder.AddAttribute(2, "role", "tabpanel");
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }

        public void Dispose() => TabStrip?.Remove(this);
    }
}
