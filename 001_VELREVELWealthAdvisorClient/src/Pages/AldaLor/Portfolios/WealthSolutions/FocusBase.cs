/*
 * Holds the Focus model page's data: its name, route, copy text and image file names, a static
 * link item that the other model pages list, and a card model for overviews. On initialization
 * ModelsBase resolves the feature flags first. The page then drops the SMA link if that model is
 * switched off and loads the documents for the Focus name.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions;

public class FocusBase : ModelsBase
{
    protected const string Name = "Focus";
    protected const string Title = "Focus Models";
    protected const string Route = "/integrityportfolios/wealthsolutions/focus";

    protected const string Description =
        "Developed and managed in partnership with BNY Mellon, Northvale’s Focus model portfolios offer investments based on a client’s preferred return characteristics and risk outcome. Focus models enable you to offer clients fewer restrictions and more flexibility in their investments.";

    protected const string Content1Title = "Investment Philosophy";
    protected const string Content1SubText = "The Northvale Wealth Solutions models are built on five core principles that inspire key components of our investment process that delivers value over an economic cycle.";
    protected const string Content1Bullet1 = "1) Markets are adaptive";
    protected const string Content1Bullet2 = "2) Market inefficiencies exist";
    protected const string Content1Bullet3 = "3) Behavioral biases are pervasive";
    protected const string Content1Bullet4 = "4) Systemic and macro risks matter";
    protected const string Content1Bullet5 = "5) Risk is non-normal and time-varying";

    protected const string Content2Title = "Multi-Manager Approach";

    protected const string Content2Body =
        "Every investment in the portfolio is carefully chosen by BNY Mellon for its contribution towards achieving each model’s investment objective. With an open architecture, the portfolios can identify the most relevant products from a universe of investment management firms, looking for attributes such as, high quality organizations, stable management teams, repeatable processes, adaptable portfolios, and consistent performance.";

    /// <summary>
    /// Built once from constants only, so other classes' initializers can read it safely. The same
    /// instance sits in the sibling pages' lists, which is what lets their Remove calls find it.
    /// </summary>
    public static readonly PortfolioLinkCardItemModel LinkCardItem = new(Name, Route);

    /// <summary>
    /// This is an instance field, so removing the SMA entry changes only this page instance's list.
    /// The shared static items stay unchanged for other pages.
    /// </summary>
    protected readonly List<PortfolioLinkCardItemModel> LinkCardItems = new()
    {
        TaxManagedBase.LinkCardItem,
        FoundationBase.LinkCardItem,
        SmaBase.LinkCardItem
    };

    /// <summary>
    /// Expression-bodied, so each read builds a new card model. The description carries italic HTML
    /// tags that the display side has to render as markup.
    /// </summary>
    public static PortfolioCardModel CardModel => new(Name + " (Taxable)",
        "Northvale’s Focus model offers your clients fewer restrictions and more flexibility in their investments. Choose one of five portfolio options for wealth accumulation, depending on your clients’ risk tolerance: <i>conservative, moderately conservative, moderate, moderately aggressive,</i> and <i>aggressive.</i>", Image.Tile, Route);

    protected static class Image
    {
        public const string Hero = "BB_Wealth-Solutions_Hero_img-1.jpg";
        public const string Tile = "BB_Wealth-Solutions_Tile-Side_img-1.png";
    }

    protected override async Task OnInitializedAsync()
    {
        // This await must come first. ModelsBase sets IsSmaModelEnabled from the feature flag, and
        // a check before this line would see the initial true and always keep the SMA link.
        await base.OnInitializedAsync();

        if (!IsSmaModelEnabled) { LinkCardItems.Remove(SmaBase.LinkCardItem); }

        // Assigned only after the base initialization, so the document lookup keyed by this
        // model's Name runs once the flags are known.
        Documents = GetDocuments(Name);
    }
}
