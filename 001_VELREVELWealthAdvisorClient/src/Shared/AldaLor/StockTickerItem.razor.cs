/*
 * Shows a clickable card for one stock symbol with its name, price, daily change and a bare line
 * chart, refreshed from the injected quote service about once a minute. OnInitializedAsync builds
 * the outbound link, then starts a loop that fetches the full quote and the chart points. The loop
 * stores them in private properties, sets Visible and asks for a re-render. BuildRenderTree reads
 * only those properties, and until the first fully successful fetch it draws a rounded skeleton of
 * the same 115px height. Dispose cancels the shared token source, which ends the loop at its next
 * delay.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared.Enums;
using VELREVEL.WealthAdvisor.Shared.Extensions;
using VELREVEL.WealthAdvisor.Shared.Fmp;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

/// <summary>
/// Implements IDisposable so the renderer calls Dispose when the component is removed, which is the
/// only path that stops the refresh loop.
/// </summary>
public class StockTickerItem : ComponentBase, IDisposable
{
    /// <summary>
    /// Supplies both the quote list and the chart points; injection happens before
    /// OnInitializedAsync runs, so the loop can use it from the first pass.
    /// </summary>
    [Inject] private IFmpService FmpService { get; set; }
    /// <summary>
    /// Builds the markup by hand from the component's state. The integer passed with each call is a
    /// position marker the renderer uses to match frames between renders, so each one must stay
    /// unique and bound to its own call when the tree is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Visible is set true only in UpdateTicker after both fetches succeed, and nothing sets it
        // back to false, so after the first success any later failure leaves the last good data on
        // screen.
        if (Visible)
        {
            __builder.OpenComponent<MudBlazor.MudLink>(0);
            __builder.AddComponentParameter(1, "Href", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(this.SymbolLink));
            // The whole card is one link to SymbolLink, and the "_blank" target opens it in a new
            // browser tab.
            __builder.AddComponentParameter(2, "Target", "_blank");
            __builder.AddComponentParameter(3, "Underline", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(MudBlazor.Underline.None));
            __builder.AddComponentParameter(4, "Class", "pointer-events-auto d-flex flex-grow-1");
            __builder.AddAttribute(5, "ChildContent", (RenderFragment) (__builder2 =>
            {
                __builder2.OpenComponent<MudBlazor.MudPaper>(6);
                __builder2.AddComponentParameter(7, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0));
                __builder2.AddComponentParameter(8, "Class", "pa-0 align-content-center d-flex flex-grow-1");
                // The fixed 115px height matches the skeleton drawn in the else branch, so the
                // layout does not shift when data first arrives; MinWidth keeps the card at least
                // 250px wide.
                __builder2.AddComponentParameter(9, "Height", "115px");
                __builder2.AddComponentParameter(10, "MinWidth", "250px");
                __builder2.AddComponentParameter(11, "Width", "100%");
                __builder2.AddAttribute(12, "ChildContent", (RenderFragment) (__builder3 =>
                {
                    __builder3.OpenComponent<MudBlazor.MudStack>(13);
                    __builder3.AddComponentParameter(14, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0));
                    __builder3.AddComponentParameter(15, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.Justify?(MudBlazor.Justify.Center)));
                    __builder3.AddComponentParameter(16, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.AlignItems?(MudBlazor.AlignItems.Center)));
                    __builder3.AddComponentParameter(17, "Class", "d-flex flex-grow-1");
                    __builder3.AddAttribute(18, "ChildContent", (RenderFragment) (__builder4 =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudStack>(19);
                        __builder4.AddComponentParameter(20, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        __builder4.AddComponentParameter(21, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.Justify?(MudBlazor.Justify.Center)));
                        __builder4.AddComponentParameter(22, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.AlignItems?(MudBlazor.AlignItems.Center)));
                        __builder4.AddComponentParameter(23, "Class", "d-flex flex-grow-1");
                        __builder4.AddAttribute(24, "ChildContent", (RenderFragment) (__builder5 =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudText>(25);
                            __builder5.AddComponentParameter(26, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(MudBlazor.Align.Center));
                            __builder5.AddComponentParameter(27, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(MudBlazor.Typo.subtitle2));
                            __builder5.AddAttribute(28, "ChildContent", (RenderFragment) (__builder6 =>
                            {
                                // Title comes from the first quote's name; it is still null, and
                                // shows as empty text, if the chart fetch succeeded while the
                                // quote list was empty.
                                __builder6.AddContent(29, this.Title);
                            }));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(30, "\n                ");
                        __builder4.OpenComponent<MudBlazor.MudStack>(31);
                        __builder4.AddComponentParameter(32, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        __builder4.AddComponentParameter(33, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0));
                        __builder4.AddComponentParameter(34, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.Justify?(MudBlazor.Justify.Center)));
                        __builder4.AddComponentParameter(35, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.AlignItems?(MudBlazor.AlignItems.Center)));
                        __builder4.AddComponentParameter(36, "Class", "d-flex flex-grow-1");
                        __builder4.AddAttribute(37, "ChildContent", (RenderFragment) (__builder5 =>
                        {
                            __builder5.OpenComponent<MudBlazor.MudStack>(38);
                            __builder5.AddComponentParameter(39, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(2));
                            __builder5.AddComponentParameter(40, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.Justify?(MudBlazor.Justify.Center)));
                            __builder5.AddComponentParameter(41, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.AlignItems?(MudBlazor.AlignItems.Center)));
                            __builder5.AddAttribute(42, "ChildContent", (RenderFragment) (__builder6 =>
                            {
                                __builder6.OpenComponent<MudBlazor.MudText>(43);
                                __builder6.AddComponentParameter(44, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(MudBlazor.Align.Center));
                                __builder6.AddComponentParameter(45, "Style", "font-weight: bolder;");
                                __builder6.AddAttribute(46, "ChildContent", (RenderFragment) (__builder7 =>
                                {
                                    // C2 formats as currency with two decimals in the current
                                    // culture, e.g. 123.456 shows as $123.46 under en-US.
                                    __builder7.AddContent(47, this.Price.ToString("C2"));
                                }));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(48, "\n                        ");
                                __builder6.OpenComponent<MudBlazor.MudText>(49);
                                __builder6.AddComponentParameter(50, "Align", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(MudBlazor.Align.Center));
                                __builder6.AddComponentParameter(51, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(MudBlazor.Typo.button));
                                // ChangeClass is picked in RetrievePricing from the sign of
                                // ActualChange, so the text colour class and the line colour
                                // always agree.
                                __builder6.AddComponentParameter(52, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(this.ChangeClass));
                                __builder6.AddAttribute(53, "ChildContent", (RenderFragment) (__builder7 =>
                                {
                                    // Both numbers use F2 in the current culture, so an
                                    // ActualChange of -1.5 and a PercentChange of -0.8734 render
                                    // as "-1.50 (-0.87 %)".
                                    __builder7.AddContent(54, this.ActualChange.ToString("F2"));
                                    __builder7.AddContent(55, " (");
                                    __builder7.AddContent(56, this.PercentChange.ToString("F2"));
                                    __builder7.AddMarkupContent(57, " %)\n                        ");
                                }));
                                __builder6.CloseComponent();
                            }))
                            ;
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(58, "\n                    ");
                            __builder5.OpenComponent<MudBlazor.MudStack>(59);
                            __builder5.AddComponentParameter(60, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0));
                            __builder5.AddComponentParameter(61, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.Justify?(MudBlazor.Justify.Center)));
                            __builder5.AddComponentParameter(62, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new MudBlazor.AlignItems?(MudBlazor.AlignItems.Center)));
                            __builder5.AddAttribute(63, "ChildContent", (RenderFragment) (__builder6 =>
                            {
                                __builder6.OpenElement(64, "div");
                                __builder6.AddAttribute(65, "class", "stockchartitem");
                                // StockChartWidth starts at 100% and becomes a pixel width once a
                                // chart with more than five points arrives, so the line's drawn
                                // length grows with the number of points.
                                __builder6.AddAttribute(66, "style", "width: " + this.StockChartWidth + "; display: inline-block;");
                                __builder6.OpenComponent<Telerik.Blazor.Components.TelerikChart>(67);
                                __builder6.AddComponentParameter(68, "Width", "100%");
                                __builder6.AddComponentParameter(69, "Height", "100%");
                                __builder6.AddComponentParameter(70, "Transitions", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                // Transitions are off, so each minute's refresh redraws the line
                                // without an animation.
                                __builder6.AddComponentParameter(71, "RenderAs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Telerik.Blazor.RenderingMode?(Telerik.Blazor.RenderingMode.Svg)));
                                __builder6.AddAttribute(72, "ChildContent", (RenderFragment) (__builder7 =>
                                {
                                    __builder7.OpenComponent<Telerik.Blazor.Components.ChartSeriesItems>(73);
                                    __builder7.AddAttribute(74, "ChildContent", (RenderFragment) (__builder8 =>
                                    {
                                        __builder8.OpenComponent<Telerik.Blazor.Components.ChartSeries>(75);
                                        __builder8.AddComponentParameter(76, "Type", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Telerik.Blazor.ChartSeriesType?(Telerik.Blazor.ChartSeriesType.Line)));
                                        __builder8.AddComponentParameter(77, "Name", "");
                                        // The same list object is passed on every render;
                                        // RetrieveChartData clears and refills it in place instead
                                        // of assigning a new list.
                                        __builder8.AddComponentParameter(78, "Data", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(this.Data));
                                        // LineColor is red or green depending on the sign of the
                                        // change, set together with ChangeClass.
                                        __builder8.AddComponentParameter(79, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(this.LineColor));
                                        __builder8.AddAttribute(80, "ChildContent", (RenderFragment) (__builder9 =>
                                        {
                                            __builder9.OpenComponent<Telerik.Blazor.Components.ChartSeriesMarkers>(81);
                                            // Markers and labels are hidden here, and the axes,
                                            // grid lines, title and legend below are hidden too,
                                            // so only the bare line is drawn.
                                            __builder9.AddComponentParameter(82, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                            __builder9.CloseComponent();
                                            __builder9.AddMarkupContent(83, "\n                                        ");
                                            __builder9.OpenComponent<Telerik.Blazor.Components.ChartSeriesLabels>(84);
                                            __builder9.AddComponentParameter(85, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                            __builder9.AddComponentParameter(86, "Background", "transparent");
                                            __builder9.CloseComponent();
                                        }));
                                        __builder8.CloseComponent();
                                    }))
                                    ;
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(87, "\n                                ");
                                    __builder7.OpenComponent<Telerik.Blazor.Components.ChartCategoryAxes>(88);
                                    __builder7.AddAttribute(89, "ChildContent", (RenderFragment) (__builder8 =>
                                    {
                                        __builder8.OpenComponent<Telerik.Blazor.Components.ChartCategoryAxis>(90);
                                        __builder8.AddComponentParameter(91, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                        __builder8.AddAttribute(92, "ChildContent", (RenderFragment) (__builder9 =>
                                        {
                                            __builder9.OpenComponent<Telerik.Blazor.Components.ChartCategoryAxisMajorGridLines>(93);
                                            __builder9.AddComponentParameter(94, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                            __builder9.CloseComponent();
                                        }));
                                        __builder8.CloseComponent();
                                    }))
                                    ;
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(95, "\n                                ");
                                    __builder7.OpenComponent<Telerik.Blazor.Components.ChartValueAxes>(96);
                                    __builder7.AddAttribute(97, "ChildContent", (RenderFragment) (__builder8 =>
                                    {
                                        __builder8.OpenComponent<Telerik.Blazor.Components.ChartValueAxis>(98);
                                        __builder8.AddComponentParameter(99, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                        __builder8.AddAttribute(100, "ChildContent", (RenderFragment) (__builder9 =>
                                        {
                                            __builder9.OpenComponent<Telerik.Blazor.Components.ChartValueAxisMajorGridLines>(101);
                                            __builder9.AddComponentParameter(102, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                            __builder9.CloseComponent();
                                        }));
                                        __builder8.CloseComponent();
                                    }))
                                    ;
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(103, "\n                                ");
                                    __builder7.OpenComponent<Telerik.Blazor.Components.ChartTitle>(104);
                                    __builder7.AddComponentParameter(105, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(106, "\n                                ");
                                    __builder7.OpenComponent<Telerik.Blazor.Components.ChartLegend>(107);
                                    __builder7.AddComponentParameter(108, "Visible", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new bool?(false)));
                                    __builder7.CloseComponent();
                                }))
                                ;
                                __builder6.CloseComponent();
                                __builder6.CloseElement();
                            }))
                            ;
                            __builder5.CloseComponent();
                        }))
                        ;
                        __builder4.CloseComponent();
                    }))
                    ;
                    __builder3.CloseComponent();
                }))
                ;
                __builder2.CloseComponent();
            }))
            ;
            __builder.CloseComponent();
        }
        else
        {
            // Drawn until the first successful update, at the same 115px height as the card.
            __builder.OpenComponent<SkeletonRectangleRounded>(109);
            __builder.AddComponentParameter(110, "Width", "100%");
            __builder.AddComponentParameter(111, "Height", "115px");
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Drives the link, the quote request and the chart request. It must be non-null at
    /// initialization because PrepareChart escapes it. The link is built only once, while each
    /// fetch reads the current value.
    /// </summary>
    [Parameter] public string Symbol { get; set; }
    /// <summary>
    /// Read only once, in PrepareChart, where a true value swaps CardStyle for a right-border
    /// style.
    /// </summary>
    [Parameter] public bool Separator { get; set; }
    [Parameter] public int ComponentId { get; set; } = 0;
    
    /// <summary>
    /// Title, Price and the two change values are copied from the first quote. When a fetch returns
    /// no quotes they keep their previous values.
    /// </summary>
    private string Title { get; set; }
    private double Price { get; set; }
    private double ActualChange { get; set; }
    private double PercentChange { get; set; }
    private string CardStyle { get; set; } = "border: none;";
    /// <summary>
    /// Holds the service's chart points as plain objects and is bound to the line series; it starts
    /// empty with no preallocated capacity.
    /// </summary>
    private List<object> Data { get; set; } = new( capacity: 0 );
    /// <summary>
    /// Replaced by each RetrievePricing call with whatever the service returns, possibly null; it
    /// is read only behind the non-empty pattern check.
    /// </summary>
    private List<FmpQuoteFull> Quotes { get; set; } = new();
    private string ChangeClass { get; set; }
    private string LineColor { get; set; }
    private int SleepTime { get; set; } = 60000;
    /// <summary>
    /// Chooses between the card and the skeleton in BuildRenderTree.
    /// </summary>
    private bool Visible { get; set; } = false;
    private string SymbolLink { get; set; }
    private string StockChartWidth { get; set; } = "100%";
    private System.Timers.Timer TickerTimer { get; set; }
    /// <summary>
    /// Owned by this component: its token drives the refresh loop, and Dispose both cancels and
    /// disposes it, so it cannot be used again afterwards.
    /// </summary>
    private CancellationTokenSource CancellationTokenSource { get; set; } = new();
    
    /// <summary>
    /// PrepareChart runs first so SymbolLink is set before any render. The awaited loop returns
    /// only after the token is cancelled, so this task stays pending for the component's life. The
    /// renderer draws the skeleton when the first fetch yields, and later renders come from
    /// StateHasChanged in UpdateTicker.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        this.PrepareChart();

        await this.UpdateTickerInterval( interval: TimeSpan.FromMinutes( value: 1 ), CancellationTokenSource.Token );
    }

    /// <summary>
    /// Cancel wakes the pending Task.Delay, whose TaskCanceledException ends the loop. The finally
    /// disposes the source even if a callback registered on the token makes Cancel throw.
    /// </summary>
    public void Dispose()
    {
        try
        {
            CancellationTokenSource.Cancel();
        }
        finally
        {
            CancellationTokenSource.Dispose();
        }
    }

    /// <summary>
    /// Fetches at once, then waits interval, so with one minute the updates come at start and then
    /// about every minute plus the fetch time. Only a cancelled delay ends the loop, because
    /// UpdateTicker catches its own errors and a failed fetch simply waits for the next round. The
    /// while check also stops the loop when cancellation arrives during a fetch.
    /// </summary>
    private async Task UpdateTickerInterval( TimeSpan interval, CancellationToken cancellationToken )
    {
        while( !cancellationToken.IsCancellationRequested )
        {
            try
            {
                await this.UpdateTicker();

                await Task.Delay( interval, cancellationToken );
            }
            catch( TaskCanceledException )
            {
                break;
            }
        }
    }

    /// <summary>
    /// Pricing is fetched before chart data, and both must finish before Visible is set and a
    /// render is requested. If either throws, the message goes to the console and no render is
    /// requested. Any values the pricing step already assigned stay in place and appear at the next
    /// render.
    /// </summary>
    private async Task UpdateTicker()
    {
        try
        {
            await this.RetrievePricing();
            await this.RetrieveChartData();
            
            this.Visible = true;
            
            // The loop runs outside any event handler, so without this call the new values would
            // not appear until something else caused a render.
            this.StateHasChanged();
        }
        catch( Exception ex )
        {
            Console.WriteLine( "StockTickerItem Failed: " + ex.Message );
        }
    }

    /// <summary>
    /// Requests quotes for a one-element collection holding Symbol and reads only the first entry.
    /// A null or empty result leaves the display values unchanged, yet the colours below are still
    /// recomputed from the old ActualChange.
    /// </summary>
    private async Task RetrievePricing()
    {
        this.Quotes = await this.FmpService.RetrieveQuoteFull( symbol: [this.Symbol] );

        if( this.Quotes is { Count: > 0 } )
        {
            this.Title = this.Quotes[0].name;
            this.Price = this.Quotes[0].price;
            this.ActualChange = this.Quotes[0].change;
            this.PercentChange = this.Quotes[0].changesPercentage;
        }

        // A change of exactly zero counts as up: -1.25 gives #e74c3c with stockinfochangedown,
        // while 0 or 0.40 gives #2ecc71 with stockinfochangeup.
        if( this.ActualChange < 0 )
        {
            this.LineColor = "#e74c3c";
            this.ChangeClass = "stockinfochangedown";
        }
        else
        {
            this.LineColor = "#2ecc71";
            this.ChangeClass = "stockinfochangeup";
        }
    }

    /// <summary>
    /// The pattern check below also ignores a null result, so the previous points stay plotted.
    /// </summary>
    private async Task RetrieveChartData()
    {
        var pricingData = await this.FmpService.RetrieveChartData( this.Symbol );

        if( pricingData is { Count: > 0 } )
        {
            // With 5 or fewer points the existing chart points and the width keep their previous
            // values.
            if( pricingData.Count > 5 )
            {
                // Clearing and refilling the existing list keeps the chart's Data parameter on the
                // same reference.
                this.Data.Clear();

                foreach( var data in pricingData )
                {
                    this.Data.Add( data );
                }

                // Integer arithmetic gives 140px per 390 points and truncates: 390 points give
                // 140px, 195 give 70px, 100 give 14000 / 390 = 35px, and 6 give 840 / 390 = 2px.
                var widthSize = pricingData.Count * 140 / 390;

                this.StockChartWidth = widthSize.ToString() + "px";
            }
        }
    }

    /// <summary>
    /// Runs once, at initialization. Uri.EscapeDataString percent-encodes reserved characters, e.g.
    /// ^GSPC becomes %5EGSPC. It throws on a null Symbol, which faults OnInitializedAsync before
    /// the loop starts.
    /// </summary>
    private void PrepareChart()
    {
        this.SymbolLink = "https://finance.yahoo.com/quote/" + Uri.EscapeDataString( this.Symbol );

        // Separator only changes CardStyle here, giving the card a 3px right border.
        if( this.Separator )
        {
            this.CardStyle = "border-right: 3px solid #2e4650; border-top: none; border-bottom: none; border-left: none;";
        }
    }
}
