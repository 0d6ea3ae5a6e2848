/*
 * Shared result fields for a created ticket. The message and ticket id may be null, for example on
 * failure.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketDtoBase
{
  [JsonPropertyName("success")]
  public bool Success { get; set; }
  [JsonPropertyName("message")]
  public string? Message { get; set; }
  [JsonPropertyName("ticket_id")]
  public string? TicketId { get; set; }
}
