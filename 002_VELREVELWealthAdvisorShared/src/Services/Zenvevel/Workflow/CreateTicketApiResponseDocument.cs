/*
 * Holds one attachment's outcome from the create-ticket reply, with success kept as raw text.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketApiResponseDocument
{
  [JsonPropertyName("success")]
  public string Success { get; set; }
  [JsonPropertyName("entry_id")]
  public int EntryId { get; set; }
  [JsonPropertyName("filename")]
  public string Filename { get; set; }
}
