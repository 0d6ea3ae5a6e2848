/*
 * Blazor filter cell for a Telerik grid that lets the user pick one role from a dropdown of every
 * role enum value plus an "(All)" entry. Picking a role writes it into the cell's first filter
 * descriptor and refilters. Picking "(All)" or nothing clears the filter.
 */
using Telerik.Blazor.Components;
using Telerik.DataSource;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.UserManagement;
using Microsoft.AspNetCore.Components;


namespace VELREVEL.WealthAdvisor.Client.Shared.Grids;

public partial class GARVOLINRoleGridFilter : ComponentBase
{
    [Parameter]
    public FilterCellTemplateContext FilterContext { get; set; }

    private readonly Dictionary<GARVOLINRole?, string> _roleFilterItems = BuildDropDownItems();

    private GARVOLINRole? _selectedRole = _emptyRoleSelection;
    /// <summary>
    /// A cast sentinel marks the "(All)" choice. ApplyRoleFilter treats it like null and clears the
    /// filter.
    /// </summary>
    private static readonly GARVOLINRole _emptyRoleSelection = (GARVOLINRole)(-1);

    private static Dictionary<GARVOLINRole?, string> BuildDropDownItems()
    {
        // Dictionary.Add throws on a duplicate key, so no role enum value may equal the sentinel.
        var items = new Dictionary<GARVOLINRole?, string> { { _emptyRoleSelection, "(All)" } };

        ((GARVOLINRole[])Enum.GetValues(typeof(GARVOLINRole))).ToList().ForEach(x =>
        { items.Add(x, x.GetDisplayName()); });

        return items;
    }

    private async Task ApplyRoleFilter()
    {
        var filterDescriptor = FilterContext.FilterDescriptor.FilterDescriptors.FirstOrDefault() as FilterDescriptor;

        if (_selectedRole != null && _selectedRole.Value != _emptyRoleSelection)
        {
            filterDescriptor.Value = _selectedRole.Value;
            await FilterContext.FilterAsync();
        }
        else
        {
            await FilterContext.ClearFilterAsync();
        }
    }
}
