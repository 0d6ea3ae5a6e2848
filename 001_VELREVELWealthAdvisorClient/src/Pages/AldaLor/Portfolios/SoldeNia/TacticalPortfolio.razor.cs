/*
 * Renders the Tactical portfolio page using the same PortfolioPageComponent shell as the Strategic
 * Plus page, filled with an h5 heading, a section title and a run of fixed paragraphs.
 * BuildRenderTree passes the title, name, images, link cards and documents as component
 * parameters. It then builds the body through AddHeading and AddParagraph. Both helpers take a
 * starting sequence number and derive the rest from it, so the start numbers chosen here decide
 * whether blocks collide.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System.ComponentModel;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    [Route("/soldenia/portfolios/tactical")]
    public class TacticalPortfolio : TacticalBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PortfolioPageComponent>(0);
            // Parameter names are plain strings, matched to PortfolioPageComponent's properties
            // only when it renders. Renaming one of that component's parameters is therefore not
            // caught at compile time.
            builder.AddComponentParameter(1, "HeaderText", Title);
            builder.AddComponentParameter(2, "DocumentSubcategory", Name);
            builder.AddComponentParameter(3, "HeaderImage", Image.Hero);
            builder.AddComponentParameter(4, "HeaderImagePosition", ObjectPosition.Center);
            builder.AddComponentParameter(5, "TileImage", Image.Tile);
            builder.AddComponentParameter(6, "LinkCardItems", TacticalBase.LinkCardItems);
            builder.AddComponentParameter(7, "Documents", this.Documents);
            // The body is passed as ChildContent, so PortfolioPageComponent decides where it
            // appears relative to the header and the link cards.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(page =>
            {
                // Each start number clears the block before it. AddHeading uses four numbers and
                // AddParagraph uses three, so 9, 14, 18, 23, 27, 31 and 34 never overlap.
                AddHeading(page, 9, "Tactical Growth Portfolio Management");
                AddParagraph(page, 14, Description);
                AddHeading(page, 18, "Tactical Growth Portfolio Characteristics");
                AddParagraph(page, 23, "The Strategic Plus Tactical Growth portfolio has an active equity approach. Our portfolio manager seeks high-quality ETFs and Stocks with above-average earnings per share growth that are trading at a reasonable long-term earnings potential.");
                AddParagraph(page, 27, "A traditional buy-and-hold approach can potentially expose assets to unwarranted risks. By understanding risk-reward relationships and monitoring investment behavior proxies, we can adjust portfolios accordingly. We evaluate macro- and micro-economic trends, the global interest rate environment and changes in investor risk perception.");
                AddParagraph(page, 31, "Core Series portfolios invest primarily ETFs. The ETF positions allow the portfolio to be managed for a low overall internal expense cost for the clients (usually between .10 percent and .20 percent). The Core Series models are 100 percent invested at all times.");
                AddParagraph(page, 34, "In varying market conditions, this portfolio may hold as much as 98 percent in global equities or as much as 50 percent in cash. This strategy strives to outperform a 90 percent equity/10 percent fixed income benchmark over the course of a full market cycle.");
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits an h5 MudText in four numbered steps: the component takes the start number, the
        /// Typo parameter the next, the ChildContent fragment the next, and the text inside that
        /// fragment the last.
        /// </summary>
        private static void AddHeading(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", Typo.h5);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Works like AddHeading but sets no Typo parameter, so it spans three numbers and the text
        /// uses MudText's default style.
        /// </summary>
        private static void AddParagraph(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 2, text)));
            builder.CloseComponent();
        }
    }
}
