/*
 * Shows a row of alert summary cards for the selected single sign-on provider and refreshes it on
 * a timer. When the provider parameter changes to a recognized id, OnParametersSetAsync picks that
 * provider's subscription names, resets the view, cancels any running loop and starts
 * RetrieveAlertSummaryInterval. That loop fetches the summary through the gateway every five
 * minutes until its token is cancelled. BuildRenderTree then shows cards while Visible, an error
 * text after a failed fetch, and a spinner otherwise. Dispose cancels the shared token source so
 * polling stops with the component.
 */
using System.Diagnostics.CodeAnalysis;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Docupace;
using VELREVEL.WealthAdvisor.Shared.Schwab;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public class AlertTicker : ComponentBase, IDisposable
{
  [Inject] private IWebAssemblyHostEnvironment Env { get; set; } = default!;
    
  [Inject] private IGarvolinGateway GarvolinGateway { get; set; } = default!;


  /// <summary>
  /// Wait between successful fetches; a failed fetch ends the loop instead of waiting.
  /// </summary>
  TimeSpan _checkInterval = TimeSpan.FromMinutes(5);

  [Parameter] 
  public Guid SingleSignOnProviderId { get; set; }

  /// <summary>
  /// Starts empty, so the first recognized id triggers a load; an unrecognized id leaves it
  /// unchanged.
  /// </summary>
  private Guid _currentProviderId = Guid.Empty;
  
  [Parameter]
  public EventCallback<string> OnClick { get; set; }
  
  private readonly string[] _schwabSubscriptions =
  [
    nameof(SchwabAlertSubscription.AccountChange),
    nameof(SchwabAlertSubscription.DepositsWithdrawals),
    nameof(SchwabAlertSubscription.MoneyMovement),
    nameof(SchwabAlertSubscription.NewAccount),
    nameof(SchwabAlertSubscription.NewIssues),
    nameof(SchwabAlertSubscription.TransferofAssets),
    nameof(SchwabAlertSubscription.ServiceTeamNotice),
  ];
  
  private readonly string[] _docupaceSubscriptions =
  [
    nameof(DocupaceAlertSubscription.NaFinancialPlanning),
    nameof(DocupaceAlertSubscription.ReturnedMail),
    nameof(DocupaceAlertSubscription.ChangeOfDealer),
    nameof(DocupaceAlertSubscription.ConciergeSubmission),
    nameof(DocupaceAlertSubscription.NaRetirementPlanning),
    nameof(DocupaceAlertSubscription.NewAccountFollowup),
    nameof(DocupaceAlertSubscription.NewBusiness),
  ];
  
  /// <summary>
  /// Given as literal strings, unlike the two lists above, which are built with nameof.
  /// </summary>
  private readonly string[] _pershingSubscriptions =
  [
    "Account Closure",
    "Money In",
    "Money Out",
    "New Account",
    "Securities Transfer",
    "Upcoming NSF Payment"
  ];
  
  /// <summary>
  /// Filters for the active provider, read by RetrieveAlerts on every pass of the loop.
  /// </summary>
  private string[] _currentAlertSubscriptions = [];

  private AlertSummaryBySubscriptionDto? AlertSummaryBySubscription { get; set; }

  private bool Visible { get; set; } = false;
  
  private string? ErrorMessage { get; set; }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    // Visible is checked first; the loop clears it whenever it records an error, so the cards and
    // the error text never show together.
    if (Visible)
    {
      builder.OpenElement(0, "div");
      builder.AddAttribute(1, "class", "row");

      // A null summary or item list still renders an empty row.
      if (AlertSummaryBySubscription?.AlertSummaryBySubscriptionItems != null)
      {
        foreach (var alert in AlertSummaryBySubscription.AlertSummaryBySubscriptionItems)
        {
          builder.OpenElement(2, "div");
          builder.AddAttribute(3, "class", "col");
          builder.AddAttribute(4, "style", "cursor: pointer;");
          builder.OpenComponent<AlertTickerItem>(5);
          builder.AddComponentParameter(6, "Alert", alert);
          builder.AddComponentParameter(7, "CardBackground", AlertTickerItem.CardType.Accent);
          // Wraps the parent's OnClick so the string a card reports is passed straight through.
          builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create<string>(this, OnClick));
          builder.CloseComponent();
          builder.CloseElement();
        }
      }

      builder.CloseElement();
      return;
    }

    if (ErrorMessage != null)
    {
      builder.OpenComponent<MudStack>(9);
      builder.AddComponentParameter(10, "Justify", Justify.Center);
      builder.AddComponentParameter(11, "AlignItems", AlignItems.Center);
      builder.AddAttribute(12, "ChildContent", (RenderFragment)(stackBuilder =>
      {
        stackBuilder.OpenComponent<MudText>(13);
        stackBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(textBuilder =>
        {
          textBuilder.AddContent(15, ErrorMessage);
        }));
        stackBuilder.CloseComponent();
      }));
      builder.CloseComponent();
      return;
    }

    builder.OpenComponent<MudStack>(16);
    builder.AddComponentParameter(17, "Justify", Justify.Center);
    builder.AddComponentParameter(18, "AlignItems", AlignItems.Center);
    builder.AddAttribute(19, "ChildContent", (RenderFragment)(stackBuilder =>
    {
      stackBuilder.OpenComponent<MudProgressCircular>(20);
      stackBuilder.AddComponentParameter(21, "Color", Color.Primary);
      stackBuilder.AddComponentParameter(22, "Indeterminate", true);
      stackBuilder.CloseComponent();
    }));
    builder.CloseComponent();
  }

  protected override async Task OnParametersSetAsync()
  {
    // Rendering again with the same id skips the reload, so the polling loop is not restarted on
    // every parameter update.
    if (SingleSignOnProviderId == _currentProviderId)
      return;

    // Ids are matched as strings against constants; an id matching none of the three yields null,
    // and the method returns with the previous provider's loop and data left in place.
    var alertSubscriptions = SingleSignOnProviderId.ToString() switch
    {
      SingleSignOnProviderIds.Docupace => _docupaceSubscriptions,
      SingleSignOnProviderIds.Pershing => _pershingSubscriptions,
      SingleSignOnProviderIds.Schwab => Env.IsProduction()
        ? _schwabSubscriptions
        : _schwabSubscriptions.Concat([nameof(SchwabAlertSubscription.MarketingDistribution)]).ToArray(),
      _ => null
    };

    if (alertSubscriptions == null)
      return;

    _currentProviderId = SingleSignOnProviderId;
    _currentAlertSubscriptions = alertSubscriptions;
    Visible = false;
    ErrorMessage = null;

    // Shows the spinner before the first fetch completes.
    StateHasChanged();

    // The previous provider's loop is cancelled, so only the new provider is polled.
    CancellationTokenSource.Cancel();
    CancellationTokenSource = new CancellationTokenSource();
    
    // This await lasts as long as the loop keeps running.
    await RetrieveAlertSummaryInterval();
  }

  private CancellationTokenSource CancellationTokenSource { get; set; } = new CancellationTokenSource();

  private async Task RetrieveAlertSummaryInterval()
  {
    // Each loop keeps the token it started with, which a change of provider or disposal cancels.
    var cancellationToken = CancellationTokenSource.Token;
    while (!cancellationToken.IsCancellationRequested)
    {
      try
      {
        await RetrieveAlerts();

        // Set only after a successful fetch and left true on later passes.
        Visible = true;

        StateHasChanged();

        // Cancellation makes this delay throw, and the loop ends without touching the state.
        await Task.Delay(_checkInterval, cancellationToken);
      }
      catch (TaskCanceledException)
      {
        break;
      }
      catch (Exception)
      {
        // Any other failure stops polling for this provider until a different recognized id
        // arrives.
        ErrorMessage = "An error occurred. Please try again later.";
        Visible = false;
        
        StateHasChanged();
        
        break;
      }
    }
  }

  private async Task RetrieveAlerts()
  {
    // Replaces the whole summary using the provider id and filters stored by OnParametersSetAsync.
    AlertSummaryBySubscription = await GarvolinGateway.RetrieveAlertSummaryBySubscription(
      _currentProviderId,
      _currentAlertSubscriptions);
  }

  public void Dispose()
  {
    try
    {
      // Cancelling before disposal makes the pending delay throw, so the loop exits.
      CancellationTokenSource.Cancel();
    }
    catch (Exception e)
    {
      Console.WriteLine(e);
    }
    finally
    {
      CancellationTokenSource?.Dispose();
    }
  }
}
