/*
 * Shows, for one alert subscription type, a sortable, pageable Telerik grid of alert details
 * fetched through IGarvolinGateway, with a MudBlazor spinner while loading. The render tree is
 * built by hand: BuildRenderTree emits a style block, then either the grid or the spinner
 * depending on _isLoading, and BuildColumns supplies the grid's columns. Every parameter change
 * refetches the data, and grid sort changes are mirrored into _listOrder so the custom header
 * templates can show the current sort. Clicking a subject, account or master account link requests
 * a single sign-on token and has JavaScript post it as a form in a new tab.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.Services.Schwab.Alerts;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Common.Grid.State;
using Telerik.DataSource;
using VELREVEL.WealthAdvisor.Client.Shared.Grids;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
public class SchwabAlertDetailsGrid : ComponentBase
{
    /// <summary>
    /// Spliced into the generated CSS at three places so the header, grouping header, selected
    /// pager number, toolbar and pager share one background color.
    /// </summary>
    private const string HeaderColor = "#051d43";

    [Parameter] public string AlertSubscriptionType { get; set; }

    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private IGarvolinSsoService SsoService { get; set; }
    [Inject] private IGarvolinGateway GarvolinGateway { get; set; }

    /// <summary>
    /// Starts true so the first render shows the spinner, not an empty grid, before the first fetch
    /// completes.
    /// </summary>
    private bool _isLoading = true;
    SchwabAlertDetailBySubscriptionDto _schwabAlertDetailBySubscription;

    /// <summary>
    /// Handed to every header template; it stays Received descending until the grid reports a sort
    /// change through OnStateChangedHandler.
    /// </summary>
    SortDescriptor _listOrder = new SortDescriptor("Received", ListSortDirection.Descending);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals per call site so Blazor's diff can match frames
        // across renders; the style block is emitted in both the loading and loaded branches.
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
            builder.OpenComponent<TelerikGrid<SchwabAlertDetailDto>>(8);
            // A null result or null item list becomes an empty list, so the grid still renders
            // with no rows.
            builder.AddComponentParameter(9, "Data", _schwabAlertDetailBySubscription?.AlertDetailBySubscriptionItems ?? new List<SchwabAlertDetailDto>());
            builder.AddComponentParameter(10, "Pageable", true);
            builder.AddComponentParameter(11, "PageSize", 14);
            builder.AddComponentParameter(12, "Sortable", true);
            builder.AddComponentParameter(13, "Resizable", true);
            builder.AddComponentParameter(14, "Reorderable", true);
            builder.AddComponentParameter(15, "Groupable", true);
            builder.AddComponentParameter(16, "FilterMode", GridFilterMode.FilterMenu);
            builder.AddComponentParameter(17, "ScrollMode", GridScrollMode.Scrollable);
            // Created with this as receiver, so each state change also re-renders this component
            // and the headers pick up the new _listOrder.
            builder.AddComponentParameter(18, "OnStateChanged", EventCallback.Factory.Create<GridStateEventArgs<SchwabAlertDetailDto>>(this, OnStateChangedHandler));
            builder.AddComponentParameter(19, "Class", "smallerFont");
            builder.AddAttribute(20, "GridColumns", (RenderFragment)BuildColumns);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudStack>(81);
        builder.AddComponentParameter(82, "Justify", Justify.Center);
        builder.AddComponentParameter(83, "AlignItems", AlignItems.Center);
        builder.AddAttribute(84, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudProgressCircular>(0);
            content.AddComponentParameter(1, "Indeterminate", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder columns)
    {
        // With no items no columns are declared at all, so an empty result shows a grid without
        // column headers.
        var items = _schwabAlertDetailBySubscription?.AlertDetailBySubscriptionItems;
        if (items == null || !items.Any())
            return;

        columns.OpenComponent<GridColumn>(21);
        columns.AddComponentParameter(22, "Field", "Priority");
        columns.AddAttribute(23, "HeaderTemplate", SortHeader("Priority"));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(27);
        columns.AddComponentParameter(28, "Field", "Subject");
        // Nested builders restart their sequence numbers at 0 because each template renders into
        // its own frame list.
        columns.AddAttribute(29, "Template", (RenderFragment<object>)(context => cell =>
        {
            var detail = (SchwabAlertDetailDto)context;
            cell.OpenElement(0, "a");
            // Only the alert id is sent for a subject click; the account argument stays null, so
            // just alertId goes into the SSO request.
            cell.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSchwabClick(null, detail.AlertId.ToString())));
            cell.AddContent(2, detail.Subject);
            cell.CloseElement();
        }));
        columns.AddAttribute(33, "HeaderTemplate", SortHeader("Subject"));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(37);
        columns.AddComponentParameter(38, "Field", "Status");
        columns.AddAttribute(39, "HeaderTemplate", SortHeader("Status"));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(43);
        columns.AddComponentParameter(44, "Field", "Account");
        columns.AddAttribute(45, "Template", (RenderFragment<object>)(context => cell =>
        {
            var detail = (SchwabAlertDetailDto)context;
            // An account of "0" is treated like a missing one: no link is drawn, but the
            // description below still renders.
            if (!string.IsNullOrEmpty(detail.Account) && detail.Account != "0")
            {
                cell.OpenElement(0, "a");
                cell.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSchwabClick(detail.Account, null)));
                cell.AddContent(2, detail.Account);
                cell.CloseElement();
                // The line break follows only the link, so a row without an account shows the
                // description alone.
                cell.AddMarkupContent(3, "\n                            <br>");
            }
            cell.AddContent(4, detail.AccountDescription);
        }));
        columns.AddAttribute(51, "HeaderTemplate", SortHeader("Account"));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(55);
        columns.AddComponentParameter(56, "Field", "Received");
        columns.AddAttribute(57, "Template", (RenderFragment<object>)(context => cell =>
        {
            var received = ((SchwabAlertDetailDto)context).Received;
            // Midnight values show as date only; otherwise the 12-hour time follows, with AM/PM
            // and no space before it, so 14:07:09 renders its time part as 02:07:09PM.
            if (received.Hour == 0 && received.Minute == 0 && received.Second == 0)
            {
                cell.AddContent(0, received.ToString("MM/dd/yyyy"));
                return;
            }
            cell.AddContent(1, received.ToString("MM/dd/yyyy hh:mm:sstt"));
        }));
        columns.AddAttribute(60, "HeaderTemplate", SortHeader("Received"));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(64);
        columns.AddComponentParameter(65, "Field", "MasterAccount");
        columns.AddComponentParameter(66, "Title", "Master Account");
        columns.AddAttribute(67, "Template", (RenderFragment<object>)(context => cell =>
        {
            var detail = (SchwabAlertDetailDto)context;
            // An empty master account leaves the cell blank rather than drawing an empty link.
            if (!string.IsNullOrEmpty(detail.MasterAccount))
            {
                cell.OpenElement(0, "a");
                cell.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleSchwabClick(detail.MasterAccount, null)));
                cell.AddContent(2, detail.MasterAccount);
                cell.CloseElement();
            }
        }));
        columns.AddAttribute(71, "HeaderTemplate", SortHeader("Master Account"));
        columns.CloseComponent();

        columns.OpenComponent<GridColumn>(75);
        columns.AddComponentParameter(76, "Field", "AlertId");
        columns.AddAttribute(77, "HeaderTemplate", SortHeader("Alert Id"));
        columns.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that reads _listOrder when it renders, not when SortHeader is called, so
    /// later sort changes reach the header on the next render.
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
        // Resetting the flag and re-rendering swaps the grid for the spinner on every parameter
        // change, not just the first.
        _isLoading = true;
        StateHasChanged();

        // The subscription type is wrapped in a one-element collection; the result replaces the
        // previous data wholesale.
        _schwabAlertDetailBySubscription = await GarvolinGateway.RetrieveSchwabAlertDetailBySubscription(SingleSignOnProviders.Schwab.Id, [AlertSubscriptionType]);
        _isLoading = false;
        StateHasChanged();
    }
    void OnStateChangedHandler(GridStateEventArgs<SchwabAlertDetailDto> args)
    {
        // Other grid state changes, such as paging, filtering or grouping, leave _listOrder
        // untouched.
        if (args.PropertyName == nameof(args.GridState.SortDescriptors))
        {
            // With no sort left a blank descriptor is used instead of null, so headers always get
            // a non-null ListOrder; with several sorts only the first is kept.
            _listOrder = args.GridState.SortDescriptors.Count == 0 ? new SortDescriptor() : args.GridState.SortDescriptors.First();
        }
    }

    async Task HandleSchwabClick(string account = null, string alert = null)
    {

        var dict = new Dictionary<string, string>();
        // Empty or null arguments add no key, so a call with neither value sends an empty
        // dictionary.
        if (!string.IsNullOrEmpty(alert))
            dict.Add("alertId", alert);
        if (!string.IsNullOrEmpty(account))
            dict.Add("subAccount", account);

        var parameters = await SsoService.GetSchwabSsoToken(dict);

        // The parameters are copied so adding the assertion doesn't alter the returned object's
        // dictionary; a null set becomes empty.
        var formData = new Dictionary<string, string>(parameters.InputParameters ?? new Dictionary<string, string>());
        // The indexer overwrites any SAMLResponse already present in the input parameters instead
        // of throwing on a duplicate key.
        formData["SAMLResponse"] = parameters.EncodedRawAssertion;

        // The JavaScript side receives the endpoint URL and all form fields and posts them in a
        // new tab.
        await JsRuntime.InvokeVoidAsync("SsoFunctions.SubmitFormNewTab", parameters.EndpointUrl, formData);
        StateHasChanged();
    }
}
