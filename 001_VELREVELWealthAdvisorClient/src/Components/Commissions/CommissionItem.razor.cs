/*
 * Renders one commission figure in one of three states, chosen on every render from its parameters
 * alone. When the parent sets IsError it shows an unavailable panel. While the amount or the date
 * is still null it shows a rounded skeleton placeholder. Otherwise it shows an icon panel beside a
 * text column holding a bold title and the amount, followed by an inline "as of" date caption. The
 * parent moves the item between states by changing IsError, CommissionsAmount and CommissionsDate,
 * since the component keeps no state of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Components.Commissions
{
    public class CommissionItem : ComponentBase
    {
        [Parameter]
        public string Title { get; set; } = default!;

        [Parameter]
        public string Icon { get; set; } = default!;

        [Parameter]
        public string CommissionsAmount { get; set; } = default!;

        [Parameter]
        public string CommissionsDate { get; set; } = default!;

        /// <summary>
        /// Checked before the loading state, so an error takes precedence even while the amount and
        /// date are still null.
        /// </summary>
        [Parameter]
        public bool IsError { get; set; }

        /// <summary>
        /// Loading means either value is null. An empty string counts as loaded and renders an
        /// empty amount or date, so the parent signals loading by leaving a value null rather than
        /// empty.
        /// </summary>
        private bool IsLoading => CommissionsAmount is null || CommissionsDate is null;

        /// <summary>
        /// The integer arguments are sequence numbers that Blazor's diff uses to match frames
        /// between renders. Each branch uses its own range, so switching state replaces the old
        /// content rather than patching it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            #nullable disable
            if (IsError)
            {
                // The error branch passes only Title, so the unavailable panel can name which
                // commission failed without any amount or date.
                __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Components.Commissions.CommissionUnavailable>(0);
                __builder.AddComponentParameter(1, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Title));
                __builder.CloseComponent();
            }
            else if (IsLoading)
            {
                // A full-width, fixed-height placeholder reserves space while either value is
                // missing.
                __builder.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Shared.SkeletonRectangleRounded>(2);
                __builder.AddComponentParameter(3, "Width", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("100%"));
                __builder.AddComponentParameter(4, "Height", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("68px"));
                __builder.CloseComponent();
            }
            else
            {
                // The loaded layout is a horizontal stack, left-aligned and vertically centred,
                // with the icon panel first and the text column second.
                __builder.OpenComponent<global::MudBlazor.MudStack>(5);
                __builder.AddComponentParameter(6, "Row", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.AddComponentParameter(7, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(4));
                __builder.AddComponentParameter(8, "Justify", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Justify>>(new global::System.Nullable<global::MudBlazor.Justify>(global::MudBlazor.Justify.FlexStart)));
                __builder.AddComponentParameter(9, "AlignItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.AlignItems>>(new global::System.Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center)));
                __builder.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenComponent<global::MudBlazor.MudPaper>(11);
                    // Panel and icon styling come from shared constants, so every commission
                    // item's icon box looks the same.
                    __builder2.AddComponentParameter(12, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(CommissionsConstants.PaperIconClasses));
                    __builder2.AddComponentParameter(13, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(CommissionsConstants.PaperIconStyle));
                    __builder2.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudIcon>(15);
                        __builder3.AddComponentParameter(16, "Color", global::MudBlazor.Color.Secondary);
                        __builder3.AddComponentParameter(17, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Icon));
                        __builder3.AddComponentParameter(18, "Class", "rounded-circle");
                        __builder3.AddComponentParameter(19, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(CommissionsConstants.IconStyle));
                        // Title is also passed to the icon, giving it the same label as the
                        // heading text.
                        __builder3.AddComponentParameter(20, "Title", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Title));
                        __builder3.AddComponentParameter(21, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Large));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(22, "\n        ");
                    __builder2.OpenComponent<global::MudBlazor.MudStack>(23);
                    __builder2.AddComponentParameter(24, "Spacing", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                    __builder2.AddAttribute(25, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudText>(26);
                        __builder3.AddComponentParameter(27, "Typo", global::MudBlazor.Typo.subtitle1);
                        __builder3.AddAttribute(28, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            __builder4.OpenElement(29, "b");
                            // AddContent HTML-encodes the string, so a title containing markup is
                            // shown as literal text.
                            __builder4.AddContent(30, Title);
                            __builder4.CloseElement();
                        }
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(31, "\n            ");
                        __builder3.OpenComponent<global::MudBlazor.MudText>(32);
                        __builder3.AddComponentParameter(33, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("color: #051d43"));
                        __builder3.AddComponentParameter(34, "Typo", global::MudBlazor.Typo.subtitle1);
                        __builder3.AddAttribute(35, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                        {
                            // The amount is shown exactly as passed in, with no number or currency
                            // formatting here, so the parent supplies a display-ready string.
                            __builder4.AddContent(36, CommissionsAmount);
                            __builder4.AddMarkupContent(37, "\n                ");
                            __builder4.OpenComponent<global::MudBlazor.MudText>(38);
                            __builder4.AddComponentParameter(39, "Inline", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder4.AddComponentParameter(40, "Typo", global::MudBlazor.Typo.caption);
                            __builder4.AddAttribute(41, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                // The caption sits inline after the amount, so amount A and date D
                                // read as "A as of D". The leading space keeps the caption from
                                // running into the amount.
                                __builder5.AddContent(42, " as of ");
                                __builder5.AddContent(43, CommissionsDate);
                            }
                            ));
                            __builder4.CloseComponent();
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
            #nullable restore
        }
    }
}
