/*
 * Supplies the Tactical portfolio's fixed text, image file names, route and link entries, and
 * assigns its documents when a page built on it initializes. Its static LinkCardItem appears in
 * the Core Series and Strategic Plus lists, and its own list points back to those two. Each read
 * of CardModel yields a new card from the same constants.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    /// <summary>
    /// This is the shared data for the Tactical page. It is the third member of the SoldeNia
    /// set, along with CoreSeriesBase and StrategicPlusBase.
    /// </summary>
    public class TacticalBase : PortfoliosBase
    {
        #region Portfolio Details

        /// <summary>
        /// Name, Title, Route and Description are const and fixed at compile time; Name is also the
        /// GetDocuments argument.
        /// </summary>
        protected const string Name = "Tactical";
        protected const string Title = "Tactical Portfolio";
        protected const string Route = "/soldenia/portfolios/tactical";
        protected const string Description =
            "This portfolio uses an active risk-management approach that seeks to " +
            "provide high value-added returns with less volatility over a full market cycle. " +
            "Investment assets are allocated across capital markets, including global bonds " +
            "and equities.";

        #endregion
        #region Images

        /// <summary>
        /// References files names of images used on the page.
        /// </summary>
        protected static class Image
        {
            /// <summary>
            /// Hero and tile use the suffix 3, distinct from the 1 and 2 of the other two SoldeNia
            /// portfolios.
            /// </summary>
            public const string Hero = "BB_SoldeNia_Hero_3.jpg";
            public const string Tile = "BB_SoldeNia_Tile-Side_3.jpg";
        }

        #endregion

        #region Link Card Items

        public static readonly PortfolioLinkCardItemModel LinkCardItem = new PortfolioLinkCardItemModel(Name, Route);

        protected static readonly List<PortfolioLinkCardItemModel> LinkCardItems = new List<PortfolioLinkCardItemModel>(capacity: 2)
        {
            CoreSeriesBase.LinkCardItem,
            StrategicPlusBase.LinkCardItem
        };

        #endregion
        #region Card Model

        public static PortfolioCardModel CardModel => new PortfolioCardModel (
            Name,
            Description,
            Image.Tile,
            Route);

        #endregion
        #region Load Data

        /// <summary>
        /// Awaits inherited initialization before setting Documents.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Documents = GetDocuments(Name);
        }

        #endregion
    }
}
