/*
 * Edits one announcement inside a tab panel, with a rich-text editor for the HTML body, a text
 * field for the image URL, a save button and a live preview. Both inputs write straight into
 * properties of the Announcement object passed in. The preview receives that same object, so each
 * change shows up in it on the next render without any copying. Nothing goes to the service until
 * Save Changes is pressed, which sends the whole object and then shows a success toast. When the
 * parameter is null the component renders nothing.
 */
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Shared.Announcements;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using MudBlazor.Extensions.Core;
using MudExRichTextEditor;

namespace VELREVEL.WealthAdvisor.Client.Announcements;

public class AnnouncementEditor : ComponentBase
{
    MudExRichTextEdit _richTextEditor;
    /// <summary>
    /// The object is changed in place, so the parent that owns it sees the edits too, whether or
    /// not they have been saved.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public AnnouncementDto Announcement { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private IAnnouncementsService AnnouncementsService { get; set; } = null!;

    /// <summary>
    /// Tab caption chosen from IsForIasAdvisors: false gives the Non IAS label and true gives the
    /// IAS label.
    /// </summary>
    private string TabText
    {
        get
        {
            if (!Announcement.IsForIasAdvisors)
            {
                return "Non IAS Advisor Announcements";
            }

            return "IAS Advisor Announcements";
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Guards against a null parameter, which the managing page passes while its list is still
        // loading or when it has no announcement for this flag.
        if (Announcement is not null)
        {
        __builder.OpenComponent<global::MudBlazor.MudTabPanel>(0);
        __builder.AddComponentParameter(1, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TabText));
        __builder.AddComponentParameter(2, "Class", "announcement-panel");
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::MudExRichTextEditor.MudExRichTextEdit>(4);
            // Editor height is fixed at 444, cast to the library's size type that the Height
            // parameter expects.
            __builder2.AddComponentParameter(5, "Height", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::MudBlazor.Extensions.Core.MudExSize<System.Double>>>((MudExSize<double>)444d));
            __builder2.AddComponentParameter(6, "Immediate", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
            __builder2.AddComponentParameter(7, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Announcement.AnnouncementHtml));
            // The callback assigns the new HTML to the announcement. Because the callback is
            // created against this component, the component re-renders afterwards and the preview
            // picks up the change.
            __builder2.AddComponentParameter(8, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.Announcement.AnnouncementHtml = __value, this.Announcement.AnnouncementHtml))));
            __builder2.AddComponentReferenceCapture(9, __value => _richTextEditor = (global::MudExRichTextEditor.MudExRichTextEdit)__value);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(10, "\n\n        ");
            __builder2.OpenComponent<global::MudBlazor.MudTextField<string>>(11);
            // Immediate makes the text field push its value on each keystroke rather than on blur,
            // so the preview image updates while the URL is typed.
            __builder2.AddComponentParameter(12, "Immediate", true);
            __builder2.AddComponentParameter(13, "Label", "Image URL");
            __builder2.AddComponentParameter(14, "Variant", Variant.Text);
            __builder2.AddComponentParameter(15, "Value", this.Announcement.ImageUrl);
            __builder2.AddComponentParameter(16, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => this.Announcement.ImageUrl = __value, this.Announcement.ImageUrl)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(17, "\n\n        ");
            __builder2.OpenComponent<global::MudBlazor.MudButton>(18);
            // SaveChanges is bound as the click handler, and the mouse event arguments are
            // ignored.
            __builder2.AddComponentParameter(19, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, SaveChanges)));
            __builder2.AddComponentParameter(20, "Class", "mt-3");
            __builder2.AddComponentParameter(21, "Variant", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Variant>(global::MudBlazor.Variant.Filled));
            __builder2.AddComponentParameter(22, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
            __builder2.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(24, "Save Changes");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(25, "\n\n        ");
            __builder2.OpenComponent<global::MudBlazor.MudText>(26);
            __builder2.AddComponentParameter(27, "Class", "mt-6");
            __builder2.AddComponentParameter(28, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
            __builder2.AddComponentParameter(29, "Style", "font-size: 1rem; font-weight: bold;");
            __builder2.AddAttribute(30, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(31, "Preview:");
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(32, "\n        ");
            // The preview is the display component given the object being edited, so it shows
            // exactly what would be saved. This includes hiding everything when both the HTML and
            // the image URL are blank.
            __builder2.OpenComponent<global::VELREVEL.WealthAdvisor.Client.Announcements.AnnouncementDisplay>(33);
            __builder2.AddComponentParameter(34, "AnnouncementDto", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::VELREVEL.WealthAdvisor.Shared.Announcements.AnnouncementDto>(this.Announcement));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        }
    }
    /// <summary>
    /// Sends the current state of the announcement to the service and shows the toast only after
    /// that call completes. If the update throws, the exception propagates and no success message
    /// appears.
    /// </summary>
    public async Task SaveChanges()
    {
        await AnnouncementsService.UpdateAnnouncementAsync(Announcement);
        ToastService.ShowSuccess("Announcement has been saved.");
    }
}
