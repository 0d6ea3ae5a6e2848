/*
 * Renders a model page whose text is a philosophy and a manager approach. FocusModel passes its
 * inherited text, images, cards, documents and flag to PhilosophyModelPage.Build, which writes the
 * render tree. Build wraps everything in a PortfolioPageComponent and hands it a child-content
 * fragment. The title and description always render; the two headed sections and the bullet list
 * render only when the flag argument is true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions
{
    /// <summary>
    /// The Focus page, made as TaxManagedModel is; the base class supplies the text, LinkCardItems
    /// and Documents.
    /// </summary>
    [Route("/integrityportfolios/wealthsolutions/focus")]
    public class FocusModel : FocusBase
    {
        /// <summary>
        /// The five bullet properties go in as one array, in this order; Build renders one list
        /// item per element, so the array alone sets how many principles appear and in what order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) =>
            PhilosophyModelPage.Build(builder, Name, Image.Hero, Image.Tile, LinkCardItems, Documents, IsNewContentEnabled,
                Title, Description, Content1Title, Content1SubText,
                [Content1Bullet1, Content1Bullet2, Content1Bullet3, Content1Bullet4, Content1Bullet5], Content2Title, Content2Body);
    }

    /// <summary>
    /// The page of a model whose text is its investment philosophy (five principles) and its
    /// manager approach: Focus and Foundation. The longer text shows only with
    /// GARVOLIN-432-Expanded-Wealth-Models-Content on.
    /// </summary>
    internal static class PhilosophyModelPage
    {
        /// <summary>
        /// Every text argument is written with AddContent, so it is HTML-encoded and any tags in it
        /// show as literal text.
        /// </summary>
        public static void Build(RenderTreeBuilder builder, string name, string heroImage, string tileImage,
            List<PortfolioLinkCardItemModel> linkCardItems, List<FormDocument> documents, bool showNewContent,
            string title, string description, string content1Title, string content1SubText, string[] content1Bullets,
            string content2Title, string content2Body)
        {
            // Sequence numbers are fixed literals per call site because the renderer's diff
            // matches frames by them across renders; gaps such as 11 or 19 are harmless.
            builder.OpenComponent<PortfolioPageComponent>(0);
            builder.AddComponentParameter(1, "DocumentSubcategory", name);
            builder.AddComponentParameter(2, "HeaderImage", heroImage);
            builder.AddComponentParameter(3, "TileImage", tileImage);
            builder.AddComponentParameter(4, "LinkCardItems", linkCardItems);
            builder.AddComponentParameter(5, "Documents", documents);
            // The fragment closes over Build's arguments and runs when PortfolioPageComponent
            // renders its child content, not during Build itself.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudText>(7);
                page.AddComponentParameter(8, "Typo", Typo.h5);
                page.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, title)));
                page.CloseComponent();

                page.OpenComponent<MudText>(12);
                page.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(14, description)));
                page.CloseComponent();

                // When false, only the title and description render and the remaining text
                // arguments go unused.
                if (showNewContent)
                {
                    page.OpenComponent<MudText>(15);
                    page.AddComponentParameter(16, "Typo", Typo.h5);
                    page.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, content1Title)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(20);
                    page.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, content1SubText)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(24);
                    page.AddAttribute(25, "ChildContent", (RenderFragment)(list =>
                    {
                        list.OpenElement(26, "ul");
                        // Every pass emits the same sequence numbers 27–30; with no keys set, the
                        // diff matches list items by position.
                        foreach (var bullet in content1Bullets)
                        {
                            list.OpenElement(27, "li");
                            list.OpenComponent<MudText>(28);
                            // foreach gives each pass its own bullet variable, so every item's
                            // fragment keeps its own text.
                            list.AddAttribute(29, "ChildContent", (RenderFragment)(item => item.AddContent(30, bullet)));
                            list.CloseComponent();
                            list.CloseElement();
                        }
                        list.CloseElement();
                    }));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(32);
                    page.AddComponentParameter(33, "Typo", Typo.h5);
                    page.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, content2Title)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(37);
                    page.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, content2Body)));
                    page.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
