/*
 * Drives the client's service-request pages and services against the in-process host while signed
 * in as the Advisor user, then checks both the rendered markup and the host's Zenvevel data. Each
 * test signs in first, with the request flag off for the proxied api/Zenvevel routes or on for the
 * direct path. Render helpers wait for real round trips before any finding or clicking. Intercept
 * fakes a failed save and JS interop setups capture downloads. Two private doubles cover the
 * attach retry without a server and a file read that exceeds its size limit.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Json;
using System.Reflection;
using System.Text;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.FeatureManagement;
using MudBlazor;
using Telerik.Blazor.Components;
using VELREVEL.WealthAdvisor.Client.Components.Commissions;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation;
using VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using WealthAdvisor.Server;

namespace VELREVEL.WealthAdvisor.Tests;

/// <summary>
/// The service-request jobs as Casey Rivera (Zenvevel account crivera.zen), through the proxied
/// api/Zenvevel routes or, with the flag on, the client's direct path to the back-office stand-in.
/// </summary>
public class ServiceRequestTests : PortalContext
{
    /// <summary>
    /// Timeout for each wait in these tests, above the context's 20-second default.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>
    /// A view of the Zenvevel data in the host's Store, read after requests so assertions see what
    /// they changed.
    /// </summary>
    private ZenvevelArea Data => ZenvevelEndpoints.Data(Host.Store);

    /// <summary>
    /// Single fails the test when the id is missing or repeated.
    /// </summary>
    private ZenTicket Ticket(int id) => Data.Tickets.Single(t => t.Id == id);

    /// <summary>
    /// The flag is set before signing in, so the whole session uses the chosen path; false keeps
    /// requests on the proxied routes.
    /// </summary>
    private async Task SignInAsync(bool direct = false)
    {
        Host.SetFlag("GARVOLIN-453-Nexus-Requests-From-Client", direct);
        await Host.SignInAsync(PortalHost.Advisor);
    }

    // The page on a tab, once that tab lists that many tickets.
    private IRenderedComponent<GarvolinWorkflow> RenderWorkflow(int rows, string tab = "Open")
    {
        // Sets the URL and query string that the page will find when it renders.
        Services.GetRequiredService<NavigationManager>().NavigateTo("/bifsworkflow?tab=" + tab);
        // Wrapped in CascadingAuthenticationState so the page gets the signed-in user's state.
        var page = Render<CascadingAuthenticationState>(p => p.AddChildContent<GarvolinWorkflow>()).FindComponent<GarvolinWorkflow>();
        // Returns only once exactly rows master rows are shown (for example 6 on Open), so later
        // finds work on the loaded grid.
        page.WaitForAssertion(() => Assert.Equal(rows, page.FindAll("tr.k-master-row").Count), Wait);
        return page;
    }

    // On the renderer's thread, so the other tab's load cannot re-render between finding and clicking.
    private static Task Expand(IRenderedComponent<GarvolinWorkflow> page, int ticketId) => page.InvokeAsync(() =>
        page.FindAll("tr.k-master-row").Single(r => r.TextContent.Contains(ticketId.ToString())).QuerySelector("a[aria-label=Expand]")!.Click());

    /// <summary>
    /// Clicks the one element whose trimmed text equals text; Single fails the test on zero or
    /// several matches.
    /// </summary>
    private static Task Click<T>(IRenderedComponent<T> cut, string selector, string text) where T : IComponent => cut.InvokeAsync(() =>
        cut.FindAll(selector).Single(e => e.TextContent.Trim() == text).Click());

    /// <summary>
    /// True when the one button with that trimmed text has a disabled attribute.
    /// </summary>
    private static bool Disabled<T>(IRenderedComponent<T> cut, string button) where T : IComponent =>
        cut.FindAll("button").Single(b => b.TextContent.Trim() == button).HasAttribute("disabled");

    /// <summary>
    /// The content is a PDF header plus the name whatever contentType says, so files differ only by
    /// name and declared type.
    /// </summary>
    private static InputFileContent File(string name, string contentType) =>
        InputFileContent.CreateFromBinary(Encoding.ASCII.GetBytes("%PDF-1.4 " + name), name, contentType: contentType);

    /// <summary>
    /// Runs once on the proxied path and once on the direct path.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task The_workflow_tabs_list_the_users_open_and_closed_tickets(bool direct)
    {
        await SignInAsync(direct);

        var open = RenderWorkflow(6);
        await Expand(open, 310452);

        // Expanding must show today's date as MM/dd/yyyy, an account label, part of a note and a
        // document name.
        foreach (var shown in new[] { DateTime.Today.ToString("MM/dd/yyyy"), "4471-2290 (Schwab)", "Vanguard rejected the first", "Holloway_Transfer_Form_Signed.pdf" })
            Assert.Contains(shown, open.Markup);
        Assert.DoesNotContain("Status changed to In Progress", open.Markup);
        // Seven tickets closed in the last 30 days, over two back-office pages, each listed once.
        var closed = RenderWorkflow(7, "Closed");
        // The order is checked too: the ids descend, read from the second cell of each master row.
        Assert.Equal(["310428", "310422", "310417", "310411", "310405", "310402", "310398"],
            closed.FindAll("tr.k-master-row").Select(r => r.QuerySelectorAll("td")[1].TextContent));
    }

    [Fact]
    public async Task A_ticket_document_downloads_with_its_name_and_bytes()
    {
        await SignInAsync();
        // Records the download call and returns without running any JS.
        JSInterop.SetupVoid("DocumentFunctions.DownloadFileV2", _ => true).SetVoidResult();
        var page = RenderWorkflow(6);
        await Expand(page, 310458);

        await Click(page, ".mud-chip", "Okafor_Distribution_Form.pdf");

        // Exactly one download call, so one chip click starts one download.
        page.WaitForAssertion(() => Assert.Single(JSInterop.Invocations, i => i.Identifier == "DocumentFunctions.DownloadFileV2"), Wait);
        var download = JSInterop.Invocations.Last();
        Assert.Equal("Okafor_Distribution_Form.pdf", download.Arguments[0]);
        // The second argument is base64 content; decoding it must show text from the host's
        // document.
        Assert.Contains("(IRA Distribution Request)", Encoding.ASCII.GetString(Convert.FromBase64String((string)download.Arguments[1]!)));
    }

    /// <summary>
    /// Pairs the direct path with a clean save and the proxied path with one failed save first.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public async Task A_note_is_added_with_its_files_attached_once_even_after_a_failed_save_and_an_empty_note_is_refused(bool direct, bool firstSaveFails)
    {
        var noteCalls = 0;
        // With firstSaveFails, only the first addworkflownote request, counted with Interlocked,
        // gets a 503 and later ones pass to the server; otherwise every request passes on.
        Intercept = request => Task.FromResult(firstSaveFails && request.RequestUri!.AbsolutePath.EndsWith("/addworkflownote") && Interlocked.Increment(ref noteCalls) == 1
            ? new HttpResponseMessage(HttpStatusCode.ServiceUnavailable) : null);
        await SignInAsync(direct);
        var dialogs = Render<MudDialogProvider>();
        var page = RenderWorkflow(6);
        await Expand(page, 310463);

        await Click(page, "button", "Add Note");
        dialogs.WaitForElement("textarea", Wait);
        // Add stays disabled while the note is empty.
        Assert.True(Disabled(dialogs, "Add"));
        dialogs.FindComponent<InputFile>().UploadFiles(File("trade ticket.pdf", "application/pdf"));
        dialogs.Find("textarea").Input("Client confirmed the original sell order.");
        dialogs.WaitForAssertion(() => Assert.False(Disabled(dialogs, "Add")), Wait);
        await Click(dialogs, "button", "Add");
        if (firstSaveFails)
        {
            // After the 503 the dialog stays open and Add is enabled again, so the same note can
            // be retried.
            dialogs.WaitForAssertion(() => Assert.True(noteCalls == 1 && !Disabled(dialogs, "Add")), Wait);
            await Click(dialogs, "button", "Add");
        }

        // The space in the uploaded name becomes an underscore, and the saved note ends with
        // "Documents:" and that name.
        const string note = "Client confirmed the original sell order. Documents: trade_ticket.pdf";
        page.WaitForAssertion(() => Assert.Contains(note, page.Markup), Wait);
        // One note and one document, so the retry did not save or attach anything twice.
        Assert.Equal(note, Ticket(310463).Notes.Single().Note);
        Assert.Equal("trade_ticket.pdf", Ticket(310463).Documents.Single().Name);
    }

    [Fact]
    public async Task A_document_the_proxy_refuses_is_an_error_not_its_content()
    {
        await SignInAsync();

        // The proxy refuses document 99999, and the service raises HttpRequestException rather
        // than returning the error body as file content.
        await Assert.ThrowsAsync<HttpRequestException>(() =>
            Services.GetRequiredService<IClientZenvevelService>().GetDocumentAsync(310463, 99999, "missing.pdf"));
    }

    [Fact]
    public async Task Documents_are_added_to_an_open_ticket()
    {
        await SignInAsync();
        var dialogs = Render<MudDialogProvider>();
        var page = RenderWorkflow(6);
        await Expand(page, 310466);

        await Click(page, "button", "Add Documents");
        dialogs.WaitForElement("input[type=file]", Wait);
        // The file input offers only these four extensions.
        Assert.Equal(".pdf, .jpg, .jpeg, .png", dialogs.Find("input[type=file]").GetAttribute("accept"));
        dialogs.FindComponent<InputFile>().UploadFiles(File("new address.pdf", "application/pdf"), File("id card.png", "image/png"));
        await Click(dialogs, "button", "Add");

        page.WaitForAssertion(() => Assert.Contains("id_card.png", page.Markup), Wait);
        // Both files are stored in upload order, with spaces turned into underscores.
        Assert.Equal(["new_address.pdf", "id_card.png"], Ticket(310466).Documents.Select(d => d.Name));
    }

    [Fact]
    public async Task A_partly_refused_attach_is_reported_as_partial_and_the_note_names_the_attached_file()
    {
        await SignInAsync(direct: true);
        var dialogs = Render<MudDialogProvider>();
        var snackbars = Render<MudSnackbarProvider>();
        var page = RenderWorkflow(6);
        await Expand(page, 310463);

        await Click(page, "button", "Add Documents");
        dialogs.WaitForElement("input[type=file]", Wait);
        // Only wire.pdf ends up on the ticket, so the dialog reports a partial attach.
        dialogs.FindComponent<InputFile>().UploadFiles(File("wire.pdf", "application/pdf"), File("wire.txt", "text/plain"));
        await Click(dialogs, "button", "Add");
        snackbars.WaitForAssertion(() => Assert.Contains("Some documents failed to attach", snackbars.Markup), Wait);

        await Click(page, "button", "Add Note");
        dialogs.WaitForElement("textarea", Wait);
        dialogs.FindComponent<InputFile>().UploadFiles(File("form.png", "image/png"), File("form.exe", "application/octet-stream"));
        dialogs.Find("textarea").Input("Signed forms.");
        dialogs.WaitForAssertion(() => Assert.False(Disabled(dialogs, "Add")), Wait);
        await Click(dialogs, "button", "Add");

        // The note names only the file that attached, form.png, and not form.exe.
        page.WaitForAssertion(() => Assert.Contains("Signed forms. Documents: form.png", page.Markup), Wait);
        // Each round adds only its accepted file, in order: wire.pdf, then form.png.
        Assert.Equal(["wire.pdf", "form.png"], Ticket(310463).Documents.Select(d => d.Name));
    }

    [Fact]
    public async Task A_service_request_is_created_from_the_guided_menu_once_client_and_account_are_given()
    {
        await SignInAsync(direct: true);
        // The popup asks JS for the window size; a fixed 1280 by 900 answer lets it lay out.
        JSInterop.Setup<BrowserWindowDimensions>("getBrowserWindowDimensions").SetResult(new() { Width = 1280, Height = 900 });
        var popup = Render<TelerikRootComponent>(p => p.AddChildContent<RequestServicesMenu>());
        // As a user does, let the page's hidden popup load its menu before opening it, so the
        // tiles clicked are those of the load that opening starts.
        var hidden = popup.FindComponent<ZenvevelWorkflowPopup>();
        // The private _isLoaded field is read by reflection, since no render signals the end of
        // the hidden load.
        var loaded = typeof(ZenvevelWorkflowPopup).GetField("_isLoaded", BindingFlags.NonPublic | BindingFlags.Instance)!;
        hidden.WaitForState(() => (bool)loaded.GetValue(hidden.Instance)!, Wait);
        await Click(popup, ".k-menu-link", "Service Requests \u25BE");
        await Click(popup, ".k-menu-link", "Request Services");
        popup.WaitForElement(".zenvevel-tile", Wait);

        // Clicks the tile's column, the nearest .col-lg-3 above the card title with exactly that
        // caption.
        Task Tile(string caption) => popup.InvokeAsync(() =>
            popup.FindAll(".card-title").Single(t => t.TextContent == caption).Closest(".col-lg-3")!.Click());
        await Tile("Operations");
        popup.WaitForState(() => popup.Markup.Contains("Account Transfer (ACAT)"), Wait);
        await Tile("Account Transfer (ACAT)");
        // Five client options mean the client list has loaded.
        popup.WaitForAssertion(() => Assert.Equal(5, popup.FindAll("#Client option").Count), Wait);
        // Submitting with no client or account must show both required-field messages.
        await popup.InvokeAsync(() => popup.Find("form").Submit());
        Assert.Contains("Client selection is required.", popup.Markup);
        Assert.Contains("Custodian account selection is required.", popup.Markup);

        popup.Find("#detailsTextArea").Input("Incoming ACAT from Fidelity, all positions in kind.");
        // Choosing client value 0 loads its accounts: the "Select Account" option plus two
        // accounts.
        popup.Find("#Client").Change("0");
        popup.WaitForAssertion(() => Assert.Equal(3, popup.FindAll("#CustodianAccount option").Count), Wait);
        Assert.Equal(["Select Account", "4471-2290 (Schwab)", "PX3-118842 (Pershing)"], popup.FindAll("#CustodianAccount option").Select(o => o.TextContent));
        popup.Find("#CustodianAccount").Change("1");
        await popup.InvokeAsync(() => popup.Find("form").Submit());

        // The popup closes only after the submit succeeds.
        popup.WaitForAssertion(() => Assert.Empty(popup.FindAll(".zenvevelWorkflowPopup")), Wait);
        var ticket = Data.Tickets.Single(t => t.Id == 310471);
        // The new ticket 310471 belongs to the signed-in advisor, has type Account Transfer and
        // has one custodian account, 70312.
        Assert.Equal(("crivera.zen", "Account Transfer", 70312), (ticket.Advisor, ticket.TicketType, Assert.Single(ticket.CustodianAccounts)));
        // The Open tab now lists seven tickets, one more than before.
        Assert.Contains("310471", RenderWorkflow(7).Markup);
    }

    [Fact]
    public async Task The_dashboard_shows_revenue_pending_and_the_last_statement_or_the_unavailable_notice()
    {
        await SignInAsync(direct: true);
        // The latest Saturday strictly before today. DayOfWeek counts Sunday as 0, so on a
        // Wednesday (3) it goes back 4 days, on a Sunday back 1, and on a Saturday (6) back 7.
        var lastSaturday = DateTime.Today.AddDays(-1 - (int)DateTime.Today.DayOfWeek);
        // Net pay for the Sunday-to-Saturday week ending then: paid on or after Saturday minus six
        // days and before the day after Saturday. Each row counts as gross minus ticket charges
        // and firm retention, plus overrides, minus adjustments.
        var net = Data.Commissions.Where(c => c.Advisor == "crivera.zen" && c.Paid >= lastSaturday.AddDays(-6) && c.Paid < lastSaturday.AddDays(1))
            .Sum(c => c.Gross - c.TicketCharges - c.FirmRetention + c.Overrides - c.Adjustments);

        var commissions = Render<CommissionsDashboard>();

        commissions.WaitForAssertion(() =>
        {
            // Net is formatted with thousands separators and two decimals; $2,210.75 is the
            // pending figure from the host's data.
            Assert.Contains("$" + net.ToString("N2", CultureInfo.InvariantCulture), commissions.Markup);
            Assert.Contains("$2,210.75", commissions.Markup);
            Assert.EndsWith("api/Zenvevel/commissions/statements/compensation", commissions.Find("a").GetAttribute("href"));
        }, Wait);
        // Opened as a plain link: no X-CSRF header.
        var statement = await Host.CreateBrowserClient().GetAsync(commissions.Find("a").GetAttribute("href"));
        // The statement's file name carries that Saturday's date as yyyy-MM-dd.
        Assert.Equal($"CompensationStatement_{lastSaturday:yyyy-MM-dd}.pdf", statement.Content.Headers.ContentDisposition!.FileName);
        Assert.Contains("(Compensation Statement)", await statement.Content.ReadAsStringAsync());

        // Signing in as Admin replaces the session cookie, so the next dashboard shows the
        // unavailable notice instead of its data section.
        await Host.SignInAsync(PortalHost.Admin);
        var unavailable = Render<CommissionsDashboard>();
        unavailable.WaitForAssertion(() => Assert.Empty(unavailable.FindAll("[data-testid=commissions-dashboard]")), Wait);
        Assert.Contains("Unavailable", unavailable.Markup);
    }

    [Fact]
    public async Task A_form_crs_delivery_request_is_recorded_and_a_malformed_address_is_refused()
    {
        await SignInAsync();
        var dialogs = Render<MudDialogProvider>();
        var menu = Render<ComplianceBlottersMenu>();

        await Click(menu, ".mud-nav-link", "Form CRS Delivery Request");
        // An address with no top-level domain shows the validation message and keeps Send
        // disabled.
        dialogs.WaitForElement("#form-crs-email-text-field", Wait).Input("margaret.holloway@example");
        dialogs.WaitForAssertion(() => Assert.Contains("Enter a valid e-mail address.", dialogs.Markup), Wait);
        Assert.True(Disabled(dialogs, "Send"));
        dialogs.Find("#form-crs-email-text-field").Input("margaret.holloway@example.com");
        dialogs.WaitForAssertion(() => Assert.False(Disabled(dialogs, "Send")), Wait);
        await Click(dialogs, "button", "Send");

        // The dialog closes after a successful send.
        dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll("#form-crs-email-text-field")), Wait);
        var request = Assert.Single(Data.FormCrsRequests);
        // Exactly one request is recorded, holding the advisor, the corrected address and the
        // BrokersIFS configuration.
        Assert.Equal(("crivera.zen", "margaret.holloway@example.com", "BrokersIFS"), (request.Advisor, request.Email, request.Configuration));
    }

    /// <summary>
    /// Serves Size zeroed bytes; a read whose allowed maximum (512000 by default) is below Size
    /// throws IOException instead.
    /// </summary>
    private sealed record BrowserFile(string Name, long Size) : IBrowserFile
    {
        public DateTimeOffset LastModified => DateTimeOffset.Now;
        public string ContentType => "application/pdf";

        public Stream OpenReadStream(long maxAllowedSize = 512000, CancellationToken cancellationToken = default) =>
            Size > maxAllowedSize ? throw new IOException("The file is too large.") : new MemoryStream(new byte[Size]);
    }

    // A back office that confirms only the first file of each attach request.
    private sealed class OneFilePerRound : IZenvevelApiService
    {
        /// <summary>
        /// The file names sent in each call, in call order.
        /// </summary>
        public List<List<string>> Rounds { get; } = new();

        public Task<HttpResponseMessage> SendRequestAsync(string username, string service, string method, Dictionary<string, object>? parameters = null)
        {
            // Takes the file list from the data parameter and confirms only the file at index 0.
            var files = ((List<AttachDocumentApiRequestFile>)parameters!["data"]).Select(f => f.file_name).ToList();
            Rounds.Add(files);
            var documents = files.Select((f, i) => new { filename = f, success = i == 0 ? "true" : "false" });
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = JsonContent.Create(new { success = true, data = new { documents } }) });
        }

        public Task<Stream> GetFileStreamAsync(string url) => throw new NotSupportedException();
    }

    [Fact]
    public async Task Attaching_resends_only_the_files_not_yet_confirmed()
    {
        var backOffice = new OneFilePerRound();
        var service = new ZenvevelWorkflowService(backOffice, NullLogger<ZenvevelWorkflowService>.Instance, null!, null!);
        IBrowserFile[] files = [new BrowserFile("a.pdf", 3), new BrowserFile("b.pdf", 3), new BrowserFile("c.pdf", 3)];

        var result = await service.AttachDocumentsAsync(new() { SingleSignOnUsername = "crivera.zen" }, new AttachBrowserFilesDocumentRequest { TicketId = "310466", Files = files });

        Assert.True(result.Success);
        // Three rounds, each resending only the unconfirmed files, so a, b and c are confirmed one
        // per round and the result is a success.
        Assert.Equal([["a.pdf", "b.pdf", "c.pdf"], ["b.pdf", "c.pdf"], ["c.pdf"]], backOffice.Rounds);
    }

    [Fact]
    public async Task A_file_too_large_to_read_is_reported_failed_and_nothing_is_sent()
    {
        await SignInAsync();

        // At 30,000,001 bytes the read fails, so the document is reported failed and the ticket
        // stays without documents.
        var result = await Services.GetRequiredService<IClientZenvevelService>().AttachDocumentsAsync(310466, [new BrowserFile("scan.pdf", 30_000_001)]);

        Assert.False(result!.Success);
        Assert.False(Assert.Single(result.Documents).Success);
        Assert.Empty(Ticket(310466).Documents);
    }
}
