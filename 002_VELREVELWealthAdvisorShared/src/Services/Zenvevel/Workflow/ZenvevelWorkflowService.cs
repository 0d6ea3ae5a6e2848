/*
 * Provides an advisor's workflow operations against a remote API: listing clients, custodian
 * accounts and open and closed tickets, building an alert summary, creating tickets, reading and
 * attaching documents, and adding notes. Every call goes through _zenvevelApiService under the
 * caller's single sign-on username, and ReadResponseWithCatch turns the response into typed data
 * that is mapped to DTOs, with a null payload mapped to an empty list. Open tickets are loaded
 * first and then filled in place by concurrent per-ticket note and document requests. Closed
 * tickets are collected page by page. Document uploads retry only the files that have not yet
 * succeeded.
 */
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Extensions;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public class ZenvevelWorkflowService : ZenvevelServiceBase, IZenvevelWorkflowService
{
    /// <summary>
    /// Parameter names sent in request dictionaries; they must match what the API expects, so
    /// renaming a value changes the request.
    /// </summary>
    private static class RequestKey
    {
        public const string Data = "data";
        public const string BeginDate = "begin_date";
        public const string EndDate = "end_date";
        public const string UpdateType = "update_type";
        public const string ReadType = "read_type";
        public const string AccountId = "account_id";
        public const string TicketId = "ticket_id";
        public const string Note = "note";
        public const string Linked = "linked";
        public const string Unlinked = "unlinked";
        public const string ShowHidden = "show_hidden";
        public const string DocumentId = "document_id";
    }

    /// <summary>
    /// Operation selectors sent under read_type or update_type; the same endpoint does different
    /// work depending on which one is sent.
    /// </summary>
    private static class RequestValue
    {
        public const string AttachDocument = "attach_document";
        public const string AddNote = "add_note";
        public const string DownloadDocument = "download_document";
        public const string GetAllNotes = "get_all_notes";
        public const string GetDocuments = "get_documents";
    }

    /// <summary>
    /// Booleans go to the API as strings. TrueString is also compared against a note's IsPublic
    /// string when filtering notes.
    /// </summary>
    private const string TrueString = "true";
    private const string FalseString = "false";
    private const string YyyyMmDdDateFormat = "yyyy-MM-dd";
    /// <summary>
    /// With these two values an upload makes at most 6 attempts and pauses 2 seconds after any
    /// attempt that leaves files pending.
    /// </summary>
    private const int MaxFileUploadAttempts = 6;
    private const int DocumentAttachRetryDelaySeconds = 2;

    private IZenvevelApiService _zenvevelApiService;
    private ILogger<ZenvevelWorkflowService> _logger;
    private IHostEnvironmentWrapper _environment;
    private IHttpFeatureFlagService _featureFlagService;
    private readonly TelemetryClient _telemetryClient;

    private const string NoDocumentsAttachedToThisTicketId = "No documents attached to this Ticket ID";
    private const string FailedToAttachDocuments = "Failed to attach documents";

    /// <summary>
    /// telemetryClient may be null; TraceDocumentAttachFailure then writes only to the logger.
    /// </summary>
    public ZenvevelWorkflowService(IZenvevelApiService zenvevelApiService, ILogger<ZenvevelWorkflowService> logger, IHostEnvironmentWrapper environment, IHttpFeatureFlagService featureFlagService, TelemetryClient telemetryClient = null) : base(logger, telemetryClient)
    {
        _zenvevelApiService = zenvevelApiService;
        _logger = logger;
        _environment = environment;
        _featureFlagService = featureFlagService;
        _telemetryClient = telemetryClient;
    }

    public async Task<AlertSummary> GetAlertSummaryAsync(SingleSignOnAccountDto userInfo)
    {
        // Both requests start before either is awaited, so they run concurrently. Reading .Result
        // after WhenAll does not block because both tasks have already finished. These open
        // tickets are not filled with notes or documents; the summary relies only on fields from
        // the ticket list itself.
        var openTicketsTask = GetOpenTicketsAsync(userInfo.SingleSignOnUsername);
        var closedTicketsTask = GetClosedTicketsAsync(userInfo.SingleSignOnUsername);

        await Task.WhenAll(openTicketsTask, closedTicketsTask);

        var openTickets = openTicketsTask.Result;
        var closedTickets = closedTicketsTask.Result;

        return CreateAlertSummary(openTickets, closedTickets);
    }

    public async Task<List<ClientDto>> GetClientsAsync(SingleSignOnAccountDto userInfo)
    {
        var response = await _zenvevelApiService.SendRequestAsync(userInfo.SingleSignOnUsername, "workflow/clients", HttpMethods.Get);
        var apiResult = await ReadResponseWithCatch<List<ClientItem>>(response);

        // A null Data yields an empty list rather than null, so callers can enumerate the result
        // without a check.
        return apiResult.Data?.Select(ClientDto.FromClientClientItem)
            .ToList() ?? new List<ClientDto>();
    }

    public async Task<List<TicketDto>> GetTicketsAsync(SingleSignOnAccountDto userInfo, TicketCondition ticketCondition = TicketCondition.Open)
    {
        // Only open tickets get their notes and documents loaded. Closed tickets come back as the
        // paged list alone.
        return ticketCondition == TicketCondition.Open
            ? await GetOpenTicketsIncludingNotesAndDocumentsAsync(userInfo.SingleSignOnUsername)
            : await GetClosedTicketsAsync(userInfo.SingleSignOnUsername);
    }

    public async Task<List<CustodianAccountDto>> GetCustodianAccountsAsync(SingleSignOnAccountDto userInfo,
        int accountId)
    {
        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "workflow/custodian_accounts",
            HttpMethods.Get,
            new() {{RequestKey.AccountId, accountId}});

        var apiResult = await ReadResponseWithCatch<List<CustodianAccountItem>>(response);

        return apiResult.Data?.Select(CustodianAccountDto.FromCustodianAccountItem).ToList() ?? new List<CustodianAccountDto>();
    }

    public async Task<CreateTicketDto> CreateTicketAsync(SingleSignOnAccountDto userInfo, CreateTicketRequest ticketRequest)
    {
        var ticket = CreateTicketApiRequest.FromCreateTicketRequest(ticketRequest, userInfo.SingleSignOnUsername);

        // If Files is null, documents stays unset on the request. Zero-length files are skipped,
        // so a request whose files are all empty is sent with an empty documents list.
        if (ticketRequest.Files != null)
        {
            ticket.documents = new List<AttachDocumentApiRequestFile>();
            foreach(var file in ticketRequest.Files)
            {
                if(file.Length > 0)
                {
                    // FromFile reads until the buffer is full or the stream ends, since a single
                    // read may return fewer bytes.
                    ticket.documents.Add(await AttachDocumentApiRequestFile.FromFile(file));
                }
            }
        }

        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "workflow/tickets",
            HttpMethods.Post,
            new()
            {
                {RequestKey.Data, ticket.ToDictionary()},
            }
        );

        var apiResult = await ReadResponseWithCatch<CreateTicketApiResponseData>(response);

        // When Data is null, Message, TicketId and Documents are all null, but Success still
        // reflects the API result.
        return new()
        {
            Success = apiResult.Success,
            Message = apiResult.Data?.Message,
            TicketId = apiResult.Data?.TicketId,
            Documents = apiResult.Data?.Documents?.Select(CreateTicketDocumentDto.FromCreateTicketApiResponseDocument).ToList()
        };
    }

    private static AlertSummary CreateAlertSummary(List<TicketDto> openTickets, List<TicketDto> closedTickets)
    {
        // With no open tickets, only the status code and the closed count are set; the other
        // counters keep their defaults.
        if (openTickets.Count <= 0)
        {
            return new()
            {
                HttpStatusCode = HttpStatusCode.OK,
                NumAlertsClosed = closedTickets.Count
            };
        }

        // Both bounds are local-time midnights. ParseDate also strips the time, so equality and >=
        // compare whole days.
        var dateToday = DateTime.Now.Date;
        var dateTenDaysAgo = dateToday.AddDays(-10);

        // A ticket counts as needing attention only if it has notes and its last note is dated
        // within the last ten days, today included. An unparseable timestamp gives null, and a
        // comparison with null is false, so such tickets are not counted in either the today or
        // the attention counts.
        return new()
        {
            NumAlerts = openTickets.Count,
            NumAlertsToday = openTickets.Count(ticket => ParseDate(ticket.Opened) == dateToday),
            NumAlertsNeedsAttention = openTickets.Count(ticket => ticket.HasNotes ? ParseDate(ticket.LastNoteTimestamp) >= dateTenDaysAgo : false),
            NumAlertsOpen = openTickets.Count,
            NumAlertsClosed = closedTickets.Count
        };
    }

    private async Task<List<TicketDto>> GetOpenTicketsIncludingNotesAndDocumentsAsync(string username)
    {
        List<TicketDto> tickets = await GetOpenTicketsAsync(username);
        // Notes and documents are fetched concurrently and write different properties of the same
        // TicketDto objects. A failing notes request is not caught, so it faults this WhenAll and
        // the whole open-ticket load.
        await Task.WhenAll([
            AddNotesToTicketsAsync(tickets, username),
            AddDocumentsToTicketsAsync(tickets, username)
        ]);

        // This must run after documents are assigned; otherwise every ticket flagged HasDocuments
        // would be reported as missing them.
        CheckForMissingDocuments(tickets);

        return tickets;
    }

    private async Task<List<TicketDto>> GetOpenTicketsAsync(string username)
    {
        // Asks for both linked and unlinked tickets but excludes hidden ones.
        var response = await _zenvevelApiService.SendRequestAsync(
            username,
            "workflow/tickets",
            HttpMethods.Get,
            new()
            {
                {RequestKey.Linked, TrueString},
                {RequestKey.Unlinked, TrueString},
                {RequestKey.ShowHidden, FalseString},
            });

        // The response is logged before it is parsed, so the log shows the raw body even when
        // parsing later throws.
        await LogTicketResponse(response, "Open", username);

        var apiResult = await ReadResponseWithCatch<List<TicketResponseItem>>(response);

        return apiResult.Data?.Select(TicketDto.FromTicketResponseItem<TicketResponseItem>).ToList() ?? new List<TicketDto>();
    }

    private async Task<List<TicketDto>> GetClosedTicketsAsync(string username)
    {
        // Every page appends into this one list, so pages fetched before a failure are still
        // present when the catch returns it.
        var result = new List<TicketDto>();

        int currentPage = 1;

        try
        {
            // The first page reports the total page count. Later pages are requested one at a time
            // while currentPage < totalPages. For example, with totalPages 3 the loop fetches
            // pages 2 and 3. A result of -1 means pagination data was missing, which ends the loop
            // at once.
            int totalPages = await GetClosedTicketPageAsync(result, username, currentPage);

            while (currentPage < totalPages)
            {
                if (await GetClosedTicketPageAsync(result, username, currentPage + 1) == -1)
                {
                    break;
                }

                currentPage++;
            }
        }
        catch (ZenvevelRequestException e)
        {
            // Outside production, a 500 from any page returns the tickets gathered so far instead
            // of failing. Any other status, or any 500 in production, is rethrown.
            if (e.StatusCode == HttpStatusCode.InternalServerError && !_environment.IsProduction())
            {
                return result;
            }

            throw;
        }

        return result;
    }

    private async Task<int> GetClosedTicketPageAsync(List<TicketDto> tickets, string username, int page)
    {
        // The window is the last 30 days through today, in yyyy-MM-dd. DateTime.Now is read again
        // for every page.
        var response = await _zenvevelApiService.SendRequestAsync(
            username,
            "workflow/closed_tickets",
            HttpMethods.Get,
            new()
            {
                { RequestKey.BeginDate, DateTime.Now.AddDays(-30).ToString(YyyyMmDdDateFormat) },
                { RequestKey.EndDate, DateTime.Now.ToString(YyyyMmDdDateFormat) },
                { "page", page },
            });
        await LogTicketResponse(response, "Closed", username);

        var apiResult = await ReadResponseWithCatch<ClosedTicketApiResponseData>(response);

        // Appends to the caller's list and adds nothing when Data or Tickets is null.
        tickets.AddRange(apiResult.Data?.Tickets?.Select(TicketDto.FromTicketResponseItem<ClosedTicket>) ?? []);

        // -1 signals that pagination is absent; GetClosedTicketsAsync stops on it.
        return apiResult.Data?.Pagination?.TotalPages ?? -1;
    }

    /// <summary>
    /// Returns the date part only, so a timestamp with a time of day becomes midnight of that day.
    /// Null or unparseable input gives null instead of throwing; other exceptions still propagate.
    /// </summary>
    static DateTime? ParseDate(string? date)
    {
        try
        {
            DateTime dateParsed = DateTime.Parse(date);
            return dateParsed.Date;
        }
        catch (Exception e) when (e is ArgumentNullException or FormatException)
        {
            return null;
        }
    }

    private async Task LogTicketResponse(HttpResponseMessage response, string ticketsType, string username)
    {
        // Response bodies are logged only while this feature flag is enabled; otherwise the
        // content is not read here.
        if (!await _featureFlagService.IsEnabledAsync("GARVOLIN-531-Log-Nexus-Ticket-Responses"))
        {
            return;
        }

        var responseString = await response.Content.ReadAsStringAsync();
        _logger.LogInformation("{ticketsType} tickets response for {username}: {responseString}", ticketsType, username, responseString);
    }

    public async Task<WorkflowDocument> GetDocumentAsync(SingleSignOnAccountDto userInfo, int ticketId, int documentId)
    {
        var response = await _zenvevelApiService.SendRequestAsync(userInfo.SingleSignOnUsername, "workflow/documents", HttpMethods.Get, new()
        {
            { RequestKey.ReadType, RequestValue.DownloadDocument },
            { RequestKey.TicketId, ticketId },
            { RequestKey.DocumentId, documentId },
        });

        var apiResult = await ReadResponseWithCatch<DocumentItem>(response);

        // The ticket and document IDs are echoed from the arguments, not from the response, so
        // they are set even when Data is null.
        return new()
        {
            DocumentId = documentId,
            TicketId = ticketId,
            Base64 = apiResult.Data?.Data,
            Name = apiResult.Data?.Filename,
        };
    }

    public async Task<AttachDocumentDto> AttachDocumentsAsync(SingleSignOnAccountDto userInfo, AttachFormFilesDocumentRequest attachDocumentRequest)
    {
        // All files are read concurrently. Task.WhenAll keeps input order, so the upload list
        // matches the request's file order.
        var files = await Task.WhenAll(attachDocumentRequest.Files.Select(AttachDocumentApiRequestFile.FromFile));
        return await SendAttachDocumentRequestAsync(userInfo.SingleSignOnUsername, attachDocumentRequest.TicketId, files.ToList());
    }

    public async Task<AttachDocumentDto> AttachDocumentsAsync(SingleSignOnAccountDto userInfo, AttachBrowserFilesDocumentRequest attachDocumentRequest)
    {
        var files = await Task.WhenAll(attachDocumentRequest.Files.Select(AttachDocumentApiRequestFile.FromFile));
        return await SendAttachDocumentRequestAsync(userInfo.SingleSignOnUsername, attachDocumentRequest.TicketId, files.ToList());
    }

    /// <summary>
    /// Only tickets flagged HasDocuments are queried. ToDictionary throws if two tickets share an
    /// Id, so IDs must be unique.
    /// </summary>
    private async Task AddDocumentsToTicketsAsync(List<TicketDto> tickets, string username)
    {
        List<int> ticketIdsWithDocuments = tickets.Where(ticket => ticket.HasDocuments)
            .Select(ticket => ticket.Id)
            .ToList();

        Dictionary<int, Task<List<DocumentApiResponseItem>>> getDocumentsTasks = ticketIdsWithDocuments
            .ToDictionary(
                ticketId => ticketId,
                ticketId => GetAllDocumentsForTicketAsync(username, ticketId)
            );

        await Task.WhenAll(getDocumentsTasks.Select(x => x.Value));

        // Each result goes to the first ticket with that Id. A ticket whose request hit a
        // ZenvevelRequestException gets an empty list, not null.
        foreach((int ticketId, Task<List<DocumentApiResponseItem>> task) in getDocumentsTasks)
        {
            tickets.First(ticket => ticket.Id == ticketId).Documents = task.Result.ToList();
        }
    }

    private void CheckForMissingDocuments(List<TicketDto> tickets)
    {
        // Selects tickets that claim documents but received none, whether the API returned an
        // empty list or the request failed.
        var ticketsMissingDocuments = tickets
            .Where(ticket => ticket.HasDocuments && ticket.Documents.Count == 0)
            .ToList();

        if (ticketsMissingDocuments.Count > 0)
        {
            LogMissingDocumentsWarning(ticketsMissingDocuments);
        }
    }

    private void LogMissingDocumentsWarning(List<TicketDto> ticketsMissingDocuments)
    {
        var ticketIds = ticketsMissingDocuments.Select(t => t.Id);
        var lastDocumentTimestamps = ticketsMissingDocuments.Select(t => t.LastDocumentTimestamp);
        // Pairs each ticket ID with its last document timestamp; each tuple prints as "(id,
        // timestamp)" and the pairs are joined with CommaSeparator.
        var zippedTicketDocuments = ticketIds.Zip(lastDocumentTimestamps).ToList();

        _logger.LogWarning("Tickets missing documents that were indicated otherwise: {ticketsMissingDocuments}",
            string.Join(CommaSeparator, zippedTicketDocuments));
    }

    private async Task<List<DocumentApiResponseItem>> GetAllDocumentsForTicketAsync(string username, int ticketId)
    {
        var response = await _zenvevelApiService.SendRequestAsync(
            username,
            "workflow/documents",
            HttpMethods.Get,
            new()
            {
                {RequestKey.ReadType, RequestValue.GetDocuments},
                {RequestKey.TicketId, ticketId.ToString()},
            });

        try
        {
            var apiResult = await ReadResponseWithCatch<List<DocumentApiResponseItem>>(response);

            return apiResult.Data ?? new List<DocumentApiResponseItem>();
        }
        catch (ZenvevelRequestException e)
        {
            // Every ZenvevelRequestException leaves this ticket with an empty document list so the
            // other tickets can still load. Only the "no documents" message gets a warning here.
            // Any other empty result is picked up later by CheckForMissingDocuments.
            if (e.Message == NoDocumentsAttachedToThisTicketId)
            {
                _logger.LogWarning(e, "{description}: {ticketId}", NoDocumentsAttachedToThisTicketId, ticketId);
            }

            return new List<DocumentApiResponseItem>();
        }
    }

    private async Task<AttachDocumentDto> SendAttachDocumentRequestAsync(string username, string ticketId,
        List<AttachDocumentApiRequestFile> files)
    {
        // request.data starts as every file and is replaced after each attempt by the files still
        // pending, so retries resend only failures.
        AttachDocumentApiRequest request = new()
        {
            ticket_id = ticketId,
            update_type = RequestValue.AttachDocument,
            data = files
        };

        List<string> successDocumentNames = new();

        var tries = 0;
        // Example with files a, b and c: attempt 1 succeeds for a and b, leaving data as [c], then
        // logs a warning and waits 2 seconds. Attempt 2 succeeds for c, giving three successes, so
        // data becomes empty and the loop ends with success true.
        while (request.data.Count > 0 && tries < MaxFileUploadAttempts)
        {
            tries++;
            successDocumentNames.AddRange(
                await TryAttachAsync(username, request)
            );

            // The filter always works from the full file list against the accumulated success
            // names, not from the previous pending list.
            request.data = FilterFailedDocuments(files, successDocumentNames);

            if (request.data.Count > 0)
            {
                string failedDocuments = string.Join(CommaSeparator, request.data.Select(d => d.file_name));
                _logger.LogWarning("{message}: {failedDocuments}. Attempt #{tries}, retrying in {secondsDelay} seconds...", FailedToAttachDocuments, failedDocuments, tries, DocumentAttachRetryDelaySeconds);
                await Task.Delay(TimeSpan.FromSeconds(DocumentAttachRetryDelaySeconds));
            }
        }

        // Success is decided by count, and files are matched by file_name, so two files with the
        // same name are treated as one.
        bool success = successDocumentNames.Count == files.Count;

        List<AttachDocumentItemDto> documentItems = files.Select(f => new AttachDocumentItemDto()
        {
            Filename = f.file_name,
            Success = success || successDocumentNames.Contains(f.file_name),
        }).ToList();

        if (!success)
        {
            TraceDocumentAttachFailure(LogLevel.Error, FailedToAttachDocuments, string.Join(CommaSeparator, documentItems.Where(d => !d.Success).Select(d => d.Filename)));
        }

        return new()
        {
            Success = success,
            Documents = documentItems,
            Error = !success ? "Failed to attach documents: " + string.Join(CommaSeparator, request.data.Select(d => d.file_name)) : null
        };
    }

    private async Task<List<string>> TryAttachAsync(string username, AttachDocumentApiRequest request)
    {
        // The whole request, including ticket ID and update type, is sent as the body dictionary
        // of a PUT.
        var response = await _zenvevelApiService.SendRequestAsync(
            username,
            "workflow/documents",
            HttpMethods.Put,
            request.ToDictionary());

        try
        {
            var apiResult = await ReadResponseWithCatch<AttachDocumentApiResponseData>(response);

            return FilterSuccessDocuments(apiResult.Data?.Documents ?? new List<AttachDocumentApiResponseDocument>());
        }
        catch (ZenvevelRequestException e)
        {
            // An inner failure other than permission denied is logged and returns no successes, so
            // the caller retries every pending file. Permission denied, or any failure that is not
            // an inner failure, is rethrown and ends the whole upload with no retry.
            if (e is { IsInnerFailure: true, Message: not "Request failed: Permission denied." })
            {
                string errorMessage = "Failed to attach documents: " + e.Message;
                TraceDocumentAttachFailure(LogLevel.Warning, errorMessage, string.Join(CommaSeparator, request.data.Select(d => d.file_name)));
                return [];
            }

            throw;
        }
    }

    private static List<AttachDocumentApiRequestFile> FilterFailedDocuments(List<AttachDocumentApiRequestFile> allFiles,
        List<string> successFileNames)
    {
        // If every file has a success entry, nothing is pending. Otherwise, only files whose name
        // is absent from the success list are returned.
        if (allFiles.Count != successFileNames.Count)
        {
            return allFiles.Where(f => !successFileNames.Contains(f.file_name)).ToList();
        }

        return [];
    }

    /// <summary>
    /// Keeps the filenames of documents the API marked as successful; failed entries are dropped so
    /// they stay pending.
    /// </summary>
    private static List<string> FilterSuccessDocuments(List<AttachDocumentApiResponseDocument> documents)
    {
        return documents
            .Where(d => d.IsSuccess)
            .Select(d => d.Filename)
            .ToList();
    }

    private void TraceDocumentAttachFailure(LogLevel logLevel, string message, string failedDocuments, Exception? e = null)
    {
        _logger.Log(logLevel, e, "{message}: {failedDocuments}", message, failedDocuments);
        // The logger level varies by caller, but the telemetry trace is always sent at Error
        // severity.
        _telemetryClient?.TrackTrace(message + ": " + failedDocuments, SeverityLevel.Error);
    }

    public async Task<ZenvevelApiResponse<string>> AddNoteAsync(SingleSignOnAccountDto userInfo, int ticketId, string note)
    {
        // The note is nested under data, and the ticket ID is sent as a string.
        var data = new Dictionary<string, object>
        {
            { RequestKey.UpdateType, RequestValue.AddNote },
            { RequestKey.TicketId, ticketId.ToString() },
            { RequestKey.Data, new Dictionary<string, string>()
                {
                    {RequestKey.Note, note},
                }
            },
        };

        // Uses the literal method "UPDATE" rather than an HttpMethods constant. The parsed API
        // response is returned to the caller unchanged.
        var response = await _zenvevelApiService.SendRequestAsync(userInfo.SingleSignOnUsername, "workflow/notes", "UPDATE", data);
        return await ReadResponseWithCatch<string>(response);
    }

    private async Task AddNotesToTicketsAsync(List<TicketDto> tickets, string username)
    {
        // Only tickets flagged HasNotes are queried. As with documents, a duplicate ticket Id
        // makes ToDictionary throw.
        List<int> ticketIdsWithNotes = tickets.Where(ticket => ticket.HasNotes)
            .Select(ticket => ticket.Id)
            .ToList();

        var getNotesTasks = ticketIdsWithNotes
            .ToDictionary(
                ticketId => ticketId,
                ticketId => GetAllNotesForTicketAsync(username, ticketId)
            );

        await Task.WhenAll(getNotesTasks.Select(x => x.Value));

        foreach((int ticketId, Task<List<NoteDto>> task) in getNotesTasks)
        {
            // Keeps only notes whose IsPublic equals the string "true" and whose type is
            // NoteAdded.
            List<NoteDto> notes = task.Result
                .Where(x => x is { IsPublic: TrueString, NoteType: ZenvevelServices.NoteType.NoteAdded })
                .ToList();

            // Notes are assigned only when at least one note passes the filter; otherwise the
            // ticket's Notes is left as it was.
            if (notes.Count > 0)
            {
                tickets.First(ticket => ticket.Id == ticketId).Notes = notes;
            }
        }
    }

    private async Task<List<NoteDto>> GetAllNotesForTicketAsync(string username, int ticketId)
    {
        var response = await _zenvevelApiService.SendRequestAsync(
            username,
            "workflow/notes",
            HttpMethods.Get,
            new()
            {
                {RequestKey.ReadType, RequestValue.GetAllNotes},
                {RequestKey.TicketId, ticketId.ToString()},
            }
        );

        // Unlike the document lookup, this has no catch, so a ZenvevelRequestException here
        // propagates to the open-ticket load.
        var apiResult = await ReadResponseWithCatch<List<NoteDto>>(response);

        return apiResult.Data ?? new List<NoteDto>();
    }
}
