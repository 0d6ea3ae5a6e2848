/*
 * Carries one ticket document, its content held as Base64 text.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record WorkflowDocument {
    public int DocumentId { get; set; }

    public int TicketId { get; set; }

    public string? Name { get; set; }

    public string? Base64 { get; set; }
}
