/*
 * Holds the Foundation retirement model page's data: name, route, copy text, image file names, a
 * static link item shared with the sibling pages, and a card model. Initialization waits for
 * ModelsBase to resolve the feature flags. It then removes the SMA link when that model is
 * disabled and loads the Foundation documents.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions;

public class FoundationBase : ModelsBase
{
    protected const string Name = "Foundation";
    protected const string Title = "Foundation (Retirement) Models";
    protected const string Route = "/integrityportfolios/wealthsolutions/foundation";

    protected const string Description =
        "Developed and managed in partnership with BNY Mellon, Northvale’s Foundation model portfolios offer investments based on a client’s preferred return characteristics and risk outcome. Foundation models enable you to offer clients fewer restrictions and more flexibility in their investments.";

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
    /// Depends only on constants, so the sibling classes can read it from their own initializers.
    /// The same instance placed in their lists is what their SMA-style removals would match.
    /// </summary>
    public static readonly PortfolioLinkCardItemModel LinkCardItem = new(Name, Route);

    /// <summary>
    /// Each page instance gets its own copy of this list. Removing an entry affects only the
    /// current page, and Focus, Tax Managed and SMA are linked from here.
    /// </summary>
    protected readonly List<PortfolioLinkCardItemModel> LinkCardItems = new()
    {
        FocusBase.LinkCardItem,
        TaxManagedBase.LinkCardItem,
        SmaBase.LinkCardItem
    };

    /// <summary>
    /// The heading is Name plus a fixed suffix, so renaming Name also changes the card heading. The
    /// card is rebuilt on every read.
    /// </summary>
    public static PortfolioCardModel CardModel => new(Name + " (Retirement)",
        "Northvale’s Foundation model helps support steady growth and money management during retirement. Select from three portfolio options, depending on your client’s risk tolerance: <i>Stable Income (downside protection), Strategic Income (income focused),</i> and <i>Growth & Income (Potential Return).</i>",
        Image.Tile, Route);

    protected static class Image
    {
        public const string Hero = "BB_Wealth-Solutions_Hero_img-3.jpg";
        public const string Tile = "BB_Wealth-Solutions_Tile-Side_img-3.png";
    }

    protected override async Task OnInitializedAsync()
    {
        // Awaiting the base first guarantees IsSmaModelEnabled holds the flag's result and not its
        // initial true when it is tested below.
        await base.OnInitializedAsync();

        if (!IsSmaModelEnabled) { LinkCardItems.Remove(SmaBase.LinkCardItem); }

        // GetDocuments receives the Name constant, so renaming Name also changes which documents
        // this page loads.
        Documents = GetDocuments(Name);
    }
}
