/*
 * Shows the flat Documents list as a single-select Telerik tree whose nesting comes from each
 * item's ParentId, and reports the chosen node to the parent as filter criteria. On initialization
 * the node with Id 1 and its direct children are expanded, and later expansion changes from the
 * tree are stored back so they survive re-renders. A selection goes to
 * ZenvevelDocumentService.GetFilterCriteria together with the whole Documents list, and the result
 * is sent through SetFilterValues.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Documents
{
    using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
    using Telerik.Blazor.Components;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Linq;

    public class DocumentCategoryFilter : ComponentBase
    {
        private const string FilterStyles =
            "<style>\n" +
            "    .zenvevel-document-category-filter{\n" +
            "        border: 1px solid;\n" +
            "        border-radius: 4px;\n" +
            "    }\n" +
            "    .zenvevel-document-category-filter h5 {\n" +
            "        margin-left: 10px;\n" +
            "        margin-top:  5px;\n" +
            "    }\n" +
            "    .zenvevel-document-category-filter-tree {\n" +
            "        margin-left: 10px;\n" +
            "    }\n" +
            "</style>";

        [Parameter]
        public List<FormTreeItemDto> Documents { get; set; }

        [Parameter]
        public EventCallback<DocumentFilterCriteria> SetFilterValues { get; set; }

        private async Task SetFilter(string category, string subcategory, string documentTitle)
        {
            await SetFilterValues.InvokeAsync(new DocumentFilterCriteria()
            {
                Category = category,
                SubCategory = subcategory,
                DocumentTitle = documentTitle
            });
        }

        /// <summary>
        /// Hands both the chosen node and the full Documents list to the service, and the criteria
        /// it returns go straight to the parent's callback.
        /// </summary>
        private async Task SetFilter(FormTreeItemDto item)
        {
            await SetFilterValues.InvokeAsync(ZenvevelDocumentService.GetFilterCriteria(item, Documents));
        }

        /// <summary>
        /// Holds the tree's expanded nodes; typed as IEnumerable&lt;object&gt; because the tree
        /// reports expansion changes with that type.
        /// </summary>
        IEnumerable<object> _expandedItems = new List<FormTreeItemDto>();

        protected override async Task OnInitializedAsync()
        {
            // Documents must already be set here, since the queries run on it directly. Example:
            // with items {Id 1}, {Id 5, ParentId 1} and {Id 9, ParentId 5}, categoryIds is [5] and
            // items 1 and 5 end up expanded, so item 9 shows under an open node 5 while its own
            // children stay collapsed.
            var categoryIds = Documents.Where(d => d.ParentId == 1)
                .Select(d => d.Id)
                .ToList();

            _expandedItems = Documents.Where(d => d.Id == 1
                || d.ParentId == 1
                || categoryIds.Contains(d.Id))
                .ToList();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "zenvevel-document-category-filter");
            builder.AddMarkupContent(2, "<h5>Filter Results</h5>");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "zenvevel-document-category-filter-tree");

            builder.OpenComponent<TelerikTreeView>(5);
            builder.AddComponentParameter(6, "Data", Documents);
            builder.AddComponentParameter(7, "SelectionMode", TreeViewSelectionMode.Single);
            builder.AddComponentParameter(8, "SelectedItemsChanged",
                EventCallback.Factory.Create<IEnumerable<object>>(this, items => SetFilter((FormTreeItemDto)items.First())));
            // Bound together with ExpandedItemsChanged below, so the tree's expansion state flows
            // both ways.
            builder.AddComponentParameter(9, "ExpandedItems", _expandedItems);
            builder.AddComponentParameter(10, "ExpandedItemsChanged",
                EventCallback.Factory.Create<IEnumerable<object>>(this, value => _expandedItems = value));
            // Points the tree at the ParentId property, which turns the flat list into nested
            // nodes.
            builder.AddAttribute(11, "TreeViewBindings", new RenderFragment(bindings =>
            {
                bindings.OpenComponent<TreeViewBinding>(12);
                bindings.AddComponentParameter(13, "ParentIdField", "ParentId");
                bindings.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(14, FilterStyles);
        }
    }
}
