// Stand-in for Telerik UI for Blazor: TelerikGrid over in-memory Data (re-read on every render)
// with client-side filtering (filter row or per-column filter menu), single-column sorting by
// header click, paging, detail rows, a toolbar, and the state events the client listens to.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Telerik.Blazor.Components.Common.Grid.State;
using Telerik.DataSource;

namespace Telerik.Blazor.Components.Common.Grid.State
{
    /// <summary>
    /// Holds only sorts, filters and page; Telerik's grid state also carries groups, column states,
    /// expanded and selected items and more.
    /// </summary>
    public class TableStateBase<TItem>
    {
        public ICollection<SortDescriptor> SortDescriptors { get; set; } = new List<SortDescriptor>();
        public ICollection<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
        public int? Page { get; set; }
    }
}

namespace Telerik.Blazor.Components
{
    public class GridState<TItem> : TableStateBase<TItem> { }

    public class GridStateEventArgs<TItem>
    {
        public GridState<TItem> GridState { get; set; } = new();
        public string? PropertyName { get; set; }
    }

    public class GridCommandEventArgs
    {
        public object? Item { get; set; }
    }

    public class FilterCellTemplateContext
    {
        readonly Func<Task> _filter, _clear;
        internal FilterCellTemplateContext(CompositeFilterDescriptor descriptor, Func<Task> filter, Func<Task> clear)
        { FilterDescriptor = descriptor; _filter = filter; _clear = clear; }

        public CompositeFilterDescriptor FilterDescriptor { get; }
        public Task FilterAsync() => _filter();
        public Task ClearFilterAsync() => _clear();
    }

    internal interface IColumnHost { void AddColumn(GridColumn column); void RemoveColumn(GridColumn column); }

