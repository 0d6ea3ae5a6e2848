/*
 * Page at /announcements that loads the announcements once on initialization and shows two editors
 * in tabs. One editor gets the announcement flagged for IAS advisors and the other gets the one
 * that is not. The two lookup properties run against the loaded list on every render, so they
 * return null until loading finishes, and the editors render empty until then. The editors receive
 * objects from that list itself, so their edits change the page's list in place.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared.Announcements;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Announcements;

[Route("/announcements")]
public class ManageAnnouncement : ComponentBase
{
    [Inject]
    private IAnnouncementsService AnnouncementsService { get; set; } = null!;

    /// <summary>
    /// Starts as an empty list rather than null so the lookups below can run during the first
    /// render, before OnInitializedAsync has completed.
    /// </summary>
    private List<AnnouncementDto> Announcements { get; set; } = new();
    
    /// <summary>
    /// SingleOrDefault returns null when no announcement matches and throws
    /// InvalidOperationException when two or more do, so the data must hold at most one
    /// announcement for each flag value.
    /// </summary>
    AnnouncementDto? IasAdvisorAnnouncement => Announcements.SingleOrDefault(x => x.IsForIasAdvisors);
    AnnouncementDto? NonIasAdvisorAnnouncement => Announcements.SingleOrDefault(x => !x.IsForIasAdvisors);

    /// <summary>
    /// Fetched once per component instance. The framework renders again after the await completes,
    /// which is when the tabs fill in.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        Announcements = await AnnouncementsService.GetAnnouncementsAsync();
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "container-fluid");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "row");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "col-12");
        __builder.OpenComponent<global::MudBlazor.MudStack>(6);
        __builder.AddComponentParameter(7, "Class", "col-12");
        __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudText>(9);
            __builder2.AddComponentParameter(10, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h5));
            __builder2.AddComponentParameter(11, "Style", "font-size: 1.75rem; font-weight: bold;");
            __builder2.AddAttribute(12, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(13, "Announcements");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(14, "\n\n                ");
            __builder2.OpenComponent<global::MudBlazor.MudText>(15);
            __builder2.AddComponentParameter(16, "Class", "pb-4");
            __builder2.AddComponentParameter(17, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h5));
            __builder2.AddComponentParameter(18, "Style", "font-size: 1rem;");
            __builder2.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(20, "Click on either \"IAS Advisor Announcements\" or \"Non IAS Advisor User Announcement\" tabs to edit whichever announcement you're targeting.");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(21, "\n\n                ");
            __builder2.OpenComponent<global::MudBlazor.MudTabs>(22);
            __builder2.AddComponentParameter(23, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
            __builder2.AddComponentParameter(24, "Rounded", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddComponentParameter(25, "ApplyEffectsToContainer", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddComponentParameter(26, "PanelClass", "pa-6");
            __builder2.AddAttribute(27, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                // The IAS editor is added first, so its tab comes first in the tab strip.
                __builder3.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Announcements.AnnouncementEditor>(28);
                __builder3.AddComponentParameter(29, "Announcement", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::VELREVEL.WealthAdvisor.Shared.Announcements.AnnouncementDto>(IasAdvisorAnnouncement));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(30, "\n                    ");
                __builder3.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Announcements.AnnouncementEditor>(31);
                __builder3.AddComponentParameter(32, "Announcement", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::VELREVEL.WealthAdvisor.Shared.Announcements.AnnouncementDto>(NonIasAdvisorAnnouncement));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
