/*
 * Code-behind for an external menu link; OnParametersSet works out its target, match mode and icon
 * spacing again after every parameter update.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public partial class ExternalNavLinkMenuItem
    {
        [Parameter]
        public string Icon { get; set; }

        [Parameter]
        public bool IsLoading { get; set; }

        private NavLinkMatch Match { get; set; }

        private string MarginRight { get; set; } = string.Empty;

        private string Target { get; set; } = string.Empty;

        protected override void OnParametersSet()
        {
            if (LinkUrl != null) Target = "_blank";

            // The early return leaves Match at its default Prefix and MarginRight empty, unless an
            // earlier call with an icon has already changed them.
            if (Icon == null) return;

            Match = NavLinkMatch.All;
            MarginRight = " margin-right: 3px;";
        }
    }
}
