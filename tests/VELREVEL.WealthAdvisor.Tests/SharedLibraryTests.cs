/*
 * These tests drive the shared library's services against in-process fakes, with no real back
 * office, cache or network. CreateService builds a ZenvevelApiService over an HttpClient whose
 * handler is BackOffice, then wraps it in a ZenvevelWorkflowService that sees a development
 * environment and no enabled feature flags. Each outgoing request carries its token in a form
 * field. Because EchoJwtService's token is simply the serialized request, BackOffice reads the
 * service name and parameters straight back out of it. It passes them to the test's answer
 * function and returns the result in a success/data/error envelope. An Exception returned by the
 * answer function becomes a failed envelope that carries its message.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Extensions;
using VELREVEL.WealthAdvisor.Shared.Schwab;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Tests;

/// <summary>
/// The shared library's Zenvevel services against a back office answered by a fake handler: the
/// signed token is the request's own JSON, and the handler answers per service.
/// </summary>
public class SharedLibraryTests
{
    /// <summary>
    /// Returns the request as plain JSON instead of a signature, so BackOffice can parse the token
    /// without any key.
    /// </summary>
    private sealed class EchoJwtService : IZenvevelJwtService
    {
        public Task<string> GetSignedToken(ZenvevelRequest request) => Task.FromResult(JsonSerializer.Serialize(request));
    }

    private sealed class BackOffice(Func<string, JsonNode?, object?> answer) : HttpMessageHandler
    {
        /// <summary>
        /// Service names in order of arrival; an empty list proves nothing reached the handler.
        /// </summary>
        public List<string> Calls { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var form = await request.Content!.ReadAsStringAsync(cancellationToken);
            // Relies on the body being exactly "data=" followed by the URL-encoded token: the
            // prefix is sliced off and the rest is decoded before it is parsed.
            var token = JsonNode.Parse(WebUtility.UrlDecode(form["data=".Length..]))!;
            var service = (string)token["Service"]!;
            Calls.Add(service);
            var data = answer(service, token["Parameters"]);
            // The status is always 200, so a failure shows only in the body: success false, null
            // data and the exception's message as error; otherwise error is null.
            var body = JsonSerializer.Serialize(new { success = data is not Exception, data = data is Exception ? null : data, error = (data as Exception)?.Message });
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private sealed class DevelopmentEnvironment : IHostEnvironmentWrapper
    {
        public string Environment => "Development";
        public bool IsDevelopment() => true;
        public bool IsProduction() => false;
    }

    private sealed class NoFlags : IHttpFeatureFlagService
    {
        public Task<bool> IsEnabledAsync(string featureFlag) => Task.FromResult(false);
        public Task<bool> IsFlagEnabledAsync(FeatureFlags featureFlag) => Task.FromResult(false);
    }

    private static (ZenvevelWorkflowService, BackOffice) CreateService(Func<string, JsonNode?, object?> answer)
    {
        var backOffice = new BackOffice(answer);
        // The loopback base address is never contacted, because the handler answers every request
        // in process.
        var api = new ZenvevelApiService(new ZenvevelConfig(), new EchoJwtService(),
            new HttpClient(backOffice) { BaseAddress = new Uri("http://127.0.0.1/") }, null!, new DevelopmentEnvironment(),
            NullLogger<ZenvevelApiService>.Instance);
        // NoFlags makes every flag check false, so the workflow service takes its unflagged paths.
        return (new ZenvevelWorkflowService(api, NullLogger<ZenvevelWorkflowService>.Instance, new DevelopmentEnvironment(), new NoFlags()), backOffice);
    }

    private static readonly SingleSignOnAccountDto User = new() { SingleSignOnUsername = "advisor1" };

    /// <summary>
    /// Builds a raw ticket opened today whose custodian_accounts joins "number (custodian)" pairs
    /// with &lt;br&gt;; the two timestamps stay null unless given.
    /// </summary>
    private static object Ticket(string id, string? lastNote = null, string? lastDocument = null) => new Dictionary<string, object?>
    {
        ["id"] = id, ["department"] = "Operations", ["ticket_type"] = "Address Change", ["date_opened"] = DateTime.Now.ToString("yyyy-MM-dd"),
        ["priority"] = "High", ["custodian_accounts"] = "123 (Schwab)<br>456 (Pershing)",
        ["user_last_note_timestamp"] = lastNote, ["last_document_timestamp"] = lastDocument,
    };

    [Fact]
    public async Task Open_tickets_carry_their_accounts_public_notes_and_documents()
    {
        // An unexpected service name throws inside SendAsync rather than becoming an envelope, so
        // any extra call fails the test.
        var (service, _) = CreateService((name, parameters) => name switch
        {
            "workflow/tickets" => new[] { Ticket("7", DateTime.Now.ToString("yyyy-MM-dd"), "2024-01-01"), Ticket("8") },
            "workflow/notes" => new[]
            {
                new { id = "1", note_type = "note added", @public = "true", note = "visible" },
                new { id = "2", note_type = "note added", @public = "false", note = "internal" },
                new { id = "3", note_type = "status change", @public = "true", note = "system" },
            },
            "workflow/documents" => new[] { new { id = 4, name = "form.pdf", date_added = "2024-01-01" } },
            _ => throw new InvalidOperationException(name),
        });

        var tickets = await service.GetTicketsAsync(User);

        var ticket = Assert.Single(tickets, t => t.Id == 7);
        // The two <br>-separated pairs become two accounts, with number and custodian split at the
        // parenthesis, in their original order.
        Assert.Equal(["123", "456"], ticket.CustodianAccountDto!.Select(a => a.CustodianAccountNumber));
        Assert.Equal(["Schwab", "Pershing"], ticket.CustodianAccountDto!.Select(a => a.CustodianName));
        // Of the three notes, only the one that is both "note added" and public "true" is kept.
        Assert.Equal("visible", Assert.Single(ticket.Notes!).Note);
        Assert.Equal("form.pdf", Assert.Single(ticket.Documents!).Name);
        Assert.Null(tickets.Single(t => t.Id == 8).Notes);
    }

    [Fact]
    public async Task Alert_summary_counts_today_attention_open_and_closed()
    {
        // Both tickets are opened today, so the today count is 2 whatever their notes say; only
        // their last-note timestamps differ, one today and one long past.
        var (service, _) = CreateService((name, _) => name switch
        {
            "workflow/tickets" => new[] { Ticket("1", DateTime.Now.ToString("yyyy-MM-dd")), Ticket("2", "2001-01-01") },
            "workflow/closed_tickets" => new { pagination = new { current_page = 1, total_pages = 1 }, tickets = new[] { Ticket("3") } },
            _ => throw new InvalidOperationException(name),
        });

        var summary = await service.GetAlertSummaryAsync(User);

        // Expected: 2 open, 2 today, 1 needing attention, 2 alerts in total and 1 closed from the
        // single closed page, so the total counts open tickets only.
        Assert.Equal((2, 2, 1, 2, 1), (summary.NumAlertsOpen, summary.NumAlertsToday, summary.NumAlertsNeedsAttention, summary.NumAlerts, summary.NumAlertsClosed));
    }

    [Fact]
    public async Task Alert_summary_keeps_the_closed_count_when_nothing_is_open()
    {
        // An empty open list must not short-circuit the closed-ticket fetch.
        var (service, _) = CreateService((name, _) => name switch
        {
            "workflow/tickets" => Array.Empty<object>(),
            "workflow/closed_tickets" => new { pagination = new { current_page = 1, total_pages = 1 }, tickets = new[] { Ticket("3"), Ticket("4") } },
            _ => throw new InvalidOperationException(name),
        });

        var summary = await service.GetAlertSummaryAsync(User);

        Assert.Equal((0, 2), (summary.NumAlertsOpen, summary.NumAlertsClosed));
    }

    [Fact]
    public async Task A_file_read_in_pieces_is_sent_whole()
    {
        JsonNode? sent = null;
        // Captures whatever parameters arrive and answers every service with the created-ticket
        // shape.
        var (service, _) = CreateService((_, parameters) => { sent = parameters; return new { message = "Ticket 9 created.", ticket_id = "9" }; });
        var bytes = Encoding.ASCII.GetBytes("%PDF-1.4 signed transfer form");

        // The 29-byte file comes through TrickleStream, which takes eight reads (seven of 4 bytes,
        // one of 1), so a single Read would lose most of it.
        var result = await service.CreateTicketAsync(User, new CreateTicketRequest
        {
            workgroup = "Operations", ticket_type = "Address Change", Files = [new FormFile(new TrickleStream(bytes), 0, bytes.Length, "files", "form.pdf")],
        });

        Assert.Equal("9", result.TicketId);
        // Equal base64 proves every byte was read before encoding into
        // data.documents[0].file_contents.
        Assert.Equal(Convert.ToBase64String(bytes), (string)sent!["data"]!["documents"]![0]!["file_contents"]!);
    }

    /// <summary>Gives at most four bytes a read, as a network stream may.</summary>
    private sealed class TrickleStream(byte[] bytes) : MemoryStream(bytes)
    {
        /// <summary>
        /// Both Read overloads are capped, so the trickle holds whichever one the caller uses.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 4));

        public override int Read(Span<byte> buffer) => base.Read(buffer[..Math.Min(buffer.Length, 4)]);
    }

    [Fact]
    public async Task Two_callers_missing_the_same_key_at_once_share_one_creation()
    {
        // LazyCacheWrapper sits over a cache that holds each lookup until a second one arrives.
        var wrapper = new LazyCacheWrapper(new MissTogether());
        var created = 0;
        // Task.Run puts the two calls on pool threads so they overlap; Task.Yield makes the
        // factory complete asynchronously.
        Task<int> Get() => Task.Run(() => wrapper.GetOrCreateAsync("quotes", async () =>
        {
            Interlocked.Increment(ref created);
            await Task.Yield();
            return 1;
        }));

        await Task.WhenAll(Get(), Get());

        // One creation means the second caller reused the first one's work instead of building its
        // own value.
        Assert.Equal(1, created);
    }

    /// <summary>
    /// A memory cache whose lookup waits (up to a second) for a second lookup, so two callers miss
    /// together unless one waits for the other.
    /// </summary>
    private sealed class MissTogether : IMemoryCache
    {
        private readonly MemoryCache _cache = new(new MemoryCacheOptions());
        private int _lookups;

        /// <summary>
        /// Two concurrent lookups both miss and release each other at once; a lookup made alone
        /// spins the full second and then misses, so a wrapper that serializes callers still
        /// passes, only more slowly.
        /// </summary>
        public bool TryGetValue(object key, out object? value)
        {
            // The result is taken before the wait, so it reflects the cache as it was on entry.
            var found = _cache.TryGetValue(key, out value);
            Interlocked.Increment(ref _lookups);
            SpinWait.SpinUntil(() => Volatile.Read(ref _lookups) >= 2, TimeSpan.FromSeconds(1));
            return found;
        }

        public ICacheEntry CreateEntry(object key) => _cache.CreateEntry(key);

        public void Remove(object key) => _cache.Remove(key);

        public void Dispose() => _cache.Dispose();
    }

    [Fact]
    public void Inferred_types_turn_only_iso_dates_into_dates()
    {
        var options = new JsonSerializerOptions { Converters = { new ObjectToInferredTypesConverter() } };

        // "1.2" looks numeric but must stay a string; only the ISO timestamp becomes a DateTime.
        var values = JsonSerializer.Deserialize<Dictionary<string, object>>("""{"account":"1.2","opened":"2024-03-01T09:30:00"}""", options)!;

        Assert.Equal("1.2", values["account"]);
        Assert.Equal(new DateTime(2024, 3, 1, 9, 30, 0), values["opened"]);
    }

    [Fact]
    public async Task A_refused_request_throws_with_the_back_office_error()
    {
        // Every call is answered with a failed envelope whose error is "Permission denied."
        var (service, _) = CreateService((_, _) => new Exception("Permission denied."));

        var e = await Assert.ThrowsAsync<ZenvevelRequestException>(() => service.GetClientsAsync(User));

        // The back office error is prefixed with "Request failed: ", and the exception flags it as
        // an inner failure.
        Assert.Equal("Request failed: Permission denied.", e.Message);
        Assert.True(e.IsInnerFailure);
    }

    [Fact]
    public async Task An_unknown_service_is_refused_before_anything_is_sent()
    {
        // The API service is built directly here, without the workflow layer.
        var backOffice = new BackOffice((_, _) => null);
        var api = new ZenvevelApiService(new ZenvevelConfig(), new EchoJwtService(),
            new HttpClient(backOffice) { BaseAddress = new Uri("http://127.0.0.1/") }, null!, new DevelopmentEnvironment(),
            NullLogger<ZenvevelApiService>.Instance);

        // Both an unknown service name and an unsupported method throw ArgumentException, and the
        // empty call list shows the checks run before sending.
        await Assert.ThrowsAsync<ArgumentException>(() => api.SendRequestAsync("advisor1", "workflow/unknown", ZenvevelMethods.Get));
        await Assert.ThrowsAsync<ArgumentException>(() => api.SendRequestAsync("advisor1", "workflow/tickets", "DELETE"));
        Assert.Empty(backOffice.Calls);
    }

    [Fact]
    public void Statuses_built_from_fault_codes_equal_the_named_statuses()
    {
        // Equality is by value: a status parsed from a fault code equals the matching named
        // static, an empty code gives Normal, and an unlisted code gives OtherError.
        Assert.Equal(UserApiStatus.Normal, new UserApiStatus(""));
        Assert.Equal(UserApiStatus.EnrollmentNeeded, new UserApiStatus("RRBI1503"));
        Assert.Equal(UserApiStatus.OtpNeeded, new UserApiStatus("SEC-010"));
        Assert.Equal(UserApiStatus.OtherError, new UserApiStatus("XYZ"));
        Assert.NotEqual(UserApiStatus.Normal, new UserApiStatus("SEC-008"));
    }

    [Fact]
    public void ToDictionary_keys_are_the_wire_names()
    {
        // The property names are already the snake_case wire names.
        var request = new AttachDocumentApiRequest { ticket_id = "7", update_type = "attach_document", data = [] };

        var dictionary = request.ToDictionary();

        // Assert.Equal on the key sequence also checks their order: declaration order.
        Assert.Equal(["ticket_id", "update_type", "data"], dictionary.Keys);
        Assert.Equal("7", dictionary["ticket_id"]);
    }
}
