namespace VELREVEL.WealthAdvisor.Client.Shared.Layout;

using Microsoft.AspNetCore.Components;

public partial class EmptyLayout : LayoutComponentBase
{

}
