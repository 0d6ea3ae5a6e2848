/*
 * Abstract Blazor base for navigation links: display text, target URL and a click callback.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public abstract class NavLinkBase : ComponentBase
    {
        [Parameter] public string LinkText { get; set; }
        [Parameter] public string LinkUrl { get; set; }
        [Parameter] public EventCallback OnClickHandler { get; set; }
    }
}
