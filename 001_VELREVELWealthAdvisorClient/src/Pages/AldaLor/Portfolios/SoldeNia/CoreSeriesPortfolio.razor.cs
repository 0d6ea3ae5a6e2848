/*
 * Renders the Core Series page in code instead of Razor markup: it opens a PortfolioPageComponent,
 * passes it the header text, images, link cards and documents from CoreSeriesBase, and supplies
 * body text as its ChildContent. Documents is read when the render tree is built, so it carries
 * whatever value the inherited OnInitializedAsync has assigned by that render. The body is six
 * MudText blocks that alternate h5 headings with plain paragraphs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    /// <summary>
    /// This matches CoreSeriesBase.Route, which the link and page cards point to; change both
    /// together or those cards lead nowhere.
    /// </summary>
    [Route("/soldenia/portfolios/core-series")]
    public class CoreSeriesPortfolio : CoreSeriesBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each call site keeps its own constant sequence number, which lets the renderer's
            // diff match frames across renders; gaps in the numbering do not matter.
            builder.OpenComponent<PortfolioPageComponent>(0);
            builder.AddComponentParameter(1, "HeaderText", Title);
            builder.AddComponentParameter(2, "DocumentSubcategory", Name);
            builder.AddComponentParameter(3, "HeaderImage", Image.Hero);
            // Of the pages here only this one sets a header image position; ObjectPosition.Top
            // anchors the hero image at its top edge.
            builder.AddComponentParameter(4, "HeaderImagePosition", ObjectPosition.Top);
            builder.AddComponentParameter(5, "TileImage", Image.Tile);
            builder.AddComponentParameter(6, "LinkCardItems", CoreSeriesBase.LinkCardItems);
            builder.AddComponentParameter(7, "Documents", Documents);
            // ChildContent is the page component's body slot; the lambda's builder, page, writes
            // the six text blocks in the order shown.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudText>(9);
                page.AddComponentParameter(10, "Typo", Typo.h5);
                page.AddAttribute(11, "ChildContent", (RenderFragment)(text => text.AddContent(12,
                    "Your globally diversified, all-in-one core portfolios")));
                page.CloseComponent();

                page.OpenComponent<MudText>(14);
                page.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, Description)));
                page.CloseComponent();

                page.OpenComponent<MudText>(18);
                page.AddComponentParameter(19, "Typo", Typo.h5);
                page.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, "Powered by Aladdin")));
                page.CloseComponent();

                page.OpenComponent<MudText>(23);
                page.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25,
                    "Aladdin is at the cutting edge of financial industry insights and technology, and sits at the heart of everything BlackRock does. " +
                    "Aladdin helps ensure that clients’ exposure to risk is deliberate, and that risks are diversified and appropriately scaled. " +
                    "While Aladdin has traditionally been used by institutions, governments, and central banks, they have made significant investments " +
                    "to bring the power of the platform to individual client portfolios.")));
                page.CloseComponent();

                page.OpenComponent<MudText>(27);
                page.AddComponentParameter(28, "Typo", Typo.h5);
                page.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Low-cost ETFs")));
                page.CloseComponent();

                page.OpenComponent<MudText>(32);
                page.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34,
                    "Core Series portfolios invest primarily ETFs. The ETF positions allow the portfolio to be managed for a low overall " +
                    "internal expense cost for the clients (usually between .10 percent and .20 percent). " +
                    "The Core Series models are 100 percent invested at all times.")));
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
