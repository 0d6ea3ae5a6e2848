/*
 * Blazor filter cell for a Telerik grid that combines a text value with a filter operator, both
 * applied to the cell's first filter descriptor. A change to either one runs ApplyFilter. A
 * non-empty value sets the operator and value and filters, while a null or empty value clears the
 * filter.
 */
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Grids;

public partial class TabbableTextBoxGridFilter : ComponentBase
{
    [Parameter]
    public FilterCellTemplateContext FilterContext { get; set; }

    [Parameter, EditorRequired]
    public string Label { get; set; }

    private string? _currentValue;

    private FilterOperator _currentOperator;

    protected override void OnInitialized()
    {
        // Contains is the starting operator until the user picks another.
        _currentOperator = FilterOperator.Contains;
        base.OnInitialized();
    }

    private FilterDescriptor? FilterDescriptor =>
        FilterContext.FilterDescriptor.FilterDescriptors.FirstOrDefault() as FilterDescriptor;

    private Type PropType => FilterDescriptor.MemberType;

    private async Task ApplyFilter()
    {
        var filterDescriptor = FilterDescriptor;
        if (string.IsNullOrEmpty(_currentValue))
        {
            // The chosen operator is captured before clearing and written back afterwards, so it
            // stays on the descriptor for the next value typed.
            var op = _currentOperator;
            await FilterContext.ClearFilterAsync();
            filterDescriptor.Operator = op;
            return;
        }

        filterDescriptor.Operator = _currentOperator;
        filterDescriptor.Value = _currentValue;
        await FilterContext.FilterAsync();
    }

    private Task HandleValueChanged(string? filterValue)
    {
        _currentValue = filterValue;
        return ApplyFilter();
    }

    private Task HandleOperatorChanged(FilterOperator filterOperator)
    {
        _currentOperator = filterOperator;
        return ApplyFilter();
    }
}
