/*
 * Carries one announcement's HTML body, image URL and last-updated time, plus the IsForIasAdvisors
 * flag.
 */
namespace VELREVEL.WealthAdvisor.Shared.Announcements;

public class AnnouncementDto
{
    public bool IsForIasAdvisors { get; set; }
    public string AnnouncementHtml { get; set; }
    public string ImageUrl { get; set; }
    public DateTime LastUpdatedTimestamp { get; set; }
}
