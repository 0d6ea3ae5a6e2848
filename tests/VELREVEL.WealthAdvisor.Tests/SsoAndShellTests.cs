/*
 * These bUnit tests render portal components in a PortalContext. Its Host signs users in, sets
 * feature flags and keeps a Store of fake data, while bUnit records the components' JavaScript
 * interop calls. Each test signs in first, then renders the component inside
 * CascadingAuthenticationState so it sees that user. Because components load their data
 * asynchronously, assertions poll for up to 30 seconds. Tests that change Host.Store do so under
 * its Sync lock and before signing in, so the session picks up the change. SSO tests read the
 * posted assertion, which is base64-encoded JSON.
 */
using System.Security.Claims;
using System.Text.Json;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.FeatureManagement;
using MudBlazor;
using MudBlazor.Services;
using VELREVEL.WealthAdvisor.Client.Pages;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Sso;
using VELREVEL.WealthAdvisor.Client.Pages.Bff;
using VELREVEL.WealthAdvisor.Client.Pages.Dev;
using VELREVEL.WealthAdvisor.Client.Pages.Information;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.Authentication;
using VELREVEL.WealthAdvisor.Client.Shared.Layout;
using VELREVEL.WealthAdvisor.Client.Shared.Layout.Components;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Tests;

public class SsoAndShellTests : PortalContext
{
    /// <summary>
    /// Generous, because components fetch their data through the host before the markup settles.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    public SsoAndShellTests()
    {
        // Layout components query the window size on render; without this stub, bUnit's interop
        // would fail the call.
        JSInterop.Setup<BrowserWindowDimensions>("getBrowserWindowDimensions").SetResult(new BrowserWindowDimensions { Width = 1280, Height = 900 });
    }

    /// <summary>
    /// Renders T as the child content of CascadingAuthenticationState; a missing builder becomes an
    /// empty one. The wrapper is returned, so FindComponent is needed to reach T itself.
    /// </summary>
    private IRenderedComponent<CascadingAuthenticationState> RenderSignedIn<T>(Action<ComponentParameterCollectionBuilder<T>> parameters = null) where T : IComponent =>
        Render<CascadingAuthenticationState>(p => p.AddChildContent(parameters ?? (_ => { })));

    /// <summary>
    /// The test that expects no posts relies on this lookup giving an empty list for an identifier
    /// that was never called.
    /// </summary>
    private IReadOnlyList<JSRuntimeInvocation> Calls(string identifier) => JSInterop.Invocations[identifier];

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// Clicks the first element matching the selector whose trimmed text equals the label, on the
    /// renderer's dispatcher; First throws if none matches.
    /// </summary>
    private static Task Press(IRenderedComponent<CascadingAuthenticationState> cut, string css, string text) =>
        cut.InvokeAsync(() => cut.FindAll(css).First(e => e.TextContent.Trim() == text).Click());

    [Fact]
    public async Task An_sso_page_posts_its_providers_form_on_arrival_and_retry_posts_again()
    {
        await Host.SignInAsync(PortalHost.Advisor);

        // Context and Id become the form body "request=OpenNewAccount&id=42".
        var cut = RenderSignedIn<DocupaceSSOAuto>(p => p.Add(x => x.Context, "OpenNewAccount").Add(x => x.Id, "42"));
        // Retry shows once the page has made its arrival post.
        cut.WaitForAssertion(() => Assert.Contains("Retry", cut.Markup), Wait);
        await Press(cut, "button", "Retry");

        // Two posts: one on arrival and one from Retry. In the first post's arguments, index 1 is
        // the path, 2 the encoded assertion and 3 the form body.
        cut.WaitForAssertion(() => Assert.Equal(2, Calls("SsoFunctions.SubmitFormBasic").Count), Wait);
        var post = Calls("SsoFunctions.SubmitFormBasic")[0].Arguments;
        Assert.Equal("/partner/Docupace/sso", post[1]);
        Assert.Equal("request=OpenNewAccount&id=42", post[3]);
        Assert.Equal("Casey Rivera", Assertion((string)post[2]).GetProperty("name").GetString());
    }

