using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions
{
    /// <summary>
    /// The Focus page, made as TaxManagedModel is; the base class supplies the text, LinkCardItems
    /// and Documents.
    /// </summary>
    [Route("/integrityportfolios/wealthsolutions/focus")]
    public class FocusModel : FocusBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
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

                // The longer text shows only with GARVOLIN-432-Expanded-Wealth-Models-Content on.
                if (IsNewContentEnabled)
                {
                    page.OpenComponent<MudText>(15);
                    page.AddComponentParameter(16, "Typo", Typo.h5);
                    page.AddAttribute(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, Content1Title)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(20);
                    page.AddAttribute(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, Content1SubText)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(24);
                    page.AddAttribute(25, "ChildContent", (RenderFragment)(list =>
                    {
                        list.OpenElement(26, "ul");
                        foreach (var bullet in new[] { Content1Bullet1, Content1Bullet2, Content1Bullet3, Content1Bullet4, Content1Bullet5 })
                        {
                            list.OpenElement(27, "li");
                            list.OpenComponent<MudText>(28);
                            list.AddAttribute(29, "ChildContent", (RenderFragment)(item => item.AddContent(30, bullet)));
                            list.CloseComponent();
                            list.CloseElement();
                        }
                        list.CloseElement();
                    }));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(32);
                    page.AddComponentParameter(33, "Typo", Typo.h5);
                    page.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddContent(35, Content2Title)));
                    page.CloseComponent();

                    page.OpenComponent<MudText>(37);
                    page.AddAttribute(38, "ChildContent", (RenderFragment)(text => text.AddContent(39, Content2Body)));
                    page.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
    }
}
