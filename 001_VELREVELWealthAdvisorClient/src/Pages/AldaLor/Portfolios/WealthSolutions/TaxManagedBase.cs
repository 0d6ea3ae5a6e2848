/*
 * Holds the Tax Managed model page's data: name, route, copy text, image file names, a static link
 * item shared with the sibling pages, and a card model. After ModelsBase resolves the feature
 * flags, initialization removes the SMA link when that model is turned off and loads the documents
 * for the Tax Managed name.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions;

public class TaxManagedBase : ModelsBase
{
    protected const string Name = "Tax Managed";
    protected const string Title = "Tax Managed (Tax Optimized) Models";
    protected const string Route = "/integrityportfolios/wealthsolutions/taxmanaged";

    protected const string
        Description =
            "Developed and managed in partnership with BNY Mellon, Northvale’s Tax Managed model portfolios offer investments based on a client’s preferred return characteristics and risk outcome. Tax Managed models enable you to offer clients fewer restrictions and more flexibility in their investments.";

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
    /// Built only from constants, so sibling classes can read it safely while their own fields
    /// initialize. Sharing this single instance is what lets a sibling page's Remove call match it.
    /// </summary>
    public static readonly PortfolioLinkCardItemModel LinkCardItem = new(Name, Route);

    /// <summary>
    /// A per-instance list linking to Focus, Foundation and SMA. Removing the SMA entry affects
    /// only the current page instance.
    /// </summary>
    protected readonly List<PortfolioLinkCardItemModel> LinkCardItems = new()
    {
        FocusBase.LinkCardItem, FoundationBase.LinkCardItem,
        SmaBase.LinkCardItem
    };

    /// <summary>
    /// Rebuilt on each read, with Name plus a fixed suffix as the heading. The description contains
    /// italic HTML tags.
    /// </summary>
    public static PortfolioCardModel CardModel => new(Name + " (Tax Optimized)",
        "Our Tax Managed model seeks to minimize the tax burden on your client’s investments. Five portfolio options offer clients a range based on their risk tolerance: <i>conservative, moderately conservative, moderate, moderately aggressive,</i> and <i>aggressive.</i>", Image.Tile, Route);

    protected static class Image
    {
        public const string Hero = "BB_Wealth-Solutions_Hero_img-2.jpg";
        public const string Tile = "BB_Wealth-Solutions_Tile-Side_img-2.png";
    }

    protected override async Task OnInitializedAsync()
    {
        // Has to finish before the flag check below. Otherwise IsSmaModelEnabled would still hold
        // its initial true, and the SMA link would never be removed.
        await base.OnInitializedAsync();

        if (!IsSmaModelEnabled) { LinkCardItems.Remove(SmaBase.LinkCardItem); }

        // Loaded only after the flags resolve, with this model's Name as the key passed to
        // GetDocuments.
        Documents = GetDocuments(Name);
    }
}
