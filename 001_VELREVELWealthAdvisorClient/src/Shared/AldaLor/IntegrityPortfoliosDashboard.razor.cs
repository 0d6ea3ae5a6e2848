/*
 * Defines the fixed set of portfolio cards the dashboard offers, each with a name, a logo image
 * and a route.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public partial class IntegrityPortfoliosDashboard : ComponentBase
{
    /// <summary>
    /// Static, so every instance of the component shares one list; only the second card adds
    /// padding classes to its image.
    /// </summary>
    private static readonly List<DashboardPortfolioCardModel> Portfolios =
    [
        new (
            PortfolioName: "SoldeNia Portfolios",
            Image: "SoldeNia_Logo_horizontal.png",
            Url: "/soldenia/portfolios"
        ),
        new (
            PortfolioName: "Wealth Solutions Models",
            Image: "LordeRio_Logo_Horizontal.svg",
            Url: "/integrityportfolios/wealthsolutions",
            ImageClasses: "p-3"
        )
    ];
}
