using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions
{
    /// <summary>
    /// The Foundation page, made as TaxManagedModel is; the base class supplies the text, LinkCardItems
    /// and Documents.
    /// </summary>
    [Route("/integrityportfolios/wealthsolutions/foundation")]
    public class FoundationModel : FoundationBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) =>
            PhilosophyModelPage.Build(builder, Name, Image.Hero, Image.Tile, LinkCardItems, Documents, IsNewContentEnabled,
                Title, Description, Content1Title, Content1SubText,
                [Content1Bullet1, Content1Bullet2, Content1Bullet3, Content1Bullet4, Content1Bullet5], Content2Title, Content2Body);
    }
}
