/*
 * Renders the portfolio overview page as a padded vertical stack holding a title block and a
 * responsive grid of three portfolio cards. BuildRenderTree sets the layout and sends each text
 * line to AddText and each card to AddCard. Each call gets a starting sequence number, and the
 * helper derives the rest of its frame numbers from that start. The card contents come from the
 * static CardModel values on the three portfolio base types.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    [Route("/soldenia/portfolios")]
    public class SoldeNiaPortfolios : PortfoliosBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Class", "pa-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudStack>(3);
                stack.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
                {
                    // AddText uses four numbers from its start, so 5 covers 5 to 8 and 10 covers
                    // 10 to 13. Both stay below the grid's 15 and 16.
                    AddText(header, 5, Typo.h4, PortfoliosTitle);
                    AddText(header, 10, Typo.subtitle1, PortfoliosDescription);
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudGrid>(15);
                stack.AddAttribute(16, "ChildContent", (RenderFragment)(grid =>
                {
                    // AddCard uses six numbers: 17 to 22, 25 to 30 and 33 to 38. Gaps of eight
                    // keep the blocks apart, and the cards appear in this order.
                    AddCard(grid, 17, CoreSeriesBase.CardModel);
                    AddCard(grid, 25, StrategicPlusBase.CardModel);
                    AddCard(grid, 33, TacticalBase.CardModel);
                }));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string text)
        {
            builder.OpenComponent<MudText>(sequence);
            builder.AddComponentParameter(sequence + 1, "Typo", typo);
            builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 3, text)));
            builder.CloseComponent();
        }

        private static void AddCard(RenderTreeBuilder builder, int sequence, PortfolioCardModel model)
        {
            builder.OpenComponent<MudItem>(sequence);
            // On MudBlazor's twelve-column grid these spans give one card per row at small widths,
            // two at medium widths and three at large widths.
            builder.AddComponentParameter(sequence + 1, "sm", 12);
            builder.AddComponentParameter(sequence + 2, "md", 6);
            builder.AddComponentParameter(sequence + 3, "lg", 4);
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<PortfolioCard>(sequence + 5);
                item.AddComponentParameter(sequence + 6, "Model", model);
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
