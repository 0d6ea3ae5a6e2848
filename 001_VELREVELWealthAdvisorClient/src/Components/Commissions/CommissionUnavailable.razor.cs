/*
 * Renders a row with a secondary-coloured warning icon inside a fixed-size accent square, next to
 * the bold Title and the word Unavailable. The square's layout and colour come from
 * CommissionsConstants. The icon's tooltip title is Title followed by " Unavailable".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Components.Commissions;

public class CommissionUnavailable : ComponentBase
{
    /// <summary>
    /// SVG path markup, passed directly as MudIcon's Icon value rather than as a named icon
    /// constant.
    /// </summary>
    private const string WarningIcon = "<path d=\"M12 5.99L19.53 19H4.47L12 5.99M2.74 18c-.77 1.33.19 3 1.73 3h15.06c1.54 0 2.5-1.67 1.73-3L13.73 4.99c-.77-1.33-2.69-1.33-3.46 0L2.74 18zM11 11v2c0 .55.45 1 1 1s1-.45 1-1v-2c0-.55-.45-1-1-1s-1 .45-1 1zm0 5h2v2h-2z\"/>";

    [Parameter] public string Title { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Spacing", 4);
        builder.AddComponentParameter(3, "Justify", Justify.FlexStart);
        builder.AddComponentParameter(4, "AlignItems", AlignItems.Center);
        // The method group becomes the stack's child content, so BuildContent runs inside the row.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildContent);
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudPaper>(6);
        builder.AddComponentParameter(7, "Class", CommissionsConstants.PaperIconClasses);
        builder.AddComponentParameter(8, "Style", CommissionsConstants.PaperIconStyle);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(iconBuilder =>
        {
            iconBuilder.OpenComponent<MudIcon>(10);
            iconBuilder.AddComponentParameter(11, "Color", Color.Secondary);
            iconBuilder.AddComponentParameter(12, "Icon", WarningIcon);
            iconBuilder.AddComponentParameter(13, "Class", "rounded-circle");
            // For a Title of "Statements" the tooltip reads "Statements Unavailable"; a null Title
            // gives " Unavailable", since C# concatenation treats null as empty.
            iconBuilder.AddComponentParameter(14, "Title", Title + " Unavailable");
            iconBuilder.AddComponentParameter(15, "Size", Size.Large);
            iconBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\n    ");

        builder.OpenComponent<MudStack>(17);
        builder.AddComponentParameter(18, "Spacing", 1);
        // BuildTextContent supplies the title and status lines stacked with spacing 1.
        builder.AddAttribute(19, "ChildContent", (RenderFragment)BuildTextContent);
        builder.CloseComponent();
    }

    private void BuildTextContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(20);
        builder.AddComponentParameter(21, "Typo", Typo.h6);
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.OpenElement(23, "b");
            titleBuilder.AddContent(24, Title);
            titleBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\n        ");

        builder.OpenComponent<MudText>(26);
        builder.AddComponentParameter(27, "Typo", Typo.h6);
        // The same colour literal as GarvolinClientConfiguration.AccentColor and
        // CommissionsConstants.PaperIconStyle, written inline here.
        builder.AddComponentParameter(28, "Style", "color: #051d43");
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(textBuilder =>
        {
            // Added as raw markup, so the surrounding newlines and spaces are emitted as they are,
            // and HTML whitespace collapsing reduces them around the word.
            textBuilder.AddMarkupContent(30, "\n            Unavailable\n        ");
        }));
        builder.CloseComponent();
    }
}
