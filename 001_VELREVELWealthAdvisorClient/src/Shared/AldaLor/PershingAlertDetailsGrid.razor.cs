/*
 * Shows Pershing alert details for one subscription type in a pageable, sortable, groupable
 * Telerik grid, or a centered MudBlazor spinner while they load. Each time parameters are set,
 * OnParametersSetAsync sets the loading flag, re-renders, fetches the details through the injected
 * gateway, clears the flag and re-renders again. Sort changes reported by the grid are stored in
 * _listOrder, which each column header passes to the custom header template. An inline style block
 * for the grid header, toolbar and pager is rendered ahead of either state.
 */
using VELREVEL.WealthAdvisor.Shared.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using VELREVEL.WealthAdvisor.Client.Shared.Grids;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public class PershingAlertDetailsGrid : ComponentBase
{
    /// <summary>
    /// Inserted into the inline CSS three times, so the header, grouping header, selected pager
    /// number, toolbar and pager share one colour.
    /// </summary>
    private const string HeaderColor = "#051d43";

    /// <summary>
    /// Sent to the gateway as the only element of a string array, and every parameter set triggers
    /// a new fetch.
    /// </summary>
    [Parameter]
    public string AlertSubscriptionType { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The style block is emitted before the loading branch, so it is present in both the
        // spinner and the grid states.
        builder.OpenElement(0, "style");
        builder.AddMarkupContent(1, "\n    .k-grid-header,\n    .k-grouping-header,\n    .k-pager-numbers .k-link.k-selected {\n        background-color: ");
        builder.AddContent(2, HeaderColor);
        builder.AddMarkupContent(3, ";\n        border-color: ");
        builder.AddContent(4, HeaderColor);
        builder.AddMarkupContent(5, ";\n    }\n\n    .k-grid-toolbar,\n    .k-grid-pager {\n        background-color: ");
        builder.AddContent(6, HeaderColor);
        builder.AddMarkupContent(7, ";\n    }\n    .k-grid a, .k-grid a:hover {\n        text-decoration: underline !important;\n        cursor: pointer;\n    }\n");
        builder.CloseElement();

        if (!_isLoading)
        {
            builder.OpenComponent<TelerikGrid<PershingAlertDetailDto>>(8);
            // Falls back to an empty list when the fetch result or its item list is null, so the
            // grid never receives null Data.
            builder.AddComponentParameter(9, "Data", _alertDetailBySubscription?.AlertDetailBySubscriptionItems ?? new List<PershingAlertDetailDto>());
            builder.AddComponentParameter(10, "Pageable", true);
            builder.AddComponentParameter(11, "PageSize", 14);
            builder.AddComponentParameter(12, "Sortable", true);
            builder.AddComponentParameter(13, "Groupable", true);
            builder.AddComponentParameter(14, "Resizable", true);
            builder.AddComponentParameter(15, "Reorderable", true);
            builder.AddComponentParameter(16, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(17, "ScrollMode", GridScrollMode.Scrollable);
            // The handler acts only on sort changes and ignores paging, grouping and filtering.
            builder.AddComponentParameter(18, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<PershingAlertDetailDto>>(this, OnStateChangedHandler));
            builder.AddComponentParameter(19, "Class", "smallerFont");
            builder.AddComponentParameter(20, "GridColumns", (RenderFragment)RenderGridColumns);
            builder.CloseComponent();
            // Returning here keeps the spinner markup below from being added under the grid.
            return;
        }

        builder.OpenComponent<MudStack>(21);
        builder.AddComponentParameter(22, "Justify", Justify.Center);
        builder.AddComponentParameter(23, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudProgressCircular>(0);
            content.AddComponentParameter(1, "Indeterminate", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        // With a null or empty item list no columns are declared at all, so the grid renders
        // without column headers.
        if (_alertDetailBySubscription?.AlertDetailBySubscriptionItems == null || !_alertDetailBySubscription.AlertDetailBySubscriptionItems.Any())
        {
            return;
        }

        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, "Field", "AlertId");
        builder.AddComponentParameter(2, "HeaderTemplate", SortHeader("Alert Id"));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(3);
        builder.AddComponentParameter(4, "Field", "Timestamp");
        builder.AddComponentParameter(5, "Template", (RenderFragment<object>)(context => cell =>
        {
            var timestamp = ((PershingAlertDetailDto)context).Timestamp;
            // Times of exactly midnight show the date alone, while any other time adds a 12-hour
            // clock with AM or PM joined directly to the seconds, e.g. 14:30:05 renders as
            // "02:30:05PM" after the date.
            if (timestamp.Hour == 0 && timestamp.Minute == 0 && timestamp.Second == 0)
            {
                cell.AddContent(0, timestamp.ToString("MM/dd/yyyy"));
                return;
            }
            cell.AddContent(1, timestamp.ToString("MM/dd/yyyy hh:mm:sstt"));
        }));
        builder.AddComponentParameter(6, "HeaderTemplate", SortHeader("Timestamp"));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(7);
        builder.AddComponentParameter(8, "Field", "AccountId");
        builder.AddComponentParameter(9, "HeaderTemplate", SortHeader("Account Id"));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(10);
        builder.AddComponentParameter(11, "Field", "Description");
        builder.AddComponentParameter(12, "HeaderTemplate", SortHeader("Description"));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(13);
        builder.AddComponentParameter(14, "Field", "InvestmentProId");
        builder.AddComponentParameter(15, "HeaderTemplate", SortHeader("Investment Pro Id"));
        builder.CloseComponent();
    }

    /// <summary>
    /// The fragment reads _listOrder when it renders rather than when SortHeader is called, so each
    /// header sees the latest sort.
    /// </summary>
    private RenderFragment SortHeader(string displayName) => header =>
    {
        header.OpenComponent<CustomSortHeaderTemplate>(0);
        header.AddComponentParameter(1, "DisplayName", displayName);
        header.AddComponentParameter(2, "ListOrder", _listOrder);
        header.CloseComponent();
    };

    protected override async Task OnParametersSetAsync()
    {
        // The first StateHasChanged shows the spinner while the gateway call is awaited, and the
        // second replaces it with the grid.
        _isLoading = true;

        StateHasChanged();

        _alertDetailBySubscription = await GarvolinGateway.RetrievePershingAlertDetailBySubscription(SingleSignOnProviders.Pershing.Id, new string[] { AlertSubscriptionType });

        _isLoading = false;

        StateHasChanged();
    }

    private void OnStateChangedHandler(GridStateEventArgs<PershingAlertDetailDto> args)
    {
        // A cleared sort stores an empty SortDescriptor, and when several descriptors are present
        // only the first is kept.
        if (args.PropertyName == nameof(args.GridState.SortDescriptors))
        {
            _listOrder = args.GridState.SortDescriptors.Count == 0
                ? new SortDescriptor()
                : args.GridState.SortDescriptors.First();
        }
    }
    [Inject]
    private IGarvolinGateway GarvolinGateway { get; set; }

    /// <summary>
    /// Starts true, so the first render shows the spinner before any data has been requested.
    /// </summary>
    private bool _isLoading = true;
    private PershingAlertDetailBySubscriptionDto _alertDetailBySubscription;
    /// <summary>
    /// Gives the headers a Timestamp descending sort state until the grid reports its own sort.
    /// </summary>
    private SortDescriptor _listOrder = new SortDescriptor("Timestamp", ListSortDirection.Descending);

}
