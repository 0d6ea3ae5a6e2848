using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public partial class IntegrityPortfoliosDashboard : ComponentBase
{
    /// <summary>
    /// Static and shared by every instance; each entry renders as one card in list order.
    /// </summary>
    private static readonly List<DashboardPortfolioCardModel> Portfolios =
    [
        new (
            portfolioName: "SoldeNia Portfolios",
            image: "SoldeNia_Logo_horizontal.png",
            url: "/soldenia/portfolios"
        ),
        new (
            portfolioName: "Wealth Solutions Models",
            image: "LordeRio_Logo_Horizontal.svg",
            url: "/integrityportfolios/wealthsolutions",
            imageClasses: "p-3"
        )
    ];
}
