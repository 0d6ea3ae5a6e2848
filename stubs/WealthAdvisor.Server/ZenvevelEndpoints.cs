// Stand-in for the portal's backend (not part of this project): the api/Zenvevel routes the client
// calls, and the Zenvevel/Nexus back office behind them at POST /PHP/Nexus/API/endpoint.php (form
// field data = a token signed by api/Zenvevel/request/jwt with a key made at start). The back office
// runs the service/method inside the token on the seed's "zenvevel" area and answers
// {success, data, error}; the api routes run the shared library's Zenvevel services against it
// in-process, so the client's direct path and the proxied routes reach the same tickets.
using System.Buffers.Text;
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.WebUtilities;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Enums;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace WealthAdvisor.Server;

public static class ZenvevelEndpoints
{
    private const int ClosedTicketPageSize = 5;
    private static readonly byte[] Key = RandomNumberGenerator.GetBytes(32);

    public static void MapZenvevelEndpoints(this IEndpointRouteBuilder app)
    {
        app.MapPost("/PHP/Nexus/API/endpoint.php", async (HttpRequest request, Store store) =>
        {
            var form = await request.ReadFormAsync(new FormOptions { ValueLengthLimit = 64 * 1024 * 1024 });
            return Reply(Answer(store, form["data"]));
        });
        app.MapGet("/PHP/Nexus/API/download.php", (string token, Store store) => Reply(Download(store, token)));

        var api = app.MapGroup("/api/Zenvevel").RequireAuthorization();

        api.MapGet("/user/info", (HttpContext http, Store store) => Account(http, store) is { } account ? Results.Ok(account) : Results.NotFound());

        // Signs the request of the caller's own Zenvevel account only.
        api.MapPost("/request/jwt", (JsonObject request, HttpContext http, Store store) =>
            Account(http, store) is { } account && account.SingleSignOnUsername == (string?)request["username"]
                ? Results.Ok(new ZenvevelJwtResponse(Sign(request)))
                : Results.Forbid());

        api.MapGet("/retrieveguidedsupportmenutree", (Store store) =>
        {
            lock (store.Sync)
            {
                return Data(store).Menu.OrderBy(i => i.ParentId).ThenBy(i => i.SortOrder).ToList();
            }
        });

        api.MapGet("/retrieveworkflowtickets", (TicketCondition ticketCondition, HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => Results.Ok(await zen.Workflow.GetTicketsAsync(sso, ticketCondition))));
        api.MapGet("/retrieveworkflowclients", (HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => Results.Ok(await zen.Workflow.GetClientsAsync(sso))));
        api.MapGet("/retrieveworkflowcustodianaccounts", (int accountId, HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => Results.Ok(await zen.Workflow.GetCustodianAccountsAsync(sso, accountId))));
        api.MapPost("/createworkflowticketv2", (CreateTicketRequest ticket, HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => Results.Ok(await zen.Workflow.CreateTicketAsync(sso, ticket))));
        api.MapPost("/addworkflownote", (AddNoteRequest note, HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => (await zen.Workflow.AddNoteAsync(sso, note.TicketId, note.Note)).Success ? Results.Ok() : Results.BadRequest()));
        // Multipart: the files (any field name; the client sends "files", the upload "Files") and TicketId.
        api.MapPost("/addworkflowattachmentsv2", (HttpContext http, Store store) => Call(http, store, async (sso, zen) =>
        {
            var form = await http.Request.ReadFormAsync();
            var attach = new AttachFormFilesDocumentRequest { TicketId = form["TicketId"].ToString(), Files = form.Files.ToList() };
            return Results.Ok(await zen.Workflow.AttachDocumentsAsync(sso, attach));
        }));
        api.MapGet("/workflow/tickets/{ticketId:int}/documents/{documentId:int}", (int ticketId, int documentId, HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) =>
            {
                var document = await zen.Workflow.GetDocumentAsync(sso, ticketId, documentId);
                return Results.File(Convert.FromBase64String(document.Base64!), "application/octet-stream", document.Name);
            }));

