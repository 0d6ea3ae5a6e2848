/*
 * Draws a compact dashboard tile: a count in large text above a small button, both wrapped in a
 * tooltip. Clicking either the stack or the button sends the browser to OnClickPath through
 * client-side navigation, unless Disabled is set. The button colors live in two private fields
 * that OnParametersSet recomputes from NeedsAttention on every parameter update, and
 * BuildRenderTree reads them on the next render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.Dashboard.CompanyAlerts;

public class ZenvevelAlertCount : ComponentBase
{
    /// <summary>
    /// These defaults match the non-attention colors that OnParametersSet also sets, so the first
    /// render and a later reset look the same.
    /// </summary>
    private Color _buttonColor = Color.Secondary;
    private Color _buttonTextColor = Color.Dark;

    [Parameter]
    public string TooltipText { get; set; } = null!;

    [Parameter]
    public string ButtonText { get; set; } = null!;

    /// <summary>
    /// Count is shown as text exactly as passed; any number formatting happens in the caller.
    /// </summary>
    [Parameter]
    public string Count { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// This path is handed to NavigationManager.NavigateTo, where a relative path resolves against
    /// the app's base URI.
    /// </summary>
    [Parameter]
    public string OnClickPath { get; set; } = null!;

    [Parameter]
    public bool NeedsAttention { get; set; } = false;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// The tree is built by hand rather than from markup, and the frame order is tooltip, stack,
    /// count text, then the button with its label.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddComponentParameter(1, "Text", TooltipText);
        builder.AddComponentParameter(2, "Inline", false);
        builder.AddComponentParameter(3, "RootClass", "d-flex");
        // The tooltip's ChildContent is a nested RenderFragment, and each nested builder keeps its
        // sequence numbers fixed so Blazor's diff can match the same frames across renders.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(tooltipContent =>
        {
            tooltipContent.OpenComponent<MudStack>(5);
            tooltipContent.AddComponentParameter(6, "Style", "width: 100px");
            // The stack and the button both carry OnClick, so clicking the count text navigates as
            // well, not just the button, unless the tile is disabled.
            tooltipContent.AddComponentParameter(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            tooltipContent.AddAttribute(8, "ChildContent", (RenderFragment)(stackContent =>
            {
                stackContent.OpenComponent<MudText>(9);
                stackContent.AddComponentParameter(10, "Align", Align.Center);
                stackContent.AddComponentParameter(11, "Typo", Typo.h5);
                stackContent.AddComponentParameter(12, "Color", Color.Secondary);
                stackContent.AddComponentParameter(13, "Style", "width: 100%;");
                stackContent.AddAttribute(14, "ChildContent", (RenderFragment)(countContent =>
                {
                    countContent.AddContent(15, Count);
                }));
                stackContent.CloseComponent();

                stackContent.OpenComponent<MudButton>(17);
                stackContent.AddComponentParameter(18, "Size", Size.Small);
                stackContent.AddComponentParameter(19, "Style", "height: 24px");
                // This reads the field set in OnParametersSet, which runs before each render that
                // follows a parameter change.
                stackContent.AddComponentParameter(20, "Color", _buttonColor);
                stackContent.AddComponentParameter(21, "Variant", Variant.Filled);
                stackContent.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                // Disabled greys out the button; OnClick checks it for the stack's click too.
                stackContent.AddComponentParameter(23, "Disabled", Disabled);
                stackContent.AddAttribute(24, "ChildContent", (RenderFragment)(buttonContent =>
                {
                    buttonContent.OpenComponent<MudText>(25);
                    buttonContent.AddComponentParameter(26, "Color", _buttonTextColor);
                    buttonContent.AddComponentParameter(27, "Style", "font-size: 8px");
                    buttonContent.AddComponentParameter(28, "Typo", Typo.input);
                    buttonContent.AddAttribute(29, "ChildContent", (RenderFragment)(textContent =>
                    {
                        textContent.AddContent(30, ButtonText);
                    }));
                    buttonContent.CloseComponent();
                }));
                stackContent.CloseComponent();
            }));
            tooltipContent.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// NeedsAttention switches the button to the error colors, and back to the defaults when it is
    /// set to false again.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Example: NeedsAttention true gives an Error-colored button with Secondary text, and
        // false restores a Secondary button with Dark text.
        if (NeedsAttention)
        {
            _buttonColor = Color.Error;
            _buttonTextColor = Color.Secondary;
        }
        else
        {
            _buttonColor = Color.Secondary;
            _buttonTextColor = Color.Dark;
        }
    }

    private void OnClick()
    {
        if (Disabled)
        {
            return;
        }

        // forceLoad false keeps navigation inside the running app instead of doing a full page
        // reload, so client state is kept.
        NavigationManager.NavigateTo(OnClickPath, forceLoad: false);
    }
}
