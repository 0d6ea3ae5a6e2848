/*
 * Code-behind for a quick-access link tile with no sign-on step; it recomputes the image source
 * whenever parameters are set.
 */
using VELREVEL.WealthAdvisor.Client.Models;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor
{
    public partial class QuickAccessItemLink
    {
        [Inject] private QuickAccessConfig QuickAccessConfig { get; set; }
        [Parameter] public string LoginUrl { get; set; }
        [Parameter] public string? ImageUrl { get; set; }
        [Parameter] public string ImageName { get; set; }
        [Parameter] public string? Tooltip { get; set; }

        private string _imageSrc;

        protected override void OnParametersSet()
        {
            // An explicit ImageUrl wins over the configured base joined with ImageName.
            _imageSrc = ImageUrl ?? QuickAccessConfig.ImageBaseUrl + ImageName;
        }
    }
}
