/*
 * Renders a full-viewport loading screen. It emits its own inline styles, a logo, an optional text
 * message and an optional row of three animated dots, all centred in a flex column. Message and
 * HideLoadingDots are parameters, so a parent can show text, dots, both, or only the logo.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client
{
    public class LoadingScreen : ComponentBase
    {
        /// <summary>
        /// The dot classes stagger the shared grow animation: dot1 starts 0.96s into the 2.1s
        /// cycle, dot2 0.48s in, and dot3 has no delay, so the dots pulse one after another.
        /// </summary>
        private const string Styles = @"<style>
    .loading-section {
        background-color: #2e4650;
    }

    .loading-section h2, .loading-section p {
        color: white;
    }

    .loader-dot {
        height: 20px;
        width: 20px;
        border-radius: 50%;
        background-color: white;
        display: inline-block;
        -webkit-animation: grow 2.1s infinite ease-in-out both;
        animation: grow 2.1s infinite ease-in-out both;
    }

    .loader-dot.dot1 {
        -webkit-animation-delay: -0.96s;
        animation-delay: -0.96s;
    }

    .loader-dot.dot2 {
        -webkit-animation-delay: -0.48s;
        animation-delay: -0.48s;
    }

    @-webkit-keyframes grow {
        0%, 80%, 100% {
            -webkit-transform: scale(0)
        }

        40% {
            -webkit-transform: scale(1.0)
        }
    }
</style>

";

        private const string Logo = "<img class=\"mx-auto w-50\" src=\"https://cdn.example/sites/portal/images/portal-white-logo.png\">";

        /// <summary>
        /// The class names here must match the selectors in Styles, or the dots render as static
        /// white circles without their animation timing.
        /// </summary>
        private const string LoadingDots =
            "<div class=\"loader mt-5\"><div class=\"loader-dot dot1\"></div>\n" +
            "            <div class=\"loader-dot dot2\"></div>\n" +
            "            <div class=\"loader-dot dot3\"></div></div>";

        [Parameter]
        public string Message { get; set; }

        [Parameter]
        public bool HideLoadingDots { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // AddMarkupContent inserts these strings as raw, unescaped HTML, which suits the fixed
            // constants only.
            builder.AddMarkupContent(0, Styles);

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "loading-section container-fluid vh-100");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-column justify-content-center align-content-center text-center h-100");
            builder.AddMarkupContent(5, Logo);

            // A null or empty message skips the whole wrapper. AddContent writes the text encoded,
            // so markup in Message shows as literal text.
            if (!string.IsNullOrEmpty(Message))
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "loader mt-5");
                builder.OpenElement(8, "p");
                builder.AddContent(9, Message);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The dots are shown by default, because a bool parameter that is not set is false.
            if (!HideLoadingDots)
            {
                // Each call keeps a fixed sequence number, even inside a branch, so the renderer
                // can diff the tree between renders.
                builder.AddMarkupContent(10, LoadingDots);
            }

            // This closes the inner flex column first and then the outer section, matching the two
            // OpenElement calls.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
