/*
 * Shows a dialog where the user writes a note for one ticket and can add files, then saves both
 * through the client service. The rendered MudForm binds its validity and errors back into
 * _isValid and _errors, and _isValid decides whether the Add button is enabled. The note field
 * writes into _note, and the upload component reports picked files into _files through
 * OnFilesChanged and OnClear. Submit attaches any pending files, appends the names of the
 * documents that were accepted to the note, saves the note, and closes the dialog with the final
 * note text. _attachedDocs keeps its entries across repeated Submit attempts while the dialog
 * stays open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;

public class AddZenvevelNoteDialog : ComponentBase
{
    /// <summary>
    /// Both constants are passed as button StartIcon markup; the save markup is dropped while a
    /// submit is running so the spinner can take its place.
    /// </summary>
    private const string SaveIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm2 16H5V5h11.17L19 7.83V19zm-7-7c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3zM6 6h9v4H6z\"/>";
    private const string CancelIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><g><path d=\"M12,2C6.48,2,2,6.48,2,12s4.48,10,10,10s10-4.48,10-10S17.52,2,12,2z M12,20c-4.42,0-8-3.58-8-8 c0-1.85,0.63-3.55,1.69-4.9L16.9,18.31C15.55,19.37,13.85,20,12,20z M18.31,16.9L7.1,5.69C8.45,4.63,10.15,4,12,4 c4.42,0,8,3.58,8,8C20,13.85,19.37,15.55,18.31,16.9z\"/></g></g></g>";

    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IClientZenvevelService ClientZenvevelService { get; set; } = null!;
    
    /// <summary>
    /// MudBlazor cascades this when the component is opened through the dialog service, and both
    /// Submit and Cancel close the dialog through it.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Set by the caller through DialogParameters, then passed to the upload component and to both
    /// service calls in Submit.
    /// </summary>
    [Parameter]
    public int TicketId { get; set; }
    /// <summary>
    /// The page that opens this dialog passes this as the title to ShowAsync.
    /// </summary>
    public const string DialogTitle = "Add Note";

    /// <summary>
    /// _errors and _isValid are two-way bound to the MudForm below, so the form keeps them current
    /// as the user types.
    /// </summary>
    private string[] _errors = [];
    private bool _isValid;
    private string _note = "";
    private bool _isSubmitting;
    /// <summary>
    /// Holds the files picked but not yet sent; it is emptied by OnClear and after each attach
    /// call.
    /// </summary>
    private readonly IList<IBrowserFile> _files = new List<IBrowserFile>();
    /// <summary>
    /// Collects every item returned by attach calls during the dialog's life, failed ones included;
    /// Submit reads only the entries marked Success.
    /// </summary>
    private readonly List<AttachDocumentItemDto> _attachedDocs = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Adds a red asterisk after the label of any input with the red-asterisk-required class,
        // which the note field uses.
        builder.AddMarkupContent(0, "<style>\n    .red-asterisk-required .mud-input-label::after {\n        content: \" *\";\n        color: red;\n    }\n</style>\n\n");
        builder.OpenComponent<MudBlazor.MudDialog>(1);
        builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudStack>(3);
            content.AddAttribute(4, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudForm>(5);
                stack.AddAttribute(6, "Style", "min-height: 7.8rem");
                stack.AddAttribute(7, "IsValid", _isValid);
                stack.AddAttribute(8, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
                stack.AddAttribute(9, "Errors", _errors);
                stack.AddAttribute(10, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
                stack.AddAttribute(11, "ChildContent", (RenderFragment)(form =>
                {
                    form.OpenComponent<MudTextField<string>>(12);
                    form.AddAttribute(13, "Id", "nexus-note-input-text-field");
                    form.AddAttribute(14, "Label", "Note");
                    form.AddAttribute(15, "Lines", 3);
                    form.AddAttribute(16, "Variant", Variant.Outlined);
                    form.AddAttribute(17, "InputType", InputType.Text);
                    form.AddAttribute(18, "Required", true);
                    form.AddAttribute(19, "RequiredError", "Note is required");
                    form.AddAttribute(20, "Class", "red-asterisk-required");
                    // _note changes only after typing pauses for 500 ms, so validity and the Add
                    // button can trail the last keystroke by that long.
                    form.AddAttribute(21, "DebounceInterval", 500d);
                    form.AddAttribute(22, "MaxLength", 1500);
                    // Works alongside Required: IsValidNote also rejects a note made only of
                    // whitespace.
                    form.AddAttribute(23, "Validation", (object)new Func<string, IEnumerable<string>>(IsValidNote));
                    form.AddAttribute(24, "Value", _note);
                    form.AddAttribute(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _note = value));
                    form.CloseComponent();
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(26, "\n            ");
                stack.OpenComponent<ZenvevelUploadDocuments>(27);
                stack.AddAttribute(28, "TicketId", TicketId);
                // The upload component raises one file per callback, so every callback adds one
                // entry to _files.
                stack.AddAttribute(29, "OnFilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, OnFilesChanged));
                stack.AddAttribute(30, "OnClear", EventCallback.Factory.Create(this, OnClear));
                stack.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(31, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudStack>(32);
            actions.AddAttribute(33, "Class", "px-4 pb-2");
            actions.AddAttribute(34, "Row", true);
            actions.AddAttribute(35, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudButton>(36);
                stack.AddAttribute(37, "Size", Size.Medium);
                stack.AddAttribute(38, "StartIcon", !_isSubmitting ? SaveIcon : null);
                stack.AddAttribute(39, "Color", Color.Primary);
                stack.AddAttribute(40, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
                // Disabled while a submit is running, so a second click cannot start a second
                // attach and save.
                stack.AddAttribute(41, "Disabled", !_isValid || _isSubmitting);
                stack.AddAttribute(42, "Variant", Variant.Filled);
                stack.AddAttribute(43, "ChildContent", (RenderFragment)(button =>
                {
                    if (_isSubmitting)
                    {
                        button.OpenComponent<MudProgressCircular>(44);
                        button.AddAttribute(45, "Class", "ms-n1 me-2");
                        button.AddAttribute(46, "Size", Size.Small);
                        button.AddAttribute(47, "Indeterminate", true);
                        button.CloseComponent();
                    }
                    button.AddMarkupContent(48, "<span style=\"height: 1.375rem;\">Add</span>");
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(49, "\n            ");
                stack.OpenComponent<MudButton>(50);
                stack.AddAttribute(51, "Size", Size.Medium);
                stack.AddAttribute(52, "StartIcon", CancelIcon);
                stack.AddAttribute(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
                stack.AddAttribute(54, "Variant", Variant.Outlined);
                stack.AddAttribute(55, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(56, "<span style=\"height: 1.375rem;\">Cancel</span>");
                }));
                stack.CloseComponent();
            }));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    private void OnClear()
    {
        _files.Clear();
    }
    private void OnFilesChanged(IBrowserFile file)
    {
        _files.Add(file);
    }

    /// <summary>
    /// Files are attached before the note is saved so that only the names of documents the service
    /// accepted end up in the note. If the whole attach call fails, the note is still saved, just
    /// without a document list. Each picked file is attached once: when saving the note fails and
    /// the user presses Add again, only files picked since are attached.
    /// </summary>
    private async Task Submit()
    {
        if (_isValid)
        {
            _isSubmitting = true;
            if (_files.Any())
            {
                // This sets the position on the snackbar service's shared configuration, so it
                // stays in effect after this dialog closes.
                Snackbar.Configuration.PositionClass = Defaults.Classes.Position.TopCenter;
                var result = await ClientZenvevelService.AttachDocumentsAsync(TicketId, _files);
                // A null Documents list counts as empty, so nothing is added to _attachedDocs.
                _attachedDocs.AddRange(result.Documents ?? new List<AttachDocumentItemDto>());
                _files.Clear();
            }
            
            var successDocs = _attachedDocs.Where(x => x.Success).ToList();
            var note = _note;
            if (successDocs.Any())
            {
                // Example: note "Called client" with accepted files a.pdf and b.docx is saved as
                // "Called client Documents: a.pdf, b.docx".
                var docsString = string.Join(", ", successDocs.Select(x => x.Filename));
                note = $"{_note} Documents: {docsString}";
            }
            var noteResult = await ClientZenvevelService.AddWorkflowNoteAsync(TicketId, note);
            if (noteResult)
            {
                Snackbar.Add("Note Added", Severity.Success);
                // The dialog result carries the note exactly as it was saved, including any
                // appended document list.
                MudDialog.Close(DialogResult.Ok(note));
            }
            else
            {
                // The dialog stays open with _note unchanged and _attachedDocs kept, so the next
                // Add reuses the accepted documents.
                Snackbar.Add("Failed to Add Note", Severity.Error);
            }
            _isSubmitting = false;
        }
    }

    private void Cancel() => MudDialog.Cancel();

    /// <summary>
    /// Yields no error for a note with visible text; null, empty or all-space input yields one
    /// error.
    /// </summary>
    private static IEnumerable<string> IsValidNote(string note)
    {
        if (string.IsNullOrWhiteSpace(note))
            yield return "Note must not be empty.";
    }
}