        api.MapGet("/commissions/revenue", (HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => Results.Ok(await zen.Commissions.GetRevenueAsync(sso, new CommissionsRevenueRequest()))));
        api.MapGet("/commissions/pending", (HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => Results.Ok(await zen.Commissions.GetPendingCommissionsAsync(sso, new PendingCommissionsRequest()))));
        api.MapGet("/commissions/statements/compensation/available", (HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => await zen.Commissions.IsCommissionStatementAvailableAsync(sso) ? Results.Ok() : Results.NotFound()));
        api.MapGet("/commissions/statements/compensation", (HttpContext http, Store store) => Call(http, store, async (sso, zen) =>
        {
            var statement = await zen.Commissions.GetLastCommissionStatementAsync(sso);
            return Results.File(statement.FileStream!, "application/pdf", statement.FileName);
        })).DisableAntiforgery();

        api.MapPost("/formcrsdeliveryrequest", (FormCrsDeliveryRequest request, HttpContext http, Store store) =>
            Call(http, store, async (sso, zen) => (await zen.Crs.SendDeliveryRequestAsync(sso, request)).Success ? Results.Ok() : Results.BadRequest()));
    }

    /// <summary>The seeded area (its relative dates read on first use).</summary>
    public static ZenvevelArea Data(Store store) => store.State<ZenvevelArea>("zenvevel");

    /// <summary>The caller's Zenvevel account with the address the request came from; null without one.</summary>
    private static SingleSignOnAccountDto? Account(HttpContext http, Store store)
    {
        var account = store.FindUser(http.User.FindFirst("sub")?.Value)?.SsoAccounts
            .FirstOrDefault(a => a.SingleSignOnProviderId == SingleSignOnProviders.Zenvevel.Id && !string.IsNullOrEmpty(a.SingleSignOnUsername));
        return account is null ? null : new SingleSignOnAccountDto
        {
            SingleSignOnProviderId = account.SingleSignOnProviderId,
            SingleSignOnUsername = account.SingleSignOnUsername,
            RepCodesCommaSeparated = account.RepCodesCommaSeparated,
            ClientIpAddress = http.Connection.RemoteIpAddress?.ToString() ?? "127.0.0.1",
        };
    }

    /// <summary>The caller's ticket counts, as the shared workflow service makes them from the back office.</summary>
    public static Task<IResult> AlertSummaryAsync(HttpContext http, Store store) =>
        Call(http, store, async (account, services) => Results.Ok(await services.Workflow.GetAlertSummaryAsync(account)));

    /// <summary>Runs a proxied call for the caller's account; a refusal of the back office is a 400 with its message.</summary>
    private static async Task<IResult> Call(HttpContext http, Store store, Func<SingleSignOnAccountDto, Services, Task<IResult>> call)
    {
        if (Account(http, store) is not { } account)
        {
            return Results.NotFound("No Zenvevel account.");
        }

        try
        {
            return await call(account, new Services(http, store));
        }
        catch (ZenvevelRequestException e)
        {
            return Results.BadRequest(e.Message);
        }
    }

    /// <summary>The shared library's services, sending to the back office in-process.</summary>
    private sealed class Services
    {
        public Services(HttpContext http, Store store)
        {
            var logs = http.RequestServices.GetRequiredService<ILoggerFactory>();
            var host = new Host(store, http.RequestServices.GetRequiredService<IWebHostEnvironment>());
            var client = new HttpClient(new BackOfficeHandler(store)) { BaseAddress = new Uri("http://backoffice.invalid/") };
            var api = new ZenvevelApiService(new ZenvevelConfig(), host, client, null!, host, logs.CreateLogger<ZenvevelApiService>());
            Workflow = new ZenvevelWorkflowService(api, logs.CreateLogger<ZenvevelWorkflowService>(), host, host);
            Commissions = new ZenvevelCommissionsService(api, logs.CreateLogger<ZenvevelCommissionsService>());
            Crs = new ZenvevelFormCrsService(api, logs.CreateLogger<ZenvevelFormCrsService>());
        }

        public ZenvevelWorkflowService Workflow { get; }
        public ZenvevelCommissionsService Commissions { get; }
        public ZenvevelFormCrsService Crs { get; }
    }

    /// <summary>What the shared services ask of their host: the environment, the seeded flags, signed tokens.</summary>
    private sealed class Host(Store store, IWebHostEnvironment environment) : IHostEnvironmentWrapper, IHttpFeatureFlagService, IZenvevelJwtService
    {
        public string Environment => environment.EnvironmentName;
        public bool IsDevelopment() => environment.IsDevelopment();
        public bool IsProduction() => environment.IsProduction();

        public Task<bool> IsEnabledAsync(string featureFlag)
        {
            lock (store.Sync)
            {
                return Task.FromResult(store.Flags.GetValueOrDefault(featureFlag));
            }
        }

        public Task<bool> IsFlagEnabledAsync(FeatureFlags featureFlag) => IsEnabledAsync(featureFlag.GetStringValue());

        public Task<string> GetSignedToken(ZenvevelRequest request) =>
            Task.FromResult(Sign(JsonSerializer.SerializeToNode(request, Store.JsonOptions)!.AsObject()));
    }

    /// <summary>The back office's two addresses, answered without a network.</summary>
    private sealed class BackOfficeHandler(Store store) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var (status, type, body) = request.Method == HttpMethod.Post
                ? Answer(store, QueryHelpers.ParseQuery(await request.Content!.ReadAsStringAsync(cancellationToken))["data"])
                : Download(store, QueryHelpers.ParseQuery(request.RequestUri!.Query)["token"]);
            var content = new ByteArrayContent(body);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(type);
            return new HttpResponseMessage((HttpStatusCode)status) { Content = content };
        }
    }

    private static IResult Reply((int Status, string Type, byte[] Body) reply) => reply.Status == 200
        ? Results.Bytes(reply.Body, reply.Type)
        : Results.Text(Encoding.UTF8.GetString(reply.Body), reply.Type, statusCode: reply.Status);

    private static (int, string, byte[]) Refused(int status, string message) => (status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(message));

    /// <summary>An HS256 JWT of the claims, good for five minutes.</summary>
    private static string Sign(JsonObject claims)
    {
        claims["exp"] = DateTimeOffset.UtcNow.AddMinutes(5).ToUnixTimeSeconds();
        var unsigned = Base64Url.EncodeToString("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"u8) + "." + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(claims.ToJsonString()));
        return unsigned + "." + Base64Url.EncodeToString(HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes(unsigned)));
    }

    /// <summary>The claims of a token this server signed that has not expired; else null.</summary>
    private static JsonObject? Verify(string? token)
    {
        var parts = token?.Split('.');
        try
        {
            if (parts is not { Length: 3 } || !CryptographicOperations.FixedTimeEquals(Base64Url.DecodeFromChars(parts[2]),
                    HMACSHA256.HashData(Key, Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]))))
            {
                return null;
            }

            var claims = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1]))?.AsObject();
            return claims?["exp"]?.GetValue<long>() > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
        }
        catch (Exception e) when (e is FormatException or JsonException or InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>The back office's reply to endpoint.php: the envelope, or 401 for a bad token.</summary>
    private static (int, string, byte[]) Answer(Store store, string? token)
    {
        if (Verify(token) is not { } request)
        {
            return Refused(401, "Invalid or expired token.");
        }

        JsonObject envelope;
        try
        {
            var data = Run(store, (string)request["username"]!, (string)request["service"]!, (string)request["method"]!, request["parameters"] as JsonObject ?? new JsonObject());
            envelope = new JsonObject { ["success"] = true, ["data"] = JsonSerializer.SerializeToNode(data, Store.JsonOptions), ["error"] = null };
        }
        catch (Refusal e)
        {
            envelope = new JsonObject { ["success"] = false, ["data"] = null, ["error"] = e.Message };
        }

        return (200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(envelope.ToJsonString()));
    }

    /// <summary>The statement a download link names, as a PDF.</summary>
    private static (int, string, byte[]) Download(Store store, string? token)
    {
        if (Verify(token) is not { } link)
        {
            return Refused(401, "Invalid or expired link.");
        }

        lock (store.Sync)
        {
            var data = Data(store);
            var statement = data.Statements.FirstOrDefault(s => s.Advisor == (string?)link["username"] && s.PayId == Int(link["pay_id"]));
            return statement is null ? Refused(404, "Statement not found.") : (200, "application/pdf", StatementPdf(data, statement));
        }
    }

    private sealed class Refusal(string message) : Exception(message);

    /// <summary>One service/method of the back office for the advisor the token names.</summary>
    private static object? Run(Store store, string user, string service, string method, JsonObject p)
    {
        lock (store.Sync)
        {
            var data = Data(store);
            return (service, method) switch
            {
                ("workflow/clients", "GET") => data.Clients.Where(c => c.Advisor == user).Select(c => new
                {
                    nexus_account_id = c.NexusAccountId, owner_reg = c.OwnerReg, owner = c.Owner, first_name = c.FirstName, last_name = c.LastName,
                    ssn_or_tin = c.SsnOrTin, entity = c.Entity, registration_type = c.RegistrationType, account_number = c.AccountNumber,
                }).ToList(),
                ("workflow/custodian_accounts", "GET") => (data.Clients.FirstOrDefault(c => c.Advisor == user && c.NexusAccountId == Int(p["account_id"]))
                        ?? throw new Refusal("Permission denied.")).CustodianAccounts
                    .Select(a => new { custodian_account_id = a.Id.ToString(), custodian_name = a.Custodian, custodian_account_number = a.Number }).ToList(),
                ("workflow/tickets", "GET") => data.Tickets.Where(t => t.Advisor == user && t.Completed is null).OrderByDescending(t => t.Opened)
                    .Select(t => TicketItem(data, t)).ToList(),
                ("workflow/tickets", "POST") => CreateTicket(data, user, p["data"] as JsonObject ?? new JsonObject()),
                ("workflow/closed_tickets", "GET") => ClosedTickets(data, user, p),
                ("workflow/documents", "GET") when Str(p["read_type"]) == "download_document" => Document(Ticket(data, user, p["ticket_id"]), p["document_id"]),
                ("workflow/documents", "GET") => Ticket(data, user, p["ticket_id"]).Documents is { Count: > 0 } documents
                    ? documents.Select(d => new { id = d.Id, name = d.Name, date_added = Stamp(d.Added) }).ToList()
                    : throw new Refusal("No documents attached to this Ticket ID"),
                ("workflow/documents", "PUT") => new { documents = Attach(data, OpenTicket(data, user, p["ticket_id"]), p["data"]) },
                ("workflow/notes", "GET") => Ticket(data, user, p["ticket_id"]).Notes.Select(n => new
                {
                    id = n.Id.ToString(), date = Stamp(n.Date), entered_by = n.EnteredBy, note_type = n.Type, note = n.Note, @public = n.Public ? "true" : "false",
                    fixed_hours = "0.00", fixed_charge = "0.00", billable_hours = "0.00", working_hours = "0.00",
                }).ToList(),
                ("workflow/notes", "UPDATE") => AddNote(data, OpenTicket(data, user, p["ticket_id"]), user, Str(p["data"]?["note"])),
                ("commissions/revenue", "GET") => Revenue(data, user, p["data"] as JsonObject ?? new JsonObject()),
                ("commissions/pending_commissions", "GET") => new
                {
                    total = data.Pending.Where(x => x.Advisor == user && (Str(p["include_old_unpaid_items"]) != "false" || x.Traded >= DateTime.Today.AddYears(-3))).Sum(x => x.Amount),
                    pay_period = WeekEnd(0).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                },
                ("documents/statements", "GET") => data.Statements.Where(s => s.Advisor == user).OrderBy(s => s.WeeksAgo).Select(s => new
                {
                    name = $"{WeekEnd(-s.WeeksAgo).AddDays(-6):M/d/yyyy} - {WeekEnd(-s.WeeksAgo):M/d/yyyy}",
                    pay_period = WeekEnd(-s.WeeksAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    rep_id = Advisor(data, user).RepId.ToString(), pay_id = s.PayId.ToString(),
                }).ToList(),
                ("nexus/get_download_link", "PUT") => DownloadLink(data, user, p),
                ("custom/form_crs", "READ") => FormCrs(data, user, Str(p["email_address"]), Str(p["configuration"])),
                _ => throw new Refusal($"Unsupported request: {method} {service}."),
            };
        }
    }

    private static ZenAdvisor Advisor(ZenvevelArea data, string user) =>
        data.Advisors.FirstOrDefault(a => a.Username == user) ?? throw new Refusal("Permission denied.");

    private static ZenTicket Ticket(ZenvevelArea data, string user, JsonNode? id) =>
        data.Tickets.FirstOrDefault(t => t.Advisor == user && t.Id == Int(id)) ?? throw new Refusal("Permission denied.");

    private static ZenTicket OpenTicket(ZenvevelArea data, string user, JsonNode? id) =>
        Ticket(data, user, id) is { Completed: null } ticket ? ticket : throw new Refusal("The ticket is closed.");

    /// <summary>A ticket as Nexus lists it: every field a string, the accounts as "number (custodian)" lines.</summary>
    private static Dictionary<string, string?> TicketItem(ZenvevelArea data, ZenTicket t) => new()
    {
        ["id"] = t.Id.ToString(), ["email"] = t.Email, ["date_opened"] = Stamp(t.Opened), ["department"] = t.Department,
        ["department_id"] = t.DepartmentId.ToString(), ["details"] = t.Details, ["ext"] = t.Ext, ["phone"] = t.Phone, ["priority"] = t.Priority,
        ["status"] = t.Completed is null ? "Open" : "Closed", ["ticket_type_id"] = t.TicketTypeId.ToString(), ["ticket_type"] = t.TicketType,
        ["last_document_timestamp"] = t.Documents.Count == 0 ? null : Stamp(t.Documents.Max(d => d.Added)),
        ["user_last_note_timestamp"] = t.Notes.Count == 0 ? null : Stamp(t.Notes.Max(n => n.Date)),
        ["custodian_accounts"] = string.Join("<br>", data.Clients.SelectMany(c => c.CustodianAccounts)
            .Where(a => t.CustodianAccounts.Contains(a.Id)).Select(a => $"{a.Number} ({a.Custodian})")),
        ["date_completed"] = t.Completed is { } completed ? Stamp(completed) : null, ["completed_by"] = t.CompletedBy,
    };

    private static object ClosedTickets(ZenvevelArea data, string user, JsonObject p)
    {
        var begin = Date(p["begin_date"]) ?? DateTime.Today.AddDays(-30);
        var end = (Date(p["end_date"]) ?? DateTime.Today).AddDays(1);
        var closed = data.Tickets.Where(t => t.Advisor == user && t.Completed >= begin && t.Completed < end).OrderByDescending(t => t.Completed).ToList();
        var page = Math.Max(Int(p["page"]) ?? 1, 1);
        return new
        {
            pagination = new { current_page = page, total_pages = (closed.Count + ClosedTicketPageSize - 1) / ClosedTicketPageSize },
            tickets = closed.Skip((page - 1) * ClosedTicketPageSize).Take(ClosedTicketPageSize).Select(t => TicketItem(data, t)).ToList(),
        };
    }

    private static object Document(ZenTicket ticket, JsonNode? id) =>
        ticket.Documents.FirstOrDefault(d => d.Id == Int(id)) is { } document
            ? new { filename = document.Name, data = document.Content ?? Convert.ToBase64String(Pdf(document.Text)) }
            : throw new Refusal("Document not found.");

    /// <summary>Files of an allowed type with readable contents join the ticket; each gets its own answer.</summary>
    private static List<object> Attach(ZenvevelArea data, ZenTicket ticket, JsonNode? files)
    {
        var answers = new List<object>();
        foreach (var file in files as JsonArray ?? [])
        {
            var name = Str(file?["file_name"]) ?? "";
            var contents = Str(file?["file_contents"]) ?? "";
            var ok = ZenvevelServices.AllowedFileExtensions.Contains(Path.GetExtension(name).ToLowerInvariant())
                && Convert.TryFromBase64String(contents, new byte[contents.Length], out _);
            var id = ok ? data.Tickets.SelectMany(t => t.Documents).Select(d => d.Id).DefaultIfEmpty(8000).Max() + 1 : 0;
            if (ok)
            {
                ticket.Documents.Add(new ZenDocument { Id = id, Name = name, Added = DateTime.Now, Content = contents });
            }

            answers.Add(new { success = ok ? "true" : "false", entry_id = id, filename = name });
        }

        return answers;
    }

    private static string AddNote(ZenvevelArea data, ZenTicket ticket, string user, string? note)
    {
        if (string.IsNullOrWhiteSpace(note))
        {
            throw new Refusal("A note is required.");
        }

        var id = data.Tickets.SelectMany(t => t.Notes).Select(n => n.Id).DefaultIfEmpty(9000).Max() + 1;
        ticket.Notes.Add(new ZenNote { Id = id, Date = DateTime.Now, EnteredBy = Advisor(data, user).Name, Note = note.Trim(), Public = true });
        return $"Note {id} added to ticket {ticket.Id}.";
    }

    /// <summary>
    /// A new ticket of a type the guided menu offers, with the client and account that type asks for;
    /// the advisor's phone and e-mail stand in for those not given.
    /// </summary>
    private static object CreateTicket(ZenvevelArea data, string user, JsonObject d)
    {
        var type = data.Menu.FirstOrDefault(i => i.ZenvevelGroupName == Str(d["workgroup"]) && i.ZenvevelTypeName == Str(d["ticket_type"]))
            ?? throw new Refusal("Unknown workgroup or ticket type.");
        var client = data.Clients.FirstOrDefault(c => c.Advisor == user && c.NexusAccountId == Int(d["account_id"]));
        var account = client?.CustodianAccounts.FirstOrDefault(a => a.Id == Int(d["custodian_account_id"]));
        if (string.IsNullOrWhiteSpace(Str(d["details"])))
        {
            throw new Refusal("Details are required.");
        }

        if ((client is null && (type.SelectClient == "Required" || d["account_id"] is not null))
            || (account is null && (type.SelectAccount == "Required" || d["custodian_account_id"] is not null)))
        {
            throw new Refusal("Select a client and an account of yours.");
        }

        var ticket = new ZenTicket
        {
            Id = data.Tickets.Max(t => t.Id) + 1, Advisor = user, Department = type.ZenvevelGroupName!, DepartmentId = type.ZenvevelGroupId ?? 0,
            TicketType = type.ZenvevelTypeName!, TicketTypeId = type.ZenvevelTypeId ?? 0, Priority = Str(d["priority"]) ?? "Normal",
            Phone = Str(d["phone"]) ?? Advisor(data, user).Phone, Ext = Str(d["ext"]), Email = Str(d["email"]) ?? Advisor(data, user).Email,
            Details = Str(d["details"])!, Opened = DateTime.Now,
            CustodianAccounts = account is null ? [] : [account.Id],
        };
        data.Tickets.Add(ticket);
        var documents = Attach(data, ticket, d["documents"]);
        return new { success = "true", message = $"Ticket {ticket.Id} created.", ticket_id = ticket.Id.ToString(), documents };
    }

    /// <summary>The advisor's commission lines paid (or traded, by date_type) in the range, summed as Nexus names them.</summary>
    private static Dictionary<string, decimal> Revenue(ZenvevelArea data, string user, JsonObject d)
    {
        var begin = Date(d["begin_date"]) ?? throw new Refusal("begin_date is required.");
        var end = (Date(d["end_date"]) ?? throw new Refusal("end_date is required.")).AddDays(1);
        var lines = data.Commissions.Where(c => c.Advisor == user)
            .Where(c => (Str(d["date_type"]) == RevenueDateType.TradeDate ? c.Traded : c.Paid) is var date && date >= begin && date < end).ToList();
        return Totals(lines);
    }

    private static Dictionary<string, decimal> Totals(List<ZenCommission> lines)
    {
        var fees = lines.Sum(c => c.Gross - c.TicketCharges - c.FirmRetention);
        var overrides = lines.Sum(c => c.Overrides);
        return new Dictionary<string, decimal>
        {
            ["Adjustments"] = lines.Sum(c => c.Adjustments), ["Fees"] = fees, ["Firm Retention"] = lines.Sum(c => c.FirmRetention),
            ["Gross"] = lines.Sum(c => c.Gross), ["Net Payout"] = fees + overrides, ["Overrides"] = overrides, ["Ticket Charges"] = lines.Sum(c => c.TicketCharges),
        };
    }

    private static object DownloadLink(ZenvevelArea data, string user, JsonObject p)
    {
        if (Advisor(data, user).RepId != Int(p["rep_id"]) || !data.Statements.Any(s => s.Advisor == user && s.PayId == Int(p["document_id"])))
        {
            throw new Refusal("Permission denied.");
        }

        return new { link = "PHP/Nexus/API/download.php?token=" + Sign(new JsonObject { ["username"] = user, ["pay_id"] = Int(p["document_id"]) }) };
    }

    private static byte[] StatementPdf(ZenvevelArea data, ZenStatement statement)
    {
        var end = WeekEnd(-statement.WeeksAgo);
        var totals = Totals(data.Commissions.Where(c => c.Advisor == statement.Advisor && c.Paid >= end.AddDays(-6) && c.Paid < end.AddDays(1)).ToList());
        var advisor = Advisor(data, statement.Advisor);
        return Pdf(new[] { "Compensation Statement", $"{advisor.Name} - Rep {advisor.RepId}", $"Pay period {end.AddDays(-6):MM/dd/yyyy} - {end:MM/dd/yyyy}", "" }
            .Concat(totals.Select(t => $"{t.Key}: {t.Value.ToString("N2", CultureInfo.InvariantCulture)}")));
    }

    private static string FormCrs(ZenvevelArea data, string user, string? email, string? configuration)
    {
        if (new RegexEmailValidation().GetValidationResult(email, new System.ComponentModel.DataAnnotations.ValidationContext(new object())) is not null)
        {
            throw new Refusal("The e-mail address is not valid.");
        }

        if (configuration is not (ZenvevelFormCrsService.Configuration.BrokersIfs or ZenvevelFormCrsService.Configuration.Integrity))
        {
            throw new Refusal($"Unknown configuration: {configuration}.");
        }

        data.FormCrsRequests.Add(new ZenFormCrsRequest(user, email!, configuration, DateTime.Now));
        return $"Form CRS sent to {email}.";
    }

    /// <summary>The Saturday that ends the Sunday-to-Saturday week <paramref name="weeks"/> from this one.</summary>
    private static DateTime WeekEnd(int weeks) => DateTime.Today.AddDays(6 - (int)DateTime.Today.DayOfWeek + 7 * weeks);

    private static string Stamp(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    private static string? Str(JsonNode? node) => node?.GetValueKind() is JsonValueKind.String or JsonValueKind.Number ? node.ToString() : null;

    private static int? Int(JsonNode? node) => int.TryParse(Str(node), out var value) ? value : null;

    private static DateTime? Date(JsonNode? node) =>
        DateTime.TryParseExact(Str(node), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;

    /// <summary>A one-page PDF showing the lines in Helvetica.</summary>
    private static byte[] Pdf(IEnumerable<string> lines)
    {
        var text = "BT /F1 12 Tf 72 720 Td 18 TL" + string.Concat(lines.Select(l => $" ({l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj T*")) + " ET";
        string[] objects =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
        ];
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }

        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n").Append(string.Concat(offsets.Select(o => $"{o:D10} 00000 n \n")));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}

/// <summary>Seed dates are relative to the day the area is first read: "12.09:14" is 12 days ago at 09:14.</summary>
public sealed class DaysAgo : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var ago = TimeSpan.Parse(reader.GetString()!, CultureInfo.InvariantCulture);
        return DateTime.Today.AddDays(-ago.Days).Add(ago - TimeSpan.FromDays(ago.Days));
    }

    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) => writer.WriteStringValue(value);
}

