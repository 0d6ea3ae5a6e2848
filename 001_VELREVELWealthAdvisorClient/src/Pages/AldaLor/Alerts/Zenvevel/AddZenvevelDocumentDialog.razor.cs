/*
 * Collects browser files picked in a dialog and attaches them to the ticket given by TicketId
 * through the Zenvevel client service. Files pile up in a shared list through OnFilesChanged until
 * OnClear empties it. Submit sends the whole list in one call, reports the outcome in a snackbar
 * and closes the dialog with the number of attached documents, while Cancel closes it without a
 * result.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel
{
    public partial class AddZenvevelDocumentDialog : ComponentBase
    {
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        [Parameter] public int TicketId { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        [Inject] private IClientZenvevelService ClientZenvevelService { get; set; }

        private readonly IList<IBrowserFile> _files = new List<IBrowserFile>();

        public const string DialogTitle = "Add Documents";

        private const string CancelIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M12,2C6.48,2,2,6.48,2,12s4.48,10,10,10s10-4.48,10-10S17.52,2,12,2z M12,20c-4.42,0-8-3.58-8-8 c0-1.85,0.63-3.55,1.69-4.9L16.9,18.31C15.55,19.37,13.85,20,12,20z M18.31,16.9L7.1,5.69C8.45,4.63,10.15,4,12,4 c4.42,0,8,3.58,8,8C20,13.85,19.37,15.55,18.31,16.9z\"/></g></g></g>";

        private bool _isSubmitting;
        private bool HasFiles => _files.Any();

        private void OnClear()
        {
            _files.Clear();
        }

        private void OnFilesChanged(IBrowserFile file)
        {
            // Each call appends with no duplicate check, so choosing the same file twice sends it
            // twice.
            _files.Add(file);
        }

        private async Task Submit()
        {
            // With no files, Submit does nothing and the dialog stays open.
            if (_files.Any())
            {
                _isSubmitting = true;
                var results = new  List<AttachDocumentItemDto>();

                if (_files.Any())
                {
                    // This sets the position on the snackbar service's shared configuration, so
                    // later messages from the same service use it too.
                    Snackbar.Configuration.PositionClass = Defaults.Classes.Position.TopCenter;

                    var result = await ClientZenvevelService.AttachDocumentsAsync(TicketId, _files);

                    // A null Documents list counts as zero results, which leads to the error
                    // message.
                    results = result.Documents ?? [];
                }

                var successes = results.Where(x => x.Success).ToList();

                // Successes are compared with the number of files sent: with three files, three
                // successes give the success message, one gives the warning and none gives the
                // error.
                if (successes.Count == _files.Count)
                {
                    Snackbar.Add("Documents attached", Severity.Success);
                }
                else if (successes.Count > 0)
                {
                    Snackbar.Add("Some documents failed to attach", Severity.Warning);
                }
                else
                {
                    Snackbar.Add("Failed to attach documents", Severity.Error);
                }

                _isSubmitting = false;
                // The dialog closes as Ok in every case, carrying the success count for the
                // caller.
                MudDialog.Close(DialogResult.Ok(successes.Count));
            }
        }

        private void Cancel() => MudDialog.Cancel();
    }
}
