/*
 * Backs the SoldeNia portfolio builder page. On load it fetches the Zenvevel form tree and checks
 * whether the user has a single sign-on username for the provider in DocupaceConfig, then keeps
 * the form documents under the product sheets category named Illustrations. Opening an account
 * either posts the SSO form held in _formElementReference or sends the browser to the provider's
 * login URL, depending on that check. The two request handlers fill a
 * ServiceRequestNavigationModel and set _showRequestForm so the page shows the request form.
 */
using VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest;
using VELREVEL.WealthAdvisor.Client.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;
using VELREVEL.WealthAdvisor.Client.Shared.AldaLor;
using VELREVEL.WealthAdvisor.Client.Shared.User;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.Portfolios.SoldeNia
{
    [Route("/SoldeNia/PortfolioBuilder")]
    public partial class SoldeNiaPortfolioBuilder : PortfoliosBase
    {
        [Inject] private DocupaceConfig              DocupaceConfig      { get; set; }
        [Inject] private IGarvolinSsoService             GarvolinSsoService      { get; set; }
        [Inject] private NavigationManager           NavigationManager   { get; set; }
        [Inject] private IUserProvider               UserProvider        { get; set; }
        private          ServiceRequestNavigationModel _requestNavigationModel;
        private          bool                        _showRequestForm;
        private          bool                        _isUserSsoAccountSetup;
        private          ElementReference            _formElementReference;
        private          List<FormDocument>          _documents = [];
        
        protected override async Task OnInitializedAsync()
        {
            // The form request starts before the SSO check is awaited, so both calls run at the
            // same time.
            var retrieveFormTask  = ClientZenvevelService.RetrieveForm();
            
            _isUserSsoAccountSetup = await UserProvider.HasSsoUsername(SingleSignOnProviders.Docupace.Id);

            var formTree = await retrieveFormTask;
            _documents   = ZenvevelDocumentService.GetDocumentsByCategory(formTree, Constants.ProductSheets, "Illustrations");
        }
        
        private async Task HandleOpenAccountClick()
        {
            if (_isUserSsoAccountSetup)
            {
                await GarvolinSsoService.SubmitFormBasicAsync(SingleSignOnProviders.Docupace.Id, _formElementReference, request: "OpenNewAccount");
            }
            else
            {
                // forceLoad makes a full browser load, leaving the Blazor app rather than routing
                // within it.
                NavigationManager.NavigateTo(DocupaceConfig.LoginUrl, forceLoad: true);
            }
        }
        
        private void HandleOpenGeneralServiceRequest()
        {
            // Both request handlers use GroupId 8 and ParentId 13 and differ only in TypeId, 36
            // here and 35 for the illustration proposal.
            _requestNavigationModel = new ServiceRequestNavigationModel
            {
                GroupId  = 8,
                TypeId   = 36,
                ParentId = 13
            };

            _showRequestForm = true;
        }
        
        private void HandleOpenIllustrationProposalRequest()
        {
            _requestNavigationModel = new ServiceRequestNavigationModel
            {
                GroupId = 8,
                TypeId  = 35,
                ParentId = 13
            };
            _showRequestForm = true;
        }
    }
}
