/*
 * Renders one announcement as a full-width dashboard card that holds its HTML body and an optional
 * image side by side. Nothing is drawn when the announcement is null, or when both the HTML and
 * the image URL are blank or whitespace. The two width properties split MudBlazor's twelve-column
 * grid: a column shrinks only when the other part is present, so two columns share one row and a
 * lone column fills it. The last-updated date is printed under the HTML body, so it appears only
 * when there is HTML.
 */
using VELREVEL.WealthAdvisor.Shared.Announcements;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Announcements;

public class AnnouncementDisplay : ComponentBase
{
    /// <summary>
    /// Marked as required for the editor tooling, but a parent may still pass null; the render
    /// method checks for that before any width property reads it.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public AnnouncementDto AnnouncementDto { get; set; } = null!;
    
    /// <summary>
    /// Width of the HTML column: 7 when an image URL is present, otherwise 12. With both parts
    /// present the widths are 7 and 5, which add up to exactly 12.
    /// </summary>
    int HtmlColumnWidth
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(AnnouncementDto.ImageUrl))
            {
                return 7;
            }

            return 12;
        }
    }
    
    /// <summary>
    /// Width of the image column: 5 when HTML is present, otherwise 12, so an image on its own
    /// spans the whole row.
    /// </summary>
    int ImageColumnWidth
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(AnnouncementDto.AnnouncementHtml))
            {
                return 5;
            }

            return 12;
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (this.AnnouncementDto is not null)
        {
            // Whitespace-only values count as absent here and below, the same test the width
            // properties use, so a column is never sized for content that isn't drawn.
            if (!string.IsNullOrWhiteSpace(AnnouncementDto.AnnouncementHtml) || !string.IsNullOrWhiteSpace(AnnouncementDto.ImageUrl))
            {
            __builder.OpenComponent<global::MudBlazor.MudItem>(0);
            __builder.AddComponentParameter(1, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
            __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Layout.DashboardGroup>(3);
                __builder2.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudGrid>(5);
                    __builder3.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    if (!string.IsNullOrWhiteSpace(AnnouncementDto.AnnouncementHtml))
                    {
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(7);
                        __builder4.AddComponentParameter(8, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(HtmlColumnWidth));
                        __builder4.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(10, "div");
                            __builder5.AddAttribute(11, "class", "m-3");
                            // The HTML string is cast to MarkupString so it is inserted as markup
                            // instead of being escaped as text.
                            __builder5.AddContent(12, (MarkupString)(AnnouncementDto.AnnouncementHtml));
                            __builder5.AddMarkupContent(13, "\n\n                                ");
                            __builder5.OpenElement(14, "div");
                            __builder5.AddAttribute(15, "class", "mt-3");
                            __builder5.AddAttribute(16, "id", "last-updated-timestamp");
                            __builder5.OpenElement(17, "i");
                            __builder5.AddContent(18, "Last Updated ");
                            // ToShortDateString formats with the current culture, so the date's
                            // layout follows the culture settings in effect.
                            __builder5.AddContent(19, AnnouncementDto.LastUpdatedTimestamp.ToShortDateString());
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                        }));
                        __builder4.CloseComponent();
                    }

                    if (!string.IsNullOrWhiteSpace(AnnouncementDto.ImageUrl))
                    {
                        __builder4.OpenComponent<global::MudBlazor.MudItem>(20);
                        __builder4.AddComponentParameter(21, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(ImageColumnWidth));
                        __builder4.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(23, "div");
                            __builder5.AddAttribute(24, "class", "m-3");
                            __builder5.OpenElement(25, "img");
                            // The mw-100 class caps the image at its column's width, so a wide
                            // image scales down instead of overflowing the card.
                            __builder5.AddAttribute(26, "class", "mw-100");
                            __builder5.AddAttribute(27, "alt", "Announcement");
                            __builder5.AddAttribute(28, "src", AnnouncementDto.ImageUrl);
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                        }));
                        __builder4.CloseComponent();
                    }
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            }
        }
    }
}
