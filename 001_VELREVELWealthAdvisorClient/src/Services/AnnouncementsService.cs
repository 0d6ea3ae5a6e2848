/*
 * Reads and updates announcements as JSON over an injected HttpClient whose base address sets
 * where the relative paths point. The two reads deserialize into AnnouncementDto values, and the
 * update sends the DTO as a PATCH body.
 */
using System.Collections.Generic;
using VELREVEL.WealthAdvisor.Shared.Announcements;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class AnnouncementsService : IAnnouncementsService
{
    private readonly HttpClient _httpClient;

    public AnnouncementsService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<List<AnnouncementDto>> GetAnnouncementsAsync()
    {
        return await _httpClient.GetFromJsonAsync<List<AnnouncementDto>>("");
    }

    /// <summary>
    /// Asks the relative path mine for a single announcement instead of the list. GetFromJsonAsync
    /// throws on a non-success status.
    /// </summary>
    public async Task<AnnouncementDto> GetAnnouncementAsync()
    {
        return await _httpClient.GetFromJsonAsync<AnnouncementDto>("mine");
    }

    public async Task UpdateAnnouncementAsync(AnnouncementDto announcementDto)
    {
        // A failed update throws, so the caller does not report it as saved.
        (await _httpClient.PatchAsJsonAsync("", announcementDto)).EnsureSuccessStatusCode();
    }
}
