/*
 * Drives the user-management page with bUnit against the host's in-memory user store. Each test
 * signs in as an admin and renders the page inside a Telerik root next to a toast host, then waits
 * until grid rows show and no window is open. Actions go through helpers that find and click
 * inside the renderer's dispatcher. Assertions check both the rendered grid markup and the store,
 * which is read under its Sync lock. The last test calls the DTO conversion directly, without
 * rendering.
 */
using AngleSharp.Dom;
using Blazored.Toast;
using Bunit;
using Telerik.Blazor.Components;
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Client.Pages.Users;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using WealthAdvisor.Server;

namespace VELREVEL.WealthAdvisor.Tests;

/// <summary>The user-management page as the program joins it, against the stand-in's users.</summary>
public class UserManagementTests : PortalContext
{
    /// <summary>
    /// Upper bound for each WaitForAssertion, which retries its assertion until it passes or this
    /// time runs out.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
    /// <summary>
    /// Provider id that forms the ids of the SSO inputs in the user window, e.g. the id followed by
    /// "RepCodes"; when that input appears, the window has loaded.
    /// </summary>
    private const string Pershing = "f282c1b4-a10c-47c2-9108-3127dc157943";

    /// <summary>
    /// Set by OpenPageAsync; a test must call it before using either field.
    /// </summary>
    private IRenderedComponent<BlazoredToasts> _toasts = null!;
    private IRenderedComponent<TelerikRootComponent> _page = null!;

    private async Task OpenPageAsync()
    {
        await Host.SignInAsync(PortalHost.Admin);
        _toasts = Render<BlazoredToasts>();
        _page = Render<TelerikRootComponent>(p => p.AddChildContent<GARVOLINUserManagementPage>());
        // The page counts as ready once at least one row has a user-grid button and no k-window is
        // open, so tests never act while a dialog is pending.
        _page.WaitForAssertion(() => Assert.True(_page.FindAll("tbody tr .user-grid-button").Any() && !_page.FindAll(".k-window").Any()), Wait);
    }

    /// <summary>Finds and acts in one turn of the renderer, so no answer arriving meanwhile re-renders the element.</summary>
    private Task On(string css, Action<IElement> act) => _page.InvokeAsync(() => act(_page.Find(css)));

    /// <summary>
    /// Buttons match on trimmed text, and First takes the earliest in document order when a label
    /// repeats.
    /// </summary>
    private Task Press(string css, string text) =>
        _page.InvokeAsync(() => _page.FindAll(css).First(b => b.TextContent.Trim() == text).Click());

    /// <summary>
    /// Single throws if two rows share the last name or the row holds two buttons with that label.
    /// </summary>
    private Task PressInRow(string lastName, string text) =>
        _page.InvokeAsync(() => _page.FindAll("tbody tr").Single(r => r.Children[1].TextContent == lastName)
            .QuerySelectorAll("button").Single(b => b.TextContent.Trim() == text).Click());

    /// <summary>
    /// The second cell holds the last name; only rows on the current page are read.
    /// </summary>
    private List<string> LastNames() => _page.FindAll("tbody tr").Select(r => r.Children[1].TextContent).ToList();

    private async Task OpenEditAsync(string lastName)
    {
        await PressInRow(lastName, "Edit");
        _page.WaitForAssertion(() => _page.Find($"[id='{Pershing}RepCodes']"), Wait);
    }

    private SeedUser StoredUser(string lastName)
    {
        // Reads take Store.Sync, the same lock the tests hold when changing Users.
        lock (Host.Store.Sync)
        {
            // Returns null when no user has the last name, and throws if several do.
            return Host.Store.Users.SingleOrDefault(u => u.LastName == lastName);
        }
    }

    [Fact]
    public async Task The_grid_lists_the_users_by_last_name_ten_a_page_and_a_header_click_sorts()
    {
        lock (Host.Store.Sync)
        {
            // Seven users join the four seeded ones, making 11. Page one then holds ten names, the
            // pager reads "1 - 10 of 11", and Zed6 falls to page two.
            Host.Store.Users.AddRange(Enumerable.Range(0, 7).Select(i => new SeedUser { Id = Guid.NewGuid(), FirstName = "P", LastName = $"Zed{i}", Roles = ["Advisor"] }));
        }

        await OpenPageAsync();

        Assert.Equal(["Chen", "Lee", "Morgan", "Rivera", "Zed0", "Zed1", "Zed2", "Zed3", "Zed4", "Zed5"], LastNames());
        Assert.Contains("1 - 10 of 11 items", _page.Find(".k-pager-info").TextContent);
        Assert.Equal(["Registered Rep", "No"], _page.FindAll("tbody tr")[0].Children.Skip(4).Take(2).Select(c => c.TextContent.Trim()));

        // One click on the last-name header reverses the ascending order, so Zed6 comes first
        // under the custom down arrow.
        await On("thead th:nth-child(2)", th => th.Click());

        Assert.Equal("Zed6", LastNames()[0]);
        Assert.NotNull(_page.Find("thead th:nth-child(2) .k-i-arrow-60-down-custom"));
    }

