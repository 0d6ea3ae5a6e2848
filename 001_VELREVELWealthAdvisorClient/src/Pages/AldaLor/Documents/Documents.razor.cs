/*
 * Serves the /documents page: for signed-in users it loads the form tree once, parses it into
 * documents and shows them as cards beside the category filter, and other users see a log-in
 * message. The raw tree items go to DocumentCategoryFilter, while the parsed document list feeds
 * the cards. Each criteria object the filter sends is applied to the full parsed list, so filters
 * replace one another instead of stacking.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Documents
{
    using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
    using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
    using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Rendering;
    using MudBlazor;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using VELREVEL.WealthAdvisor.Client.Shared;

    [Route("/documents")]
    public class Documents : ComponentBase
    {
        /// <summary>
        /// Starts true so the first render, which happens while OnInitializedAsync is still
        /// awaiting the service, shows the loader instead of reading lists that are not yet set.
        /// </summary>
        private bool _isLoading = true;

        [Inject]
        private IClientZenvevelService ZenvevelService { get; set; }

        List<FormTreeItemDto> _items;
        DocumentView DocumentView { get; set; }
        List<FormDocument> FilteredDocuments { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _items = await ZenvevelService.RetrieveForm();
            // The parse must come after the fetch and before the assignment below, since both the
            // initial list and every later filter read DocumentView.Documents.
            DocumentView = ZenvevelDocumentService.ParseDocuments(_items);
            FilteredDocuments = DocumentView.Documents;

            // Cleared only after all three fields are set, so BuildAuthorizedContent never reaches
            // the lists while they are unset.
            _isLoading = false;
        }

        private void SetFilter(DocumentFilterCriteria criteria)
        {
            // Filters from DocumentView.Documents, not from the current filtered list, so a second
            // choice starts again from every document rather than from what the first choice left.
            FilteredDocuments = ZenvevelDocumentService.FilterDocuments(criteria, DocumentView.Documents);
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The authentication context is ignored; the two fragments only switch between the
            // document view and a fixed message.
            RenderFragment<AuthenticationState> authorized = context => BuildAuthorizedContent;
            RenderFragment<AuthenticationState> notAuthorized = context => content =>
                content.AddMarkupContent(30, "<p>I'm sorry, I can't display anything until you log in</p>");

            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", authorized);
            builder.AddAttribute(29, "NotAuthorized", notAuthorized);
            builder.CloseComponent();
        }

        private void BuildAuthorizedContent(RenderTreeBuilder builder)
        {
            if (_isLoading)
            {
                builder.OpenComponent<LoaderDots>(2);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container-fluid");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-sm-8");
            builder.OpenComponent<MudStack>(9);
            builder.AddComponentParameter(10, "Class", "col-sm-7");
            builder.AddAttribute(11, "ChildContent", new RenderFragment(BuildDocumentList));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-sm-4");
            builder.OpenComponent<DocumentCategoryFilter>(26);
            // The filter gets the unparsed tree items, since it builds its tree from their
            // ParentId links.
            builder.AddComponentParameter(27, "Documents", _items);
            builder.AddComponentParameter(28, "SetFilterValues",
                EventCallback.Factory.Create<DocumentFilterCriteria>(this, SetFilter));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildDocumentList(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(12);
            builder.AddComponentParameter(13, "Typo", Typo.h5);
            builder.AddComponentParameter(14, "Style", "font-size: 1.75rem; font-weight: bold;");
            builder.AddAttribute(15, "ChildContent", new RenderFragment(text => text.AddContent(16, "Documents")));
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(18);
            builder.AddAttribute(19, "ChildContent", new RenderFragment(list =>
            {
                // Enumerates whatever FilteredDocuments holds at render time, so each SetFilter
                // call changes which cards appear on the next render.
                foreach (var document in FilteredDocuments)
                {
                    list.OpenComponent<ZenvevelDocument>(20);
                    list.AddComponentParameter(21, "Item", document);
                    list.AddComponentParameter(22, "Width", "28rem");
                    list.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
