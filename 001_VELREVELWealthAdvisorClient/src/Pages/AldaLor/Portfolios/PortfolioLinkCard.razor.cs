/*
 * Component that shows an optional title over a list of named links, empty by default.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

public partial class PortfolioLinkCard : ComponentBase
{
    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public List<PortfolioLinkCardItemModel> Items { get; set; } = new();
}
