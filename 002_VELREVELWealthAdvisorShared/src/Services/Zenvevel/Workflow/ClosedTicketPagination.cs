/*
 * Maps the current page and total page count from the paginated closed-ticket JSON response.
 */
using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record ClosedTicketPagination
{
  [JsonPropertyName("current_page")]
  public int CurrentPage { get; set; }

  [JsonPropertyName("total_pages")]
  public int TotalPages { get; set; }
}
