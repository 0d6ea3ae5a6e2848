/*
 * Code-behind for the open-an-account menu; it holds only an injected DocupaceConfig and has no
 * logic of its own.
 */
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

public partial class OpenAnAccountMenu : ComponentBase
{
	[Inject]
	private DocupaceConfig DocupaceConfig { get; set; }
}
