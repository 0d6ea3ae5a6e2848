namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation.FinancialServices;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

public partial class DocumentsMenu : ComponentBase
{

}