    [Fact]
    public async Task The_filter_row_filters_by_text_with_its_operator_by_role_and_by_terms()
    {
        await OpenPageAsync();
        const string FirstName = "tr.k-filter-row td:nth-child(1) ";

        // "ri" leaves only Chen's row, and the value check shows the input keeps the typed text
        // after the re-render.
        await On(FirstName + "input", e => e.Input("ri"));
        Assert.Equal(["Chen"], LastNames());
        Assert.Equal("ri", _page.Find(FirstName + "input").GetAttribute("value"));

        // Switching the operator to EndsWith with the same text leaves no rows.
        await On(FirstName + "select", e => e.Change("EndsWith"));
        Assert.Empty(_page.FindAll("tbody tr .user-grid-button"));

        await On(FirstName + "input", e => e.Input(""));
        await On("tr.k-filter-row td:nth-child(5) select", e => e.Change("4"));
        Assert.Equal(["Lee"], LastNames());

        // Role and terms filters are set by option value; "0" for role with "false" for terms
        // leaves only Chen.
        await On("tr.k-filter-row td:nth-child(5) select", e => e.Change("0"));
        await On("tr.k-filter-row td:nth-child(6) select", e => e.Change("false"));
        Assert.Equal(["Chen"], LastNames());
    }

    [Fact]
    public async Task Adding_a_user_needs_the_required_fields_then_shows_the_new_row()
    {
        await OpenPageAsync();
        // The grid's command button opens the add window, and the rep-code input marks it as
        // loaded.
        await On("button.k-grid-command", e => e.Click());
        _page.WaitForAssertion(() => _page.Find($"[id='{Pershing}RepCodes']"), Wait);
        await On("#firstNameTextBox", e => e.Input("Taylor"));
        // The padded email is stored trimmed, as the check at the end shows.
        await On("#emailTextBox", e => e.Input(" taylor.quinn@velrevel.example "));

        // The first submit lacks a last name and role, so validation messages show and nothing is
        // stored.
        await On("#userModalEditForm", e => e.Submit());

        Assert.Contains("Last name required", _page.Find(".validation-errors").TextContent);
        Assert.Contains("Role required", _page.Find(".validation-errors").TextContent);
        Assert.Null(StoredUser("Quinn"));

        await On("#lastNameTextBox", e => e.Input("Quinn"));
        // Role option "0" is stored as "Advisor".
        await On("#addUserRoleDropDown", e => e.Change("0"));
        await On($"[id='{Pershing}TextBox']", e => e.Input("TQUINN"));
        await On($"[id='{Pershing}RepCodes']", e => e.Input("TQ1,TQ2"));
        await On("#userModalEditForm", e => e.Submit());

        // Success means the new row is listed and the window has closed.
        _page.WaitForAssertion(() => Assert.True(LastNames().Contains("Quinn") && !_page.FindAll(".k-window").Any()), Wait);
        var stored = StoredUser("Quinn");
        Assert.Equal(("taylor.quinn@velrevel.example", "Advisor"), (stored.Email, stored.Roles.Single()));
        Assert.Equal(("TQUINN", "TQ1,TQ2"), (stored.SsoAccounts.Single().SingleSignOnUsername, stored.SsoAccounts.Single().RepCodesCommaSeparated));
    }

    [Fact]
    public async Task Editing_a_user_starts_from_its_details_and_saves_the_changes()
    {
        await OpenPageAsync();
        await OpenEditAsync("Rivera");
        // The form is pre-filled from the stored user, including its rep codes.
        Assert.Equal("(555) 201-0003", _page.Find("#mobileNumberTextBox").GetAttribute("value"));
        Assert.Equal("AB1,AB2", _page.Find($"[id='{Pershing}RepCodes']").GetAttribute("value"));

        await On("#mobileNumberTextBox", e => e.Input("555-201-0333"));
        await On($"[id='{Pershing}RepCodes']", e => e.Input("AB1,AB3"));
        await On("#userModalEditForm", e => e.Submit());

        // Index 3 is this user's row in ascending last-name order: Chen, Lee, Morgan, Rivera.
        _page.WaitForAssertion(() => Assert.Contains("555-201-0333", _page.FindAll("tbody tr")[3].TextContent), Wait);
        Assert.Equal("Yes", _page.FindAll("tbody tr")[3].Children[5].TextContent.Trim());
        var stored = StoredUser("Rivera");
        Assert.Equal("555-201-0333", stored.Phone);
        Assert.Equal("AB1,AB3", stored.SsoAccounts.Single(a => a.SingleSignOnProviderId == Guid.Parse(Pershing)).RepCodesCommaSeparated);
    }