    [Fact]
    public async Task An_sso_page_for_a_provider_the_user_has_no_account_with_posts_nothing()
    {
        // This user has no account with the provider, so the page shows an error instead of
        // posting.
        await Host.SignInAsync(PortalHost.Admin);

        var cut = RenderSignedIn<ZenvevelSSOAuto>();

        cut.WaitForAssertion(() => Assert.Contains("Cannot locate Zenvevel User Id", cut.Markup), Wait);
        Assert.Empty(Calls("SsoFunctions.SubmitFormBasic"));
    }

    [Theory]
    [InlineData(true, "SsoFunctions.SubmitFormBasic")]
    [InlineData(false, "SsoFunctions.SubmitFormFrame")]
    public async Task Pershing_posts_with_its_product_code_in_the_page_or_in_a_frame_by_flag(bool netX360, string function)
    {
        // Flag on posts in the page with SubmitFormBasic; flag off posts into a frame with
        // SubmitFormFrame. Either way argument 4 carries the product code.
        Host.SetFlag("GARVOLIN-490-NetX360-SSO-Login", netX360);
        await Host.SignInAsync(PortalHost.Advisor);

        var cut = RenderSignedIn<PershingSSOAuto>();

        cut.WaitForAssertion(() => Assert.Single(Calls(function)), Wait);
        Assert.Equal("/partner/Pershing/sso", Calls(function)[0].Arguments[1]);
        Assert.Equal("BROKERSFIN", Calls(function)[0].Arguments[4]);
    }

    /// <summary>
    /// A user with an account gets a link that posts when pressed; any other user gets a plain
    /// anchor to the login page, opened in a new tab.
    /// </summary>
    [Theory]
    [InlineData(PortalHost.IasAdvisor, null)]
    [InlineData(PortalHost.Admin, "partner/BlackDiamond/login")]
    public async Task A_menu_sso_link_posts_for_an_account_holder_and_otherwise_opens_the_login_page(string user, string fallback)
    {
        await Host.SignInAsync(user);

        var cut = RenderSignedIn<BlackDiamondMenuItem>();
        cut.WaitForAssertion(() => Assert.Contains("BlackDiamond", cut.Markup), Wait);

        if (fallback is null)
        {
            await Press(cut, ".mud-nav-link", "BlackDiamond");
            cut.WaitForAssertion(() => Assert.Equal("/partner/BlackDiamond/sso", Assert.Single(Calls("SsoFunctions.SubmitFormBasic")).Arguments[1]), Wait);
        }
        else
        {
            Assert.Equal(fallback, cut.Find("a.mud-nav-link").GetAttribute("href"));
            Assert.Equal("_blank", cut.Find("a.mud-nav-link").GetAttribute("target"));
        }
    }

