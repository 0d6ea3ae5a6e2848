/*
 * Titled Blazor card wrapping child markup, whose text colour class switches from primary to
 * danger when the Alert parameter is set.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Cards
{
    public partial class GridDetailCard
    {
        [Parameter] public RenderFragment? ChildContent { get; set; } = null!;
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Style { get; set; }
        [Parameter] public bool Alert { get; set; }

        /// <summary>
        /// Bootstrap-style text colour class the markup reads.
        /// </summary>
        private string TextStyle
        {
            get { return Alert ? "danger" : "primary"; }
        }
    }
}