    [Fact]
    public async Task Resetting_mfa_after_the_confirmation_turns_it_off()
    {
        await OpenPageAsync();
        await OpenEditAsync("Rivera");

        // Reset MFA first opens a confirmation dialog, and the reset goes through only after OK.
        await Press(".k-window button", "Reset MFA");
        Assert.Contains("reset the user's MFA?", _page.Find(".k-dialog").TextContent);
        await Press(".k-dialog button", "OK");

        // Once MFA is off, the button leaves the window; the store and a toast confirm it.
        _page.WaitForAssertion(() => Assert.DoesNotContain("Reset MFA", _page.Find(".k-window").TextContent), Wait);
        Assert.False(StoredUser("Rivera").Mfa);
        _toasts.WaitForAssertion(() => Assert.Contains("MFA reset successfully.", _toasts.Markup), Wait);
    }

    [Fact]
    public async Task Reinviting_a_user_is_recorded_and_confirmed()
    {
        await OpenPageAsync();

        await PressInRow("Chen", "Reinvite");

        _toasts.WaitForAssertion(() => Assert.Contains("User riley.chen@velrevel.example has been Reinvited.", _toasts.Markup), Wait);
        // The reinvite is kept in the host's "userInvitations" state as one entry for this user's
        // id.
        Assert.Equal(Guid.Parse(PortalHost.WithoutMfa), Host.Store.State<List<UserInvitation>>("userInvitations").Single().UserId);
    }

    [Fact]
    public async Task Removing_a_user_after_confirming_takes_the_row_away()
    {
        await OpenPageAsync();

        await PressInRow("Chen", "Remove");
        Assert.Contains("Remove user?", _page.Find(".k-window").TextContent);
        // Removal waits for Yes in the confirmation window.
        await Press(".k-window button", "Yes");

        _page.WaitForAssertion(() => Assert.DoesNotContain("Chen", LastNames()), Wait);
        Assert.Null(StoredUser("Chen"));
    }

    [Fact]
    public async Task Removing_a_user_the_server_no_longer_has_shows_the_error()
    {
        await OpenPageAsync();
        lock (Host.Store.Sync)
        {
            // The user is deleted from the store after the grid has loaded, so the row is still
            // listed but the server no longer has it; the remove then fails, the error toast names
            // the user and the row stays.
            Host.Store.Users.Remove(StoredUser("Chen"));
        }

        await PressInRow("Chen", "Remove");
        await Press(".k-window button", "Yes");

        _toasts.WaitForAssertion(() => Assert.Contains("Error removing Riley Chen.", _toasts.Markup), Wait);
        Assert.Contains("Chen", LastNames());
    }

    [Fact]
    public async Task A_header_sorts_ascending_then_descending_then_not_and_only_its_arrow_shows()
    {
        await OpenPageAsync();
        string Arrow(int column) => _page.Find($"thead th:nth-child({column}) .k-icon").ClassName!;

        await On("thead th:nth-child(1)", th => th.Click());
        // The first click sorts ascending: up arrow on column one, the neutral icon on column two.
        Assert.Equal(("k-icon k-i-arrow-60-up", "k-icon k-i-arrows-kpi"), (Arrow(1), Arrow(2)));

        await On("thead th:nth-child(1)", th => th.Click());
        // The second click sorts descending and the third clears the sort, so all six headers show
        // the neutral icon.
        await On("thead th:nth-child(1)", th => th.Click());
        Assert.All(Enumerable.Range(1, 6), c => Assert.Equal("k-icon k-i-arrows-kpi", Arrow(c)));
    }

    [Fact]
    public void The_dto_sent_trims_the_email_and_usernames_and_leaves_out_empty_sso_rows()
    {
        // Padded email and true flags check that values are trimmed or passed through as they are.
        var row = new GARVOLINGridRow { Email = " a@b.example ", TermsAccepted = true, TwoFactorEnabled = true };
        List<SingleSignOnAccountDto> accounts =
        [
            new() { SingleSignOnProviderId = Guid.Parse(Pershing), SingleSignOnUsername = " AB ", RepCodesCommaSeparated = "X1", ClientIpAddress = "10.0.0.1" },
            new() { SingleSignOnProviderId = Guid.NewGuid(), SingleSignOnUsername = "" },
        ];

        var dto = UserHelper.ConvertToDto(row, accounts);

        Assert.Equal(("a@b.example", true, true), (dto.Email, dto.TermsAccepted, dto.TwoFactorEnabled));
        var sso = Assert.Single(dto.SingleSignOnAccountDtos);
        // The username comes out trimmed, the rep codes unchanged and the client IP empty; the
        // account with an empty username is dropped.
        Assert.Equal(("AB", "X1", ""), (sso.SingleSignOnUsername, sso.RepCodesCommaSeparated, sso.ClientIpAddress));
    }
}
