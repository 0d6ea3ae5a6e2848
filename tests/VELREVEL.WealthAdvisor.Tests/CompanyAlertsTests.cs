/*
 * Checks the alert cards, alert detail pages and Schwab enrollment flows by rendering the client
 * components against the test host and reading back their markup, navigation and JS interop calls.
 * Most tests first sign in through Host, then render a component, then wait for its asynchronous
 * loads with WaitForAssertion. Enrollment state lives in shared objects in Host.Store, so tests
 * change those objects under Host.Store.Sync and then read them again after the UI acts. The
 * polling tests route alert-summary requests through Intercept into Held, which keeps each request
 * waiting until the test releases it by index. This lets a test count how many poll loops are
 * still running.
 */
using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using AngleSharp.Dom;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Schwab;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using WealthAdvisor.Server;

namespace VELREVEL.WealthAdvisor.Tests;

/// <summary>
/// Each test builds a new context, so flags, store changes and interceptors set in one test do not
/// reach another.
/// </summary>
public class CompanyAlertsTests : PortalContext
{
    /// <summary>
    /// Feature flag that chooses the enrollment flow for the Schwab card. Off gives the Enroll Now
    /// / passcode flow. On gives the OAuth consent flow, where the theory below shows the counts
    /// only once access is granted.
    /// </summary>
    private const string OAuthFlag = "GARVOLIN-477-Schwab-Enrollment-OAuth-Api-Migration";

    public CompanyAlertsTests()
    {
        // MudBlazor popovers need a MudPopoverProvider in the render tree, so one is rendered
        // before any component under test.
        Render<MudPopoverProvider>();
    }

    /// <summary>
    /// bUnit's fake navigation manager: Uri is the current address and History lists each
    /// NavigateTo call.
    /// </summary>
    private BunitNavigationManager Navigation => Services.GetRequiredService<BunitNavigationManager>();

    /// <summary>
    /// The IAS advisor's one Schwab enrollment record, read live from the store each time. Single
    /// throws if the seed has none or several. Tests write its flags under Host.Store.Sync and read
    /// them back after the UI has changed them.
    /// </summary>
    private SchwabEnrollmentState Jordan => AlertEndpoints.Data(Host.Store).SchwabEnrollments.Single(e => e.UserId == Guid.Parse(PortalHost.IasAdvisor));

    [Fact]
    public async Task The_dashboard_shows_a_card_per_alert_company_with_counts_and_links()
    {
        // Signs in as the advisor and renders the summary with the account the client API returns.
        var cut = await RenderSummary(PortalHost.Advisor);
        // The service-request card counts the user's tickets in the back office.
        var tickets = await Services.GetRequiredService<IGarvolinGateway>().RetrieveAlertSummary(SingleSignOnProviders.Zenvevel.Id);
        Assert.True(tickets.NumAlertsOpen > 0 && tickets.NumAlertsClosed > 0);
        var serviceRequests = $"Service Requests {tickets.NumAlertsNeedsAttention} Needs Attention {tickets.NumAlertsOpen} Open {tickets.NumAlertsClosed} Closed";

        // Text flattens each card into its leaf texts in order. For example, the Pershing card
        // reads "Pershing 2 Day 17 Month". The list fixes both the cards and their order.
        cut.WaitForAssertion(() => Assert.Equal(["Pershing 2 Day 17 Month", "New Accounts 4 Day 16 Month", serviceRequests],
            cut.FindAll("#alert-summary-grid .mud-paper").Select(Text)));

        // The card's link leads to the company's detail page. Its Closed button then leads to the
        // workflow page with the Closed tab chosen in the query.
        await cut.InvokeAsync(() => cut.Find($"#alert-summary-grid-item-{SingleSignOnProviders.Pershing.Id} a").Click());
        cut.WaitForAssertion(() => Assert.EndsWith("/alertdetails/Pershing", Navigation.Uri));
        await cut.InvokeAsync(() => Click(cut, "button", "Closed"));
        cut.WaitForAssertion(() => Assert.EndsWith("/bifsworkflow?tab=Closed", Navigation.Uri));
    }

    [Fact]
    public async Task Alert_details_show_the_ticker_then_the_chosen_subscriptions_grid_sorted_paged_with_deep_links()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        // Access granted lets the details page show Schwab alerts straight away instead of asking
        // the user to enroll.
        lock (Host.Store.Sync) Jordan.AccessGranted = true;

