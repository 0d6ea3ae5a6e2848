/*
 * Declares the client's async calls for workflow tickets, guided support and form trees, form
 * documents, notes, attachments and commission data. Most retrievals return nullable results, so
 * callers must handle null. The URL builders are synchronous and return strings.
 */
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using Microsoft.AspNetCore.Components.Forms;

namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel;

public interface IClientZenvevelService
{
	//Workflow
	Task<List<TicketDto>?> RetrieveWorkflowTickets(TicketCondition ticketCondition);
	Task<List<GuidedSupportTreeItemDto>?> RetrieveGuidedSupportMenuTree();
	Task<List<ClientDto>?> RetrieveWorkflowClients();
	Task<List<CustodianAccountDto>?> RetrieveWorkflowCustodianAccounts(int accountId);
	Task<List<FormTreeItemDto>?> RetrieveForm();
	Task<List<FormDocument>?> GetFormDocumentsAsync();
	Task<List<FormDocument>> GetFormDocumentsByCategoryAsync(string category, string query);
	Task<CreateTicketDto?> CreateWorkflowTicketV2(CreateTicketRequest ticketRequestBase);
	Task<bool> SendCrsDeliveryRequest(string email);

	string BuildDocumentUrl(int documentId, bool download);
	string GetAttachmentUrl();
	public Task<bool> AddWorkflowNoteAsync(int ticketId, string note);
	/// <summary>
	/// Takes all the browser files for one ticket in a single call.
	/// </summary>
	Task<AttachDocumentDto?> AttachDocumentsAsync(int ticketId, IList<IBrowserFile> files);
	Task<WorkflowDocument?> GetDocumentAsync(int ticketId, int documentId, string documentName);
	/// <summary>
	/// Both commission calls accept an optional request, which defaults to null when the caller
	/// passes none.
	/// </summary>
	Task<Revenue?> GetRevenueAsync(CommissionsRevenueRequest? request = null);
	Task<PendingCommissions?> GetPendingCommissionsAsync(PendingCommissionsRequest? request = null);
	Task<bool> IsCommissionStatementAvailableAsync();
	string GetCommissionStatementUrl();
}
