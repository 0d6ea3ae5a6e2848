/*
 * Declares the asynchronous workflow calls the app makes for a signed-on user, who is passed as a
 * SingleSignOnAccountDto to every method. The calls read alerts, clients, tickets and custodian
 * accounts, and create tickets or add documents and notes to them.
 */
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public interface IZenvevelWorkflowService
{
    Task<AlertSummary> GetAlertSummaryAsync(SingleSignOnAccountDto userInfo);
    Task<List<ClientDto>> GetClientsAsync(SingleSignOnAccountDto userInfo);
    /// <summary>
    /// Callers that leave out the condition get open tickets.
    /// </summary>
    Task<List<TicketDto>> GetTicketsAsync(SingleSignOnAccountDto userInfo, TicketCondition ticketCondition = TicketCondition.Open);
    Task<List<CustodianAccountDto>> GetCustodianAccountsAsync(SingleSignOnAccountDto userInfo, int accountId);
    Task<CreateTicketDto> CreateTicketAsync(SingleSignOnAccountDto userInfo, CreateTicketRequest ticketRequest);
    Task<WorkflowDocument> GetDocumentAsync(SingleSignOnAccountDto userInfo, int ticketId, int documentId);
    /// <summary>
    /// The attach call has two overloads that differ only in the request type, one for form files
    /// and one for browser files, and both return AttachDocumentDto.
    /// </summary>
    Task<AttachDocumentDto> AttachDocumentsAsync(SingleSignOnAccountDto userInfo, AttachFormFilesDocumentRequest attachDocumentRequest);
    Task<AttachDocumentDto> AttachDocumentsAsync(SingleSignOnAccountDto userInfo, AttachBrowserFilesDocumentRequest attachDocumentRequest);
    Task<ZenvevelApiResponse<string>> AddNoteAsync(SingleSignOnAccountDto userInfo, int ticketId, string note);
}
