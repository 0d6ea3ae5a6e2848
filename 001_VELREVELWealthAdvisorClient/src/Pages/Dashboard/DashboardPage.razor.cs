/*
 * Builds the root-route dashboard, shown only to users who meet the RequireMfa policy.
 * OnInitializedAsync loads feature flags, the user account, this year's market-commentary
 * documents and an optional alert text into private fields that BuildRenderTree reads. Until
 * loading has finished, _isVisible is false and only loader dots render. After that, a MudGrid
 * lays out a fixed order of groups, several of which appear only when a flag or a loaded field
 * allows. The fetched account is also passed on to the alert summary and quick-access components.
 */
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Web;
using VELREVEL.WealthAdvisor.Client.Announcements;
using VELREVEL.WealthAdvisor.Client.Components.Commissions;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Client.Shared;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Client.Shared.Layout;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using BIPermissions.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.Dashboard
{
    [Route("/")]
    public class DashboardPage : ComponentBase
    {
        /// <summary>
        /// These ticker symbols are handed unchanged to the StockTicker component in the full-width
        /// ticker row.
        /// </summary>
        private readonly List<string> _symbols = new() { "^DJI", "^IXIC", "^GSPC", "AGG" };

        /// <summary>
        /// Stays null until OnInitializedAsync fetches User/Account; the components that receive it
        /// are created only after _isVisible becomes true, which happens after that fetch.
        /// </summary>
        private UserAccount? _userAccount;
        /// <summary>
        /// Starts as an empty list so MarketCommentaryDashboardComponent is never handed null; the
        /// fetched list replaces it during load.
        /// </summary>
        private List<FormDocument> _formDocuments = new() ;
        /// <summary>
        /// An empty value means no red alert banner is rendered; only UpdateAlertMessage assigns a
        /// new value.
        /// </summary>
        private string _alertMessage = string.Empty;
        /// <summary>
        /// A non-empty list turns on the Company Alerts group and, when commissions are hidden, the
        /// spacer item after it.
        /// </summary>
        private List<SingleSignOnProvider> _userSingleSignOnProvidersWithAlerts = new();

        private bool _showCommissionsDashboard;
        /// <summary>
        /// Switches the authorized view from loader dots to the grid, and is set true only as the
        /// last step of OnInitializedAsync.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// True renders the Announcement component, while false renders the static banner image in
        /// the same slot.
        /// </summary>
        private bool _isAnnouncementsEnabled;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<AuthorizeView>(0);
            // Both branches below sit inside AuthorizeView, so a user who fails the RequireMfa
            // policy sees only the NotAuthorized text and none of the child components are
            // created.
            __builder.AddComponentParameter(1, "Policy", "RequireMfa");
            __builder.AddAttribute(2, "Authorized", (RenderFragment<AuthenticationState>)(context => builder2 =>
            {
                if (_isVisible)
                {
                    builder2.OpenComponent<MudContainer>(3);
                    builder2.AddComponentParameter(4, "MaxWidth", MaxWidth.ExtraLarge);
                    builder2.AddComponentParameter(5, "Class", "pa-2");
                    builder2.AddAttribute(6, "ChildContent", (RenderFragment)(builder3 =>
                    {
                        // The grid rows are 12 columns wide. An xs=12 item fills its own row on
                        // every screen, and an sm=6 item takes half a row from the small
                        // breakpoint up, so two of them share a row.
                        builder3.OpenComponent<MudGrid>(7);
                        builder3.AddComponentParameter(8, "Spacing", 2);
                        builder3.AddAttribute(9, "ChildContent", (RenderFragment)(builder4 =>
                        {
                            if (_isAnnouncementsEnabled)
                            {
                                builder4.OpenComponent<Announcement>(10);
                                builder4.CloseComponent();
                            }
                            else
                            {
                                builder4.OpenComponent<MudItem>(11);
                                builder4.AddComponentParameter(12, "xs", 12);
                                builder4.AddAttribute(13, "ChildContent", (RenderFragment)(builder5 =>
                                {
                                    builder5.AddMarkupContent(14, "<img id=\"name-change-banner\" class=\"mw-100\" src=\"https://assets.example/images/name-change-banner.jpg\" alt=\"Harborview Securities is becoming Crestline Partners as part of Crestline Group\">");
                                }));
                                builder4.CloseComponent();
                            }

                            // Whatever text the alert endpoint returned is shown here through
                            // AddContent, which renders it as text and not as markup.
                            if (!string.IsNullOrEmpty(_alertMessage))
                            {
                                builder4.OpenComponent<MudItem>(15);
                                builder4.AddComponentParameter(16, "xs", 12);
                                builder4.AddAttribute(17, "ChildContent", (RenderFragment)(builder5 =>
                                {
                                    builder5.OpenElement(18, "div");
                                    builder5.AddAttribute(19, "id", "alert-banner");
                                    builder5.AddAttribute(20, "class", "w-100 pa-2 alert-danger rounded");
                                    builder5.AddContent(21, _alertMessage);
                                    builder5.CloseElement();
                                }));
                                builder4.CloseComponent();
                            }

                            builder4.OpenComponent<MudItem>(22);
                            builder4.AddComponentParameter(23, "xs", 12);
                            // UserAttributes places this id on the item's rendered element so the
                            // group can be found in the page.
                            builder4.AddComponentParameter(24, "UserAttributes", new Dictionary<string, object> { { "id", "stock-ticker-group" } });
                            builder4.AddAttribute(25, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<DashboardGroup>(26);
                                builder5.AddAttribute(27, "ChildContent", (RenderFragment)(builder6 =>
                                {
                                    builder6.OpenComponent<StockTicker>(28);
                                    builder6.AddComponentParameter(29, "Symbols", _symbols);
                                    builder6.CloseComponent();
                                }));
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();

                            // The documents are fetched for every user, but this group renders
                            // only when OnInitializedAsync found a qualifying SSO username.
                            if (_hasZenvevelSsoUsername)
                            {
                                builder4.OpenComponent<MudItem>(30);
                                builder4.AddComponentParameter(31, "xs", 12);
                                builder4.AddComponentParameter(32, "UserAttributes", new Dictionary<string, object> { { "id", "market-commentary-group" } });
                                builder4.AddAttribute(33, "ChildContent", (RenderFragment)(builder5 =>
                                {
                                    builder5.OpenComponent<DashboardGroup>(34);
                                    builder5.AddComponentParameter(35, "Title", "Market Commentary");
                                    builder5.AddAttribute(36, "ChildContent", (RenderFragment)(builder6 =>
                                    {
                                        builder6.OpenComponent<MarketCommentaryDashboardComponent>(37);
                                        builder6.AddComponentParameter(38, "Documents", _formDocuments);
                                        builder6.CloseComponent();
                                    }));
                                    builder5.CloseComponent();
                                }));
                                builder4.CloseComponent();
                            }

                            if (_showCommissionsDashboard)
                            {
                                builder4.OpenComponent<MudItem>(39);
                                builder4.AddComponentParameter(40, "xs", 12);
                                builder4.AddComponentParameter(41, "sm", 6);
                                builder4.AddComponentParameter(42, "UserAttributes", new Dictionary<string, object> { { "id", "commissions-group" } });
                                builder4.AddAttribute(43, "ChildContent", (RenderFragment)(builder5 =>
                                {
                                    builder5.OpenComponent<DashboardGroup>(44);
                                    builder5.AddComponentParameter(45, "Title", "Commissions");
                                    builder5.AddAttribute(46, "ChildContent", (RenderFragment)(builder6 =>
                                    {
                                        builder6.OpenComponent<CommissionsDashboard>(47);
                                        builder6.CloseComponent();
                                    }));
                                    builder5.CloseComponent();
                                }));
                                builder4.CloseComponent();
                            }

                            if (_userSingleSignOnProvidersWithAlerts.Count > 0)
                            {
                                builder4.OpenComponent<MudItem>(48);
                                builder4.AddComponentParameter(49, "xs", 12);
                                builder4.AddComponentParameter(50, "sm", 6);
                                builder4.AddComponentParameter(51, "UserAttributes", new Dictionary<string, object> { { "id", "alert-summary-group" } });
                                builder4.AddAttribute(52, "ChildContent", (RenderFragment)(builder5 =>
                                {
                                    builder5.OpenComponent<DashboardGroup>(53);
                                    builder5.AddComponentParameter(54, "Title", "Company Alerts");
                                    // overflow-x-auto lets a wide alert summary scroll sideways
                                    // instead of stretching its half-width column.
                                    builder5.AddComponentParameter(55, "Class", "overflow-x-auto");
                                    builder5.AddAttribute(56, "ChildContent", (RenderFragment)(builder6 =>
                                    {
                                        builder6.OpenComponent<AlertSummaryComponent>(57);
                                        builder6.AddComponentParameter(58, "UserAccount", _userAccount);
                                        builder6.CloseComponent();
                                    }));
                                    builder5.CloseComponent();
                                }));
                                builder4.CloseComponent();

                                // This is a spacer for the case with alerts but no commissions.
                                // Trace: alerts (6) plus the empty spacer (6) fill one row, so
                                // Quick Access and Portfolios pair up on the next row. Without it,
                                // alerts and Quick Access would share a row and Portfolios would
                                // sit alone. MudHidden with Breakpoint.Xs hides the spacer on
                                // extra-small screens, where every item already takes a full row.
                                if (!_showCommissionsDashboard)
                                {
                                    builder4.OpenComponent<MudHidden>(59);
                                    builder4.AddComponentParameter(60, "Breakpoint", Breakpoint.Xs);
                                    builder4.AddAttribute(61, "ChildContent", (RenderFragment)(builder5 =>
                                    {
                                        builder5.OpenComponent<MudItem>(62);
                                        builder5.AddComponentParameter(63, "xs", 12);
                                        builder5.AddComponentParameter(64, "sm", 6);
                                        builder5.CloseComponent();
                                    }));
                                    builder4.CloseComponent();
                                }
                            }

                            // Quick Access and the portfolios group always render, each taking
                            // half a row from the small breakpoint up.
                            builder4.OpenComponent<MudItem>(65);
                            builder4.AddComponentParameter(66, "xs", 12);
                            builder4.AddComponentParameter(67, "sm", 6);
                            builder4.AddComponentParameter(68, "UserAttributes", new Dictionary<string, object> { { "id", "quick-access-group" } });
                            builder4.AddAttribute(69, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<DashboardGroup>(70);
                                builder5.AddComponentParameter(71, "Title", "Quick Access");
                                builder5.AddAttribute(72, "ChildContent", (RenderFragment)(builder6 =>
                                {
                                    builder6.OpenComponent<MudGrid>(73);
                                    builder6.AddComponentParameter(74, "Class", "pa-2");
                                    builder6.AddComponentParameter(75, "Spacing", 2);
                                    builder6.AddAttribute(76, "ChildContent", (RenderFragment)(builder7 =>
                                    {
                                        builder7.OpenComponent<QuickAccess>(77);
                                        builder7.AddComponentParameter(78, "UserAccount", _userAccount);
                                        builder7.CloseComponent();
                                    }));
                                    builder6.CloseComponent();
                                }));
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();
                            builder4.AddMarkupContent(79, "\n                    ");
                            builder4.OpenComponent<MudItem>(80);
                            builder4.AddComponentParameter(81, "xs", 12);
                            builder4.AddComponentParameter(82, "sm", 6);
                            builder4.AddComponentParameter(83, "UserAttributes", new Dictionary<string, object> { { "id", "integrity-portfolios-group" } });
                            builder4.AddAttribute(84, "ChildContent", (RenderFragment)(builder5 =>
                            {
                                builder5.OpenComponent<DashboardGroup>(85);
                                builder5.AddComponentParameter(86, "Title", "Crestline Group Portfolios");
                                builder5.AddAttribute(87, "ChildContent", (RenderFragment)(builder6 =>
                                {
                                    builder6.OpenComponent<IntegrityPortfoliosDashboard>(88);
                                    builder6.CloseComponent();
                                }));
                                builder5.CloseComponent();
                            }));
                            builder4.CloseComponent();
                        }));
                        builder3.CloseComponent();
                    }));
                    builder2.CloseComponent();
                }
                else
                {
                    // Shown while _isVisible is false, including the case where initialisation
                    // threw before reaching its last step.
                    builder2.OpenElement(89, "div");
                    builder2.AddAttribute(90, "id", "dashboard-loader-dots");
                    builder2.AddAttribute(91, "class", "d-flex flex-column flex-grow-1 h-100");
                    builder2.OpenComponent<LoaderDots>(92);
                    builder2.CloseComponent();
                    builder2.CloseElement();
                }
            }));
            __builder.AddAttribute(93, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => builder2 =>
            {
                // Static text for anyone who does not satisfy the RequireMfa policy.
                builder2.AddMarkupContent(94, "<p>I'm sorry, I can't display anything until you log in</p>");
            }));
            __builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // The announcements flag and the account are awaited one after the other, before any
            // of the later requests start.
            _isAnnouncementsEnabled = await FeatureFlagService.IsFlagEnabledAsync(FeatureFlags.Announcements);
            
            // GetFromJsonAsync throws HttpRequestException on a non-success status, and that ends
            // initialisation before the grid is enabled.
            _userAccount = await HttpClient.GetFromJsonAsync<UserAccount>("User/Account");
            
            // The range covers the whole current calendar year by the device's local clock, as
            // yyyy-MM-dd strings from January 1 to December 31.
            var from = new DateTime(DateTime.Now.Year, 1, 1).ToString("yyyy-MM-dd");
            var to = new DateTime(DateTime.Now.Year, 12, 31).ToString("yyyy-MM-dd");
            // ParseQueryString on an empty string gives an empty collection whose ToString builds
            // a URL-encoded query of the form from=…&to=… from the two dates added below.
            var qs = HttpUtility.ParseQueryString(string.Empty);
            qs.Add("from", from);
            qs.Add("to", to);
            // This call and the flag lookup below are started without awaiting, so the document
            // fetch and the commissions flag request run at the same time. Both are awaited before
            // their results are used.
            var fetchFormDocumentTask = ClientZenvevelService.GetFormDocumentsByCategoryAsync("market-commentary", qs.ToString()!);

            var showCommissionsTask = FeatureFlagService.IsFlagEnabledAsync(FeatureFlags.CommissionsDashboard);

            _showCommissionsDashboard = await showCommissionsTask;
            // Awaited after the flag, so a failed document fetch surfaces here even though the
            // flag result has already been stored.
            _formDocuments = await fetchFormDocumentTask;            

            // This runs after the concurrent tasks have completed. A slow alert endpoint therefore
            // delays the whole dashboard, because _isVisible is only set after it returns.
            await UpdateAlertMessage();

            // Every alert provider that the user holds an SSO account with
            // is kept, and the account's username is not checked. If the user holds no SSO
            // accounts, the list is empty and the Company Alerts group is not rendered.
            var userSingleSignOnProvidersWithAlerts = SingleSignOnProviderAlerts.GetSingleSignOnProvidersWithAlerts()
                .Where(x => _userAccount.SsoAccounts.Any(y => x.Id == y.SingleSignOnProviderId))
                .ToList();

            // Market commentary needs a Zenvevel SSO account with a non-empty username. Any other
            // Zenvevel account is ignored, so the commentary group stays hidden even though the
            // documents were already fetched.
            _hasZenvevelSsoUsername = _userAccount.SsoAccounts.Any(x =>
                x.SingleSignOnProviderId == SingleSignOnProviders.Zenvevel.Id
                && !string.IsNullOrEmpty(x.SingleSignOnUsername));

            // Assigned just before _isVisible so the grid's first render already sees the final
            // provider list.
            _userSingleSignOnProvidersWithAlerts = userSingleSignOnProvidersWithAlerts;
            // Set last, after every awaited call has returned, so the grid never renders with
            // partly loaded state. If any await above throws, _isVisible stays false and the
            // loader dots keep showing; the alert text alone is allowed to fail.
            _isVisible = true;
        }

        /// <summary>
        /// Fetches the dashboard alert text from the configured base URL plus "/garvolin". A
        /// non-success status or a transport error leaves _alertMessage unchanged, so the
        /// dashboard shows without the banner.
        /// </summary>
        private async Task UpdateAlertMessage()
        {
            // If DashboardAlertUrl is missing from configuration, the null value concatenates to
            // just "/garvolin", a path relative to the HttpClient's base address.
            using var alertRequest = new HttpRequestMessage(HttpMethod.Get, Configuration["DashboardAlertUrl"] + "/garvolin");
            // These request directives tell caches along the way to revalidate instead of serving
            // a stored copy, so a changed alert text shows on the next page load.
            alertRequest.Headers.CacheControl = new()
            {
                NoCache = true,
                Private = true,
                MaxAge = TimeSpan.FromMinutes(5),
                MustRevalidate = true
            };
            try
            {
                // The using declarations dispose both the response and the request when the method
                // returns.
                using var alertResponse = await HttpClient.SendAsync(alertRequest);
                if (alertResponse.IsSuccessStatusCode)
                {
                    // The entire response body becomes the banner text, with no trimming or
                    // parsing.
                    _alertMessage = await alertResponse.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException exception)
            {
                // Only HttpRequestException is caught. It is written to the console and the method
                // returns normally, leaving the previous message in place.
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// The framework sets injected properties before OnInitializedAsync runs; default! only
        /// suppresses the nullable warning for the time before that.
        /// </summary>
        [Inject] private IHttpFeatureFlagService FeatureFlagService { get; set; } = default!;

        [Inject] private IConfiguration Configuration { get; set; } = default!;

        [Inject] private HttpClient HttpClient { get; set; } = default!;

        [Inject] private IClientZenvevelService ClientZenvevelService { get; set; } = default!;

        [Inject] private IRolesService RolesService { get; set; } = default!;

        [Inject] private IUserProvider UserProvider { get; set; } = default!;

        /// <summary>
        /// Defaults to false, so the market commentary group stays hidden unless OnInitializedAsync
        /// finds a qualifying account.
        /// </summary>
        private bool _hasZenvevelSsoUsername;
    }
}
