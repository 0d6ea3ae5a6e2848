/*
 * Extends TicketBase with completion, workflow-step, routing and billing fields read from JSON.
 * Every added field is a nullable string except RegistrationTypes.
 */
using System.Text.Json.Serialization;
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
public record TicketResponseItem : TicketBase
{
    [JsonPropertyName("date_completed")]
    public string? DateCompleted { get; set; }

    [JsonPropertyName("completed_by")]
    public string? CompletedBy { get; set; }

    /// <summary>
    /// Typed as object so any JSON shape is accepted; System.Text.Json stores it as a JsonElement.
    /// </summary>
    [JsonPropertyName("registration_types")]
    public object? RegistrationTypes { get; set; }

    [JsonPropertyName("current_step")]
    public string? CurrentStep { get; set; }

    [JsonPropertyName("steps_fully_completed")]
    public string? StepsFullyCompleted { get; set; }

    [JsonPropertyName("show_document_route")]
    public string? ShowDocumentRoute { get; set; }

    [JsonPropertyName("workflow_laserfiche_autofile_enabled")]
    public string? WorkflowLaserficheAutofileEnabled { get; set; }

    [JsonPropertyName("work_flow_billing")]
    public string? WorkFlowBilling { get; set; }
}
