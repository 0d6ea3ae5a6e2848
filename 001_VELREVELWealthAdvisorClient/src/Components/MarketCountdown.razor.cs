/*
 * Shows a live countdown to the next market open or close, fetched through the injected FMP
 * service. Initialization starts a loop that runs until the component is disposed. Each pass
 * fetches the next market event and retitles the heading from whether the market is open. It then
 * ticks every half second, splitting the remaining time into days, hours, minutes and seconds and
 * re-rendering. When the event passes, the loop fetches again. A failed fetch shows an apology
 * message and retries after thirty seconds. Dispose cancels the shared token source, which
 * interrupts the pending delay and ends the loop.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared.Fmp;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Components
{
    public class MarketCountdownComponent : ComponentBase, IDisposable
    {
        /// <summary>
        /// Starts with generic wording and is replaced by the open or close wording once the first
        /// event arrives.
        /// </summary>
        private string MarketCountdownTitle { get; set; } = "Countdown to Market Open/Close";
        private FmpMarketCountdown FmpMarketCountdown { get; set; } = new FmpMarketCountdown();
        private int Days { get; set; }
        private int Hours { get; set; }
        private int Minutes { get; set; }
        private int Seconds { get; set; }
        /// <summary>
        /// Shown in the fallback card until the first countdown tick, and replaced by the
        /// unavailable text after a failed fetch.
        /// </summary>
        private string Message { get; set; } = "Retrieving Next Market Event";
        /// <summary>
        /// One source serves the component's whole lifetime. Its token goes into every delay, so
        /// disposal stops the loop at the next await.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();
        /// <summary>
        /// Chooses between the digit blocks and the message card. Once true it stays true between
        /// events, so the last digits remain on screen while the next event is fetched.
        /// </summary>
        private bool IsMarketCountdownAvailable { get; set; }
        [Inject]
        private IFmpService FmpService { get; set; } = default!;

        /// <summary>
        /// Awaiting the loop keeps this task pending for the component's whole life. The view still
        /// updates because the loop calls StateHasChanged after each change.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await UpdateMarketCountdownTitleInterval(TimeSpan.FromMilliseconds(500), CancellationTokenSource.Token);
        }

        public void Dispose()
        {
            try
            {
                // Cancel makes any pending Task.Delay throw TaskCanceledException, which the loop
                // treats as the signal to stop.
                CancellationTokenSource.Cancel();
            }
            finally
            {
                // Placed in finally so the source is released even if a cancellation callback
                // throws out of Cancel.
                CancellationTokenSource.Dispose();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            #nullable disable
            __builder.OpenComponent<global::MudBlazor.MudStack>(0);
            __builder.AddComponentParameter(1, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
            __builder.AddComponentParameter(2, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddComponentParameter(3, "Class", "py-2");
            __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<global::MudBlazor.MudText>(5);
                __builder2.AddComponentParameter(6, "Typo", global::MudBlazor.Typo.caption);
                __builder2.AddComponentParameter(7, "Style", "font-weight: bolder;");
                __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(9, MarketCountdownTitle);
                }
                ));
                __builder2.CloseComponent();
                if (IsMarketCountdownAvailable)
                {
                    __builder2.OpenElement(10, "div");
                    __builder2.AddAttribute(11, "class", "countdowngroup countdowngroup-integrity");
                    __builder2.AddAttribute(12, "style", "width:250px; height:68px");
                    __builder2.OpenElement(13, "div");
                    __builder2.AddAttribute(14, "class", "countdownblock");
                    __builder2.OpenElement(15, "div");
                    __builder2.AddAttribute(16, "class", "countdowndigits");
                    __builder2.OpenElement(17, "div");
                    __builder2.AddAttribute(18, "class", "countdowndigit");
                    // The "0#" format pads to at least two digits, so 7 becomes "07" and
                    // characters [0] and [1] fill the two boxes with '0' and '7'. Hours, minutes
                    // and seconds below use the same scheme.
                    __builder2.AddContent(19, Days.ToString("0#")[0]);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(20, "\n                    ");
                    __builder2.OpenElement(21, "div");
                    __builder2.AddAttribute(22, "class", "countdowndigit");
                    __builder2.AddContent(23, Days.ToString("0#")[1]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(24, "\n                ");
                    __builder2.AddMarkupContent(25, "<div class=\"countdownname\">\n                    Days\n                </div>");
                    __builder2.CloseElement();
                    // Separators and unit labels are static markup, so only the digit characters
                    // change between ticks.
                    __builder2.AddMarkupContent(26, "\n\n            <div class=\"countdownseparator\"></div>\n\n            ");
                    __builder2.OpenElement(27, "div");
                    __builder2.AddAttribute(28, "class", "countdownblock");
                    __builder2.OpenElement(29, "div");
                    __builder2.AddAttribute(30, "class", "countdowndigits");
                    __builder2.OpenElement(31, "div");
                    __builder2.AddAttribute(32, "class", "countdowndigit");
                    __builder2.AddContent(33, Hours.ToString("0#")[0]);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(34, "\n                    ");
                    __builder2.OpenElement(35, "div");
                    __builder2.AddAttribute(36, "class", "countdowndigit");
                    __builder2.AddContent(37, Hours.ToString("0#")[1]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(38, "\n                ");
                    __builder2.AddMarkupContent(39, "<div class=\"countdownname\">Hours</div>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(40, "\n\n            <div class=\"countdownseparator\"></div>\n\n            ");
                    __builder2.OpenElement(41, "div");
                    __builder2.AddAttribute(42, "class", "countdownblock");
                    __builder2.OpenElement(43, "div");
                    __builder2.AddAttribute(44, "class", "countdowndigits");
                    __builder2.OpenElement(45, "div");
                    __builder2.AddAttribute(46, "class", "countdowndigit");
                    __builder2.AddContent(47, Minutes.ToString("0#")[0]);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(48, "\n                    ");
                    __builder2.OpenElement(49, "div");
                    __builder2.AddAttribute(50, "class", "countdowndigit");
                    __builder2.AddContent(51, Minutes.ToString("0#")[1]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(52, "\n                ");
                    __builder2.AddMarkupContent(53, "<div class=\"countdownname\">\n                    Minutes\n                </div>");
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(54, "\n\n            <div class=\"countdownseparator\"></div>\n\n            ");
                    __builder2.OpenElement(55, "div");
                    __builder2.AddAttribute(56, "class", "countdownblock");
                    __builder2.OpenElement(57, "div");
                    __builder2.AddAttribute(58, "class", "countdowndigits");
                    __builder2.OpenElement(59, "div");
                    __builder2.AddAttribute(60, "class", "countdowndigit");
                    __builder2.AddContent(61, Seconds.ToString("0#")[0]);
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(62, "\n                    ");
                    __builder2.OpenElement(63, "div");
                    __builder2.AddAttribute(64, "class", "countdowndigit");
                    __builder2.AddContent(65, Seconds.ToString("0#")[1]);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(66, "\n                ");
                    __builder2.AddMarkupContent(67, "<div class=\"countdownname\">\n                    Seconds\n                </div>");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                else
                {
                    // The fallback card shows Message: the retrieval text at start, or the
                    // unavailable text after a failure.
                    __builder2.OpenElement(68, "div");
                    __builder2.AddAttribute(69, "class", "card-deck h-100");
                    __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.Cards.KPICard>(70);
                    __builder2.AddComponentParameter(71, "CardBackground", global::VELREVEL.WealthAdvisor.Client.Shared.Cards.KPICard.CardType.IntegrityBlueGradient);
                    __builder2.AddComponentParameter(72, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Message));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }
            }
            ));
            __builder.CloseComponent();
            #nullable restore
        }

        /// <summary>
        /// Outer retry loop. It first hides the digits so the loading message shows, then repeats
        /// RetrieveMarketEvent until the token is cancelled. Each successful call returns once its
        /// event has passed, which leads straight to the next fetch.
        /// </summary>
        private async Task UpdateMarketCountdownTitleInterval(TimeSpan interval, CancellationToken cancellationToken)
        {
            IsMarketCountdownAvailable = false;
            StateHasChanged();

            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    await RetrieveMarketEvent(interval, cancellationToken);
                }
                catch (TaskCanceledException)
                {
                    // Cancellation surfaces from Task.Delay as TaskCanceledException. Breaking
                    // here ends the loop quietly instead of handling disposal as a failure.
                    break;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as the service call throwing, switches back to the
                    // message card with an explanation.
                    Console.WriteLine(ex);
                    IsMarketCountdownAvailable = false;
                    Message = "Market information is currently unavailable. Please refresh your browser or try again later.";
                    StateHasChanged();

                    // A thirty-second pause, given in milliseconds, limits retries against a
                    // failing service. It observes the token, so disposal also interrupts this
                    // wait.
                    await Task.Delay(30000, cancellationToken);
                }
            }
        }

        private async Task RetrieveMarketEvent(TimeSpan interval, CancellationToken cancellationToken)
        {
            // There is one fetch per event. The countdown below is then computed locally against
            // UtcNow, so NextMarketEvent must hold a UTC time for the figures to be right.
            FmpMarketCountdown = await FmpService.RetrieveNextMarketEvent();

            UpdateMarketCountdownTitle();

            // Ticks until the event time has passed or the token is cancelled.
            while (!cancellationToken.IsCancellationRequested && FmpMarketCountdown is not null && FmpMarketCountdown.NextMarketEvent > DateTime.UtcNow)
            {
                // Recomputed from the clock on each tick rather than decremented, so delays that
                // run long never build up drift. For example, 1 day 3 h 5 min 9.4 s remaining
                // gives Days 1, Hours 3, Minutes 5 and Seconds 9; the fraction is dropped.
                TimeSpan timeSpan = FmpMarketCountdown.NextMarketEvent - DateTime.UtcNow;
                Days = timeSpan.Days;
                Hours = timeSpan.Hours;
                Minutes = timeSpan.Minutes;
                Seconds = timeSpan.Seconds;
                IsMarketCountdownAvailable = true;
                StateHasChanged();

                // The half-second interval comes from OnInitializedAsync and keeps the seconds
                // digit from lagging a full second behind the clock.
                await Task.Delay(interval, cancellationToken);
            }

            // Waits a second before the next fetch, so an event that has already passed (a stale
            // answer, or a server clock behind this one) is not fetched again in a tight loop.
            await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
        }

        private void UpdateMarketCountdownTitle()
        {
            // Only the heading depends on IsMarketOpen. The countdown itself always targets
            // NextMarketEvent, whichever event that is.
            MarketCountdownTitle = FmpMarketCountdown.IsMarketOpen
                ? "Countdown to Market Close"
                : "Countdown to Market Open";
        }
    }
}
