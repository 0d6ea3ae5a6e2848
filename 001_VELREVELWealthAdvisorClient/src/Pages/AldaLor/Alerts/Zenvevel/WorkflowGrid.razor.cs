/*
 * Blazor grid of workflow tickets that tracks, per ticket, whether its notes panel is open and,
 * per document, whether a download is in progress. Three feature flags are read once at
 * initialization. Each new ticket list rebuilds both state dictionaries. The user's current sort
 * is kept from grid state changes. A download fetches the document through the client service and
 * passes its name and Base64 content to a browser script.
 */
#pragma warning disable 1591

using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components;
using Telerik.Blazor.Components;
using Telerik.DataSource;
using Microsoft.JSInterop;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;

public partial class WorkflowGrid : ComponentBase
{
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject]
    private IClientZenvevelService ClientZenvevelService { get; set; } = null!;

    [Inject]
    private IHttpFeatureFlagService FeatureFlagService { get; set; } = null!;

    [Parameter]
    public List<WorkflowTicketModel> Tickets { get; set; } = new();

    [Parameter]
    public EventCallback<int> OnAddNoteHandler { get; set; }
    
    [Parameter]
    public EventCallback<int> OnAddDocumentHandler { get; set; }
    
    [Parameter]
    public bool IsLoading { get; set; } = true;

    private const string AddNote = "Add Note";
    private const string AddDocument = "Add Documents";

    /// <summary>
    /// Starts with newest Opened first; OnStateChangedHandler replaces it whenever the user changes
    /// sorting.
    /// </summary>
    private SortDescriptor _listOrder = new("Opened", ListSortDirection.Descending);
    private TelerikGrid<WorkflowTicketModel> _ticketsGridReference = default!;

    /// <summary>
    /// Keyed by ticket Id and holding only tickets that have notes.
    /// </summary>
    private Dictionary<int, bool> _isNotesOpen = new();

    private Dictionary<int, bool> _isFetchingDocument = new();

    private bool _isNotesEnabled;
    private bool _isDocumentsEnabled;
    private bool _isAddDocumentWithoutNoteEnabled;

    protected override async Task OnInitializedAsync()
    {
        _isNotesEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-427-Nexus-Notes");
        _isDocumentsEnabled = await FeatureFlagService.IsEnabledAsync("GARVOLIN-453-Nexus-Add-Note-With-Document");
        // The && short-circuits, so the third flag is only queried when the documents flag is on.
        _isAddDocumentWithoutNoteEnabled = _isDocumentsEnabled && await FeatureFlagService.IsEnabledAsync("GARVOLIN-531-Add-Document-Without-Note");
    }

    protected override void OnParametersSet()
    {
        // Keeps earlier open state: an open ticket 7 stays open, a new ticket 9 starts closed, and
        // tickets no longer listed are dropped. A repeated Id makes ToDictionary throw.
        _isNotesOpen = Tickets.Where(x => x.HasNotes).ToDictionary(x => x.Id, x => _isNotesOpen.GetValueOrDefault(x.Id));
        // Every document's flag resets to false on each parameter set. A document Id shared by two
        // tickets makes ToDictionary throw.
        _isFetchingDocument = Tickets.Where(t => t.HasDocuments).SelectMany(x => x.Documents.Select(document => document.Id)).ToDictionary(x => x, _ => false);
    }

    private void OnStateChangedHandler(GridStateEventArgs<WorkflowTicketModel> args)
    {
        // Other grid state changes are ignored.
        if (args.PropertyName != nameof(args.GridState.SortDescriptors))
            return;
        
        // Clearing all sorts stores an empty SortDescriptor.
        _listOrder = args.GridState.SortDescriptors.Count == 0 
            ? new SortDescriptor() 
            : args.GridState.SortDescriptors.First();
    }

    private async Task DownloadFile(int ticketId, int documentId, string documentName)
    {
        // The chip stays disabled with a spinner from here until the file has been handed to the
        // browser or the fetch has failed.
        _isFetchingDocument[documentId] = true;
        try
        {
            var response = await ClientZenvevelService.GetDocumentAsync(ticketId, documentId, documentName);
            await JsRuntime.InvokeVoidAsync("DocumentFunctions.DownloadFileV2", response.Name, response.Base64);
        }
        catch (Exception exception)
        {
            // A failed fetch is logged and not rethrown, so the chip is enabled again.
            Console.WriteLine(exception);
        }

        // The indexer adds the key again if a parameter update removed this document during the
        // fetch.
        _isFetchingDocument[documentId] = false;
    }
}

#pragma warning restore 1591
