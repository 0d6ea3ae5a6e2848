/*
 * Renders a portfolio landing page as a hand-built Blazor render tree. The page has an optional
 * bold heading, a wide header image, and a two-column grid with the caller's ChildContent on the
 * left and link cards plus a tile image on the right. It ends with a wrapping row holding one
 * document tile per entry in Documents. All content comes from the parameters: the component keeps
 * no state of its own and reads them again on every render.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios;

/// <summary>
/// The parent markup sets these parameters. The list parameters default to empty lists, so when the
/// parent leaves Documents out, the document loop renders nothing instead of iterating a null list.
/// </summary>
public class PortfolioPageComponent : ComponentBase
{
    [Parameter]
    public string HeaderText { get; set; } = string.Empty;

    [Parameter]
    public string DocumentSubcategory { get; set; }

    [Parameter]
    public string HeaderImage { get; set; }

    [Parameter]
    public ObjectPosition HeaderImagePosition { get; set; }

    /// <summary>
    /// Cover is the default fit, so a caller that passes only HeaderImage gets an image cropped to
    /// fill the fixed 400-pixel height.
    /// </summary>
    [Parameter]
    public ObjectFit HeaderImageFit { get; set; } = ObjectFit.Cover;

    [Parameter]
    public string TileImage { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public List<PortfolioLinkCardItemModel> LinkCardItems { get; set; } = new();

    [Parameter]
    public List<FormDocument> Documents { get; set; } = new();

    /// <summary>
    /// Each sequence number belongs to a position in the source, not to an item. Blazor's diff
    /// matches frames by these numbers, so renumbering, or reusing a number for a different
    /// element, makes it rebuild that part of the page instead of updating it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The style block is emitted first, at sequence 0, and makes every h5 inside a
        // mud-container bold, which is where the HeaderText heading gets its weight.
        builder.AddMarkupContent(0, "<style>\n    .mud-container .mud-typography-h5 {\n        font-weight: bold;\n    }\n</style>\n\n");
        builder.OpenComponent<MudContainer>(1);
        builder.AddComponentParameter(2, "MaxWidth", MaxWidth.Medium);
        builder.AddComponentParameter(3, "Class", "px-3");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<MudStack>(5);
            container.AddAttribute(6, "ChildContent", (RenderFragment)(page =>
            {
                // A null or empty HeaderText skips the heading, but the image alt text below still
                // concatenates it, so an empty header gives the alt text " Background Image".
                if (!string.IsNullOrEmpty(HeaderText))
                {
                    page.OpenComponent<MudText>(7);
                    page.AddComponentParameter(8, "Typo", Typo.h5);
                    page.AddAttribute(9, "ChildContent", (RenderFragment)(text =>
                    {
                        text.AddContent(10, HeaderText);
                    }));
                    page.CloseComponent();
                }

                page.OpenComponent<MudImage>(11);
                // The file name is appended to a fixed asset folder. A null HeaderImage
                // concatenates as empty, leaving only the folder path as the source.
                page.AddComponentParameter(12, "Src", "https://assets.example/sites/aldalor/images/" + HeaderImage);
                page.AddComponentParameter(13, "Alt", HeaderText + " Background Image");
                page.AddComponentParameter(14, "ObjectPosition", HeaderImagePosition);
                page.AddComponentParameter(15, "ObjectFit", HeaderImageFit);
                page.AddComponentParameter(16, "Class", "rounded");
                page.AddComponentParameter(17, "Height", 400);
                page.CloseComponent();
                page.AddMarkupContent(18, "\n        ");

                page.OpenComponent<MudGrid>(19);
                page.AddAttribute(20, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(21);
                    // MudBlazor uses a 12-column grid. xs 12 stacks both columns at full width on
                    // small screens, while lg 8 here and lg 4 below split large screens into two
                    // thirds and one third.
                    grid.AddComponentParameter(22, "xs", 12);
                    grid.AddComponentParameter(23, "lg", 8);
                    grid.AddAttribute(24, "ChildContent", (RenderFragment)(mainItem =>
                    {
                        mainItem.OpenComponent<MudStack>(25);
                        mainItem.AddAttribute(26, "ChildContent", (RenderFragment)(mainStack =>
                        {
                            mainStack.AddContent(27, ChildContent);
                        }));
                        mainItem.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(28, "\n            ");

                    grid.OpenComponent<MudItem>(29);
                    grid.AddComponentParameter(30, "xs", 12);
                    grid.AddComponentParameter(31, "lg", 4);
                    grid.AddAttribute(32, "ChildContent", (RenderFragment)(sideItem =>
                    {
                        sideItem.OpenComponent<MudStack>(33);
                        sideItem.AddComponentParameter(34, "AlignItems", AlignItems.Center);
                        sideItem.AddAttribute(35, "ChildContent", (RenderFragment)(sideStack =>
                        {
                            // The link cards come first in the centered side stack, above a tile
                            // image fixed at 290 pixels wide.
                            sideStack.OpenComponent<PortfolioLinkCard>(36);
                            sideStack.AddComponentParameter(37, "Items", LinkCardItems);
                            sideStack.CloseComponent();
                            sideStack.AddMarkupContent(38, "\n                    ");
                            sideStack.OpenComponent<MudImage>(39);
                            sideStack.AddComponentParameter(40, "Src", "https://assets.example/sites/aldalor/images/" + TileImage);
                            sideStack.AddComponentParameter(41, "Alt", HeaderText);
                            sideStack.AddComponentParameter(42, "Class", "rounded");
                            sideStack.AddComponentParameter(43, "Width", 290);
                            sideStack.CloseComponent();
                        }));
                        sideItem.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                page.CloseComponent();
                page.AddMarkupContent(44, "\n        ");

                page.OpenComponent<MudStack>(45);
                page.AddComponentParameter(46, "Row", true);
                page.AddComponentParameter(47, "Class", "flex-wrap pl-0 pt-4 pb-4");
                page.AddAttribute(48, "ChildContent", (RenderFragment)(documentRow =>
                {
                    // Every document reuses sequence 49. With no key, the diff pairs tiles by
                    // position, so reordering Documents passes new items to the existing tiles in
                    // place instead of moving them.
                    foreach (var d in this.Documents)
                    {
                        documentRow.OpenComponent<VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Documents.ZenvevelDocument>(49);
                        documentRow.AddComponentParameter(50, "Item", d);
                        documentRow.AddComponentParameter(51, "Width", "300px");
                        documentRow.CloseComponent();
                    }
                }));
                page.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
