// Stand-in for Telerik UI for Blazor: TelerikLoaderContainer (an overlay over its positioned
// container) and TelerikLoader (a spinning ring; the keyframes are in wwwroot/telerik-stub.css).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor.Components
{
    public class TelerikLoaderContainer : ComponentBase
    {
        [Parameter] public string? OverlayThemeColor { get; set; }
        [Parameter] public RenderFragment? Template { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var overlay = OverlayThemeColor == "dark" ? "rgba(0,0,0,.5)" : OverlayThemeColor == "none" ? "transparent" : "rgba(255,255,255,.6)";
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "k-loader-container");
            builder.AddAttribute(2, "style", $"position:absolute;inset:0;display:flex;align-items:center;justify-content:center;z-index:10;background:{overlay};");
            if (Template is not null) builder.AddContent(3, Template);
            else
            {
                builder.OpenComponent<TelerikLoader>(4);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }

    public class TelerikLoader : ComponentBase
    {
        /// <summary>
        /// Type is never read, so every loader draws the same ring, unlike Telerik, which draws a
        /// different animation for each LoaderType.
        /// </summary>
        [Parameter] public LoaderType Type { get; set; }
        [Parameter] public string? Size { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var px = Size switch { "sm" => 16, "lg" => 48, _ => 32 };
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "k-loader k-telerik-stub-spinner");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-label", "Loading");
            builder.AddAttribute(4, "style", $"display:inline-block;width:{px}px;height:{px}px;border-radius:50%;"
                + "border:4px solid rgba(255,255,255,.35);border-top-color:#1976d2;box-sizing:border-box;");
            builder.CloseElement();
        }
    }
}
