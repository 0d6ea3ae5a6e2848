/*
 * Renders the SMA model page directly rather than through PhilosophyModelPage, because its
 * expanded text has a different shape: one heading with two body paragraphs, then a second heading
 * with three bullets. The outer PortfolioPageComponent and the always-shown title and description
 * use the same layout and sequence numbers as the shared builder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions
{
    /// <summary>
    /// The SMA page, made as TaxManagedModel is; the base class supplies the text, LinkCardItems
    /// and Documents.
    /// </summary>
    [Route("/integrityportfolios/wealthsolutions/sma")]
    public class SmaModel : SmaBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PortfolioPageComponent>(0);
            builder.AddComponentParameter(1, "DocumentSubcategory", Name);
            builder.AddComponentParameter(2, "HeaderImage", Image.Hero);
            builder.AddComponentParameter(3, "TileImage", Image.Tile);
            builder.AddComponentParameter(4, "LinkCardItems", LinkCardItems);
            builder.AddComponentParameter(5, "Documents", Documents);
            // The fragment reads the component's properties when it runs, so each render shows
            // their current values.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudText>(7);
                page.AddComponentParameter(8, "Typo", Typo.h5);
                page.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, Title)));
                page.CloseComponent();

                page.OpenComponent<MudText>(12);
                page.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, Description)));
                page.CloseComponent();

                // The longer text shows only with GARVOLIN-432-Expanded-Wealth-Models-Content on.
                if (IsNewContentEnabled)
                {
                    page.OpenComponent<MudText>(15);
                    page.AddComponentParameter(16, "Typo", Typo.h5);
                    page.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, Content1Title)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(20);
                    page.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, Content1Body1)));
                    page.CloseComponent();

                    // Content1Body2 follows Content1Body1 as its own MudText block; both are
                    // plain, encoded text.
                    page.OpenComponent<MudText>(24);
                    page.AddAttribute(25, "ChildContent", (RenderFragment)(text => text.AddContent(26, Content1Body2)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(28);
                    page.AddComponentParameter(29, "Typo", Typo.h5);
                    page.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, Content2Title)));
                    page.CloseComponent();

                    // The bullet list sits inside a MudText's child content, as in
                    // PhilosophyModelPage.
                    page.OpenComponent<MudText>(33);
                    page.AddAttribute(34, "ChildContent", (RenderFragment)(list =>
                    {
                        list.OpenElement(35, "ul");
                        // The bullets carry their own bold lead-in as markup.
                        foreach (var bullet in new[] { Content2Bullet1, Content2Bullet2, Content2Bullet3 })
                        {
                            // The same sequence numbers 36–39 repeat for each bullet, and items
                            // are matched by position since no keys are set.
                            list.OpenElement(36, "li");
                            list.OpenComponent<MudText>(37);
                            // Unlike every other text on the page, the bullet is inserted
                            // unencoded with AddMarkupContent, so its tags render as HTML; the
                            // array fixes three items in this order.
                            list.AddAttribute(38, "ChildContent", (RenderFragment)(item => item.AddMarkupContent(39, bullet)));
                            list.CloseComponent();
                            list.CloseElement();
                        }
                        list.CloseElement();
                    }));
                    page.CloseComponent();
                }
            }));
            // Closes the PortfolioPageComponent opened at sequence 0; every Open above must be
            // matched for the builder's frames to stay balanced.
            builder.CloseComponent();
        }
    }
}
