/*
 * Pairs the shared create-ticket result fields with an optional list of attachment outcomes.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketDto : CreateTicketDtoBase
{
  [JsonPropertyName("documents")]
  public List<CreateTicketDocumentDto>? Documents { get; set; }
}