    public class GridColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] IColumnHost? Grid { get; set; }
        [Parameter] public string? Field { get; set; }
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? DisplayFormat { get; set; }
        /// <summary>
        /// Editable is never read, and nothing in this stub edits rows; in Telerik it decides
        /// whether the column can be edited.
        /// </summary>
        [Parameter] public bool Editable { get; set; } = true;
        [Parameter] public bool Filterable { get; set; } = true;
        /// <summary>
        /// ShowFilterCellButtons is never read: the filter row draws only the value box, without
        /// the operator chooser and clear button that Telerik shows beside it when this is true.
        /// </summary>
        [Parameter] public bool ShowFilterCellButtons { get; set; } = true;
        [Parameter] public RenderFragment<object>? Template { get; set; }
        [Parameter] public RenderFragment? HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<FilterCellTemplateContext>? FilterCellTemplate { get; set; }

        protected override void OnInitialized() => Grid?.AddColumn(this);
        public void Dispose() => Grid?.RemoveColumn(this);
    }

    public class GridCommandButton : ComponentBase
    {
        [Parameter] public EventCallback<GridCommandEventArgs> OnClick { get; set; }
        [Parameter] public string? Icon { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "k-button k-grid-command");
            // Item is always null here; in Telerik a command button placed in a command column
            // passes that row's item.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync(new GridCommandEventArgs())));
            if (!string.IsNullOrEmpty(Icon))
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", $"k-icon k-i-{Icon}");
                builder.AddContent(6, Icon == "add" ? "+ " : null);
                builder.CloseElement();
            }
            builder.AddContent(7, ChildContent);
            builder.CloseElement();
        }
    }

    public class TelerikGrid<TItem> : ComponentBase, IColumnHost
    {
        [Parameter] public IEnumerable<TItem>? Data { get; set; }
        [Parameter] public bool Pageable { get; set; }
        [Parameter] public int PageSize { get; set; } = 10;
        [Parameter] public bool Sortable { get; set; }
        [Parameter] public GridFilterMode FilterMode { get; set; }
        /// <summary>
        /// EditMode, ScrollMode, Resizable, Reorderable, Groupable, EnableLoaderContainer and
        /// Height are accepted but never read. So this stub has no editing, virtual scrolling,
        /// column resizing or reordering, grouping, loading indicator or set height, all of which
        /// Telerik's grid provides through them.
        /// </summary>
        [Parameter] public GridEditMode EditMode { get; set; }
        [Parameter] public GridScrollMode ScrollMode { get; set; }
        [Parameter] public bool Resizable { get; set; }
        [Parameter] public bool Reorderable { get; set; }
        [Parameter] public bool Groupable { get; set; }
        [Parameter] public bool EnableLoaderContainer { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateInit { get; set; }
        [Parameter] public EventCallback<GridStateEventArgs<TItem>> OnStateChanged { get; set; }
        [Parameter] public RenderFragment? GridColumns { get; set; }
        [Parameter] public RenderFragment? GridToolBarTemplate { get; set; }
        [Parameter] public RenderFragment<TItem>? DetailTemplate { get; set; }

        readonly List<GridColumn> _columns = new();
        readonly Dictionary<GridColumn, FilterCellTemplateContext> _filters = new();
        List<IFilterDescriptor> _applied = new();
        List<SortDescriptor> _sorts = new();
        readonly HashSet<TItem> _expanded = new();
        GridColumn? _menuColumn;
        int _page = 1;

        void IColumnHost.AddColumn(GridColumn column) { _columns.Add(column); StateHasChanged(); }
        void IColumnHost.RemoveColumn(GridColumn column) { _columns.Remove(column); _filters.Remove(column); }

        protected override async Task OnInitializedAsync()
        {
            var args = new GridStateEventArgs<TItem>();
            await OnStateInit.InvokeAsync(args);
            var state = args.GridState;
            if (state is null) return;
            _sorts = state.SortDescriptors?.ToList() ?? new();
            _applied = state.FilterDescriptors?.ToList() ?? new();
            _page = state.Page ?? 1;
        }

        GridState<TItem> State() => new()
        {
            SortDescriptors = _sorts.ToList(),
            FilterDescriptors = _applied.ToList(),
            Page = _page,
        };

        async Task RaiseStateChanged(string property)
        {
            var args = new GridStateEventArgs<TItem> { PropertyName = property, GridState = State() };
            await OnStateChanged.InvokeAsync(args);
        }

        PropertyInfo? PropertyOf(GridColumn column) => Fields.Find(typeof(TItem), column.Field);

        // The column's type; for an object-typed field, the type of the first value in the data.
        Type ValueType(GridColumn column)
        {
            var type = PropertyOf(column)?.PropertyType ?? typeof(object);
            if (type != typeof(object)) return type;
            return Data?.Select(x => Fields.Get(x, column.Field)).FirstOrDefault(v => v is not null)?.GetType() ?? typeof(object);
        }

        bool CanSort(GridColumn c) => Sortable && PropertyOf(c) is not null;
        bool CanFilter(GridColumn c) => FilterMode != GridFilterMode.None && c.Filterable && PropertyOf(c) is not null;

        FilterCellTemplateContext FilterOf(GridColumn column)
        {
            if (_filters.TryGetValue(column, out var context)) return context;
            var type = PropertyOf(column)!.PropertyType;
            var composite = new CompositeFilterDescriptor();
            composite.FilterDescriptors.Add(new FilterDescriptor(column.Field!, FilterEngine.DefaultOperator(type), null) { MemberType = type });
            context = new FilterCellTemplateContext(composite, ApplyFilters, () => ClearFilter(column));
            _filters[column] = context;
            return context;
        }

        async Task ApplyFilters()
        {
            _applied = _filters.Values.Select(f => FilterEngine.Clone(f.FilterDescriptor)).Where(FilterEngine.IsActive).ToList();
            _page = 1;
            _menuColumn = null;
            await RaiseStateChanged("FilterDescriptors");
            StateHasChanged();
        }

        Task ClearFilter(GridColumn column)
        {
            foreach (var f in FilterOf(column).FilterDescriptor.FilterDescriptors.OfType<FilterDescriptor>())
            {
                f.Value = null;
                f.Operator = FilterEngine.DefaultOperator(f.MemberType);
            }
            return ApplyFilters();
        }

        async Task ToggleSort(GridColumn column)
        {
            var current = _sorts.FirstOrDefault(s => s.Member == column.Field);
            _sorts = current is null ? [new SortDescriptor(column.Field!, ListSortDirection.Ascending)]
                : current.SortDirection == ListSortDirection.Ascending ? [new SortDescriptor(column.Field!, ListSortDirection.Descending)]
                : [];
            await RaiseStateChanged("SortDescriptors");
        }

        async Task GoToPage(int page)
        {
            _page = page;
            await RaiseStateChanged("Page");
        }

        List<TItem> Process(out int total)
        {
            IEnumerable<TItem> items = (Data ?? []).Where(x => x is not null).ToList();
            foreach (var filter in _applied) items = items.Where(x => FilterEngine.Matches(x!, filter));
            foreach (var sort in _sorts.Take(1))
            {
                var prop = Fields.Find(typeof(TItem), sort.Member);
                if (prop is null) continue;
                var comparer = Comparer<object?>.Create(FilterEngine.SortCompare);
                items = sort.SortDirection == ListSortDirection.Ascending
                    ? items.OrderBy(x => prop.GetValue(x), comparer) : items.OrderByDescending(x => prop.GetValue(x), comparer);
            }
            var list = items.ToList();
            total = list.Count;
            if (!Pageable || PageSize <= 0) return list;
            _page = Math.Clamp(_page, 1, Math.Max(1, (total + PageSize - 1) / PageSize));
            return list.Skip((_page - 1) * PageSize).Take(PageSize).ToList();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-grid " + Class);
            builder.OpenComponent<CascadingValue<IColumnHost>>(2);
            builder.AddComponentParameter(3, "Value", this);
            builder.AddComponentParameter(4, "IsFixed", true);
            builder.AddComponentParameter(5, "ChildContent", GridColumns);
            builder.CloseComponent();
            // Drawn after the columns above have taken their new parameters.
            builder.OpenComponent<DeferredContent>(6);
            builder.AddComponentParameter(7, "Content", (RenderFragment)RenderGrid);
            builder.CloseComponent();
            builder.CloseElement();
        }

        void RenderGrid(RenderTreeBuilder builder)
        {
            var rows = Process(out var total);
            var columns = _columns.ToList();
            var hasDetail = DetailTemplate is not null;
            var span = columns.Count + (hasDetail ? 1 : 0);

            if (GridToolBarTemplate is not null)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "k-toolbar k-grid-toolbar");
                builder.AddContent(2, GridToolBarTemplate);
                builder.CloseElement();
            }
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "k-grid-content");
            builder.AddAttribute(5, "style", "overflow-x:auto;");
            builder.OpenElement(6, "table");
            builder.AddAttribute(7, "role", "grid");
            builder.OpenElement(8, "colgroup");
            if (hasDetail) { builder.OpenElement(9, "col"); builder.AddAttribute(10, "style", "width:32px;"); builder.CloseElement(); }
            foreach (var c in columns)
            {
                builder.OpenElement(11, "col");
                builder.AddAttribute(12, "style", c.Width is null ? null : $"width:{c.Width};");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(13, "thead");
            builder.AddAttribute(14, "class", "k-grid-header");
            builder.OpenElement(15, "tr");
            if (hasDetail) { builder.OpenElement(16, "th"); builder.AddAttribute(17, "class", "k-hierarchy-cell k-header"); builder.CloseElement(); }
            foreach (var c in columns) { builder.OpenRegion(100); RenderHeaderCell(builder, c); builder.CloseRegion(); }
            builder.CloseElement();
            if (FilterMode == GridFilterMode.FilterRow)
            {
                builder.OpenElement(18, "tr");
                builder.AddAttribute(19, "class", "k-filter-row");
                if (hasDetail) { builder.OpenElement(20, "td"); builder.CloseElement(); }
                foreach (var c in columns) { builder.OpenRegion(101); RenderFilterCell(builder, c); builder.CloseRegion(); }
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(21, "tbody");
            if (rows.Count == 0)
            {
                builder.OpenElement(22, "tr");
                builder.AddAttribute(23, "class", "k-grid-norecords");
                builder.OpenElement(24, "td");
                builder.AddAttribute(25, "colspan", span);
                builder.AddContent(26, "No records available.");
                builder.CloseElement();
                builder.CloseElement();
            }
            for (var r = 0; r < rows.Count; r++)
            {
                var item = rows[r];
                var expanded = hasDetail && _expanded.Contains(item);
                builder.OpenElement(27, "tr");
                builder.AddAttribute(28, "class", r % 2 == 1 ? "k-master-row k-alt" : "k-master-row");
                if (hasDetail)
                {
                    builder.OpenElement(29, "td");
                    builder.AddAttribute(30, "class", "k-hierarchy-cell");
                    builder.OpenElement(31, "a");
                    builder.AddAttribute(32, "role", "button");
                    builder.AddAttribute(33, "aria-expanded", expanded ? "true" : "false");
                    builder.AddAttribute(34, "aria-label", expanded ? "Collapse" : "Expand");
                    builder.AddAttribute(35, "style", "cursor:pointer;text-decoration:none;");
                    builder.AddAttribute(36, "onclick", EventCallback.Factory.Create(this, () => { if (!_expanded.Remove(item)) _expanded.Add(item); }));
                    builder.AddContent(37, expanded ? "\u2212" : "+");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                foreach (var c in columns)
                {
                    builder.OpenElement(38, "td");
                    if (c.Template is not null) builder.AddContent(39, c.Template, item!);
                    else builder.AddContent(40, Format(c, Fields.Get(item, c.Field)));
                    builder.CloseElement();
                }
                builder.CloseElement();
                if (expanded)
                {
                    builder.OpenElement(41, "tr");
                    builder.AddAttribute(42, "class", "k-detail-row");
                    builder.OpenElement(43, "td");
                    builder.CloseElement();
                    builder.OpenElement(44, "td");
                    builder.AddAttribute(45, "class", "k-detail-cell");
                    builder.AddAttribute(46, "colspan", columns.Count);
                    builder.AddContent(47, DetailTemplate!, item);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            if (Pageable) { builder.OpenRegion(102); RenderPager(builder, total); builder.CloseRegion(); }
        }

        static string? Format(GridColumn column, object? value)
        {
            if (value is null || string.IsNullOrEmpty(column.DisplayFormat)) return value?.ToString();
            try { return string.Format(CultureInfo.CurrentCulture, column.DisplayFormat, value); }
            catch (FormatException) { return value.ToString(); }
        }

        void RenderHeaderCell(RenderTreeBuilder builder, GridColumn c)
        {
            var sortable = CanSort(c);
            var sort = _sorts.FirstOrDefault(s => s.Member == c.Field);
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "k-header" + (sortable ? " k-sortable" : "") + (sort is null ? "" : " k-sorted"));
            builder.AddAttribute(2, "style", "position:relative;" + (sortable ? "cursor:pointer;" : ""));
            if (sort is not null) builder.AddAttribute(3, "aria-sort", sort.SortDirection == ListSortDirection.Ascending ? "ascending" : "descending");
            if (sortable) builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => ToggleSort(c)));
            if (c.HeaderTemplate is not null) builder.AddContent(5, c.HeaderTemplate);
            else
            {
                builder.AddContent(6, c.Title ?? c.Field);
                if (sort is not null) builder.AddContent(7, sort.SortDirection == ListSortDirection.Ascending ? " \u2191" : " \u2193");
            }
            if (FilterMode == GridFilterMode.FilterMenu && CanFilter(c)) RenderFilterMenu(builder, c);
            builder.CloseElement();
        }

        void RenderFilterCell(RenderTreeBuilder builder, GridColumn c)
        {
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "class", "k-filtercell");
            if (CanFilter(c))
            {
                var context = FilterOf(c);
                if (c.FilterCellTemplate is not null) builder.AddContent(2, c.FilterCellTemplate, context);
                else
                {
                    var f = context.FilterDescriptor.FilterDescriptors.OfType<FilterDescriptor>().First();
                    RenderValueEditor(builder, 3, c, f, true);
                }
            }
            builder.CloseElement();
        }

        // A box for the filter value that suits the column's type; in the filter row it filters at once.
        void RenderValueEditor(RenderTreeBuilder builder, int seq, GridColumn c, FilterDescriptor f, bool applyNow)
        {
            var type = ValueType(c);
            var bare = Nullable.GetUnderlyingType(type) ?? type;
            builder.OpenRegion(seq);
            async Task Set(ChangeEventArgs e)
            {
                var text = e.Value?.ToString();
                f.Value = string.IsNullOrEmpty(text) ? null : bare == typeof(string) ? text : FilterEngine.ConvertTo(text, bare) ?? text;
                if (applyNow) await ApplyFilters();
            }
            if (bare == typeof(bool))
            {
                builder.OpenElement(0, "select");
                builder.AddAttribute(1, "class", "k-dropdownlist");
                builder.AddAttribute(2, "aria-label", "Filter " + (c.Title ?? c.Field));
                builder.AddAttribute(3, "value", f.Value?.ToString()?.ToLowerInvariant() ?? "");
                builder.AddAttribute(4, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Set));
                foreach (var (value, text) in new[] { ("", "(All)"), ("true", "Is true"), ("false", "Is false") })
                {
                    builder.OpenElement(5, "option");
                    builder.AddAttribute(6, "value", value);
                    builder.AddContent(7, text);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                var isDate = bare == typeof(DateTime) || bare == typeof(DateTimeOffset);
                var isNumber = bare.IsPrimitive || bare == typeof(decimal);
                builder.OpenElement(8, "input");
                builder.AddAttribute(9, "type", isDate ? "date" : isNumber ? "number" : "text");
                builder.AddAttribute(10, "class", "k-textbox k-input");
                builder.AddAttribute(11, "style", "width:100%;box-sizing:border-box;");
                builder.AddAttribute(12, "aria-label", "Filter " + (c.Title ?? c.Field));
                builder.AddAttribute(13, "value", f.Value is DateTime d ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : Convert.ToString(f.Value, CultureInfo.InvariantCulture));
                builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Set));
                builder.CloseElement();
            }
            builder.CloseRegion();
        }

        /// <summary>
        /// The menu edits a single condition per column, where Telerik's filter menu offers two
        /// conditions joined by And or Or.
        /// </summary>
        void RenderFilterMenu(RenderTreeBuilder builder, GridColumn c)
        {
            var context = FilterOf(c);
            var f = context.FilterDescriptor.FilterDescriptors.OfType<FilterDescriptor>().First();
            var active = _applied.Any(a => a is CompositeFilterDescriptor cd && cd.FilterDescriptors.OfType<FilterDescriptor>().Any(x => x.Member == c.Field));
            builder.OpenRegion(100);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "k-grid-filter" + (active ? " k-active" : ""));
            builder.AddAttribute(2, "role", "button");
            builder.AddAttribute(3, "title", "Filter");
            builder.AddAttribute(4, "style", "margin-left:6px;cursor:pointer;" + (active ? "font-weight:bold;" : "opacity:.7;"));
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, () => _menuColumn = _menuColumn == c ? null : c));
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.AddContent(7, "\u25BC");
            builder.CloseElement();
            if (_menuColumn == c)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "k-filter-menu");
                builder.AddAttribute(10, "style", "position:absolute;top:100%;left:0;z-index:100;background:#fff;color:#212121;font-weight:normal;"
                    + "border:1px solid #ccc;box-shadow:0 2px 8px rgba(0,0,0,.2);padding:8px;min-width:200px;display:flex;flex-direction:column;gap:6px;");
                builder.AddEventStopPropagationAttribute(11, "onclick", true);
                builder.OpenElement(12, "select");
                builder.AddAttribute(13, "class", "k-dropdownlist");
                builder.AddAttribute(14, "aria-label", "Filter operator");
                builder.AddAttribute(15, "value", f.Operator.ToString());
                builder.AddAttribute(16, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this,
                    e => { if (Enum.TryParse<FilterOperator>(e.Value?.ToString(), out var op)) f.Operator = op; }));
                foreach (var (op, text) in FilterOperators.For(ValueType(c)))
                {
                    builder.OpenElement(17, "option");
                    builder.AddAttribute(18, "value", op.ToString());
                    builder.AddContent(19, text);
                    builder.CloseElement();
                }
                builder.CloseElement();
                RenderValueEditor(builder, 20, c, f, false);
                builder.OpenElement(21, "div");
                builder.OpenElement(22, "button");
                builder.AddAttribute(23, "type", "button");
                builder.AddAttribute(24, "class", "k-button k-button-solid-primary");
                builder.AddAttribute(25, "onclick", EventCallback.Factory.Create(this, context.FilterAsync));
                builder.AddContent(26, "Filter");
                builder.CloseElement();
                builder.OpenElement(27, "button");
                builder.AddAttribute(28, "type", "button");
                builder.AddAttribute(29, "class", "k-button");
                builder.AddAttribute(30, "style", "margin-left:6px;");
                builder.AddAttribute(31, "onclick", EventCallback.Factory.Create(this, context.ClearFilterAsync));
                builder.AddContent(32, "Clear");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseRegion();
        }

        void RenderPager(RenderTreeBuilder builder, int total)
        {
            var pages = Math.Max(1, (total + PageSize - 1) / PageSize);
            var first = Math.Max(1, Math.Min(_page - 4, pages - 9));
            var last = Math.Min(pages, first + 9);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-pager k-grid-pager");
            builder.AddAttribute(2, "style", "display:flex;align-items:center;gap:4px;padding:6px;");
            PagerButton(builder, 3, "\u00AB", 1, _page > 1, false, "First page");
            PagerButton(builder, 4, "\u2039", _page - 1, _page > 1, false, "Previous page");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "k-pager-numbers");
            for (var p = first; p <= last; p++) PagerButton(builder, 7, p.ToString(), p, true, p == _page, "Page " + p);
            builder.CloseElement();
            PagerButton(builder, 8, "\u203A", _page + 1, _page < pages, false, "Next page");
            PagerButton(builder, 9, "\u00BB", pages, _page < pages, false, "Last page");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "k-pager-info");
            builder.AddAttribute(12, "style", "margin-left:auto;");
            builder.AddContent(13, total == 0 ? "No items to display"
                : $"{(_page - 1) * PageSize + 1} - {Math.Min(total, _page * PageSize)} of {total} items");
            builder.CloseElement();
            builder.CloseElement();
        }

        void PagerButton(RenderTreeBuilder builder, int seq, string text, int page, bool enabled, bool selected, string label)
        {
            builder.OpenRegion(seq);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "k-link k-button" + (selected ? " k-selected" : ""));
            builder.AddAttribute(3, "aria-label", label);
            builder.AddAttribute(4, "aria-current", selected ? "page" : null);
            builder.AddAttribute(5, "disabled", !enabled);
            builder.AddAttribute(6, "style", selected ? "font-weight:bold;" : null);
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, () => GoToPage(page)));
            builder.AddContent(8, text);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
