namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using VELREVEL.WealthAdvisor.Client.Shared;

public partial class InvestmentResearchMenu : ComponentBase
{
}
