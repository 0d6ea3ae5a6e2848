/*
 * Tests the announcements feature through rendered components: an admin edits and saves an
 * announcement, which then appears in the host's shared store and in a fresh render; a signed-out
 * update raises an HTTP error; the dashboard shows the text meant for each kind of user; and the
 * menu link shows only for the admin with the feature flag on. Each test signs in through Host
 * before rendering, so the components load data for that user.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using VELREVEL.WealthAdvisor.Client.Announcements;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;
using VELREVEL.WealthAdvisor.Shared.Announcements;

namespace VELREVEL.WealthAdvisor.Tests;

public class AnnouncementTests : PortalContext
{
    [Fact]
    public async Task An_edited_announcement_is_saved_and_shown_after_a_reload()
    {
        await Host.SignInAsync(PortalHost.Admin);
        // MudBlazor popovers need a provider in the render tree, so it is rendered before the
        // page.
        Render<MudPopoverProvider>();
        var page = Render<ManageAnnouncement>();

        var editor = page.WaitForElement("textarea");
        editor.Input("<p>Markets close early on Friday.</p>");
        page.Find("input").Input("images/friday.png");
        // Waits until the preview beside the timestamp shows the typed text, so the save sends the
        // edited values.
        page.WaitForAssertion(() => Assert.Contains("Markets close early on Friday.", page.Find("#last-updated-timestamp").ParentElement!.InnerHtml));
        page.FindAll("button").Single(b => b.TextContent.Contains("Save Changes")).Click();

        page.WaitForAssertion(() =>
        {
            // The store's state is read under its Sync lock so the list is not read mid-update.
            lock (Host.Store.Sync)
            {
                // Single fails on zero or several matches, so exactly one announcement for IAS
                // advisors must exist.
                var saved = Host.Store.State<List<AnnouncementDto>>("announcements").Single(a => a.IsForIasAdvisors);
                // Only the date part of the timestamp is compared, since the time of the save
                // varies.
                Assert.Equal(("<p>Markets close early on Friday.</p>", "images/friday.png", DateTime.Today), (saved.AnnouncementHtml, saved.ImageUrl, saved.LastUpdatedTimestamp.Date));
            }
        });
        // A new component instance loads from the store, so this checks the saved data, not the
        // first page's state.
        var reloaded = Render<ManageAnnouncement>();
        // The textarea's content may render as a value attribute or as text, so both are accepted.
        reloaded.WaitForAssertion(() => Assert.Equal("<p>Markets close early on Friday.</p>", reloaded.Find("textarea").GetAttribute("value") ?? reloaded.Find("textarea").TextContent));
    }

    [Fact]
    public async Task An_update_the_server_refuses_is_an_error_not_a_save()
    {
        // Signed out, so the server refuses the change.
        await Assert.ThrowsAsync<HttpRequestException>(() =>
            Services.GetRequiredService<IAnnouncementsService>().UpdateAnnouncementAsync(new AnnouncementDto { AnnouncementHtml = "<p>Draft</p>" }));
    }

    [Theory]
    [InlineData(PortalHost.IasAdvisor, "Quarterly model reviews are open.", true)]
    [InlineData(PortalHost.Advisor, "The new service request forms are live.", false)]
    public async Task The_dashboard_shows_the_announcement_meant_for_the_user(string userId, string text, bool hasImage)
    {
        await Host.SignInAsync(userId);

        var announcement = Render<Announcement>();

        announcement.WaitForAssertion(() => Assert.Contains(text, announcement.Markup));
        Assert.Contains("Last Updated", announcement.Find("#last-updated-timestamp").TextContent);
        Assert.Equal(hasImage, announcement.FindAll("img[alt=Announcement]").Count == 1);
    }

    [Theory]
    [InlineData(PortalHost.Admin, true, true)]
    [InlineData(PortalHost.Admin, false, false)]
    [InlineData(PortalHost.IasAdvisor, true, false)]
    public async Task The_menu_offers_announcements_only_to_super_admins_with_the_flag_on(string userId, bool flagOn, bool shown)
    {
        Host.SetFlag("GARVOLIN-577-Announcements", flagOn);
        await Host.SignInAsync(userId);

        var menu = Render<AnnouncementsMenu>();

        // The IAS advisor case has the flag on yet still expects no link.
        menu.WaitForAssertion(() => Assert.Equal(shown, menu.FindAll("a[href='/announcements']").Count == 1));
    }
}
