/*
 * Renders the Strategic Plus portfolio page by placing fixed copy inside a PortfolioPageComponent.
 * That component receives the header text, document subcategory, hero and tile images, link cards
 * and documents as parameters. The body is built from three helpers: AddHeading for h5 titles,
 * AddParagraph for plain MudText blocks, and AddListItem, which nests a paragraph inside an li
 * element. Each helper takes a starting sequence number and derives its remaining frame numbers
 * from it, so callers must leave enough room between starts.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    [Route("/soldenia/portfolios/strategic-plus")]
    public class StrategicPlusPortfolio : StrategicPlusBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PortfolioPageComponent>(0);
            builder.AddComponentParameter(1, "HeaderText", Title);
            builder.AddComponentParameter(2, "DocumentSubcategory", Name);
            builder.AddComponentParameter(3, "HeaderImage", Image.Hero);
            builder.AddComponentParameter(4, "HeaderImagePosition", ObjectPosition.Center);
            builder.AddComponentParameter(5, "TileImage", Image.Tile);
            // LinkCardItems is read statically from the StrategicPlusBase type, while Documents is
            // read from this instance.
            builder.AddComponentParameter(6, "LinkCardItems", StrategicPlusBase.LinkCardItems);
            builder.AddComponentParameter(7, "Documents", this.Documents);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(page =>
            {
                // A heading uses four numbers and a paragraph three, so this heading covers 9 to
                // 12 and the description covers 14 to 16, ahead of the list wrapper at 18.
                AddHeading(page, 9, "Adaptive portfolio management");
                AddParagraph(page, 14, Description);

                page.OpenComponent<MudText>(18);
                page.AddAttribute(19, "ChildContent", (RenderFragment)(text =>
                {
                    text.OpenElement(20, "ul");
                    // The inline margin and disc style set the bullet indentation and marker
                    // directly on the raw ul element, which sits inside a MudText rather than a
                    // MudBlazor list component.
                    text.AddAttribute(21, "style", "margin-left: 26px; list-style-type: disc;");
                    // The two items cover 22 to 25 and 27 to 30, which keeps them clear of the
                    // heading that starts at 32.
                    AddListItem(text, 22, "Participate in positive market returns, relative to the client’s risk tolerance; and");
                    AddListItem(text, 27, "help protect against some principal loss during market corrections.");
                    text.CloseElement();
                }));
                page.CloseComponent();

                AddHeading(page, 32, "80/60 investment performance modeling");
                AddParagraph(page, 37, "The Strategic Plus portfolio is managed to perform at 80 percent of the market’s positive returns and 60 percent of the market’s negative returns for the client’s scored risk tolerance. This approach seeks to avoid the dramatic highs and lows that can come with investing in ETFs and mutual funds.");
                AddHeading(page, 41, "A low-cost ETF core to help reduce overall expenses");
                AddParagraph(page, 46, "By using ETF investments for core positions (including U.S. large-cap, international large-cap, and core bond investments), Strategic Plus portfolios maintain a highly competitive cost structure.");
            }));
            builder.CloseComponent();
        }

        private static void AddHeading(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", Typo.h5);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// With no Typo parameter, the text takes MudText's default style. The text itself goes
        /// into the ChildContent fragment at sequence plus 2, so each paragraph spans three
        /// numbers.
        /// </summary>
        private static void AddParagraph(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 2, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// The li element takes the start number and the nested paragraph takes the next three, so
        /// each list item uses four numbers in all.
        /// </summary>
        private static void AddListItem(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenElement(sequence, "li");
            AddParagraph(builder, sequence + 1, text);
            builder.CloseElement();
        }
    }
}
