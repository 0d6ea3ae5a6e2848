using System.Globalization;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Components.Commissions;

/// <summary>
/// The dashboard's commissions group: last pay period's revenue, the pending commissions and a
/// link to the latest compensation statement. The three lookups run side by side and each tile
/// shows its own skeleton until its lookup ends, then its value or its "Unavailable" state. When
/// none of the three has anything to show, a single "Commissions Unavailable" notice replaces them.
/// </summary>
public class CommissionsDashboard : ComponentBase
{
    private const string Title = "Commissions";
    private const string RevenueTitle = "Revenue";
    private const string PendingTitle = "Pending Commissions";
    private const string StatementTitle = "Commission Statement";
    private const string StatementDescription = "View your latest statement";
    private const string DisplayDateFormat = "MM/dd/yyyy";

    [Inject] private IClientZenvevelService ClientZenvevelService { get; set; } = default!;

    [Inject] private ILogger<CommissionsDashboard> Logger { get; set; } = default!;

    // Null amount or date strings keep the CommissionItem tiles on their skeletons.
    private string? _revenueAmount;
    private string? _revenueDate;
    private bool _isRevenueError;

    private string? _pendingAmount;
    private string? _pendingDate;
    private bool _isPendingError;

    // A null Url keeps the CommissionStatementUrl tile on its skeleton.
    private string? _statementUrl;
    private bool _isStatementError;

    /// <summary>
    /// True once every lookup has failed or found nothing, so no tile has content.
    /// </summary>
    private bool IsUnavailable => _isRevenueError && _isPendingError && _isStatementError;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsUnavailable)
        {
            builder.OpenComponent<CommissionUnavailable>(0);
            builder.AddComponentParameter(1, "Title", Title);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudStack>(2);
        builder.AddComponentParameter(3, "Spacing", 3);
        builder.AddComponentParameter(4, "UserAttributes", new Dictionary<string, object> { { "data-testid", "commissions-dashboard" } });
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildTiles);
        builder.CloseComponent();
    }

    private void BuildTiles(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CommissionItem>(6);
        builder.AddComponentParameter(7, "Title", RevenueTitle);
        builder.AddComponentParameter(8, "Icon", Icons.Material.Filled.AttachMoney);
        builder.AddComponentParameter(9, "CommissionsAmount", _revenueAmount);
        builder.AddComponentParameter(10, "CommissionsDate", _revenueDate);
        builder.AddComponentParameter(11, "IsError", _isRevenueError);
        builder.CloseComponent();

        builder.OpenComponent<CommissionItem>(12);
        builder.AddComponentParameter(13, "Title", PendingTitle);
        builder.AddComponentParameter(14, "Icon", Icons.Material.Filled.HourglassTop);
        builder.AddComponentParameter(15, "CommissionsAmount", _pendingAmount);
        builder.AddComponentParameter(16, "CommissionsDate", _pendingDate);
        builder.AddComponentParameter(17, "IsError", _isPendingError);
        builder.CloseComponent();

        builder.OpenComponent<CommissionStatementUrl>(18);
        builder.AddComponentParameter(19, "Title", StatementTitle);
        builder.AddComponentParameter(20, "Description", StatementDescription);
        builder.AddComponentParameter(21, "Icon", Icons.Material.Filled.ReceiptLong);
        builder.AddComponentParameter(22, "Url", _statementUrl);
        builder.AddComponentParameter(23, "IsError", _isStatementError);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await Task.WhenAll(LoadRevenueAsync(), LoadPendingCommissionsAsync(), LoadStatementAsync());
    }

    private async Task LoadRevenueAsync()
    {
        try
        {
            var revenue = await ClientZenvevelService.GetRevenueAsync();
            if (revenue is null)
            {
                _isRevenueError = true;
            }
            else
            {
                _revenueAmount = FormatCurrency(revenue.NetPayable);
                // The revenue covers a closed pay period, so it is "as of" that period's end.
                _revenueDate = FormatDate(revenue.EndDate);
            }
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Retrieving the commissions revenue failed.");
            _isRevenueError = true;
        }

        StateHasChanged();
    }

    private async Task LoadPendingCommissionsAsync()
    {
        try
        {
            var pending = await ClientZenvevelService.GetPendingCommissionsAsync();
            if (pending is null)
            {
                _isPendingError = true;
            }
            else
            {
                _pendingAmount = FormatCurrency(pending.Total);
                _pendingDate = FormatDate(pending.PayPeriod);
            }
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Retrieving the pending commissions failed.");
            _isPendingError = true;
        }

        StateHasChanged();
    }

    private async Task LoadStatementAsync()
    {
        try
        {
            // The link is only offered when the service says a statement exists; otherwise the
            // tile shows "Unavailable".
            if (await ClientZenvevelService.IsCommissionStatementAvailableAsync())
            {
                _statementUrl = ClientZenvevelService.GetCommissionStatementUrl();
            }
            else
            {
                _isStatementError = true;
            }
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Checking for a commission statement failed.");
            _isStatementError = true;
        }

        StateHasChanged();
    }

    /// <summary>
    /// US dollars with a leading minus for negative amounts, e.g. "$1,234.50" or "-$12.00".
    /// Formatted with the invariant culture so the result does not depend on the browser's culture
    /// data.
    /// </summary>
    private static string FormatCurrency(decimal amount)
    {
        var sign = amount < 0 ? "-" : string.Empty;
        return $"{sign}${Math.Abs(amount).ToString("N2", CultureInfo.InvariantCulture)}";
    }

    /// <summary>
    /// Dates from the service ("yyyy-MM-dd") are shown as MM/dd/yyyy; any other non-empty text is
    /// shown as given, and a missing date becomes today's date, since the figure is current.
    /// </summary>
    private static string FormatDate(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return DateTime.Today.ToString(DisplayDateFormat, CultureInfo.InvariantCulture);

        return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date.ToString(DisplayDateFormat, CultureInfo.InvariantCulture)
            : value;
    }
}
