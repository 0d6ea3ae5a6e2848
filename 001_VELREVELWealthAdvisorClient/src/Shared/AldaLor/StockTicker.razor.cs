using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using MudBlazor.Services;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor
{
    /// <summary>
    /// Lays out symbols in a responsive grid and shows right-border separators that follow the
    /// browser breakpoint reported by the viewport service.
    /// </summary>
    public class StockTicker : ComponentBase, IBrowserViewportObserver, IAsyncDisposable
    {
        private bool _hideSecondBorder;
        private bool _hideAllBorders;
        [Inject] private IBrowserViewportService BrowserViewportService { get; set; }
        [Parameter] public List<string> Symbols { get; set; }
        
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The subscription waits for the first render because it needs JS interop, which
                // is not available during prerendering.
                await BrowserViewportService.SubscribeAsync(this);
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Avoid memory leaks by unsubscribing from browser viewport notifications.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await BrowserViewportService.UnsubscribeAsync(this);
        }

        #region IBrowserViewportObserver

        Guid IBrowserViewportObserver.Id { get; } = Guid.NewGuid();

        /// <summary>
        /// Because NotifyOnBreakpointOnly is false, resizes are reported at most every 250 ms even
        /// when the breakpoint stays the same.
        /// </summary>
        ResizeOptions IBrowserViewportObserver.ResizeOptions { get; } = new ResizeOptions
        {
            ReportRate = 250,
            NotifyOnBreakpointOnly = false
        };

        Task IBrowserViewportObserver.NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
        {
            // The two flags exclude each other because both come from one breakpoint value. At any
            // breakpoint other than Sm, Md or Xs, the default rule applies.
            _hideSecondBorder = browserViewportEventArgs.Breakpoint is Breakpoint.Sm or Breakpoint.Md;
            _hideAllBorders = browserViewportEventArgs.Breakpoint.Equals(Breakpoint.Xs);

            // InvokeAsync runs the re-render on the renderer's context, since the notification may
            // arrive from outside it.
            return InvokeAsync(StateHasChanged);
        }

        #endregion

        /// <summary>
        /// Matching is by value, so a duplicate symbol equal to Symbols[1] or the last item loses
        /// its border wherever it appears.
        /// </summary>
        private bool NeedSeparator(string symbol)
        {
            if (_hideAllBorders)
            {
                return false;
            }
            
            if (_hideSecondBorder)
            {
                // At Sm and Md, items are 6 wide and sit two per row, so the second item and the
                // last item end their rows and get no border.
                return symbol != Symbols.ElementAtOrDefault(1) && symbol != Symbols.Last();
            }

            return symbol != Symbols.Last();
        }

        private string Separator(string symbol)
        {
            return NeedSeparator(symbol) ? "border-right: 2px solid #2e4650;" : "";
        }
        
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudGrid>(0);
            __builder.AddComponentParameter(1, "Class", "pa-2");
            __builder.AddComponentParameter(2, "Justify", global::MudBlazor.Justify.SpaceEvenly);
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment) ((__builder2) =>
            {
                for (int c = 0; c < Symbols.Count; c++)
                {
                    // Copies the loop variable so each lambda captures its own index instead of
                    // the final value of c.
                    int i1 = c;
                    __builder2.OpenComponent<global::MudBlazor.MudItem>(4);
                    // Columns are 12, 6 and 3 units wide, which gives one, two or four items per
                    // row.
                    __builder2.AddComponentParameter(5, "xs", 12);
                    __builder2.AddComponentParameter(6, "sm", 6);
                    __builder2.AddComponentParameter(7, "lg", 3);
                    __builder2.AddComponentParameter(8, "Class", "d-flex justify-center align-content-center pa-0");
                    __builder2.AddComponentParameter(9, "Style", Separator(Symbols[i1]));
                    __builder2.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment) ((__builder3) =>
                    {
                        __builder3.OpenComponent<StockTickerItem>(11);
                        __builder3.AddComponentParameter(12, "Symbol", Symbols[i1]);
                        __builder3.AddComponentParameter(13, "Separator", NeedSeparator(Symbols[i1]));
                        __builder3.AddComponentParameter(14, "ComponentId", i1);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
            }
            ));
            __builder.CloseComponent();
        }
    }
}
