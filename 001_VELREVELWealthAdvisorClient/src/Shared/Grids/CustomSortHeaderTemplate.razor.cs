/*
 * Draws a grid column header through SortHeader and passes a sort direction only when the grid's
 * current sort targets this column.
 */
using VELREVEL.WealthAdvisor.Client.Shared.Grids;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Telerik.DataSource;

namespace VELREVEL.WealthAdvisor.Client.Shared.Grids;

public class CustomSortHeaderTemplate : ComponentBase
    {
        [Parameter]
        public string DisplayName { get; set; } = default!;
        /// <summary>
        /// The grid's current sort; null means no column is sorted.
        /// </summary>
        [Parameter]
        public SortDescriptor? ListOrder { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The arrow appears when this column's display name, spaces aside, matches the sorted
            // member ("Alert Id" is the column of AlertId).
            if (ListOrder != null && DisplayName.Replace(" ", "") == ListOrder.Member?.Replace(" ", ""))
            {
                builder.OpenComponent<SortHeader>(0);
                builder.AddComponentParameter(1, "Text", DisplayName);
                builder.AddComponentParameter(2, "CurrentDirection", ListOrder.SortDirection);
                builder.CloseComponent();
                return;
            }

            // Used when nothing is sorted or another column is, so the header shows no direction.
            builder.OpenComponent<SortHeader>(3);
            builder.AddComponentParameter(4, "Text", DisplayName);
            builder.CloseComponent();
        }
    }