/// <summary>The seed's "zenvevel" area: the back office's data.</summary>
public sealed class ZenvevelArea
{
    public List<GuidedSupportTreeItemDto> Menu { get; set; } = new();
    public List<ZenAdvisor> Advisors { get; set; } = new();
    public List<ZenClient> Clients { get; set; } = new();
    public List<ZenTicket> Tickets { get; set; } = new();
    public List<ZenCommission> Commissions { get; set; } = new();
    public List<ZenPending> Pending { get; set; } = new();
    public List<ZenStatement> Statements { get; set; } = new();
    public List<ZenFormCrsRequest> FormCrsRequests { get; set; } = new();
}

public sealed record ZenAdvisor(string Username, int RepId, string Name, string Phone, string Email);

public sealed record ZenClient(int NexusAccountId, string Advisor, string FirstName, string LastName, string Owner, string OwnerReg,
    string RegistrationType, string AccountNumber, string SsnOrTin, string? Entity, List<ZenCustodianAccount> CustodianAccounts);

public sealed record ZenCustodianAccount(int Id, string Custodian, string Number);

public sealed class ZenTicket
{
    public int Id { get; set; }
    public string Advisor { get; set; } = "";
    public string Department { get; set; } = "";
    public int DepartmentId { get; set; }
    public string TicketType { get; set; } = "";
    public int TicketTypeId { get; set; }
    public string Priority { get; set; } = "Normal";
    public string? Phone { get; set; }
    public string? Ext { get; set; }
    public string? Email { get; set; }
    public string Details { get; set; } = "";
    [JsonConverter(typeof(DaysAgo))] public DateTime Opened { get; set; }
    [JsonConverter(typeof(DaysAgo))] public DateTime? Completed { get; set; }
    public string? CompletedBy { get; set; }
    public List<int> CustodianAccounts { get; set; } = new();
    public List<ZenNote> Notes { get; set; } = new();
    public List<ZenDocument> Documents { get; set; } = new();
}

