/*
 * Shows Docupace alert details for one subscription type, keeps track of the grid's current sort,
 * and opens a Docupace task through a single sign-on form post when a work item is clicked. Each
 * time parameters are set, the details are fetched again through the gateway. The loading flag is
 * raised and a render is requested before the await, then cleared after it, so the markup can show
 * a busy state while the request runs.
 */
using System.Linq;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared.Docupace;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor
{
    public partial class DocupaceAlertDetailsGrid
    {
        private DocupaceAlertDetailBySubscriptionDto? _alertDetailBySubscription;
        private bool _isLoading = true;
        private ElementReference _formElementReference;

        [Parameter] public string AlertSubscriptionType { get; set; }
        [Inject] private IUserProvider UserProvider { get; set; }
        [Inject] private IGarvolinSsoService SsoService { get; set; }
        [Inject] private IGarvolinGateway GarvolinGateway { get; set; }

        /// <summary>
        /// Starts as newest first by "Creation Date"; OnStateChangedHandler replaces it whenever
        /// the grid's sort changes.
        /// </summary>
        private SortDescriptor _listOrder = new("Creation Date", ListSortDirection.Descending);

        protected override async Task OnParametersSetAsync()
        {
            _isLoading = true;
            // Rendering here, before the await, lets the loading state show while the request is
            // in flight.
            StateHasChanged();
            
            _alertDetailBySubscription =
                await GarvolinGateway.RetrieveDocupaceAlertDetailBySubscription(SingleSignOnProviders.Docupace.Id,
                    [AlertSubscriptionType]);

            _isLoading = false;
            StateHasChanged();
        }

        private void OnStateChangedHandler(GridStateEventArgs<DocupaceAlertDetailDto> args)
        {
            // Only sort changes update _listOrder; other grid state changes are ignored.
            if(args.PropertyName == nameof(args.GridState.SortDescriptors))
            {
                // A cleared sort becomes an empty SortDescriptor; with several sorts, only the
                // first is kept.
                _listOrder = args.GridState.SortDescriptors.Count == 0
                    ? new SortDescriptor()
                    : args.GridState.SortDescriptors.First();
            }
        }

        private async Task HandleDocupaceWorkItemIdClick(string workItemId, string taskId)
        {
            // Users without a Docupace SSO username get no response, and nothing is submitted.
            if (!await UserProvider.HasSsoUsername(SingleSignOnProviders.Docupace.Id)) return;
            
            await SsoService.SubmitFormBasicAsync(
                SingleSignOnProviders.Docupace.Id,
                _formElementReference,
                "OpenTask",
                taskId
            );
        }
    }
}
