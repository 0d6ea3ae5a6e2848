/*
 * Base Blazor component giving menu items an Icon parameter.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public class MenuItemBase : ComponentBase
    {
        [Parameter] public string Icon { get; set; } = null!;
    }
}
