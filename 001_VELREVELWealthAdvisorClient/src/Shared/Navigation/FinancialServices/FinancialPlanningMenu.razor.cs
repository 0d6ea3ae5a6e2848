/*
 * Code-behind for the financial planning menu; it holds only an injected JourneyGuide service.
 */
using VELREVEL.WealthAdvisor.Client.Shared;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class FinancialPlanningMenu : ComponentBase
{
	[Inject]
	private JourneyGuide JourneyGuide { get; set; }
}
