/*
 * Asynchronous access to announcements: fetch one, fetch all, or update one from its transfer
 * object.
 */
using VELREVEL.WealthAdvisor.Shared.Announcements;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IAnnouncementsService
{
    Task<AnnouncementDto> GetAnnouncementAsync();
    Task<List<AnnouncementDto>> GetAnnouncementsAsync();
    Task UpdateAnnouncementAsync(AnnouncementDto announcementDto);
}