        var cut = RenderDetails("schwab");
        // The ticker item's count badge must read 16 before it is clicked. Clicking it filters the
        // grid to that alert type.
        cut.WaitForAssertion(() => Assert.Equal("16", cut.Find("[title='Account Change'] [data-testid=alert-ticker-item-count]").TextContent));
        await cut.InvokeAsync(() => cut.Find("[title='Account Change']").Click());

        // 16 items with 14 rows per page gives the pager text "1 - 14 of 16 items" and 14 body
        // rows on the first page.
        cut.WaitForAssertion(() => Assert.Equal("1 - 14 of 16 items", cut.Find(".k-pager-info").TextContent.Trim()));
        Assert.Equal(14, cut.FindAll(".k-grid-content tbody tr").Count);
        await cut.InvokeAsync(() => cut.FindAll("th").Single(t => t.TextContent.Contains("Master Account")).Click());
        // The header is found again because the grid re-renders. An up-arrow icon in it marks an
        // ascending sort on that column.
        cut.WaitForAssertion(() => Assert.NotNull(cut.FindAll("th").Single(t => t.TextContent.Contains("Master Account")).QuerySelector(".k-i-arrow-60-up")));

        await cut.InvokeAsync(() => cut.Find(".k-grid-content tbody tr a").Click());
        // The first wait only retries until the call has happened. VerifyInvoke is then called
        // again to get the invocation for its arguments: the SSO post path first, then the form
        // fields as a dictionary.
        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("SsoFunctions.SubmitFormNewTab"));
        var post = JSInterop.VerifyInvoke("SsoFunctions.SubmitFormNewTab");
        Assert.Equal("/partner/Schwab/sso", post.Arguments[0]);
        Assert.Contains("alertId", ((Dictionary<string, string>)post.Arguments[1]!).Keys);
    }

    [Theory]
    [InlineData(true, "SsoFunctions.SubmitFormBasic")]
    [InlineData(false, "SsoFunctions.SubmitFormFrame")]
    public async Task The_custodian_link_posts_pershings_form_as_the_netx360_flag_says(bool newSsoLogin, string function)
    {
        // The NetX360 flag chooses the JS submit function. True posts a basic form and false posts
        // into a frame. Both get the same arguments: the partner path at index 1 and the product
        // code at index 4.
        Host.SetFlag("GARVOLIN-490-NetX360-SSO-Login", newSsoLogin);
        await Host.SignInAsync(PortalHost.Advisor);

        var cut = RenderDetails("Pershing");
        // Click uses Single, which throws until exactly one Custodian link exists, so
        // WaitForAssertion retries it until the page has loaded.
        cut.WaitForAssertion(() => Click(cut, "a", "Custodian"));

        cut.WaitForAssertion(() => JSInterop.VerifyInvoke(function));
        var post = JSInterop.VerifyInvoke(function);
        Assert.Equal("/partner/Pershing/sso", post.Arguments[1]);
        Assert.Equal("BROKERSFIN", post.Arguments[4]);
    }

    [Fact]
    public async Task Docupace_details_open_on_all_work_items_and_a_work_item_opens_its_task()
    {
        await Host.SignInAsync(PortalHost.Advisor);

        var cut = RenderDetails("Docupace");
        cut.WaitForAssertion(() => Assert.Equal("1 - 14 of 16 items", cut.Find(".k-pager-info").TextContent.Trim()));
        // Docupace shows no ticker, so the grid lists every work item at once and uses the same
        // 14-row page.
        Assert.Empty(cut.FindAll("[data-testid=alert-ticker-item]"));

        var workItem = cut.Find(".k-grid-content tbody tr a");
        // The clicked work item's TaskId is looked up in the seeded store data by the id text
        // shown in the first row.
        var taskId = AlertEndpoints.Data(Host.Store).Docupace.Single(d => d.WorkItemId.ToString() == workItem.TextContent.Trim()).TaskId;
        await cut.InvokeAsync(() => cut.Find(".k-grid-content tbody tr a").Click());
        // The fourth argument of the basic submit carries the query that opens that task.
        cut.WaitForAssertion(() => Assert.Equal($"request=OpenTask&id={taskId}", JSInterop.VerifyInvoke("SsoFunctions.SubmitFormBasic").Arguments[3]));
    }

    [Fact]
    public async Task Old_flow_enroll_now_opens_schwabs_window_then_the_passcode_window_unlocks_the_counts()
    {
        Host.SetFlag(OAuthFlag, false);
        var cut = await RenderSchwabCard();
        // Old flow, with the flag off and the user not enrolled: the card offers Enroll Now, which
        // opens the Schwab window through JS.
        cut.WaitForAssertion(() => Click(cut, "button", "Enroll Now"));

        cut.WaitForAssertion(() => JSInterop.VerifyInvoke("SchwabApiFunctions.OpenWindow"));
        var window = JSInterop.VerifyInvoke("SchwabApiFunctions.OpenWindow");
        // Does what the opened window would do: it posts the URL, sourceData and digitalSignature
        // from the JS call, plus consent=yes, to the host. The reply must confirm the enrollment.
        var page = await Host.CreateBrowserClient().PostAsync((string)window.Arguments[0]!, new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["sourceData"] = (string)window.Arguments[1]!, ["digitalSignature"] = (string)window.Arguments[2]!, ["consent"] = "yes",
        }));
        Assert.Contains("is enrolled", await page.Content.ReadAsStringAsync());

        // A fresh card reads the new enrolled state. It now asks for the one-time passcode, which
        // is taken from the store record.
        cut = await RenderSchwabCard();
        cut.WaitForAssertion(() => Click(cut, "button", "Enter OTP Code"));
        cut.WaitForAssertion(() => cut.Find("#otpcode").Change(Jordan.Passcode));
        cut.WaitForAssertion(() => Click(cut, ".k-window button", "Submit"));
        // Once the passcode is verified, the card shows its counts instead of a button.
        cut.WaitForAssertion(() => Assert.Equal("Schwab 8 Day 33 Month", Text(cut.Find(".mud-paper"))));
    }

    [Fact]
    public async Task The_details_page_asks_for_the_passcode_and_shows_the_alerts_once_it_is_given()
    {
        Host.SetFlag(OAuthFlag, false);
        await Host.SignInAsync(PortalHost.IasAdvisor);
        // Enrolled but not yet verified: the notice holds back its child content and shows the
        // passcode window first.
        lock (Host.Store.Sync) Jordan.Enrolled = true;

        var cut = Render<SchwabEnrollmentNotice>(p => p.Add(x => x.SingleSignOnProviderId, SingleSignOnProviders.Schwab.Id)
            .AddChildContent("<p id=\"alerts\">alerts</p>"));
        cut.WaitForAssertion(() => cut.Find(".k-window #otpcode").Change(Jordan.Passcode));
        await cut.InvokeAsync(() => cut.Find(".k-window button.btn").Click());

        // The child content appears only after the passcode is accepted, and the store records the
        // verification.
        cut.WaitForAssertion(() => cut.Find("#alerts"));
        Assert.True(Jordan.PasscodeVerified);
    }

    [Fact]
    public async Task OAuth_flow_grants_access_through_schwabs_consent_and_clear_cache_takes_it_back()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        var enrollment = Render<SchwabEnrollment>();
        enrollment.WaitForAssertion(() => Click(enrollment, "button", "Enroll Now"));
        // Enroll Now in the OAuth flow goes to the host's consent page, with a state value in the
        // query.
        enrollment.WaitForAssertion(() => Assert.Contains("/partner/Schwab/consent?state=", Navigation.Uri));

        var browser = Host.CreateBrowserClient();
        var consentUrl = new Uri(Navigation.Uri);
        // The consent page, fetched with the browser client, names the signed-in user.
        Assert.Contains("Jordan Lee", await browser.GetStringAsync(consentUrl.PathAndQuery));
        // Allowing consent posts back the same state and must answer with a redirect.
        var allowed = await browser.PostAsync("/partner/Schwab/consent", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["state"] = QueryHelpers.ParseQuery(consentUrl.Query)["state"]!, ["decision"] = "allow",
        }));
        Assert.Equal(HttpStatusCode.Redirect, allowed.StatusCode);

        // The redirect target is fed to the client's navigation. The callback component then
        // completes the grant and returns to the site root.
        Navigation.NavigateTo(allowed.Headers.Location!.ToString());
        var callback = Render<SchwabAuthorizationCallback>();
        callback.WaitForAssertion(() => Assert.Equal(Host.BaseAddress.ToString(), Navigation.Uri));
        Assert.True(Jordan.AccessGranted);

        // Rendering the enrollment page with clearCache=true withdraws the grant that was just
        // given.
        Navigation.NavigateTo("/schwab/authorization/enrollment?clearCache=true");
        var cleared = Render<SchwabEnrollment>();
        cleared.WaitForAssertion(() => Assert.False(Jordan.AccessGranted));
    }

    [Fact]
    public async Task A_schwab_summary_with_another_error_shows_the_error_button()
    {
        Host.SetFlag(OAuthFlag, false);
        // A 200 reply whose body carries an error code replaces the summary. Every other request
        // gets null from the interceptor and is left alone. The card falls back to its generic
        // error button.
        Intercept = request => Task.FromResult(request.RequestUri!.AbsolutePath.EndsWith("/retrievealertsummary")
            ? new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(new { errorCode = "SYS-500", errorDescription = "Schwab is unavailable." }) }
            : null);

        var cut = await RenderSchwabCard();

        cut.WaitForAssertion(() => Assert.Equal("Schwab Error", Text(cut.Find(".mud-paper"))));
    }

    [Fact]
    public async Task Setting_a_card_again_ends_the_polling_it_had_under_way()
    {
        var held = new Held();
        // Only summary polls are held. Every other request gets NotHeld.
        Intercept = request => request.RequestUri!.AbsolutePath.EndsWith("/retrievealertsummary") ? held.Hold() : NotHeld;
        await Host.SignInAsync(PortalHost.Advisor);
        var card = Render<AlertSummaryItem>(p => p.Add(x => x.SingleSignOnProvider, SingleSignOnProviders.Pershing));
        // With a zero interval, the next poll starts as soon as an answer arrives. Each held
        // request is then one poll, and the count reflects the number of loops.
        PollAtOnce(card.Instance, "_updateInterval");

        // The earlier loop drew its last answer and stopped; only the new loop's poll is waiting.
        Assert.Equal(3, await PollsWaitingAfterARestart(card, held, p => p.Add(x => x.SingleSignOnProvider, SingleSignOnProviders.Pershing)));
    }

    [Fact]
    public async Task Switching_the_ticker_to_another_provider_ends_the_earlier_polling()
    {
        var held = new Held();
        Intercept = request => request.RequestUri!.AbsolutePath.EndsWith("/retrievealertsummarybysubscription") ? held.Hold() : NotHeld;
        await Host.SignInAsync(PortalHost.Advisor);
        var ticker = Render<AlertTicker>(p => p.Add(x => x.SingleSignOnProviderId, SingleSignOnProviders.Pershing.Id));
        PollAtOnce(ticker.Instance, "_checkInterval");

        // The Pershing loop drew its last answer and stopped; only Docupace's poll is waiting.
        Assert.Equal(3, await PollsWaitingAfterARestart(ticker, held, p => p.Add(x => x.SingleSignOnProviderId, SingleSignOnProviders.Docupace.Id)));
    }

    /// <summary>
    /// Lets the component's first poll answer, gives it new parameters while its second poll
    /// waits, then lets that second poll answer: the number of polls held once that answer is drawn.
    /// </summary>
    private static async Task<int> PollsWaitingAfterARestart<T>(IRenderedComponent<T> cut, Held held,
        Action<ComponentParameterCollectionBuilder<T>> parameters) where T : IComponent
    {
        // The first poll of the first loop is held. Releasing it makes the same loop send a second
        // poll, which is held as request 1.
        WaitUntil(() => held.Count == 1);
        held.Release(0);
        WaitUntil(() => held.Count == 2);

        // New parameters start a new loop, whose first poll is held as request 2 while the old
        // loop's poll is still waiting.
        cut.Render(parameters);
        WaitUntil(() => held.Count == 3);
        var renders = cut.RenderCount;
        // Releasing the old loop's poll lets its answer render. If that loop kept going, it would
        // send a fourth poll, so a count of 3 shows that it stopped.
        held.Release(1);
        cut.WaitForState(() => cut.RenderCount > renders);
        // Lets the rest of that loop's turn run before counting.
        await cut.InvokeAsync(() => { });
        return held.Count;
    }

    /// <summary>
    /// A completed null result; the tests' interceptors return it for any request they do not hold.
    /// </summary>
    private static readonly Task<HttpResponseMessage?> NotHeld = Task.FromResult<HttpResponseMessage?>(null);

    /// <summary>The component polls again as soon as an answer comes, so each poll waits only on its held request.</summary>
    private static void PollAtOnce(object component, string interval) =>
        component.GetType().GetField(interval, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(component, TimeSpan.Zero);

    /// <summary>Holds each request given to it, in order of arrival, until the test lets it through.</summary>
    private sealed class Held
    {
        /// <summary>
        /// One gate per held request, in arrival order, so Release(index) picks a request by when
        /// it arrived. The lock is needed because requests arrive on other threads while the test
        /// reads Count.
        /// </summary>
        private readonly List<TaskCompletionSource> _requests = new();

        public int Count
        {
            get { lock (_requests) return _requests.Count; }
        }

        public void Release(int index)
        {
            lock (_requests) _requests[index].SetResult();
        }

        public async Task<HttpResponseMessage?> Hold()
        {
            // Continuations run asynchronously, so SetResult in Release, called under the lock,
            // does not resume the held request inline on the test's thread.
            var gate = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (_requests) _requests.Add(gate);
            await gate.Task;
            // After release the interceptor returns null, so the request goes ahead as if it had
            // not been held.
            return null;
        }
    }

    [Theory]
    [InlineData(true, false, false, false, "Enroll Now")]
    [InlineData(true, true, true, true, "Schwab 8 Day 33 Month")]
    [InlineData(false, false, false, true, "Enroll Now")]
    [InlineData(false, true, false, true, "Enter OTP Code")]
    [InlineData(false, true, true, false, "Schwab 8 Day 33 Month")]
    public async Task The_schwab_card_follows_the_users_status(bool oauth, bool enrolled, bool passcodeGiven, bool granted, string shown)
    {
        Host.SetFlag(OAuthFlag, oauth);
        // The three flags are set together under the store lock, so the card never reads a
        // half-changed record.
        lock (Host.Store.Sync)
        {
            Jordan.Enrolled = enrolled;
            Jordan.PasscodeVerified = passcodeGiven;
            Jordan.AccessGranted = granted;
        }

        var cut = await RenderSchwabCard();

        // EndsWith is used because the card's text begins with its title, for example "Schwab
        // Enroll Now".
        cut.WaitForAssertion(() => Assert.EndsWith(shown, Text(cut.Find(".mud-paper"))));
    }

    [Theory]
    [InlineData(PortalHost.Advisor, "AB1,AB2", "Pershing|New Accounts|Service Requests")]
    [InlineData(PortalHost.Advisor, "", "New Accounts|Service Requests")]
    [InlineData(PortalHost.IasAdvisor, null, "Schwab|New Accounts|Service Requests")]
    public async Task A_card_shows_for_each_alert_company_of_the_user_pershing_only_with_rep_codes_and_zenvevel_last(string userId, string pershingRepCodes, string cards)
    {
        lock (Host.Store.Sync)
        {
            // Every Pershing SSO account of the user gets the case's rep codes. A user with none
            // is left unchanged.
            Host.Store.FindUser(userId).SsoAccounts.Where(a => a.SingleSignOnProviderId == SingleSignOnProviders.Pershing.Id)
                .ToList().ForEach(a => a.RepCodesCommaSeparated = pershingRepCodes);
        }

        var cut = await RenderSummary(userId);

        // The subtitle1 elements are the card titles, compared in order.
        cut.WaitForAssertion(() => Assert.Equal(cards.Split('|'), cut.FindAll(".mud-typography-subtitle1").Select(t => t.TextContent)));
    }

    private async Task<IRenderedComponent<AlertSummaryComponent>> RenderSummary(string userId)
    {
        await Host.SignInAsync(userId);
        // The account comes from the client's own User/Account call, so the component gets what
        // the app would pass it.
        var account = await Services.GetRequiredService<HttpClient>().GetFromJsonAsync<UserAccount>("User/Account");
        return Render<AlertSummaryComponent>(p => p.Add(x => x.UserAccount, account));
    }

    private async Task<IRenderedComponent<AlertSummaryItem>> RenderSchwabCard()
    {
        await Host.SignInAsync(PortalHost.IasAdvisor);
        return Render<AlertSummaryItem>(p => p.Add(x => x.SingleSignOnProvider, SingleSignOnProviders.Schwab));
    }

    private IRenderedComponent<CascadingAuthenticationState> RenderDetails(string company) =>
        Render<CascadingAuthenticationState>(p => p.AddChildContent<AlertDetails>(d => d.Add(x => x.Company, company)));

    /// <summary>
    /// Matches the trimmed text exactly. Single throws on no match or several matches, which lets a
    /// caller retry it inside WaitForAssertion.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> cut, string css, string text) where T : IComponent => cut.FindAll(css).Single(e => e.TextContent.Trim() == text).Click();

    /// <summary>The texts of the element's innermost elements, one space apart.</summary>
    private static string Text(IElement element) => string.Join(" ", element.QuerySelectorAll("*")
        .Where(e => e.ChildElementCount == 0 && e.LocalName != "style").Select(e => e.TextContent.Trim()).Where(t => t != ""));
}
