/*
 * Ticket filter with two states; Open is the zero value and GetTicketsAsync's default.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public enum TicketCondition
{
    Open,
    Closed
}
