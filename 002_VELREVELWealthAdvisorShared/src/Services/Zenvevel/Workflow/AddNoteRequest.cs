/*
 * Carries the numeric ticket and optional note text for adding a note.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record AddNoteRequest
{
    public int TicketId { get; init; }
    public string? Note { get; init; }
}
