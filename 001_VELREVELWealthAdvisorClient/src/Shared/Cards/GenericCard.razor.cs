/*
 * Bare Blazor card component whose only parameter is the markup placed inside it.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Cards
{
    public partial class GenericCard
    {
        [Parameter] public RenderFragment? ChildContent { get; set; } = null!;
    }
}
