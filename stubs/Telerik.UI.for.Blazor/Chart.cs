// Stand-in for Telerik UI for Blazor: TelerikChart and the child tags the client uses. Each series'
// Data is drawn as an SVG polyline scaled to the box; axes, titles, legends, markers and labels
// take their settings and draw nothing.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikChart : ComponentBase
    {
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? Height { get; set; }
        /// <summary>
        /// Transitions and RenderAs are never read here, so the chart is always a static SVG;
        /// Telerik animates the chart when Transitions is on and can render to Canvas.
        /// </summary>
        [Parameter] public bool? Transitions { get; set; }
        [Parameter] public RenderingMode? RenderAs { get; set; }
        [Parameter] public RenderFragment? ChildContent { get; set; }

        internal readonly List<ChartSeries> Series = new();
        internal void Refresh() => StateHasChanged();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-chart");
            builder.AddAttribute(2, "style", $"width:{Width ?? "100%"};height:{Height ?? "100%"};");
            builder.OpenComponent<CascadingValue<TelerikChart>>(3);
            builder.AddComponentParameter(4, "Value", this);
            builder.AddComponentParameter(5, "IsFixed", true);
            builder.AddComponentParameter(6, "ChildContent", ChildContent);
            builder.CloseComponent();
            builder.OpenComponent<DeferredContent>(7);
            builder.AddComponentParameter(8, "Content", (RenderFragment)RenderSvg);
            builder.CloseComponent();
            builder.CloseElement();
        }

        void RenderSvg(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "svg");
            builder.AddAttribute(1, "viewBox", "0 0 100 100");
            builder.AddAttribute(2, "preserveAspectRatio", "none");
            builder.AddAttribute(3, "style", "display:block;width:100%;height:100%;min-height:40px;");
            foreach (var series in Series)
            {
                var values = (series.Data ?? []).Select(ToDouble).ToList();
                var numbers = values.Where(v => v.HasValue).Select(v => v!.Value).ToList();
                if (numbers.Count == 0) continue;
                double min = numbers.Min(), max = numbers.Max(), span = max - min;
                var step = values.Count > 1 ? 100.0 / (values.Count - 1) : 0;
                var points = values
                    .Select((v, i) => v is null ? null : string.Create(CultureInfo.InvariantCulture,
                        $"{i * step:0.###},{(span == 0 ? 50 : 95 - (v.Value - min) / span * 90):0.###}"))
                    .Where(p => p is not null);
                builder.OpenElement(4, "polyline");
                builder.AddAttribute(5, "points", string.Join(" ", points));
                builder.AddAttribute(6, "fill", "none");
                // A series without Color gets this single blue, whereas Telerik takes each series'
                // color in turn from its theme.
                builder.AddAttribute(7, "stroke", series.Color ?? "#1976d2");
                builder.AddAttribute(8, "stroke-width", "2");
                builder.AddAttribute(9, "vector-effect", "non-scaling-stroke");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        static double? ToDouble(object? value)
        {
            try { return value is null ? null : Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException) { return null; }
        }
    }

    // A tag whose only job is to hold child tags.
    public abstract class ChartContainerBase : ComponentBase
    {
        [Parameter] public RenderFragment? ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    // A setting tag that draws nothing.
    public abstract class ChartSettingBase : ChartContainerBase
    {
        [Parameter] public bool? Visible { get; set; }
    }

    public class ChartSeriesItems : ChartContainerBase { }
    public class ChartCategoryAxes : ChartContainerBase { }
    public class ChartValueAxes : ChartContainerBase { }
    public class ChartCategoryAxis : ChartSettingBase { }
    public class ChartValueAxis : ChartSettingBase { }
    public class ChartCategoryAxisMajorGridLines : ChartSettingBase { }
    public class ChartValueAxisMajorGridLines : ChartSettingBase { }
    public class ChartSeriesMarkers : ChartSettingBase { }
    public class ChartSeriesLabels : ChartSettingBase { [Parameter] public string? Background { get; set; } }
    public class ChartTitle : ChartSettingBase { }
    public class ChartLegend : ChartSettingBase { }

    public class ChartSeries : ChartContainerBase, IDisposable
    {
        [CascadingParameter] TelerikChart? Chart { get; set; }
        /// <summary>
        /// Type is never read, so every series is drawn as a line; Telerik draws each series by its
        /// type, such as column, bar or area.
        /// </summary>
        [Parameter] public ChartSeriesType? Type { get; set; }
        [Parameter] public string? Name { get; set; }
        [Parameter] public IEnumerable<object>? Data { get; set; }
        [Parameter] public string? Color { get; set; }

        (string?, IEnumerable<object>?) _drawn;

        protected override void OnInitialized() => Chart?.Series.Add(this);

        // Series sit deeper than the chart's drawing, so a change here asks the chart to draw again.
        protected override void OnParametersSet()
        {
            if (_drawn == (Color, Data)) return;
            _drawn = (Color, Data);
            Chart?.Refresh();
        }

        public void Dispose() => Chart?.Series.Remove(this);
    }
}
