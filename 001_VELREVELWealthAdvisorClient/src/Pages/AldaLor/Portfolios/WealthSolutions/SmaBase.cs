/*
 * Holds the SMA page's data: name, title, route, copy text with inline bold tags, a static link
 * item, a list linking to the other three models, and a card model. Unlike its siblings, it never
 * reads the SMA flag, so its link list always keeps all three entries. Its documents come from the
 * fixed label "SMA Platform" instead of from Name.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions;

public class SmaBase : ModelsBase
{
    protected const string Name = "Separately Managed Accounts";
    protected const string Title = "SMA (Separately Managed Accounts) Portfolios";
    protected const string Route = "/integrityportfolios/wealthsolutions/sma";
    protected const string Description = "Developed and managed in partnership with BNY Mellon, Northvale’s SMA portfolios offer investments based on a client’s preferred return characteristics and risk outcome. SMA portfolios enable you to offer clients direct investments into Equity or Fixed Income portfolios.";
    
    protected const string Content1Title = "What is an SMA?";
    protected const string Content1Body1 = "Separately Managed Accounts (SMAs) are diversified groupings of stocks or bonds available in a wide variety of asset classes and risk levels and managed by teams of financial professionals.";
    protected const string Content1Body2 = "What makes SMAs unique is how they allow you to build a well-diversified portfolio based on your specific investment needs and goals. In addition, SMAs are designed to give you more control over the content, trading and taxation of your portfolio. They can play a vital role in your overall investment strategy.";
    
    protected const string Content2Title = "The key benefits of an SMA are:";
    protected const string Content2Bullet1 = "<b>Tax Management -</b> Owning the stocks or bonds in the account directly gives you a cost basis for each security. That makes it easier to realize capital gains or losses in ways that help enhance your tax management.";
    protected const string Content2Bullet2 = "<b>Customization of your Portfolio -</b> You can establish guidelines that align with your personal needs, such as restricting investment in certain sectors, companies, or targeting tax-exempt income.";
    protected const string Content2Bullet3 = "<b>Expert Guidance -</b> When you invest in our SMAs, you gain access to an experienced team of portfolio managers, analysts and traders. Backed by in-depth research and innovative technology, they’re committed to providing sophisticated oversight with a high level of service.";
    
    /// <summary>
    /// The other model pages hold this exact instance and remove it when the SMA flag is off.
    /// Turning it into a property that builds a new object on each read would stop that Remove from
    /// matching, unless the model defines value equality.
    /// </summary>
    public static readonly PortfolioLinkCardItemModel LinkCardItem = new(Name, Route);

    /// <summary>
    /// Static, so every SMA page instance shares one list, and nothing in this class changes it.
    /// Because it references the other classes' static link items, those are initialized before
    /// this list is built.
    /// </summary>
    protected static readonly List<PortfolioLinkCardItemModel> LinkCardItems = new()
    {
        FocusBase.LinkCardItem, TaxManagedBase.LinkCardItem, FoundationBase.LinkCardItem
    };

    /// <summary>
    /// The heading is a literal, not built from Name, so changing Name does not change the card's
    /// heading. The description carries italic HTML tags.
    /// </summary>
    public static PortfolioCardModel CardModel => new("SMA (Separately Managed Accounts)",
        "Northvale’s SMA (Separately Managed Account) Platform allows access to a diverse range of SMAs across asset classes that help advisors build stronger portfolios for your clients. Select from three portfolio options, depending on your client’s risk tolerance: <i>Traditional SMA equity managers (individual equity portfolios), Traditional SMA fixed income managers (Individual bond managers)</i>, and <i>Model Based SMA portfolios (Risk based portfolios)</i>.",
        Image.Tile, Route);

    protected static class Image
    {
        public const string Hero = "BB_Wealth-Solutions_Hero_img-4.jpg";
        public const string Tile = "BB_Wealth-Solutions_Tile-Side_img-4.png";
    }

    protected override async Task OnInitializedAsync()
    {
        // Waits for the base to resolve the feature flags like the other pages do, although this
        // class reads neither flag itself.
        await base.OnInitializedAsync();
        // Uses the fixed label "SMA Platform" instead of Name, so only documents filed under that
        // label appear on this page.
        Documents = GetDocuments("SMA Platform");
    }
}
