/*
 * Titled Blazor KPI card whose background and text colour classes come from a CardType value, with
 * a settable font size for its text.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Cards
{
    public partial class KPICard
    {
        /// <summary>
        /// Each member maps to one CSS class pair in BaseCssClass.
        /// </summary>
        public enum CardType
        {
            Default = 0,
            Secondary = 1,
            Accent = 2,
            IntegrityBlueGradient = 3
        };

        [Parameter] public CardType CardBackground { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; } = null!;
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? Style { get; set; }
        [Parameter]
        public string CardTextFontSize { get; set; } = "1.75rem";

        /// <summary>
        /// Default, and any value outside the named members, falls to the white card with primary
        /// text.
        /// </summary>
        private string BaseCssClass =>
            CardBackground switch
            {
                CardType.Secondary => "bg-primary text-white",
                CardType.Accent => "bg-accent text-white",
                CardType.IntegrityBlueGradient => "countdowngroup-integrity text-white",
                _ => "bg-white text-primary"
            };
    }
}
