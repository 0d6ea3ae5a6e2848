// Stand-in for Telerik UI for Blazor: TelerikRootComponent, which cascades a DialogFactory and
// shows its confirm and alert dialogs as simple modal boxes above the page.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Telerik.Blazor
{
    /// <summary>
    /// Only confirm and alert are offered, unlike Telerik's DialogFactory, which also has
    /// PromptAsync.
    /// </summary>
    public class DialogFactory
    {
        readonly Func<string, string?, bool, Task<bool>> _show;
        internal DialogFactory(Func<string, string?, bool, Task<bool>> show) => _show = show;

        // True when the user chose OK, false for Cancel.
        public Task<bool> ConfirmAsync(string text, string? title = null) => _show(text, title, true);
        public Task AlertAsync(string text, string? title = null) => _show(text, title, false);
    }
}

namespace Telerik.Blazor.Components
{
    public class TelerikRootComponent : ComponentBase
    {
        sealed record Dialog(string Text, string? Title, bool IsConfirm, TaskCompletionSource<bool> Result);

        readonly List<Dialog> _dialogs = new();
        readonly DialogFactory _factory;

        public TelerikRootComponent() => _factory = new DialogFactory(Show);

        [Parameter] public RenderFragment? ChildContent { get; set; }

        async Task<bool> Show(string text, string? title, bool confirm)
        {
            var dialog = new Dialog(text, title, confirm, new TaskCompletionSource<bool>());
            _dialogs.Add(dialog);
            await InvokeAsync(StateHasChanged);
            return await dialog.Result.Task;
        }

        void Close(Dialog dialog, bool result)
        {
            _dialogs.Remove(dialog);
            dialog.Result.TrySetResult(result);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<DialogFactory>>(0);
            builder.AddComponentParameter(1, "Value", _factory);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", ChildContent);
            builder.CloseComponent();

            foreach (var dialog in _dialogs)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "k-overlay");
                builder.AddAttribute(12, "style", "position:fixed;inset:0;background:rgba(0,0,0,.5);z-index:1360;");
                builder.CloseElement();
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "k-window k-dialog");
                builder.AddAttribute(15, "role", "dialog");
                builder.AddAttribute(16, "style", "position:fixed;top:50%;left:50%;transform:translate(-50%,-50%);z-index:1361;"
                    + "background:#fff;min-width:320px;max-width:90vw;border-radius:4px;box-shadow:0 4px 16px rgba(0,0,0,.3);");
                if (!string.IsNullOrEmpty(dialog.Title))
                {
                    builder.OpenElement(17, "div");
                    builder.AddAttribute(18, "class", "k-window-titlebar");
                    builder.AddAttribute(19, "style", "padding:8px 16px;font-weight:bold;border-bottom:1px solid #ddd;");
                    builder.AddContent(20, dialog.Title);
                    builder.CloseElement();
                }
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "k-window-content");
                builder.AddAttribute(23, "style", "padding:16px;");
                builder.AddContent(24, dialog.Text);
                builder.CloseElement();
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "k-dialog-actions");
                builder.AddAttribute(27, "style", "padding:8px 16px;text-align:right;border-top:1px solid #ddd;");
                builder.OpenElement(28, "button");
                builder.AddAttribute(29, "type", "button");
                builder.AddAttribute(30, "class", "k-button k-button-solid-primary");
                builder.AddAttribute(31, "onclick", EventCallback.Factory.Create(this, () => Close(dialog, true)));
                builder.AddContent(32, "OK");
                builder.CloseElement();
                if (dialog.IsConfirm)
                {
                    builder.OpenElement(33, "button");
                    builder.AddAttribute(34, "type", "button");
                    builder.AddAttribute(35, "class", "k-button");
                    builder.AddAttribute(36, "style", "margin-left:8px;");
                    builder.AddAttribute(37, "onclick", EventCallback.Factory.Create(this, () => Close(dialog, false)));
                    builder.AddContent(38, "Cancel");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
