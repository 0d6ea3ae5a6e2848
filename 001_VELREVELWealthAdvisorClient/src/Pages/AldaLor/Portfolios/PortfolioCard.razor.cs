/*
 * Card component whose content comes from a parent-supplied Model parameter, never null-checked
 * here.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

public partial class PortfolioCard : ComponentBase
{
    [Parameter]
    public PortfolioCardModel Model { get; set; } = null!;
}
