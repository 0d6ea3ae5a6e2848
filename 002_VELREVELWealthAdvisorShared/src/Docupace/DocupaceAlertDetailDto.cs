/*
 * Converts a Docupace task detail into an alert row and tags it with a subscription display name
 * supplied by the caller.
 */
namespace VELREVEL.WealthAdvisor.Shared.Docupace;

public class DocupaceAlertDetailDto
{
    public string? WorkItemId { get; set; }
    public DateTime CreationDate { get; set; }
    public DateTime Received { get; set; }
    public string? TaskName { get; set; }
    public string? RequestType { get; set; }
    public string? ClientLastName { get; set; }
    public string? Account { get; set; }
    public string? AccountDescription { get; set; }
    public string? AlertSubscriptionType { get; set; }
    public string? TaskId { get; set; }

    public static DocupaceAlertDetailDto FromDocupaceTaskResponseDetail(DocupaceTaskResponseDetail detail, string displayName)
    {
        // Null text fields from the detail become empty strings. AccountDescription is always
        // empty because the detail has no such value. Received takes the SLA start time, not the
        // creation time. The integer ids become strings, e.g. Id 42 gives WorkItemId "42".
        return new DocupaceAlertDetailDto
        {
            WorkItemId = detail.Id.ToString(),
            CreationDate = detail.CreatedOn,
            Received = detail.SlaStartTime,
            TaskName = detail.TaskName ?? string.Empty, 
            RequestType = detail.RequestType ?? string.Empty, 
            ClientLastName = detail.LastName ?? string.Empty,
            Account = detail.AccountNumber ?? string.Empty, 
            AccountDescription = string.Empty, 
            AlertSubscriptionType = displayName,
            TaskId = detail.TaskId.ToString()
        };
    }
}
