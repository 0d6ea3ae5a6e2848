/*
 * Base for portfolio pages that loads the form tree once and filters it into document lists.
 * OnInitializedAsync fetches the tree from the client service and stores it privately.
 * GetDocuments then picks the product-sheet documents for one subcategory and sorts them by title.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

public abstract class PortfolioComponentBase : ComponentBase
{
    [Inject] protected IHttpFeatureFlagService FeatureFlagService { get; set; } = null!;
    [Inject] protected IClientZenvevelService ClientZenvevelService { get; set; } = null!;

    private List<FormTreeItemDto> _formTreeItems = new();
    protected List<FormDocument> Documents = new();
    
    protected override async Task OnInitializedAsync()
    {
        _formTreeItems = await ClientZenvevelService.RetrieveForm();
    }
    
    /// <summary>
    /// If called before initialization finishes, this searches the empty starting list and returns
    /// no documents.
    /// </summary>
    protected List<FormDocument> GetDocuments(string documentSubcategory)
    {
        return ZenvevelDocumentService.GetDocumentsByCategory(_formTreeItems, Constants.ProductSheets, documentSubcategory)
            .OrderBy(d => d.Title)
            .ToList();
    }
}
