/*
 * Renders a filled primary "Copy" button that passes TextToCopy to a browser-side JavaScript
 * function when clicked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Components
{
    public class TextCopyButton : ComponentBase
    {
        [Parameter, EditorRequired]
        public string TextToCopy { get; set; } = default!;
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            #nullable disable
            __builder.OpenComponent<global::MudBlazor.MudButton>(0);
            // The lambda reads TextToCopy at click time, so the latest parameter value is copied.
            // Creating the callback with this as receiver makes the component re-render after the
            // copy completes.
            __builder.AddComponentParameter(1, "OnClick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Func<global::System.Threading.Tasks.Task>(() => CopyTextToClipboard(TextToCopy))));
            __builder.AddComponentParameter(2, "Variant", global::MudBlazor.Variant.Filled);
            __builder.AddComponentParameter(3, "Color", global::MudBlazor.Color.Primary);
            __builder.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(5, "Copy");
            }
            ));
            __builder.CloseComponent();
            #nullable restore
        }

        private async Task CopyTextToClipboard(string text)
        {
            // Calls the page's function named clipboardCopy.copyText. If the page has no such
            // function, InvokeVoidAsync throws a JSException.
            await JSRuntime.InvokeVoidAsync("clipboardCopy.copyText", text);
        }
    }
}
