/*
 * Deserializes the create-ticket API reply. It keeps success as text and lists a per-document
 * result for each attached file.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketApiResponseData
{
  /// <summary>
  /// The success value is text here, and converting it to a boolean is left to the DTO mapping.
  /// </summary>
  [JsonPropertyName("success")]
  public string Success { get; set; }

  [JsonPropertyName("message")]
  public string Message { get; set; }

  [JsonPropertyName("ticket_id")]
  public string TicketId { get; set; }

  [JsonPropertyName("documents")]
  public List<CreateTicketApiResponseDocument> Documents { get; set; }
}