    [Fact]
    public async Task The_alerts_group_lists_the_users_alert_providers_and_opens_on_an_alert_page()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        var cut = RenderSignedIn<AlertsMenu>();
        // Three alert links render, and the group starts collapsed.
        cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("a").Count), Wait);
        Assert.Equal("false", cut.Find("button").GetAttribute("aria-expanded"));

        // Navigating to an alert page expands the group; the links keep their order.
        await cut.InvokeAsync(() => Navigation.NavigateTo("/bifsworkflow"));

        Assert.Equal(new[] { "Schwab /alertdetails/Schwab", "Service Requests /bifsworkflow", "New Accounts /alertdetails/Docupace" },
            cut.FindAll("a").Select(a => $"{a.TextContent.Trim()} {a.GetAttribute("href")}"));
        cut.WaitForAssertion(() => Assert.Equal("true", cut.Find("button").GetAttribute("aria-expanded")), Wait);
    }

    [Theory]
    [InlineData(PortalHost.Admin, true)]
    [InlineData(PortalHost.Advisor, false)]
    public async Task Gated_menu_entries_show_only_when_the_permission_role_and_flag_allow(string user, bool shown)
    {
        await Host.SignInAsync(user);

        var cut = RenderSignedIn<NavMenu>();
        cut.WaitForAssertion(() => Assert.Contains("Albridge", cut.Markup), Wait);
        if (!shown)
        {
            // A polled absence passes at once, so this pause gives gated entries time to appear if
            // they would, before the check.
            Thread.Sleep(1500);
        }

        cut.WaitForAssertion(() => Assert.All(new[] { "User Management", "Announcements", "RILA/VUL Information" },
            entry => Assert.Equal(shown, cut.Markup.Contains(entry))), Wait);
    }

    [Fact]
    public async Task Request_services_top_item_opens_its_children_and_manage_goes_to_the_tickets()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        var cut = RenderSignedIn<RequestServicesMenu>();
        cut.WaitForAssertion(() => Assert.Contains("Service Requests", cut.Markup), Wait);

        // The top item's label ends in a down-triangle; pressing it opens the children so the
        // child link can be clicked.
        await Press(cut, "span.k-link", "Service Requests \u25BE");
        await Press(cut, "a.k-link", "Manage Service Requests");

        Assert.EndsWith("/bifsworkflow", Navigation.Uri);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task The_support_center_shows_the_user_management_guide_only_to_wholesaler_user_managers(bool manager)
    {
        if (manager)
        {
            // The role is added to the stored user before sign-in, so the session carries it.
            lock (Host.Store.Sync)
            {
                Host.Store.FindUser(PortalHost.Advisor).Roles.Add("WholesalerUserManager");
            }
        }

        await Host.SignInAsync(PortalHost.Advisor);
        var cut = RenderSignedIn<SupportCenter>();

        // Managers see the extra guide card first; everyone sees the bookmark guide.
        cut.WaitForAssertion(() => Assert.Equal(manager ? new[] { "User Management Guide", "Business Builder Mobile Bookmark Guide" } : new[] { "Business Builder Mobile Bookmark Guide" },
            cut.FindAll(".card-title").Select(t => t.TextContent)), Wait);
    }

    [Fact]
    public async Task Terms_of_use_and_privacy_policy_pages_and_the_footers_privacy_window_show()
    {
        await Host.SignInAsync(PortalHost.Advisor);
        var terms = RenderSignedIn<TermsOfUse>();
        var privacy = RenderSignedIn<PrivacyPolicy>();
        // The string Body becomes the layout's page content; the footer's notice opens the privacy
        // window.
        var layout = RenderSignedIn<MainLayout>(p => p.Add(x => x.Body, "page"));

        terms.WaitForAssertion(() => Assert.Contains("Terms of Use", terms.Find("h4").TextContent), Wait);
        privacy.WaitForAssertion(() => Assert.Contains("Privacy Policy", privacy.Find("h4").TextContent), Wait);
        layout.WaitForAssertion(() => Assert.Contains("Important Information Regarding This Site.", layout.Markup), Wait);
        await Press(layout, "#sticky-footer b", "Important Information Regarding This Site.");
        layout.WaitForAssertion(() => Assert.Contains("Personal Privacy Disclosure", layout.Markup), Wait);
    }

    [Fact]
    public async Task Important_updates_shows_a_card_per_update_of_the_feed()
    {
        lock (Host.Store.Sync)
        {
            Host.Store.State<List<CardDocument>>("importantUpdates").Add(new CardDocument { DisplayName = "Fresh news", ThumbnailBlob = "t.svg", Url = "u" });
        }

        await Host.SignInAsync(PortalHost.Advisor);
        var cut = RenderSignedIn<ImportantUpdates>();

        // The seeded feed holds five updates, so six cards means the added one was rendered, and
        // it comes last.
        cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll(".card").Count), Wait);
        Assert.Equal("Fresh news", cut.FindAll(".card-title").Last().TextContent);
        Assert.Equal("public/updates/thumbnails/2026-q2-market-outlook.svg", cut.Find("img").GetAttribute("src"));
    }

    [Fact]
    public async Task The_token_page_shows_the_sessions_token_and_claims_and_copies_the_token()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        // Rendered without the auth wrapper; the page reads the session from the host.
        var cut = Render<Token>();
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("Expires:", cut.Markup);
            Assert.Contains(cut.FindAll("tr"), r => r.TextContent.Contains("given_name") && r.TextContent.Contains("Jordan"));
            Assert.Contains(cut.FindAll("tr"), r => r.TextContent.Contains(".expires"));
        }, Wait);

        cut.Find("button").Click();

        // The copied text must equal the second paragraph, where the page shows the token.
        cut.WaitForAssertion(() => Assert.Equal(cut.FindAll("p")[1].TextContent, Assert.Single(Calls("clipboardCopy.copyText")).Arguments[0]), Wait);
    }

    [Fact]
    public async Task The_drawer_docks_from_the_medium_breakpoint_up()
    {
        await Host.SignInAsync(PortalHost.Advisor);
        var layout = RenderSignedIn<MainLayout>(l => l.Add(x => x.Body, "<p>page</p>")).FindComponent<MainLayout>();

        // Simulates a viewport change to the Lg breakpoint, as MudBlazor would report one, through
        // the layout's observer interface.
        await layout.InvokeAsync(() => ((IBrowserViewportObserver)layout.Instance).NotifyBrowserViewportChangeAsync(
            new BrowserViewportEventArgs(Guid.NewGuid(), new BrowserWindowSize { Width = 1280, Height = 900 }, Breakpoint.Lg)));

        // From the medium breakpoint up, the drawer switches to the clipped-docked class.
        layout.WaitForAssertion(() => Assert.Contains("mud-drawer-clipped-docked", layout.Find(".mud-drawer").ClassName), Wait);
    }

    [Fact]
    public void Login_failed_page_says_so() => Assert.Contains("Login failed", Render<LoginFailed>().Markup);

    [Fact]
    public async Task Sign_out_from_the_user_menu_ends_the_session()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        var cut = RenderSignedIn<LogoutDisplay>();
        cut.WaitForAssertion(() => Assert.Contains("Jordan \u25BE", cut.Markup), Wait);

        // Opens the user menu by its name-and-triangle label, then picks Sign Out from the
        // revealed items.
        await Press(cut, "span.k-link", "Jordan \u25BE");
        await Press(cut, "a.k-link", "Sign Out");

        cut.WaitForAssertion(() => Assert.Contains("/bff/logout?sid=", Navigation.Uri), Wait);
        // Replays the logout URL against the host to prove the session is really gone.
        await AssertEndsAtSignInAsync(Navigation.Uri);
    }

    [Theory]
    [InlineData(121)]
    [InlineData(60)]
    public async Task The_session_timeout_logs_out_two_minutes_before_the_session_ends(int seconds)
    {
        // The timer fires two minutes before the session ends: with 121 seconds that is about 1
        // second after sign-in, and 60 seconds is already inside the window.
        Host.SetFlag("GARVOLIN-404-Session-Timeout", true);
        lock (Host.Store.Sync)
        {
            Host.Store.Settings.SessionTimeoutSeconds = seconds;
        }

        await Host.SignInAsync(PortalHost.Advisor);
        Render<SessionTimeoutTrigger>();

        // An automatic logout is marked by the automaticRedirect query flag.
        WaitUntil(() => Navigation.Uri.EndsWith("&automaticRedirect=true"));
        await AssertEndsAtSignInAsync(Navigation.Uri);
    }

    [Theory]
    [InlineData(PortalHost.Admin, "Internal")]
    [InlineData(PortalHost.Advisor, "Advisor")]
    public async Task Analytics_pushes_tenant_user_primary_role_and_environment(string user, string role)
    {
        await Host.SignInAsync(user);

        Render<GoogleAnalyticsHelper>();

        // One push, carrying tenant id, tenant name, user, primary role and environment in that
        // order.
        WaitUntil(() => Calls("PushGoogleDataLayer").Count == 1);
        Assert.Equal(new object[] { PortalHost.TenantId, "Northwind Partners", user, role, "Development" }, Calls("PushGoogleDataLayer")[0].Arguments.ToArray());
    }

    /// <summary>
    /// Registered rep outranks internal, "internal" matches regardless of case, and roles outside
    /// the three, or none at all, give null.
    /// </summary>
    [Theory]
    [InlineData("RegisteredRep,Advisor", "Advisor")]
    [InlineData("internal,RegisteredRep", "Registered Rep")]
    [InlineData("BB_SUPERADMIN,Internal", "Internal")]
    [InlineData("IASAdvisor", null)]
    [InlineData("", null)]
    public void The_primary_role_is_advisor_then_registered_rep_then_internal(string roles, string primary) =>
        Assert.Equal(primary, new GetPrimaryRoleService().GetPrimaryRole(roles.Split(',', StringSplitOptions.RemoveEmptyEntries)));

    /// <summary>
    /// The role claim may be a single value or a JSON array, under "role" or the long role claim
    /// type; matching ignores case, and the same value in another claim type does not count.
    /// </summary>
    [Theory]
    [InlineData("role", "[\"Advisor\",\"bb_superadmin\"]", true)]
    [InlineData("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", "ALL-Associates", true)]
    [InlineData("role", "Advisor", false)]
    [InlineData("email", "BB_SUPERADMIN", false)]
    public void Internal_users_hold_an_associates_or_super_admin_role_in_their_role_claim(string type, string value, bool internalUser) =>
        Assert.Equal(internalUser, new IsInternalUserService().IsInternalUser(new ClaimsIdentity([new Claim(type, value)])));

    [Fact]
    public void An_internal_role_in_any_of_several_role_claims_counts() =>
        Assert.True(new IsInternalUserService().IsInternalUser(new ClaimsIdentity([new Claim("role", "Advisor"), new Claim("role", "BB_SUPERADMIN")])));

    /// <summary>
    /// One theory case per registered SSO provider.
    /// </summary>
    public static TheoryData<string> Providers => new(SingleSignOnProviders.All.Select(p => p.Name));

    [Theory]
    [MemberData(nameof(Providers))]
    public async Task Each_provider_asks_for_its_own_sso_token(string name)
    {
        await Host.SignInAsync(PortalHost.Advisor);

        var token = await Services.GetRequiredService<IGarvolinSsoService>().GetSsoToken(SingleSignOnProviders.All.Single(p => p.Name == name).Id);

        // Each provider's token names that provider in its assertion, which shows the request was
        // not shared.
        Assert.Equal(name, Assertion(token.EncodedRawAssertion).GetProperty("provider").GetString());
    }

    private async Task AssertEndsAtSignInAsync(string logoutUrl)
    {
        // The host's browser client carries the session, so the logout and the user query act on
        // the signed-in session.
        var browser = Host.CreateBrowserClient();
        var logout = await browser.GetAsync(new Uri(logoutUrl).PathAndQuery);
        // The X-CSRF header is sent so the endpoint judges the request by its session instead of
        // refusing it outright.
        var user = await browser.SendAsync(new HttpRequestMessage(HttpMethod.Get, "/bff/user") { Headers = { { "X-CSRF", "1" } } });

        // Logout redirects to the root, and afterwards the user endpoint answers 401.
        Assert.Equal("/", logout.Headers.Location!.OriginalString);
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, user.StatusCode);
    }

    private static JsonElement Assertion(string encoded) => JsonDocument.Parse(Convert.FromBase64String(encoded)).RootElement;
}
