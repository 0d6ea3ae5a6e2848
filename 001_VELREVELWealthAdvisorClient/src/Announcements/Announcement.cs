/*
 * Fetches the current announcement from IAnnouncementsService once, when the component
 * initializes, and hands it to AnnouncementDisplay as its AnnouncementDto parameter.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared.Announcements;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Client.Announcements
{
    public class Announcement : ComponentBase
    {
        [Inject] IAnnouncementsService AnnouncementService { get; set; }
        AnnouncementDto AnnouncementDto { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AnnouncementDisplay>(0);
            builder.AddComponentParameter(1, "AnnouncementDto", AnnouncementDto);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Blazor renders once when this await yields, so AnnouncementDisplay can first receive
            // a null AnnouncementDto and is rendered again with the result once the call
            // completes.
            AnnouncementDto = await AnnouncementService.GetAnnouncementAsync();
        }
    }
}
