/*
 * Holds the fixed text, image file names, route and cross-links for the Core Series portfolio, and
 * assigns its documents when a page built on it initializes. The constants feed two outputs:
 * LinkCardItem, which the Strategic Plus and Tactical classes put in their own link lists, and
 * CardModel, which builds a fresh card on every read. Name is both the label and the argument
 * given to GetDocuments, so renaming it changes both.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    public class CoreSeriesBase : PortfoliosBase
    {
        #region Portfolio Details

        /// <summary>
        /// Shown as the label on link cards and page cards, and passed to GetDocuments; the page
        /// component also receives it as DocumentSubcategory.
        /// </summary>
        protected const string Name = "Core Series";
        protected const string Title = "Core Series Portfolio";
        protected const string Route = "/soldenia/portfolios/core-series";
        protected const string Description =
            "The SoldeNia Core models are customized allocations developed in " +
            "collaboration with BlackRock’s Model Construction Team (Aladdin). By using a strategic " +
            "investment philosophy, BlackRock sets annual model allocations in globally " +
            "diversified investments, which are adjusted 3 to 6 times a year based on market " +
            "performance.";

        #endregion
        #region Images

        /// <summary>
        /// References files names of images used on the page.
        /// </summary>
        protected static class Image
        {
            public const string Hero = "BB_SoldeNia_Hero_1.jpg";
            public const string Tile = "BB_SoldeNia_Tile-Side_1.jpg";
        }

        #endregion
        #region Link Card Items

        /// <summary>
        /// Being static readonly, this is created once, and the sibling classes reference this same
        /// instance in their LinkCardItems lists.
        /// </summary>
        public static readonly PortfolioLinkCardItemModel LinkCardItem = new PortfolioLinkCardItemModel(Name, Route);

        /// <summary>
        /// This lists the other two SoldeNia portfolios and never this page itself. Keep the
        /// three classes in step when adding a portfolio.
        /// </summary>
        protected static readonly List<PortfolioLinkCardItemModel> LinkCardItems = new List<PortfolioLinkCardItemModel>(capacity: 2)
        {
            StrategicPlusBase.LinkCardItem,
            TacticalBase.LinkCardItem
        };

        #endregion
        #region Card Model

        /// <summary>
        /// Expression-bodied, so every read returns a new PortfolioCardModel built from the same
        /// constants.
        /// </summary>
        public static PortfolioCardModel CardModel => new PortfolioCardModel (
            Name,
            Description,
            Image.Tile,
            Route);

        #endregion
        #region Load Data

        /// <summary>
        /// Base initialization finishes before Documents is set, so the lookup runs after whatever
        /// the inherited step prepares.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            Documents = GetDocuments(Name);
        }

        #endregion
    }
}
