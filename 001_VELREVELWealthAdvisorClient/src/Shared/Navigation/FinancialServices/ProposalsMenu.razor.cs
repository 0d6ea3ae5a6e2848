using VELREVEL.WealthAdvisor.Client.Shared;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class ProposalsMenu : ComponentBase
{
}
