/*
 * Renders the Wealth Solutions landing page: a heading and subtitle in one MudStack, then a
 * MudGrid of portfolio cards whose models come from the static CardModel properties of four base
 * classes. The fourth card and the large-screen column width both depend on _isSmaModelEnabled,
 * which OnInitializedAsync sets from an injected feature-flag service. The field starts true, and
 * Blazor can render once while the flag call is still pending, so the SmaBase card may show
 * briefly and then disappear if the flag turns out to be off.
 */
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.WealthSolutions
{
    [Route("/integrityportfolios/wealthsolutions")]
    public class WealthSolutionsModels : ComponentBase
    {
        /// <summary>
        /// Stays true until the flag call returns, so it decides the first render's layout if that
        /// call has not yet completed.
        /// </summary>
        private bool _isSmaModelEnabled = true;

        /// <summary>
        /// MudGrid rows span 12 columns: with the flag on, 3 columns per card fits four cards on a
        /// large screen (4 × 3 = 12); with it off, 4 per card fits the remaining three (3 × 4 =
        /// 12).
        /// </summary>
        private int LgBreakpoint => _isSmaModelEnabled ? 3 : 4;

        protected override async Task OnInitializedAsync()
        {
            // FeatureFlagService is injected before OnInitializedAsync runs, so it is available
            // here; the awaited result replaces the default, and the component renders again once
            // this method completes.
            _isSmaModelEnabled = await FeatureFlagService.IsEnabledAsync(
                "GARVOLIN-545-New-SMA-Wealth-Model");
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Class", "pa-2");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
            {
                page.OpenComponent<MudStack>(3);
                page.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(5);
                    header.AddComponentParameter(6, "Typo", Typo.h4);
                    header.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(8, "Wealth Solutions Models")));
                    header.CloseComponent();

                    header.OpenComponent<MudText>(10);
                    header.AddComponentParameter(11, "Typo", Typo.subtitle1);
                    header.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(13,
                        "Wealth Solutions models are outcome focused models created by BNY Mellon that are crafted to meet targeted client outcomes.")));
                    header.CloseComponent();
                }));
                page.CloseComponent();

                page.OpenComponent<MudGrid>(15);
                page.AddAttribute(16, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(17);
                    // sm 12 gives each card a full row on small screens and md 6 puts two on a row
                    // on medium ones; only lg varies with the flag.
                    grid.AddComponentParameter(18, "sm", 12);
                    grid.AddComponentParameter(19, "md", 6);
                    grid.AddComponentParameter(20, "lg", LgBreakpoint);
                    grid.AddAttribute(21, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<PortfolioCard>(22);
                        item.AddComponentParameter(23, "Model", FocusBase.CardModel);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(25);
                    grid.AddComponentParameter(26, "sm", 12);
                    grid.AddComponentParameter(27, "md", 6);
                    grid.AddComponentParameter(28, "lg", LgBreakpoint);
                    grid.AddAttribute(29, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<PortfolioCard>(30);
                        item.AddComponentParameter(31, "Model", TaxManagedBase.CardModel);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    grid.OpenComponent<MudItem>(33);
                    grid.AddComponentParameter(34, "sm", 12);
                    grid.AddComponentParameter(35, "md", 6);
                    grid.AddComponentParameter(36, "lg", LgBreakpoint);
                    grid.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<PortfolioCard>(38);
                        item.AddComponentParameter(39, "Model", FoundationBase.CardModel);
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();

                    // Sequence numbers 40 to 46 belong only to this conditional card, so the diff
                    // can insert or remove it when the flag value differs between renders.
                    if (_isSmaModelEnabled)
                    {
                        grid.OpenComponent<MudItem>(40);
                        grid.AddComponentParameter(41, "sm", 12);
                        grid.AddComponentParameter(42, "md", 6);
                        grid.AddComponentParameter(43, "lg", LgBreakpoint);
                        grid.AddAttribute(44, "ChildContent", (RenderFragment)(item =>
                        {
                            item.OpenComponent<PortfolioCard>(45);
                            item.AddComponentParameter(46, "Model", SmaBase.CardModel);
                            item.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }
                }));
                page.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #region Services

        [Inject]
        private IHttpFeatureFlagService FeatureFlagService { get; set; } = default!;

        #endregion
    }
}
