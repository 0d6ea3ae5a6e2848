// Stand-in for Telerik UI for Blazor: TelerikWindow (shown exactly while Visible is true, modal
// overlay, centered) and WindowAction (the Close button in its title bar).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Telerik.Blazor.Components
{
    public class TelerikWindow : ComponentBase
    {
        [Parameter] public bool Visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public bool Modal { get; set; }
        [Parameter] public bool Centered { get; set; }
        [Parameter] public string? Width { get; set; }
        [Parameter] public string? Height { get; set; }
        [Parameter] public string? Class { get; set; }
        [Parameter] public RenderFragment? WindowTitle { get; set; }
        [Parameter] public RenderFragment? WindowContent { get; set; }
        [Parameter] public RenderFragment? WindowActions { get; set; }

        internal async Task CloseAsync()
        {
            Visible = false;
            await VisibleChanged.InvokeAsync(false);
            StateHasChanged();
        }

        /// <summary>
        /// Centered is ignored: this stub always puts the box in the middle of the viewport, and
        /// the user cannot move it. Telerik's window also takes Top and Left and can be dragged and
        /// resized.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible) return;
            if (Modal)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "k-overlay");
                builder.AddAttribute(2, "style", "position:fixed;inset:0;background:rgba(0,0,0,.5);z-index:1350;");
                builder.CloseElement();
            }
            var size = (Width is null ? "" : $"width:{Width};") + (Height is null ? "" : $"height:{Height};");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "k-window " + Class);
            builder.AddAttribute(5, "role", "dialog");
            builder.AddAttribute(6, "style", "position:fixed;top:50%;left:50%;transform:translate(-50%,-50%);z-index:1351;"
                + "display:flex;flex-direction:column;max-width:100vw;max-height:100vh;background:#fff;color:#424242;border-radius:4px;"
                + "box-shadow:0 4px 16px rgba(0,0,0,.3);" + size);
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "k-window-titlebar");
            builder.AddAttribute(9, "style", "display:flex;align-items:flex-start;padding:8px 16px;border-bottom:1px solid #ddd;");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "k-window-title");
            builder.AddAttribute(12, "style", "flex:1;");
            builder.AddContent(13, WindowTitle);
            builder.CloseElement();
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "k-window-actions");
            builder.OpenComponent<CascadingValue<TelerikWindow>>(16);
            builder.AddComponentParameter(17, "Value", this);
            builder.AddComponentParameter(18, "IsFixed", true);
            builder.AddComponentParameter(19, "ChildContent", WindowActions);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "k-window-content");
            builder.AddAttribute(22, "style", "flex:1;overflow:auto;padding:16px;");
            builder.AddContent(23, WindowContent);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public class WindowAction : ComponentBase
    {
        [CascadingParameter] TelerikWindow? Window { get; set; }
        [Parameter] public string? Name { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        async Task Click(MouseEventArgs e)
        {
            // Only the Close name has built-in behaviour in this stub. Telerik's WindowAction also
            // minimizes and maximizes for those names, but here they do nothing unless OnClick is
            // set.
            if (OnClick.HasDelegate) await OnClick.InvokeAsync(e);
            else if (Name == "Close" && Window is not null) await Window.CloseAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "k-button k-window-action");
            builder.AddAttribute(3, "title", Name);
            builder.AddAttribute(4, "aria-label", Name);
            builder.AddAttribute(5, "style", "border:none;background:none;font-size:1.2em;cursor:pointer;line-height:1;");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            builder.AddContent(7, Name == "Close" ? "\u00D7" : Name);
            builder.CloseElement();
        }
    }
}
