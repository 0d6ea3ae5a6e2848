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
        [Parameter]
        public SortDescriptor? ListOrder { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The arrow only appears when this column's display name matches the sorted member
            // exactly, so the names have to line up.
            if (ListOrder != null && DisplayName == ListOrder.Member)
            {
                builder.OpenComponent<SortHeader>(0);
                builder.AddComponentParameter(1, "Text", DisplayName);
                builder.AddComponentParameter(2, "CurrentDirection", (ListSortDirection?)ListOrder.SortDirection);
                builder.CloseComponent();
                return;
            }

            // Its own sequence numbers keep this branch distinct from the sorted one, so the diff
            // sees a different component when the column stops being sorted.
            builder.OpenComponent<SortHeader>(3);
            builder.AddComponentParameter(4, "Text", DisplayName);
            builder.CloseComponent();
        }
    }
