using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class RilaVulMenu : ComponentBase
{
}
