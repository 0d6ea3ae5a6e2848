/*
 * Gives the advisor client its Zenvevel operations: tickets, clients, custodian accounts, notes,
 * documents, attachments, Form CRS delivery and commissions. Most calls first ask
 * IsClientRequestEnabled. They then either call a relative endpoint on httpClient or pass the
 * account from GetUserInfoAsync to one of three injected services. The guided support tree, the
 * form tree and the category documents skip that choice and always use httpClient. List reads
 * through TryGetEndpointOrDefaultAsync turn failures into empty lists, while other calls either
 * let exceptions surface or map them to failure results. Every endpoint and built URL is relative
 * to httpClient.BaseAddress.
 */
namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;

/// <summary>
/// Browser-side facade over the Zenvevel calls. Every public call picks its route per call: when
/// IsClientRequestEnabled is false it goes through the server proxy on httpClient, otherwise it
/// fetches user info and calls the injected service directly.
/// </summary>
public class ClientZenvevelService : IClientZenvevelService
{
    private readonly HttpClient httpClient;
    private readonly ILogger<ClientZenvevelService> logger;
    private readonly IUserProvider userProvider;
    private readonly IRolesService rolesService;
    private readonly IZenvevelWorkflowService zenvevelWorkflowService;
    private readonly IZenvevelFormCrsService zenvevelFormCrsService;
    private readonly IZenvevelCommissionsService zenvevelCommissionsService;
    private readonly IHostEnvironmentWrapper hostEnvironment;
    private readonly ZenvevelConfig zenvevelConfig;
    private readonly IHttpFeatureFlagService featureFlagService;
    /// <summary>
    /// Limit in bytes, 30,000,000 (about 28.6 MiB), passed to IBrowserFile.OpenReadStream on the
    /// proxy upload path; a larger file makes that call throw, and the file is reported as a failed
    /// item.
    /// </summary>
    private const int MaxFileSize = 30000000;

