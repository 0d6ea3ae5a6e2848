/*
 * Holds the fixed text, image file names, route and cross-links for the Strategic Plus portfolio
 * and assigns its documents on initialization, in the same shape as the Core Series and Tactical
 * classes. LinkCardItem is the entry the other two put in their lists, while LinkCardItems lists
 * Tactical then Core Series for this page. CardModel builds a new card on every read.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    public class StrategicPlusBase : PortfoliosBase
    {
        #region Portfolio Details

        /// <summary>
        /// Shown as the label on cards and passed to GetDocuments, so a rename changes both.
        /// </summary>
        protected const string Name = "Strategic Plus";
        protected const string Title = "Strategic Plus Portfolio";
        protected const string Route = "/soldenia/portfolios/strategic-plus";
        protected const string Description =
            "Strategic Plus models use an adaptive asset allocation strategy. This allows the " +
            "portfolio manager to take advantage of positive market movements (within the " +
            "limits of client risk scores), while also being able to move 50 percent of the " +
            "portfolio to cash or bonds in a negative market environment.";

        #endregion
        #region Images

        /// <summary>
        /// References files names of images used on the page.
        /// </summary>
        protected static class Image
        {
            public const string Hero = "BB_SoldeNia_Hero_2.jpg";
            public const string Tile = "BB_SoldeNia_Tile-Side_2.jpg";
        }

        #endregion

        #region Link Card Items

        public static readonly PortfolioLinkCardItemModel LinkCardItem = new PortfolioLinkCardItemModel(Name, Route);

        /// <summary>
        /// Capacity 2 matches the two sibling entries, since this page's own item is left out.
        /// </summary>
        protected static readonly List<PortfolioLinkCardItemModel> LinkCardItems = new List<PortfolioLinkCardItemModel>(capacity: 2)
        {
            TacticalBase.LinkCardItem,
            CoreSeriesBase.LinkCardItem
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
        /// Inherited initialization completes before Documents is assigned from Name.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Documents = GetDocuments(Name);
        }

        #endregion
    }
}
