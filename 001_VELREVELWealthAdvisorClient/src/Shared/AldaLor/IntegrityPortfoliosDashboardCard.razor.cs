/*
 * Renders one dashboard portfolio card from the model its parent passes in.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public partial class IntegrityPortfoliosDashboardCard : ComponentBase
{
    [Parameter] public DashboardPortfolioCardModel Model { get; set; }
}
