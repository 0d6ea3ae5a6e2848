/*
 * Checks the dashboard widgets: the stock ticker, the market countdown, the alert banner,
 * quick-access tiles, portfolio links and the MFA gate. Most tests sign in on the test host and
 * compare rendered markup or JS calls with the store's seeded data. The countdown tests swap in
 * FixedFmp, which always reports an event a fixed time from each call and records how long the
 * component waits before fetching again. Shown reads the countdown's digits back into a TimeSpan,
 * so expected times are compared within a tolerance rather than exactly.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using VELREVEL.WealthAdvisor.Client.Components;
using VELREVEL.WealthAdvisor.Client.Pages.Dashboard;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Fmp;
using WealthAdvisor.Server;

namespace VELREVEL.WealthAdvisor.Tests;

public class DashboardTests : PortalContext
{
    [Fact]
    public async Task The_stock_ticker_shows_each_symbols_quote_and_sparkline_coloured_by_its_change()
    {
        await Host.SignInAsync(PortalHost.Advisor);
        // The expected quotes are the host's seeded dashboard state, so the test follows the seed
        // rather than fixed numbers.
        var quotes = Host.Store.State<DashboardArea>("dashboard").Quotes;

        var cut = Render<StockTicker>(p => p.Add(x => x.Symbols, ["^DJI", "^IXIC", "^GSPC", "AGG"]));

        // One sparkline polyline per symbol shows that all four quotes have loaded.
        cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll("polyline").Count));
        foreach (var quote in quotes)
        {
            // For example, a last price of 101.50 and a previous close of 100 give "1.50 (1.50 %)"
            // in the link text.
            var change = quote.Prices[^1] - quote.PreviousClose;
            // Each quote's link ends with its escaped symbol, so "^IXIC" is matched as "%5EIXIC".
            var text = cut.Find($"a[href$='{Uri.EscapeDataString(quote.Symbol)}']").TextContent;
            Assert.Contains(quote.Name, text);
            Assert.Contains(quote.Prices[^1].ToString("C2"), text);
            Assert.Contains($"{change:F2} ({change / quote.PreviousClose * 100:F2} %)", text);
        }

        // The seed has IXIC falling and DJI rising: the falling quote's line uses the down colour
        // and class, and the rising one the up class.
        Assert.Contains("#e74c3c", cut.Find("a[href$='%5EIXIC'] polyline").GetAttribute("stroke"));
        Assert.NotNull(cut.Find("a[href$='%5EIXIC'] .stockinfochangedown"));
        Assert.NotNull(cut.Find("a[href$='%5EDJI'] .stockinfochangeup"));
    }

    [Fact]
    public async Task A_single_symbol_ticker_renders_at_the_two_per_row_breakpoint()
    {
        await Host.SignInAsync(PortalHost.Advisor);
        var cut = Render<StockTicker>(p => p.Add(x => x.Symbols, ["AGG"]));

        // Sends a Md breakpoint change through the component's viewport observer interface, just
        // as MudBlazor's viewport service would. The single symbol must still draw its one chart.
        await cut.InvokeAsync(() => ((IBrowserViewportObserver)cut.Instance).NotifyBrowserViewportChangeAsync(
            new BrowserViewportEventArgs(Guid.NewGuid(), new BrowserWindowSize { Width = 1000, Height = 800 }, Breakpoint.Md)));

        cut.WaitForAssertion(() => Assert.Single(cut.FindAll("polyline")));
    }

    [Fact]
    public async Task The_market_countdown_counts_down_to_the_next_open_or_close()
    {
        await Host.SignInAsync(PortalHost.Advisor);
        // The next event is fetched from the same service the component uses, so the expected
        // title and time match what it shows.
        var next = await Services.GetRequiredService<IFmpService>().RetrieveNextMarketEvent();

        var cut = Render<MarketCountdownComponent>();

        // Eight digits: two each for days, hours, minutes and seconds.
        cut.WaitForAssertion(() => Assert.Equal(8, cut.FindAll(".countdowndigit").Count));
        Assert.Contains(next.IsMarketOpen ? "Countdown to Market Close" : "Countdown to Market Open", cut.Markup);
        // Time still left minus time shown is allowed from -1 to 10 seconds. This allows for
        // rounding and for the countdown ticking while the test runs.
        Assert.InRange((next.NextMarketEvent - DateTime.UtcNow - Shown(cut)).TotalSeconds, -1, 10);
    }

    [Theory]
    [InlineData(true, "Countdown to Market Close")]
    [InlineData(false, "Countdown to Market Open")]
    public void The_countdown_splits_the_time_left_into_days_hours_minutes_and_seconds(bool open, string title)
    {
        // 1 day, 2 hours, 3 minutes and 30 seconds should read as the digits 01 02 03 30. The
        // registration replaces the host's service for this test.
        var left = new TimeSpan(1, 2, 3, 30);
        Services.AddSingleton<IFmpService>(new FixedFmp(left, open));

        var cut = Render<MarketCountdownComponent>();

        cut.WaitForAssertion(() => Assert.Equal(8, cut.FindAll(".countdowndigit").Count));
        Assert.Contains(title, cut.Markup);
        Assert.InRange((left - Shown(cut)).TotalSeconds, 0, 10);
    }

    [Fact]
    public async Task An_event_already_past_is_fetched_again_after_a_pause_not_at_once()
    {
        // An event a minute in the past. The component must fetch again, and Refetched reports how
        // long after the first call it did so.
        var fmp = new FixedFmp(TimeSpan.FromMinutes(-1), false);
        Services.AddSingleton<IFmpService>(fmp);

        Render<MarketCountdownComponent>();

        // A refetch at least 0.9 s later shows a pause rather than a tight loop. WaitAsync fails
        // the test with a timeout if no refetch comes within 30 s.
        Assert.True(await fmp.Refetched.Task.WaitAsync(TimeSpan.FromSeconds(30)) >= TimeSpan.FromSeconds(0.9));
    }

    [Theory]
    [InlineData("Markets close at 1 PM ET today.")]
    [InlineData("")]
    public async Task The_dashboard_shows_the_alert_text_as_a_banner_and_no_banner_without_text(string text)
    {
        // The announcements flag is off, so the banner under test is the plain alert banner.
        Host.SetFlag("GARVOLIN-577-Announcements", false);
        lock (Host.Store.Sync)
        {
            Host.Store.State<DashboardArea>("dashboard").AlertText = text;
        }

        await Host.SignInAsync(PortalHost.Advisor);

        var cut = Render<CascadingAuthenticationState>(p => p.AddChildContent<DashboardPage>());

        cut.WaitForAssertion(() => cut.Find("#stock-ticker-group"));
        // An empty alert text must give no banner element at all, not an empty one.
        string[] banners = text == "" ? [] : [text];
        Assert.Equal(banners, cut.FindAll("#alert-banner").Select(b => b.TextContent));
        // With the announcements flag off, the name-change banner stands in the announcement's place.
        Assert.Single(cut.FindAll("#name-change-banner"));
    }

    [Fact]
    public async Task An_unreachable_alert_address_leaves_out_only_the_banner()
    {
        // Requests to the alert address throw, and every other request gets null and is left
        // alone. The page must still render, leaving out only the banner.
        Intercept = request => request.RequestUri!.AbsolutePath.EndsWith("/garvolin")
            ? throw new HttpRequestException("No route to the alert address.") : Task.FromResult<HttpResponseMessage?>(null);
        await Host.SignInAsync(PortalHost.Advisor);

        var cut = Render<CascadingAuthenticationState>(p => p.AddChildContent<DashboardPage>());

        cut.WaitForAssertion(() => cut.Find("#stock-ticker-group"));
        Assert.Empty(cut.FindAll("#alert-banner"));
    }

    [Theory]
    [InlineData(PortalHost.Advisor, false, "Pershing BlackDiamond Docupace Zenvevel RedOak QuestCe Finra DstVision")]
    [InlineData(PortalHost.IasAdvisor, false, "BlackDiamond Docupace Wove QuestCe RedOak Schwab Zenvevel Pershing Finra DstVision")]
    [InlineData(PortalHost.IasAdvisor, true, "Pershing Schwab BlackDiamond Wove Docupace Zenvevel RedOak QuestCe Finra")]
    public async Task Quick_access_gives_the_fidelity_the_ias_advisor_or_the_default_set(string userId, bool fidelity, string tiles)
    {
        Host.SetFlag("GARVOLIN-371-Fidelity-Sso", fidelity);
        var cut = await RenderQuickAccess(userId);

        cut.WaitForAssertion(() => Assert.Equal(tiles,
            string.Join(" ", cut.FindAll("img").Select(i => i.GetAttribute("src").Split('/')[1]))));
    }

    [Fact]
    public async Task A_tile_posts_the_sso_form_to_the_partner_page_with_an_account_and_links_to_the_login_without()
    {
        var cut = await RenderQuickAccess(PortalHost.Advisor);
        cut.WaitForAssertion(() => cut.Find("img[alt='Log In to BlackDiamond']"));
        // With no Pershing-style SSO form, the BlackDiamond tile is a plain link to the partner
        // login page.
        Assert.Equal("partner/BlackDiamond/login", cut.Find("img[alt='Log In to BlackDiamond']").ParentElement!.GetAttribute("href"));

        cut.Find("img[alt='Single Sign On Login to Pershing']").ParentElement!.Click();

        cut.WaitForAssertion(() => JSInterop.VerifyInvoke(GarvolinSsoService.SsoFunctions.SubmitFormBasic));
        var post = JSInterop.VerifyInvoke(GarvolinSsoService.SsoFunctions.SubmitFormBasic);
        // Rebuilds the SSO form from the submit call's arguments (indexes 2 to 4). It is then
        // posted to the partner page at index 1, the way the browser would post it.
        var form = new Dictionary<string, string>
        {
            ["SAMLResponse"] = (string)post.Arguments[2], ["RelayState"] = (string)post.Arguments[3], ["productCode"] = (string)post.Arguments[4],
        };
        var page = await (await Host.CreateBrowserClient().PostAsync((string)post.Arguments[1], new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();
        // Here the SAMLResponse is Base64 of a JSON document. Its username, provider and SSO
        // username are compared as one tuple.
        var assertion = JsonDocument.Parse(Convert.FromBase64String(form["SAMLResponse"])).RootElement;

        Assert.Equal("/partner/Pershing/sso", post.Arguments[1]);
        Assert.Equal(("crivera", "Pershing", "CRIVERA"), (assertion.GetProperty("username").GetString(),
            assertion.GetProperty("provider").GetString(), assertion.GetProperty("ssoUsername").GetString()));
        Assert.Contains("<strong>Casey Rivera</strong>", page);
        Assert.Contains("is signed in to <strong>Pershing</strong> as <strong>CRIVERA</strong>", page);
        Assert.Contains("BROKERSFIN", page);
    }

    [Fact]
    public void The_portfolio_cards_link_to_the_portfolio_pages()
    {
        var cut = Render<IntegrityPortfoliosDashboard>();

        var links = cut.FindAll("a").Select(a => a.GetAttribute("href")).Distinct();

        // Distinct removes repeated hrefs. Two links remain, in the order they appear.
        Assert.Equal(new[] { "/soldenia/portfolios", "/integrityportfolios/wealthsolutions" }, links);
    }

    [Fact]
    public async Task A_user_without_mfa_is_sent_to_the_servers_mfa_setup_page()
    {
        await Host.SignInAsync(PortalHost.WithoutMfa);

        var cut = Render<CascadingAuthenticationState>(p => p.AddChildContent<DashboardPage>());

        var navigation = Services.GetRequiredService<BunitNavigationManager>();
        // The redirect must force a full page load, so the server's page handles it rather than
        // the client router. The dashboard content is never rendered.
        cut.WaitForAssertion(() => Assert.Contains(navigation.History, h => h.Uri.EndsWith("/mfa-setup") && h.Options.ForceLoad));
        Assert.DoesNotContain("stock-ticker-group", cut.Markup);
    }

    [Theory]
    [InlineData("true", "local", "mfa", true)]
    [InlineData("true", "local", "pwd", false)]
    [InlineData("true", "aad", "external", true)]
    [InlineData("true", "local", "external", false)]
    [InlineData("false", "local", "pwd", true)]
    [InlineData(null, "local", "pwd", true)]
    public async Task RequireMfa_wants_an_mfa_amr_or_an_external_aad_sign_in_only_when_the_user_requires_mfa(string requireMfa, string idp, string amr, bool allowed)
    {
        var claims = new List<Claim> { new("idp", idp), new("amr", amr), new("mfa_setup_url", "/mfa-setup") };
        if (requireMfa != null)
        {
            claims.Add(new Claim("RequireMFA", requireMfa));
        }

        // The policy is checked directly against a made-up principal, without rendering a page.
        var result = await Services.GetRequiredService<IAuthorizationService>()
            .AuthorizeAsync(new ClaimsPrincipal(new ClaimsIdentity(claims, "test")), "RequireMfa");

        Assert.Equal(allowed, result.Succeeded);
    }

    private async Task<IRenderedComponent<QuickAccess>> RenderQuickAccess(string userId)
    {
        await Host.SignInAsync(userId);
        // Quick access gets the account that the client's User/Account call returns for the
        // signed-in user.
        var account = await Services.GetRequiredService<HttpClient>().GetFromJsonAsync<UserAccount>("User/Account");
        return Render<QuickAccess>(p => p.Add(x => x.UserAccount, account));
    }

    /// <summary>The countdown's eight digits read back as a time span.</summary>
    private static TimeSpan Shown(IRenderedComponent<MarketCountdownComponent> cut)
    {
        // For example, the digits "01020330" split into pairs 01, 02, 03, 30 give 1 day 02:03:30.
        // Parsing with the invariant culture keeps the result the same on any test machine.
        var digits = string.Concat(cut.FindAll(".countdowndigit").Select(d => d.TextContent.Trim()));
        int Part(int i) => int.Parse(digits.Substring(i * 2, 2), CultureInfo.InvariantCulture);
        return new TimeSpan(Part(0), Part(1), Part(2), Part(3));
    }

    /// <summary>An event a fixed time from each call.</summary>
    private sealed class FixedFmp(TimeSpan fromNow, bool open) : IFmpService
    {
        /// <summary>
        /// Started by the first fetch. Later fetches read how long it has been running.
        /// </summary>
        private readonly System.Diagnostics.Stopwatch _sinceFirstCall = new();

        /// <summary>Completes on the second fetch with the time since the first.</summary>
        public readonly TaskCompletionSource<TimeSpan> Refetched = new();

        public async Task<FmpMarketCountdown> RetrieveNextMarketEvent()
        {
            // Yielding first makes the result arrive asynchronously, as a real network call would.
            await Task.Yield();
            if (!_sinceFirstCall.IsRunning)
            {
                _sinceFirstCall.Start();
            }
            else
            {
                Refetched.TrySetResult(_sinceFirstCall.Elapsed);
            }

            // The event is timed from this call, so each fetch is the same distance from its own
            // "now".
            return new FmpMarketCountdown { NextMarketEvent = DateTime.UtcNow + fromNow, IsMarketOpen = open };
        }

        /// <summary>
        /// The countdown tests never call the quote members, so they throw.
        /// </summary>
        public Task<List<FmpQuoteFull>> RetrieveQuoteFull(IEnumerable<string> symbol) => throw new NotSupportedException();

        public Task<List<double>> RetrieveChartData(string symbol) => throw new NotSupportedException();
    }
}
