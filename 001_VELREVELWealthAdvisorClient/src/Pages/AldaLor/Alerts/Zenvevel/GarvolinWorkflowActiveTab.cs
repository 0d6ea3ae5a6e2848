/*
 * Two tab states, Open and Closed, for the workflow view.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;

public enum GarvolinWorkflowActiveTab
{
    Open,
    Closed,
}
