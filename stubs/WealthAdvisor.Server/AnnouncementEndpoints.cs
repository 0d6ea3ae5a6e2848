// Stand-in for the portal's backend (not part of this project): the two announcements, one for
// IAS advisors and one for everybody else.
using System.Security.Claims;
using VELREVEL.WealthAdvisor.Shared.Announcements;

namespace WealthAdvisor.Server;

public static class AnnouncementEndpoints
{
    public static void MapAnnouncementEndpoints(this IEndpointRouteBuilder app)
    {
        var announcements = app.MapGroup("/api/announcements").RequireAuthorization();

        announcements.MapGet("/", (Store store) =>
        {
            lock (store.Sync)
            {
                return store.State<List<AnnouncementDto>>("announcements").ToList();
            }
        });

        // The signed-in user's announcement, chosen by the IAS-advisor role.
        announcements.MapGet("/mine", (ClaimsPrincipal caller, Store store) =>
        {
            var isIasAdvisor = caller.IsInRole("IASAdvisor");
            lock (store.Sync)
            {
                var mine = store.State<List<AnnouncementDto>>("announcements").FirstOrDefault(a => a.IsForIasAdvisors == isIasAdvisor);
                return mine is null ? Results.NotFound() : Results.Ok(mine);
            }
        });

        // Replaces the announcement for the same audience and stamps the time of the change.
        announcements.MapPatch("/", (AnnouncementDto changed, Store store, TimeProvider clock) =>
        {
            lock (store.Sync)
            {
                var all = store.State<List<AnnouncementDto>>("announcements");
                all.RemoveAll(a => a.IsForIasAdvisors == changed.IsForIasAdvisors);
                changed.LastUpdatedTimestamp = clock.GetLocalNow().DateTime;
                all.Add(changed);
                return Results.Ok(changed);
            }
        });
    }
}
