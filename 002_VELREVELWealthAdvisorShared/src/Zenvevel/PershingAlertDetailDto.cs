/*
 * Flattens an alert view model into a transfer object, copying four fields by name and the view
 * model's Message into Description.
 */
using System;

namespace VELREVEL.WealthAdvisor.Shared.Zenvevel;

/// <summary>
/// Represents details of a Pershing alert.
/// </summary>
public class PershingAlertDetailDto
{
    public string AlertId { get; set; }
    public DateTime Timestamp { get; set; }
    public string AccountId { get; set; }
    public string Description { get; set; }
    public string InvestmentProId { get; set; }
    
    /// <summary>
    /// Reads alert directly, so a null argument throws NullReferenceException.
    /// </summary>
    public static PershingAlertDetailDto FromPershingAlertViewModel(PershingAlertViewModel alert)
    {
        return new PershingAlertDetailDto
        {
            AlertId = alert.AlertId,
            Timestamp = alert.Timestamp,
            AccountId = alert.AccountId,
            Description = alert.Message,
            InvestmentProId = alert.InvestmentProId
        };
    }
}
