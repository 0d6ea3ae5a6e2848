/*
 * Blazor card parameters for a downloadable document: title, name, description, a thumbnail with
 * pixel size, and a downloading flag.
 */
using Microsoft.AspNetCore.Components;
using Telerik.SvgIcons;

namespace VELREVEL.WealthAdvisor.Client.Shared.Cards
{
    public partial class MaterialsDocumentCard
    {
        [Parameter] public string? Title { get; set; }
        [Parameter] public string? DocumentName { get; set; }
        [Parameter] public string? Description { get; set; }
        [Parameter] public string? ThumbnailSrc { get; set; }
        /// <summary>
        /// Stays false until the parent sets it.
        /// </summary>
        [Parameter]
        public bool MaterialIsDownloading { get; set; } = false!;
        [Parameter] public int ThumbnailWidth { get; set; }
        [Parameter] public int ThumbnailHeight { get; set; }
    }
}
