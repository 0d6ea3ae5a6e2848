/*
 * Shared base for the SoldeNia portfolio pages, adding a program-level title, routes, description
 * and logo file name on top of PortfolioComponentBase. The three portfolio base classes derive
 * from it, so these members are in scope on each of their pages.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    public class PortfoliosBase : PortfolioComponentBase
    {
        #region Portfolios Details

        public const string PortfoliosTitle = "SoldeNia Portfolios";

        public const string PortfolioBuilder = "Portfolio Builder";

        public const string PortfoliosRoute = "/soldenia/portfolios";
        /// <summary>
        /// Cased differently from PortfoliosRoute; Blazor route matching ignores case, so both
        /// forms resolve.
        /// </summary>
        public const string PortfolioBuilderRoute = "/SoldeNia/PortfolioBuilder";

        protected const string PortfoliosDescription =
            "SoldeNia is an investment management program specializing in providing advanced portfolio solutions " +
            "using Strategic, Adaptive, and Tactical allocation strategies.";

        #endregion
        #region Images

        /// <summary>
        /// References files names of images used on the page.
        /// </summary>
        public static class Images
        {
            public const string LogoHorizontal = "SoldeNia_Logo_horizontal.png";
        }

        #endregion
    }
}
