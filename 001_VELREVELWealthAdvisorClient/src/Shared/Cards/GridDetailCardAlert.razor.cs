/*
 * Titled Blazor card wrapping child markup with an optional inline style; it has no alert switch.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Cards
{
    public partial class GridDetailCardAlert
    {
        [Parameter] public RenderFragment? ChildContent { get; set; } = null!;
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Style { get; set; }
    }
}
