/*
 * Lets callers await a user's yes/no answer: Show reveals the dialog and waits on a task that the
 * yes or no handler completes, then hides the dialog and returns the choice.
 */
using Microsoft.AspNetCore.Components;
namespace VELREVEL.WealthAdvisor.Client.Components
{
    public partial class ConfirmDialog : ComponentBase
    {
        TaskCompletionSource<bool> tcs { get; set; }
        string confirmMessage { get; set; }
        bool confirmDialogVisible { get; set; }

        public async Task<bool> Show(string message)
        {
            confirmMessage = message;

            confirmDialogVisible = true;
            StateHasChanged();

            tcs = new TaskCompletionSource<bool>();

            var confirmed = await tcs.Task;

            confirmDialogVisible = false;
            StateHasChanged();

            return confirmed;
        }

        void YesHandler()
        {
            // TrySetResult ignores any click after the first answer.
            tcs?.TrySetResult(true);
        }

        void NoHandler()
        {
            tcs?.TrySetResult(false);
        }
    }
}