public sealed class ZenNote
{
    public int Id { get; set; }
    [JsonConverter(typeof(DaysAgo))] public DateTime Date { get; set; }
    public string EnteredBy { get; set; } = "";
    public string Type { get; set; } = ZenvevelServices.NoteType.NoteAdded;
    public string Note { get; set; } = "";
    public bool Public { get; set; }
}

/// <summary>A seeded document is drawn from its text lines; an uploaded one keeps its bytes (base64).</summary>
public sealed class ZenDocument
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    [JsonConverter(typeof(DaysAgo))] public DateTime Added { get; set; }
    public List<string> Text { get; set; } = new();
    public string? Content { get; set; }
}

public sealed record ZenCommission(string Advisor, [property: JsonConverter(typeof(DaysAgo))] DateTime Traded,
    [property: JsonConverter(typeof(DaysAgo))] DateTime Paid, string Client, string Product, decimal Gross, decimal TicketCharges,
    decimal FirmRetention, decimal Overrides, decimal Adjustments);

public sealed record ZenPending(string Advisor, [property: JsonConverter(typeof(DaysAgo))] DateTime Traded, string Client, string Product, decimal Amount);

public sealed record ZenStatement(string Advisor, int PayId, int WeeksAgo);

public sealed record ZenFormCrsRequest(string Advisor, string Email, string Configuration, DateTime Requested);
