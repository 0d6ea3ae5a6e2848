/*
 * Plain holder for one alert's id, time, account id, message and InvestmentProId, with no logic.
 */
namespace VELREVEL.WealthAdvisor.Shared.Zenvevel;

public class PershingAlertViewModel
{
    public string AlertId { get; set; }
    public DateTime Timestamp { get; set; }
    public string AccountId { get; set; }
    public string Message { get; set; }
    public string InvestmentProId { get; set; }
}
