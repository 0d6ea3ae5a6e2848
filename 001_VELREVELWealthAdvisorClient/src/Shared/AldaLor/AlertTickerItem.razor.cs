using System.Text.RegularExpressions;
using VELREVEL.WealthAdvisor.Client.Extensions;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

/// <summary>
/// One card of the alert ticker: the number of alerts under a subscription above the
/// subscription's label. Clicking the card (or pressing Enter or Space on it) reports the
/// subscription key through OnClick.
/// </summary>
public class AlertTickerItem : ComponentBase
{
    /// <summary>
    /// Same members and classes as KPICard.CardType.
    /// </summary>
    public enum CardType
    {
        Default = 0,
        Secondary = 1,
        Accent = 2,
        IntegrityBlueGradient = 3
    }

    [Parameter] public AlertSummaryBySubscriptionItem Alert { get; set; } = default!;

    [Parameter] public CardType CardBackground { get; set; }

    /// <summary>
    /// Invoked with Alert.AlertSubscription, the key the details grid filters on.
    /// </summary>
    [Parameter] public EventCallback<string> OnClick { get; set; }

    private static readonly Regex Whitespace = new(@"\s+");

    /// <summary>
    /// Undefined values fall back to the white card with primary text, as in KPICard.
    /// </summary>
    private string BaseCssClass =>
        CardBackground switch
        {
            CardType.Secondary => "bg-primary text-white",
            CardType.Accent => "bg-accent text-white",
            CardType.IntegrityBlueGradient => "countdowngroup-integrity text-white",
            _ => "bg-white text-primary"
        };

    /// <summary>
    /// "DepositsWithdrawals" reads "Deposits Withdrawals", the same split AlertDetails uses for the
    /// grid title. Keys that already hold spaces ("Account Closure") keep single spaces.
    /// </summary>
    private string Label
    {
        get
        {
            var key = Alert?.AlertSubscription;
            if (string.IsNullOrWhiteSpace(key))
                return string.Empty;

            return Whitespace.Replace(key.ToSplitCamelCaseString(), " ").Trim();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"card {BaseCssClass} h-100 text-center rounded");
        builder.AddAttribute(2, "style", "min-height: 68px; cursor: pointer;");
        builder.AddAttribute(3, "role", "button");
        builder.AddAttribute(4, "tabindex", "0");
        builder.AddAttribute(5, "title", Label);
        builder.AddAttribute(6, "data-testid", "alert-ticker-item");
        builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickHandlerAsync));
        builder.AddAttribute(8, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, KeyDownHandlerAsync));

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "card-body p-2");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "h-100 d-flex flex-column justify-content-center");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "card-text");
        builder.AddAttribute(15, "style", "font-size: 1.75rem;");
        builder.OpenElement(16, "b");
        builder.AddAttribute(17, "data-testid", "alert-ticker-item-count");
        builder.AddContent(18, Alert?.NumAlerts ?? 0);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "card-title");
        builder.AddAttribute(21, "style", "font-size: 0.75rem; margin: auto;");
        builder.OpenElement(22, "b");
        builder.AddAttribute(23, "data-testid", "alert-ticker-item-label");
        builder.AddContent(24, Label);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private Task ClickHandlerAsync() => OnClick.InvokeAsync(Alert?.AlertSubscription);

    private Task KeyDownHandlerAsync(KeyboardEventArgs args) =>
        args.Key is "Enter" or " " ? ClickHandlerAsync() : Task.CompletedTask;
}
