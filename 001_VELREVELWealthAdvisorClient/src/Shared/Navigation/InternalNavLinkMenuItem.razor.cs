/*
 * A navigation item that renders a MudNavLink with a BBIcon and a body1 text label in a row. The
 * URL and label come from the inherited LinkUrl and LinkText members. Icon, Match and
 * IconClassNames are optional parameters. When Match is not supplied, it falls back to
 * NavLinkMatch's default value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation;

public class InternalNavLinkMenuItem : NavLinkBase
{
    /// <summary>
    /// Passed unchanged to BBIcon's Icon parameter.
    /// </summary>
    [Parameter]
    public string? Icon { get; set; }

    /// <summary>
    /// Nullable, so that callers can leave it unset. The render step then turns null into
    /// NavLinkMatch.Prefix, the enum's default value.
    /// </summary>
    [Parameter]
    public NavLinkMatch? Match { get; set; }
    
    /// <summary>
    /// Extra CSS classes appended after the fixed "nav-icon" class.
    /// </summary>
    [Parameter]
    public string? IconClassNames { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudNavLink>(0);
        __builder.AddComponentParameter(1, "Href", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.LinkUrl));
        // With Prefix, the link is active for any URL under LinkUrl. A caller whose LinkUrl is a
        // common prefix of other routes has to pass NavLinkMatch.All to highlight only an exact
        // match.
        __builder.AddComponentParameter(2, "Match", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.Routing.NavLinkMatch?>(this.Match.GetValueOrDefault()));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::MudBlazor.MudStack>(4);
            __builder2.AddComponentParameter(5, "Row", true);
            __builder2.AddComponentParameter(6, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Justify?>(global::MudBlazor.Justify.SpaceBetween));
            __builder2.AddComponentParameter(7, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.AlignItems?>(global::MudBlazor.AlignItems.Center));
            __builder2.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.BBIcon>(9);
                // A null IconClassNames gives just "nav-icon " with a trailing space.
                __builder3.AddComponentParameter(10, "Class", "nav-icon " + IconClassNames);
                __builder3.AddComponentParameter(11, "Icon", this.Icon);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(12, "\n        ");
                __builder3.OpenComponent<global::MudBlazor.MudText>(13);
                __builder3.AddComponentParameter(14, "Class", "flex-grow-1 pl-0");
                __builder3.AddComponentParameter(15, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.body1));
                __builder3.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    // LinkText is written as the text content of the MudText element.
                    __builder4.AddContent(17, this.LinkText);
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
