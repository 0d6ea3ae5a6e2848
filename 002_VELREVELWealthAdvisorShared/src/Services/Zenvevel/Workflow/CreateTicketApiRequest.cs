/*
 * Builds the outgoing create-ticket payload from an incoming CreateTicketRequest by copying its
 * fields one to one onto the shared base fields. It also adds an optional documents list that is
 * serialized under "documents".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CreateTicketApiRequest : CreateTicketApiRequestBase
{
  [JsonPropertyName("documents")]
  public List<AttachDocumentApiRequestFile>? documents { get; set; }

  /// <summary>
  /// The documents and people_linked fields are not copied here, so they stay null until the caller
  /// sets them.
  /// </summary>
  public static CreateTicketApiRequest FromCreateTicketRequest(CreateTicketRequest ticketRequest, string username)
  {
    return new CreateTicketApiRequest
    {
      advisor_rep_code = string.IsNullOrEmpty(ticketRequest.advisor_rep_code) ? username : ticketRequest.advisor_rep_code,
      priority = ticketRequest.priority,
      phone = ticketRequest.phone,
      ext = ticketRequest.ext,
      email = ticketRequest.email,
      re = ticketRequest.re,
      details = ticketRequest.details,
      workgroup = ticketRequest.workgroup,
      ticket_type = ticketRequest.ticket_type,
      account_id = ticketRequest.account_id,
      custodian_account_id = ticketRequest.custodian_account_id
    };
  }
}