    /// <summary>
    /// When writing, null properties are left out; when reading, property names match regardless of
    /// case, and the listed converter is added. Calls that pass no options use the library defaults
    /// instead.
    /// </summary>
    private readonly JsonSerializerOptions _defaultJsonSerializerOptions = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        PropertyNameCaseInsensitive = true,
        Converters = { new ObjectToInferredTypesConverter() }
    };

    public ClientZenvevelService(HttpClient httpClient,
        ILogger<ClientZenvevelService> logger,
        IUserProvider userProvider,
        IRolesService rolesService,
        IZenvevelWorkflowService zenvevelWorkflowService,
        IZenvevelFormCrsService formCrsService,
        IZenvevelCommissionsService zenvevelCommissionsService,
        IHostEnvironmentWrapper hostEnvironment,
        ZenvevelConfig zenvevelConfig,
        IHttpFeatureFlagService featureFlagService)
    {
        this.httpClient = httpClient;
        this.logger = logger;
        this.userProvider = userProvider;
        this.rolesService = rolesService;
        this.zenvevelWorkflowService = zenvevelWorkflowService;
        this.zenvevelFormCrsService = formCrsService;
        this.zenvevelCommissionsService = zenvevelCommissionsService;
        this.hostEnvironment = hostEnvironment;
        this.zenvevelConfig = zenvevelConfig;
        this.featureFlagService = featureFlagService;
    }

    public async Task<List<TicketDto>> RetrieveWorkflowTickets(TicketCondition ticketCondition)
    {
        // On the proxy path, any endpoint failure comes back as an empty list through the helper.
        if (!await IsClientRequestEnabled())
        {
            return await TryGetEndpointOrDefaultAsync($"retrieveworkflowtickets?ticketCondition={ticketCondition}",
                new List<TicketDto>(),
                _defaultJsonSerializerOptions);
        }

        // This call sits outside the try, so a failing user/info request reaches the caller, while
        // errors from the service itself are logged and become an empty list.
        var userInfo = await this.GetUserInfoAsync();

        try
        {
            return await this.zenvevelWorkflowService.GetTicketsAsync(userInfo, ticketCondition);
        }
        catch (Exception e)
        {
            this.logger.LogWarning("Unable to retrieve workflow tickets. {Reason}", e.Message);

            return new List<TicketDto>();
        }
    }

    public async Task<List<GuidedSupportTreeItemDto>> RetrieveGuidedSupportMenuTree()
    {
        // Always goes through the proxy, whatever the route setting, and yields an empty list on
        // any failure.
        return await TryGetEndpointOrDefaultAsync("retrieveguidedsupportmenutree",
            new List<GuidedSupportTreeItemDto>(),
            _defaultJsonSerializerOptions);
    }

    public async Task<List<ClientDto>> RetrieveWorkflowClients()
    {
        if (!await IsClientRequestEnabled())
        {
            return await TryGetEndpointOrDefaultAsync("retrieveworkflowclients", new List<ClientDto>());
        }

        // The direct path has no catch, so service exceptions reach the caller.
        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelWorkflowService.GetClientsAsync(userInfo);
    }

    public async Task<List<CustodianAccountDto>> RetrieveWorkflowCustodianAccounts(int accountId)
    {
        if (!await IsClientRequestEnabled())
        {
            return await TryGetEndpointOrDefaultAsync($"retrieveworkflowcustodianaccounts?accountId={accountId}", new List<CustodianAccountDto>());
        }

        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelWorkflowService.GetCustodianAccountsAsync(userInfo, accountId);
    }

    public async Task<List<FormTreeItemDto>> RetrieveForm()
    {
        // Always proxied; GetFormDocumentsAsync builds its result from this tree.
        return await TryGetEndpointOrDefaultAsync("retrieveform",
            new List<FormTreeItemDto>(),
            _defaultJsonSerializerOptions);
    }

    public async Task<List<FormDocument>> GetFormDocumentsAsync()
    {
        // One fetch of the whole form tree feeds all four category lookups below.
        List<FormTreeItemDto> formTreeItems = await RetrieveForm();

        List<FormDocument> dailyCommentaryDocs = ZenvevelDocumentService.GetDocumentsByCategory(formTreeItems, "Economic Commentary", "Daily");
        List<FormDocument> weeklyCommentaryDocs = ZenvevelDocumentService.GetDocumentsByCategory(formTreeItems, "Economic Commentary", "Weekly");
        List<FormDocument> monthlyCommentaryDocs = ZenvevelDocumentService.GetDocumentsByCategory(formTreeItems, "Economic Commentary", "Monthly");
        List<FormDocument> quaterlyCommentaryDocs = ZenvevelDocumentService.GetDocumentsByCategory(formTreeItems, "Economic Commentary", "Quarterly");

        // Takes only the first document of each Economic Commentary subcategory, in the order
        // daily, monthly, weekly, quarterly; with no weekly match, for example, the null filter
        // below leaves three items: daily, monthly and quarterly.
        var items = new List<FormDocument> {
                    dailyCommentaryDocs.Count > 0 ? dailyCommentaryDocs[0] : null, // Daily Economic Commentary
                    monthlyCommentaryDocs.Count > 0 ? monthlyCommentaryDocs[0] : null, // Monthly Economic Commentary
                    weeklyCommentaryDocs.Count > 0 ? weeklyCommentaryDocs[0] : null, // Weekly Economic Commentary
                    quaterlyCommentaryDocs.Count > 0 ? quaterlyCommentaryDocs[0] : null // Quaterly Economic Commentary
              };

        return items.Where(x => x != null).ToList();
    }

    /// <summary>
    /// The documents of one category (its name in lower case, words joined by '-'), narrowed by the
    /// query, e.g. "from=2024-01-01&to=2024-12-31".
    /// </summary>
    public async Task<List<FormDocument>> GetFormDocumentsByCategoryAsync(string category, string query)
    {
        // Only the category is escaped; query is appended as given, so it must already be in
        // query-string form.
        return await TryGetEndpointOrDefaultAsync($"formdocuments/{Uri.EscapeDataString(category)}?{query}",
            new List<FormDocument>(),
            _defaultJsonSerializerOptions);
    }

    public async Task<CreateTicketDto> CreateWorkflowTicketV2(CreateTicketRequest ticketRequestBase)
    {
        try
        {
            if (!await IsClientRequestEnabled())
            {
                // The status code is not checked: the body is read and deserialized with default,
                // case-sensitive options, and a body that is not valid JSON throws into the catch
                // below.
                var response = await this.httpClient.PostAsJsonAsync("createworkflowticketv2", ticketRequestBase);

                var content = await response.Content.ReadAsStringAsync();

                return JsonSerializer.Deserialize<CreateTicketDto>(content);
            }

            var userInfo = await this.GetUserInfoAsync();

            return await this.zenvevelWorkflowService.CreateTicketAsync(userInfo, ticketRequestBase);
        }
        catch (Exception e)
        {
            // Any exception from either path, including the user/info lookup, becomes a failure
            // result carrying the exception message and the ticket id "-1".
            return new CreateTicketDto
            {
                Success = false,
                Message = e.Message,
                TicketId = "-1"
            };
        }
    }

    #region FormCrs

    /// <summary>
    /// IAS advisors get the "Integrity" configuration and everyone else gets "BrokersIFS".
    /// </summary>
    private async Task<string> GetFormCrsConfigurationAsync()
    {
        var user = await this.userProvider.GetCurrentUser();

        // The role check takes the current user's id as a string.
        var isUserIAS = await this.rolesService.IsUserInIasAdvisorRoleAsync(user.UserId.ToString());

        return isUserIAS ? "Integrity" : "BrokersIFS";
    }

    public async Task<bool> SendCrsDeliveryRequest(string email)
    {
        // Resolved before the route choice, so both paths send the same request.
        string configuration = await GetFormCrsConfigurationAsync();

        var request = new FormCrsDeliveryRequest(email, configuration);

        if (!await IsClientRequestEnabled())
        {
            var response = await this.httpClient.PostAsJsonAsync("formcrsdeliveryrequest", request);

            // Success here means only a success status code; the response body is not read.
            return response.IsSuccessStatusCode;
        }

        var userInfo = await this.GetUserInfoAsync();

        var result = await this.zenvevelFormCrsService.SendDeliveryRequestAsync(userInfo, request);

        return result.Success;
    }
    #endregion

    public string BuildDocumentUrl(int documentId, bool download)
    {
        // Appends straight onto BaseAddress, so the base is expected to end with '/'. For document
        // 42 with download true, the result ends in "retrievedocument/42?download=True", because a
        // bool formats as True or False.
        return $"{httpClient.BaseAddress}retrievedocument/{documentId}?download={download}";
    }

    public string GetAttachmentUrl()
    {
        // Also serves as the POST target in AttachDocumentWithApi.
        return $"{httpClient.BaseAddress}addworkflowattachmentsv2";
    }

    public async Task<AttachDocumentDto> AttachDocumentsAsync(int ticketId, IList<IBrowserFile> files)
    {
        AttachDocumentDto attachResult;
        // The test is inverted compared with the other methods: true selects the direct service.
        if (await IsClientRequestEnabled())
        {
            attachResult = await AttachDocumentWithService(ticketId, files);
        }
        else
        {
            attachResult = await AttachDocumentWithApi(ticketId, files);
        }

        // Copies Documents into a List when both the result and its Documents are present; a null
        // result is returned unchanged.
        if (attachResult != null && attachResult.Documents != null)
        {
            attachResult.Documents = attachResult.Documents.ToList();
        }

        return attachResult;
    }

    private async Task<AttachDocumentDto> AttachDocumentWithService(int ticketId, IList<IBrowserFile> files)
    {
        AttachBrowserFilesDocumentRequest request = new()
        {
            TicketId = ticketId.ToString(),
            Files = files,
        };

        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelWorkflowService.AttachDocumentsAsync(userInfo, request);
    }

    private async Task<AttachDocumentDto> AttachDocumentWithApi(int ticketId, IList<IBrowserFile> files)
    {
        // Collects only files that failed to open; these are returned only when no file at all
        // could be added.
        List<AttachDocumentItemDto> attachDocumentsResults = new();
        // Disposing the multipart content also disposes the per-file stream contents added to it.
        using var content = new MultipartFormDataContent();
        bool anyFilesUploaded = false;

        foreach (var file in files)
        {
            try
            {
                // OpenReadStream enforces MaxFileSize, so an oversized file throws here and lands
                // in the catch instead of failing the whole upload.
                var stream = new StreamContent(file.OpenReadStream(MaxFileSize));
                stream.Headers.ContentType = new MediaTypeHeaderValue(file.ContentType);

                // Every file goes under the same form field name "files", carrying its own file
                // name.
                content.Add(stream, "files", file.Name);

                anyFilesUploaded = true;
            }
            catch (Exception e)
            {
                this.logger.LogWarning("Error uploading file {FileName}. {Reason}", file.Name, e.Message);

                attachDocumentsResults.Add(new AttachDocumentItemDto()
                {
                    Filename = file.Name,
                    Success = false
                });
            }
        }

        // Covers both an empty file list and a list where every file failed; no request is sent,
        // and Success is false.
        if (!anyFilesUploaded)
        {
            return new AttachDocumentDto()
            {
                Success = false,
                Documents = attachDocumentsResults
            };
        }

        // The ticket id travels as a separate form field next to the files.
        content.Add(new StringContent(ticketId.ToString()), "TicketId");
        var response = await httpClient.PostAsync(GetAttachmentUrl(), content);
        // Unlike the GET helper, a non-success status throws to the caller instead of giving a
        // default.
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<AttachDocumentDto>();
    }

    public async Task<bool> AddWorkflowNoteAsync(int ticketId, string note)
    {
        if (!await IsClientRequestEnabled())
        {
            // The result is just the status code of the POST, read in the continuation.
            return await this.httpClient.PostAsJsonAsync("addworkflownote", new
            {
                TicketId = ticketId,
                Note = note
            }, _defaultJsonSerializerOptions).ContinueWith(t => t.Result.IsSuccessStatusCode);
        }

        var userInfo = await this.GetUserInfoAsync();

        var result = await this.zenvevelWorkflowService.AddNoteAsync(userInfo, ticketId, note);

        return result.Success;
    }

    public async Task<WorkflowDocument> GetDocumentAsync(int ticketId, int documentId, string documentName)
    {
        if (!await IsClientRequestEnabled())
        {
            var response = await this.httpClient.GetAsync($"workflow/tickets/{ticketId}/documents/{documentId}");

            // A non-success status throws rather than encoding the error body as the document.
            response.EnsureSuccessStatusCode();
            // The raw bytes are Base64-encoded here; the name comes from the caller, not from the
            // response.
            var base64 = Convert.ToBase64String(await response.Content.ReadAsByteArrayAsync());

            return new WorkflowDocument
            {
                Name = documentName,
                Base64 = base64,
                TicketId = ticketId,
                DocumentId = documentId
            };
        }

        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelWorkflowService.GetDocumentAsync(userInfo, ticketId, documentId);
    }

    #region Zenvevel Commissions
    public async Task<Revenue> GetRevenueAsync(CommissionsRevenueRequest request = null)
    {
        if (!await IsClientRequestEnabled())
        {
            // There is no catch here, so a failing or non-success GET throws to the caller.
            return await this.httpClient.GetFromJsonAsync<Revenue>("commissions/revenue");
        }

        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelCommissionsService.GetRevenueAsync(userInfo, request);
    }

    public async Task<PendingCommissions> GetPendingCommissionsAsync(PendingCommissionsRequest request = null)
    {
        if (!await IsClientRequestEnabled())
        {
            return await this.httpClient.GetFromJsonAsync<PendingCommissions>("commissions/pending");
        }

        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelCommissionsService.GetPendingCommissionsAsync(userInfo, request);
    }

    public async Task<bool> IsCommissionStatementAvailableAsync()
    {
        if (!await IsClientRequestEnabled())
        {
            // Availability is judged by the status code alone; the body is ignored.
            return (await this.httpClient.GetAsync("commissions/statements/compensation/available")).IsSuccessStatusCode;
        }

        var userInfo = await this.GetUserInfoAsync();

        return await this.zenvevelCommissionsService.IsCommissionStatementAvailableAsync(userInfo);
    }

    public string GetCommissionStatementUrl()
    {
        return $"{httpClient.BaseAddress}commissions/statements/compensation";
    }
    #endregion

    #region helpers
    /// <summary>
    /// Any failure, whether network, a non-success status (GetFromJsonAsync throws on those) or bad
    /// JSON, is logged as a warning and answered with defaultValue. A JSON null also yields
    /// defaultValue, so callers passing a fresh list never get null.
    /// </summary>
    private async Task<T> TryGetEndpointOrDefaultAsync<T>(string endpoint, T defaultValue, JsonSerializerOptions options = null)
    {
        try
        {
            var result = await this.httpClient.GetFromJsonAsync<T>(endpoint, options);

            return result ?? defaultValue;
        }
        catch (Exception e)
        {
            this.logger.LogWarning("Error calling Zenvevel API. {Reason}", e.Message);

            return defaultValue;
        }
    }

    /// <summary>
    /// Asks the server for the signed-in account even on the direct path, so every direct call
    /// costs one extra request; a non-success status throws.
    /// </summary>
    private async Task<SingleSignOnAccountDto> GetUserInfoAsync()
    {
        var response = await this.httpClient.GetAsync("user/info");
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadFromJsonAsync<SingleSignOnAccountDto>();
    }

    private async Task<bool> IsClientRequestEnabled()
    {
        // The direct route needs a non-production host and TryWebProxy off. Only then is the named
        // feature flag queried, so in production the flag service is never called here.
        bool isEnabled = !hostEnvironment.IsProduction() && !this.zenvevelConfig.TryWebProxy;
        if (isEnabled)
        {
            isEnabled = await this.featureFlagService.IsEnabledAsync("GARVOLIN-453-Nexus-Requests-From-Client");
        }

        return isEnabled;
    }
    #endregion
}
