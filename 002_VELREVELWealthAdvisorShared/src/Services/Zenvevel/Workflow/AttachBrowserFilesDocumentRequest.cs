/*
 * Pairs a ticket identifier string with browser-selected files; Files defaults to an empty list.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record AttachBrowserFilesDocumentRequest
{
    public string TicketId { get; init; }
    public IList<IBrowserFile> Files { get; init; } = new List<IBrowserFile>();
}
