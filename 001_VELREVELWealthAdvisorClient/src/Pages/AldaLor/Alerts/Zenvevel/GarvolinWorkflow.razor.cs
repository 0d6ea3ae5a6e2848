/*
 * Serves the /bifsworkflow page, which shows open and closed service requests on two tabs to
 * signed-in users only. On first load it fetches both lists at the same time and wraps each
 * returned item in a WorkflowTicketModel. The "tab" query value chooses the active tab every time
 * parameters are set, and switching tabs navigates to a new query value instead of changing the
 * index directly. The open grid's add-note and add-document buttons open dialogs, and a dialog
 * that closes without being canceled triggers a reload of the open list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Shared.Layout;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Alerts.Zenvevel;

[Route("/bifsworkflow")]
public class GarvolinWorkflow : ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private IDialogService DialogService { get; set; } = null!;
    [Inject] 
    private IClientZenvevelService ClientZenvevelService { get; set; } = null!;
    
    /// <summary>
    /// Both loading flags start as true, so each grid shows as loading until its first fetch
    /// finishes.
    /// </summary>
    private List<WorkflowTicketModel> _openTickets = [];
    private bool _isOpenTicketsLoading = true;

    private List<WorkflowTicketModel> _closedTickets = [];
    private bool _isClosedTicketsLoading = true;
    
    /// <summary>
    /// Bound from the "tab" query string value; ToActiveTabIndex turns it into ActiveTabIndex.
    /// </summary>
    [SupplyParameterFromQuery] public string? Tab { get; set; }
    
    /// <summary>
    /// 0 selects the open tab and 1 the closed tab, matching the order in which the tabs are
    /// rendered.
    /// </summary>
    private int ActiveTabIndex { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => authorized =>
        {
            authorized.OpenElement(2, "div");
            authorized.AddAttribute(3, "class", "container-fluid h-100 d-flex flex-column");
            authorized.OpenElement(4, "div");
            authorized.AddAttribute(5, "class", "row pt-3");
            authorized.OpenElement(6, "div");
            authorized.AddAttribute(7, "class", "col");
            authorized.OpenComponent<Group>(8);
            authorized.AddAttribute(9, "Title", "Service Requests");
            authorized.AddAttribute(10, "ChildContent", (RenderFragment)(group =>
            {
                group.OpenComponent<TelerikTabStrip>(11);
                group.AddAttribute(12, "TabPosition", TabPosition.Top);
                group.AddAttribute(13, "ActiveTabIndex", ActiveTabIndex);
                // The handler only navigates; the new query value then flows back through Tab and
                // OnParametersSet to set ActiveTabIndex.
                group.AddAttribute(14, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, TabChangedHandler));
                group.AddAttribute(15, "ChildContent", (RenderFragment)(tabs =>
                {
                    tabs.OpenComponent<TabStripTab>(16);
                    tabs.AddAttribute(17, "Title", "Open Service Requests");
                    tabs.AddAttribute(18, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<WorkflowGrid>(19);
                        tab.AddAttribute(20, "Tickets", _openTickets);
                        tab.AddAttribute(21, "IsLoading", _isOpenTicketsLoading);
                        // Only the open grid gets these handlers; the closed grid is rendered
                        // without them.
                        tab.AddAttribute(22, "OnAddNoteHandler", EventCallback.Factory.Create<int>(this, OnClickAddNoteHandler));
                        tab.AddAttribute(23, "OnAddDocumentHandler", EventCallback.Factory.Create<int>(this, OnClickAddDocumentHandler));
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                    tabs.AddMarkupContent(24, "\n                            ");
                    tabs.OpenComponent<TabStripTab>(25);
                    tabs.AddAttribute(26, "Title", "Closed Service Requests");
                    tabs.AddAttribute(27, "ChildContent", (RenderFragment)(tab =>
                    {
                        tab.OpenComponent<WorkflowGrid>(28);
                        tab.AddAttribute(29, "Tickets", _closedTickets);
                        tab.AddAttribute(30, "IsLoading", _isClosedTicketsLoading);
                        tab.CloseComponent();
                    }));
                    tabs.CloseComponent();
                }));
                group.CloseComponent();
            }));
            authorized.CloseComponent();
            authorized.CloseElement();
            authorized.CloseElement();
            authorized.CloseElement();
        }));
        builder.AddAttribute(31, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => notAuthorized =>
        {
            notAuthorized.AddMarkupContent(32, "<p>I'm sorry, I can't display anything until you log in</p>");
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Both fetches start before anything is awaited, so they run together; each sets its own
        // flag, so one grid can finish before the other.
        var tasks = new List<Task>
        {
            GetOpenTickets(),
            GetClosedTickets()
        };
        await Task.WhenAll(tasks);
    }

    /// <summary>
    /// Example: "?tab=closed" gives index 1; a missing value or any other text gives 0.
    /// </summary>
    protected override void OnParametersSet() => ActiveTabIndex = ToActiveTabIndex(Tab);

    private async Task GetOpenTickets()
    {
        _isOpenTicketsLoading = true;
        // The render before the await shows the loading state, and the render after it shows the
        // fetched tickets.
        StateHasChanged();
        _openTickets = await GetTickets(TicketCondition.Open);
        _isOpenTicketsLoading = false;
        StateHasChanged();
    }

    private async Task GetClosedTickets()
    {
        _isClosedTicketsLoading = true;
        StateHasChanged();
        _closedTickets = await GetTickets(TicketCondition.Closed);
        _isClosedTicketsLoading = false;
        StateHasChanged();
    }

    private async Task<List<WorkflowTicketModel>> GetTickets(TicketCondition ticketCondition) =>
        (await ClientZenvevelService.RetrieveWorkflowTickets(ticketCondition))
        .Select(x => new WorkflowTicketModel(x))
        .ToList();

    /// <summary>
    /// Flags the open grid as loading, since the button lives on the open tab and the reload below
    /// refreshes open requests.
    /// </summary>
    private async Task OnClickAddDocumentHandler(int ticketId)
    {
        _isOpenTicketsLoading = true;
        StateHasChanged();
            
        var parameters = new DialogParameters
        {
            { nameof(AddZenvevelDocumentDialog.TicketId), ticketId }
        };
        var ret = await DialogService.ShowAsync<AddZenvevelDocumentDialog>(AddZenvevelDocumentDialog.DialogTitle, parameters, new DialogOptions()
        {
            MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false, CloseOnEscapeKey = true
        });
            
        // ShowAsync returns once the dialog is open, so the grid stops showing as loading while
        // the user works in the dialog; ret.Result then waits for the dialog to close.
        _isOpenTicketsLoading = false;
        StateHasChanged();
            
        var result = await ret.Result;
        // A null result or a canceled dialog skips the reload; the note dialog closes with Ok only
        // after a note has been saved.
        if (result is { Canceled: false })
        {
            await GetOpenTickets();
        }
    }

    private async Task OnClickAddNoteHandler(int ticketId)
    {
        // Follows the same show, clear-loading, wait and reload steps as the document handler,
        // using the note dialog.
        _isOpenTicketsLoading = true;
        StateHasChanged();
            
        var parameters = new DialogParameters
        {
            { nameof(AddZenvevelNoteDialog.TicketId), ticketId }
        };
        var ret = await DialogService.ShowAsync<AddZenvevelNoteDialog>(AddZenvevelNoteDialog.DialogTitle, parameters, new DialogOptions()
        {
            MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false, CloseOnEscapeKey = true
        });
            
        _isOpenTicketsLoading = false;
        StateHasChanged();
            
        var result = await ret.Result;
        if (result is { Canceled: false })
        {
            await GetOpenTickets();
        }
    }

    /// <summary>
    /// Example: index 1 navigates to "/bifsworkflow?tab=Closed"; passing false keeps the navigation
    /// on the client with no full page reload.
    /// </summary>
    private void TabChangedHandler(int newIndex) =>
        NavigationManager.NavigateTo("/bifsworkflow?tab=" + FromActiveTabIndex(newIndex), false);

    private static int ToActiveTabIndex(string? tab) =>
        GarvolinWorkflowActiveTab.Closed.ToString().Equals(tab, StringComparison.OrdinalIgnoreCase) ? 1 : 0;

    /// <summary>
    /// Any index other than 1, including out-of-range values, maps to Open.
    /// </summary>
    private static GarvolinWorkflowActiveTab FromActiveTabIndex(int index) => index switch
    {
        1 => GarvolinWorkflowActiveTab.Closed,
        _ => GarvolinWorkflowActiveTab.Open,
    };
}
