/*
 * Ticket-type record in which every field, Id and Active included, stays a string; the ticket
 * factory fills only Id and Name.
 */
using System.Text.Json.Serialization;
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record TicketTypeDto {
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("department_id")]
    public string? DepartmentId { get; set; }

    [JsonPropertyName("active")]
    public string? Active { get; set; }
}
