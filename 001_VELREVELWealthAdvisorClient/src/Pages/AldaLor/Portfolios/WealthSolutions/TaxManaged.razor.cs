/*
 * Renders the Tax Managed page by building a render tree around PortfolioPageComponent by hand,
 * passing it the document subcategory, images, link cards and documents from inherited members.
 * The body always shows the title as an h5 heading, followed by the description. A further block
 * with a philosophy heading, a five-item bulleted list and a multi-manager section is added only
 * when IsNewContentEnabled is true on that render. Each render reads the flag again, so a change
 * to it followed by a re-render adds or drops that block.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions
{
    /// <summary>
    /// The class name differs from the file name; only the Route attribute decides the URL.
    /// </summary>
    [Route("/integrityportfolios/wealthsolutions/taxmanaged")]
    public class TaxManagedModel : TaxManagedBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Unlike the SoldeNia page, no HeaderText or HeaderImagePosition parameter is passed,
            // so those keep the page component's defaults and the title appears in the body
            // instead.
            builder.OpenComponent<PortfolioPageComponent>(0);
            builder.AddComponentParameter(1, "DocumentSubcategory", Name);
            builder.AddComponentParameter(2, "HeaderImage", Image.Hero);
            builder.AddComponentParameter(3, "TileImage", Image.Tile);
            builder.AddComponentParameter(4, "LinkCardItems", LinkCardItems);
            builder.AddComponentParameter(5, "Documents", Documents);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudText>(7);
                page.AddComponentParameter(8, "Typo", Typo.h5);
                page.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, Title)));
                page.CloseComponent();

                page.OpenComponent<MudText>(12);
                page.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, Description)));
                page.CloseComponent();

                // When false, the body ends after the description. Sequence numbers 15 to 59
                // belong only to this block, so the diff can add or remove it as a unit when the
                // flag flips.
                if (IsNewContentEnabled)
                {
                    page.OpenComponent<MudText>(15);
                    page.AddComponentParameter(16, "Typo", Typo.h5);
                    page.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, "Investment Philosophy")));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(20);
                    page.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22,
                        "The Integrity Wealth Solutions models are built on five core principles that inspire key components of our investment process that delivers value over an economic cycle.")));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(24);
                    // A MudText wraps a raw ul element, and each li holds its own MudText; the
                    // numbering is part of each string, not produced by an ol.
                    page.AddAttribute(25, "ChildContent", (RenderFragment)(list =>
                    {
                        // OpenElement and CloseElement must pair up: each of the five li pairs
                        // closes inside the ul, and the last CloseElement closes the ul itself
                        // before the MudText is closed.
                        list.OpenElement(26, "ul");

                        list.OpenElement(27, "li");
                        list.OpenComponent<MudText>(28);
                        list.AddAttribute(29, "ChildContent", (RenderFragment)(item => item.AddContent(30, "1) Markets are adaptive")));
                        list.CloseComponent();
                        list.CloseElement();

                        list.OpenElement(32, "li");
                        list.OpenComponent<MudText>(33);
                        list.AddAttribute(34, "ChildContent", (RenderFragment)(item => item.AddContent(35, "2) Market inefficiencies exist")));
                        list.CloseComponent();
                        list.CloseElement();

                        list.OpenElement(37, "li");
                        list.OpenComponent<MudText>(38);
                        list.AddAttribute(39, "ChildContent", (RenderFragment)(item => item.AddContent(40, "3) Behavioral biases are pervasive")));
                        list.CloseComponent();
                        list.CloseElement();

                        list.OpenElement(42, "li");
                        list.OpenComponent<MudText>(43);
                        list.AddAttribute(44, "ChildContent", (RenderFragment)(item => item.AddContent(45, "4) Systemic and macro risks matter")));
                        list.CloseComponent();
                        list.CloseElement();

                        list.OpenElement(47, "li");
                        list.OpenComponent<MudText>(48);
                        list.AddAttribute(49, "ChildContent", (RenderFragment)(item => item.AddContent(50, "5) Risk is non-normal and time-varying")));
                        list.CloseComponent();
                        list.CloseElement();

                        list.CloseElement();
                    }));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(52);
                    page.AddComponentParameter(53, "Typo", Typo.h5);
                    page.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, "Multi-Manager Approach")));
                    page.CloseComponent();

                    // The concatenated literals are joined by the compiler into one constant
                    // string.
                    page.OpenComponent<MudText>(57);
                    page.AddAttribute(58, "ChildContent", (RenderFragment)(text => text.AddContent(59,
                        "Every investment in the portfolio is carefully chosen by BNY Mellon for its contribution towards achieving each model’s investment objective. " +
                        "With an open architecture, the portfolios can identify the most relevant products from a universe of investment management firms, " +
                        "looking for attributes such as, high quality organizations, stable management teams, repeatable processes, adaptable portfolios, and consistent performance.")));
                    page.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
