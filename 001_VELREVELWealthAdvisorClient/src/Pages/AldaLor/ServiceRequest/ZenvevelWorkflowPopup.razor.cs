/*
 * Guided support popup that lets a user walk a tree of menu items down to a leaf item, fill in a
 * request form and create a ticket, then upload any attached files against that ticket. Each
 * parameter set reloads the menu tree and builds a fresh request model and EditContext. Menu
 * clicks either descend into child items or, for a leaf, show the form and load clients. Creating
 * a request first obtains a ticket id, which the upload handlers then attach to every file upload.
 * Success and failure counts from the upload events decide when the popup closes or the failure
 * dialog appears.
 */
using Blazored.Toast.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Client.Shared;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor;
using Telerik.Blazor.Components;
using Microsoft.Extensions.Options;
using Telerik.Blazor.Components.Upload;
using System.Linq;
using Microsoft.FeatureManagement;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest
{
    public partial class ZenvevelWorkflowPopup
    {
        /// <summary>
        /// Two-way bound together with IsVisibleChanged; HideWindow sets it to false and raises the
        /// callback so the parent learns the popup closed.
        /// </summary>
        [Parameter]
        public bool IsVisible { get; set; }
        [Parameter]
        public EventCallback<bool> IsVisibleChanged { get; set; }

        /// <summary>
        /// When set, the popup opens directly on the matching menu item instead of the root menu,
        /// and breadcrumbs are hidden.
        /// </summary>
        [Parameter]
        public ServiceRequestNavigationModel RequestNavigationModel { get; set; }
        [Parameter]
        public EventCallback<ServiceRequestNavigationModel> RequestNavigationModelChanged { get; set; }

        [CascadingParameter]
        public DialogFactory Dialogs { get; set; }

        [Inject]
        private IToastService ToastService { get; set; }
        [Inject]
        private IClientZenvevelService ClientZenvevelService { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private IFeatureManager FeatureManager { get; set; }

        private bool _showBreadcrumbs = true;
        /// <summary>
        /// Rebuilt by SetBreadCrumbs from _currentParent upward, so it must be refreshed whenever
        /// _currentParent changes.
        /// </summary>
        private List<ZenvevelBreadCrumb>  _zenvevelBreadCrumbs = new List<ZenvevelBreadCrumb>();

        private string _createButtonText;
        private bool _createButtonEnabled;

        private bool _isLoaded;
        private bool _isFormVisible;
        private bool _isMenuBubblesExpanded;
        private ZenvevelWorkflowRequestModel _requestModel;
        /// <summary>
        /// Loaded only when a leaf item is chosen whose SelectClient setting is not "Hidden".
        /// </summary>
        private List<ClientDto> _clientList = new List<ClientDto>();
        private List<CustodianAccountDto> _custodianAccountList = new List<CustodianAccountDto>();
        private List<GuidedSupportTreeItemDto> _guidedSupportMenuTreeItems;
        /// <summary>
        /// The menu items currently displayed, which are the children of _currentParent, or the
        /// root items when there is no parent.
        /// </summary>
        private List<GuidedSupportTreeItemDto> _activeMenuItems;
        private GuidedSupportTreeItemDto _currentParent;
        private GuidedSupportTreeItemDto _currentItem;
        private EditContext _editContext;
        private ValidationMessageStore _messageStore;
        /// <summary>
        /// Limit in bytes (30,000,000), presumably passed to the upload component.
        /// </summary>
        private const int MaxFileSize = 30000000; //30MB

        private string _uploadUrl;
        /// <summary>
        /// Set by CreateServiceRequestV2 and read by the upload handler, so files can only be
        /// uploaded after the ticket exists; an empty value means ticket creation failed.
        /// </summary>
        private string _ticketId;
        private TelerikUpload _uploadRef;
        /// <summary>
        /// Reset before each upload batch and compared with FileCount in CheckUploadCompletion to
        /// detect when every file has reported back.
        /// </summary>
        private int _uploadSuccessCount;
        private int _uploadFailureCount;

        /// <summary>
        /// Runs on every parameter change, so any partly filled form or menu position is discarded
        /// and rebuilt from a freshly retrieved tree.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            _isLoaded = false;
            StateHasChanged();

            _uploadUrl = ClientZenvevelService.GetAttachmentUrl();
            _guidedSupportMenuTreeItems = await ClientZenvevelService.RetrieveGuidedSupportMenuTree();

            _requestModel = new ZenvevelWorkflowRequestModel();
            _editContext = new EditContext(_requestModel);
            _editContext.OnValidationRequested += HandleValidationRequested;
            _editContext.OnFieldChanged += HandleFieldChanged;
            // The message store must exist before PrepareForm, because ResetForm clears it.
            _messageStore = new ValidationMessageStore(_editContext);

            _isMenuBubblesExpanded = true;
            _currentItem = null;
            _currentParent = null;
            // Items with a null ParentId are the top of the tree.
            _activeMenuItems = _guidedSupportMenuTreeItems.FindAll(x => x.ParentId == null);


            PrepareForm();
            _isLoaded = true;

            if (RequestNavigationModel != null)
            {
                // First throws if no item matches the parent, group and type ids given in the
                // navigation model.
                var currentItem = _guidedSupportMenuTreeItems.First(i => 
                    i.ParentId == RequestNavigationModel.ParentId
                    && i.ZenvevelGroupId == RequestNavigationModel.GroupId
                    && i.ZenvevelTypeId == RequestNavigationModel.TypeId);

                _currentItem = currentItem;
                // Single throws unless exactly one item has the parent id, so the tree is expected
                // to have unique ids.
                _currentParent = currentItem.ParentId.HasValue 
                    ? _guidedSupportMenuTreeItems.Single(i => i.Id == currentItem.ParentId) 
                    : null;

                _activeMenuItems = _guidedSupportMenuTreeItems.FindAll(i => i.ParentId == _currentParent?.Id);
                _showBreadcrumbs = false;

                // Passing the found item makes ClickHandler either open its form, if it is a leaf,
                // or show its children.
                await ClickHandler(currentItem);
            }

            StateHasChanged();
            await base.OnParametersSetAsync();
        }


        /// <summary>
        /// Creates the ticket first and uploads files only afterwards, since each upload request
        /// carries the ticket id.
        /// </summary>
        private async Task CreateServiceRequest()
        {
            _createButtonText = "Adding";
            _createButtonEnabled = false;
            StateHasChanged();

            //First create the SR Ticket (without attachments)
            await CreateServiceRequestV2();
            if (!string.IsNullOrEmpty(_ticketId))
            {
                //If there are any attachments to go with the ticket, then upload them now
                if (_requestModel.FileCount == 0)
                {
                    // With no files the popup closes at once; otherwise closing waits for
                    // CheckUploadCompletion after the last upload event.
                    await HideWindow(); //If no attachments then we're done, so close
                    ToastService.ShowSuccess("Service Request " + _ticketId + " Successfully Added.");
                }
                else
                {
                    _uploadSuccessCount = 0;
                    _uploadFailureCount = 0;
                    // Starts the upload asynchronously; results arrive through
                    // OnTelerikSuccessHandler and OnTelerikErrorHandler.
                    _uploadRef.UploadFiles();
                    //Once the attachments have successfully loaded we will close the window with a success message
                    //If however the attachments fail to upload, the ticket will still be created so we'll give a little warning
                }
            }
            else await GenericFailure();
        }

        /// <summary>
        /// Maps the form model onto the ticket request and stores the returned ticket id only when
        /// the response is present, successful and carries a non-empty id.
        /// </summary>
        private async Task CreateServiceRequestV2()
        {
            // Cleared first so that an id from an earlier request cannot make a failed attempt
            // look successful.
            _ticketId = "";
            var request = new CreateTicketRequest
            {
                workgroup = _requestModel.Workgroup,
                ticket_type = _requestModel.TicketType,
                details = _requestModel.Details,
                phone = _requestModel.Phone,
                ext = _requestModel.Ext,
                email = _requestModel.Email,
                account_id = _requestModel.ClientId,
                custodian_account_id = _requestModel.CustodianAccountId
            };

            var response = await ClientZenvevelService.CreateWorkflowTicketV2(request);
            if (response is not null && response.Success && !string.IsNullOrEmpty(response.TicketId))
            {
                _ticketId = response.TicketId;
            }
        }

        /// <summary>
        /// Shows the error dialog, then re-enables the create button and clears validation messages
        /// so the user can retry.
        /// </summary>
        private async Task GenericFailure()
        {
            await Dialogs.AlertAsync("An error occurred, please try again.  If you continue having trouble, please call 1-800-555-0100.", "Service Request creation failed");
            ResetForm();
            StateHasChanged();
        }

        private async Task HideWindow()
        {
            IsVisible = false;
            await IsVisibleChanged.InvokeAsync(IsVisible);
        }

        /// <summary>
        /// A leaf item, one with both group and type names, opens the form; any other item replaces
        /// the visible menu with its children. A null item falls into the second branch, matches
        /// the root items by their null ParentId and so returns to the top menu with only the Home
        /// breadcrumb.
        /// </summary>
        private async Task ClickHandler(GuidedSupportTreeItemDto selectedItem)
        {
            _isFormVisible = false;
            if (selectedItem?.ZenvevelGroupName is not null && selectedItem?.ZenvevelTypeName is not null)
            {
                _currentItem = selectedItem;
                SetCardAttributes(_currentItem);
                // The ticket request takes its workgroup and ticket type from the chosen leaf
                // rather than from user input.
                _requestModel.Workgroup = selectedItem.ZenvevelGroupName;
                _requestModel.TicketType = selectedItem.ZenvevelTypeName;
                _isFormVisible = true;
                _isMenuBubblesExpanded = false;

                if(_currentItem.SelectClient != "Hidden")
                {
                    _clientList = await ClientZenvevelService.RetrieveWorkflowClients();
                }

                StateHasChanged();
            }
            else
            {
                _currentItem = selectedItem;
                var menuChildren = _guidedSupportMenuTreeItems.FindAll(x => x.ParentId == _currentItem?.Id);
                // An item without children and without a ticket leaves the menu and parent as they
                // were; only _currentItem changes.
                if (menuChildren.Count > 0)
                {
                    _activeMenuItems = menuChildren;
                    _currentParent = _currentItem;
                    // PrepareForm runs after _currentParent is updated so the breadcrumbs reflect
                    // the new level.
                    PrepareForm();

                    _isMenuBubblesExpanded = true;
                    StateHasChanged();
                }

            }
        }

        /// <summary>
        /// Walks from _currentParent up to the root, inserting at index 0 so the list ends up
        /// ordered root to current. For a path A then B with B as parent, B is added unclickable,
        /// then A clickable, then Home clickable, giving Home, A, B. At the root Home is the only
        /// crumb and is not clickable.
        /// </summary>
        private void SetBreadCrumbs()
        {
            _zenvevelBreadCrumbs = new List<ZenvevelBreadCrumb>();
            var breadCrumbItem = _currentParent;
            var isClickable = false;
            while(breadCrumbItem != null)
            {
                _zenvevelBreadCrumbs.Insert(0, new ZenvevelBreadCrumb
                {
                    Caption = breadCrumbItem.ButtonCaption,
                    IsClickable = isClickable,
                    MenuItem = breadCrumbItem,
                });

                // FirstOrDefault returns null once an item has no parent, which ends the loop.
                breadCrumbItem = _guidedSupportMenuTreeItems.FirstOrDefault(x => x.Id == breadCrumbItem?.ParentId);
                isClickable = true;
            }

            _zenvevelBreadCrumbs.Insert(0, new ZenvevelBreadCrumb
            {
                Caption = "Home",
                IsClickable = isClickable
            });

        }

        /// <summary>
        /// Returns the form to its initial state whenever the menu level changes, and hides the
        /// form until a leaf is chosen.
        /// </summary>
        private void PrepareForm()
        {
            ResetForm();
            ResetModel();
            SetBreadCrumbs();
            _isFormVisible = false;
        }

        private void ResetForm()
        {
            _messageStore.Clear();
            _createButtonText = "Create Request";
            _createButtonEnabled = true;
        }

        private void ResetModel()
        {
            _requestModel.Workgroup = null;
            _requestModel.TicketType = null;
            _requestModel.Email = null;
            _requestModel.Phone = null;
            _requestModel.Ext = null;
            _requestModel.FileCount = 0;
            _requestModel.ClientId = null;
            _requestModel.CustodianAccountId = null;
        }

        /// <summary>
        /// Returns CSS classes: the selected clickable item is highlighted, other clickable items
        /// are white, and items that lead nowhere are shown as disabled.
        /// </summary>
        private string SetCardAttributes(GuidedSupportTreeItemDto selectedItem)
        {
            if (IsClickableItem(selectedItem))
            {
                return _currentItem != selectedItem ? "bg-white clickable" : "bg-accent text-white clickable";
            }
            else
            {
                return "bg-disabled";
            }
        }

        /// <summary>
        /// An item is clickable when it either opens a ticket form or has at least one child in the
        /// tree.
        /// </summary>
        private bool IsClickableItem(GuidedSupportTreeItemDto item)
        {
            // If there a Ticket associated with it, it is clickable
            if (item.ZenvevelGroupName is not null && item.ZenvevelTypeName is not null)
            {
                return true;
            }

            //If there are items that reference it as their parent, it is clickable
            if (_guidedSupportMenuTreeItems.Count(x => x.ParentId == item.Id) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows a welcome naming the current menu level once the user has left the root.
        /// </summary>
        private string PageHeader()
        {
            var pageHeader = "How may we help you?";
            if(_currentParent != null)
            {
                pageHeader = $"Welcome to { _currentParent.ButtonCaption }";
            }

            return pageHeader;
        }

        /// <summary>
        /// Once an item is selected its own Instructions replace the default guidance text.
        /// </summary>
        private string PageMessage()
        {
            var pageMessage = "Everyone needs help now and then.  Please use our interactive guide to submit your request so we can help you.  Start by selecting the department you want to reach.  If you are having trouble finding what you need, please call 1-800-555-0100.";
            if(_currentItem != null)
            {
                pageMessage = _currentItem.Instructions;
            }

            return pageMessage;
        }

        /// <summary>
        /// Adds the antiforgery header and sends the ticket id as form data so the server can link
        /// each file to the ticket.
        /// </summary>
        private void OnTelerikUploadHandler(UploadEventArgs e)
        {
            TelerikUploadHelper.SetAntiforgeryHeader(e);
            e.RequestData.Add("TicketId", _ticketId);
        }

        /// <summary>
        /// Counts only files that pass the extension and size checks; choosing three files with one
        /// oversized adds two to FileCount.
        /// </summary>
        private void OnTelerikSelectHandler(UploadSelectEventArgs e)
        {
            foreach (var file in e.Files.Where(file => !file.InvalidExtension && !file.InvalidMaxFileSize && !file.InvalidMinFileSize))
            {
                _requestModel.FileCount++;
            }
            StateHasChanged();
        }


        private void OnTelerikRemoveHandler(UploadEventArgs e)
        {
            // Clamped at zero so removing files can never make the count negative.
            _requestModel.FileCount = Math.Max(0, _requestModel.FileCount - e.Files.Count);
            StateHasChanged();
        }

        /// <summary>
        /// Adds the number of files reported in the event, so both per-file and batched events are
        /// counted correctly.
        /// </summary>
        private async Task OnTelerikSuccessHandler(UploadSuccessEventArgs e)
        {
            //This should fire for each file uploaded
            _uploadSuccessCount += e.Files.Count;
            await CheckUploadCompletion();
        }

        private async Task OnTelerikErrorHandler(UploadErrorEventArgs e)
        {
            //This should fire if there is error uploading each file
            _uploadFailureCount++;
            await CheckUploadCompletion();
        }

        private void OnTelerikClearHandler(UploadClearEventArgs e)
        {
            _requestModel.FileCount = 0;
        }

        /// <summary>
        /// Static because it uses no component state; every cancel event sets IsCancelled.
        /// </summary>
        private static void OnTelerikCancelHandler(UploadCancelableEventArgs e)
        {
            e.IsCancelled = true;
        }

        private void OnTelerikUploadProgress(UploadProgressEventArgs e)
        {
            StateHasChanged();
        }

        /// <summary>
        /// Closes with success once every counted file succeeded. With three files, three successes
        /// close the popup, while two successes and one failure reach the total with a failure and
        /// show the error dialog. Until all files report back, nothing happens.
        /// </summary>
        private async Task CheckUploadCompletion()
        {
            if (_uploadSuccessCount == _requestModel.FileCount)
            {
                await HideWindow();
                ToastService.ShowSuccess("Service Request " + _ticketId + " Successfully Added.");
                StateHasChanged();
            }
            else if (_uploadFailureCount > 0 && (_uploadSuccessCount + _uploadFailureCount) == _requestModel.FileCount)
            {
                await GenericFailure();
            }
        }

        private void ExpandMenuBubbles()
        {
            _isMenuBubblesExpanded = true;
            StateHasChanged();
        }

        /// <summary>
        /// Runs on form submit validation; with no selected item there is no form, so no rules
        /// apply. All messages are cleared and every rule is checked again.
        /// </summary>
        private void HandleValidationRequested(object sender, ValidationRequestedEventArgs args)
        {
            if (_currentItem == null)
                return;

            _messageStore.Clear();

            ValidateUploadDocument();
            ValidateClient();
            ValidateCustodianAccount();
        }

        /// <summary>
        /// Revalidates just the changed field after clearing only its own messages, so errors on
        /// other fields stay visible.
        /// </summary>
        private void HandleFieldChanged(object sender, FieldChangedEventArgs args)
        {
            if (_currentItem == null)
                return;

            var fieldIdentifier = args.FieldIdentifier;

            switch (fieldIdentifier.FieldName)
            {
                case "FileCount":
                    _messageStore.Clear(fieldIdentifier);
                    ValidateUploadDocument();
                    break;

                case "ClientId":
                    _messageStore.Clear(fieldIdentifier);
                    ValidateClient();
                    break;

                case "CustodianAccountId":
                    _messageStore.Clear(fieldIdentifier);
                    ValidateCustodianAccount();
                    break;
            }
        }

        /// <summary>
        /// Each validator checks the selected item's setting against the literal "Required" and
        /// adds a message only when the related value is missing.
        /// </summary>
        private void ValidateUploadDocument()
        {
            if (_currentItem?.UploadDocument == "Required" && _requestModel.FileCount == 0)
            {
                _messageStore.Add(() => _requestModel.FileCount, "Documents are required.  Please attach at least one document.");
            }
        }

        private void ValidateClient()
        {
            if (_currentItem?.SelectClient == "Required" && _requestModel.ClientId is null)
            {
                _messageStore.Add(() => _requestModel.ClientId, "Client selection is required.  Please select a client.");
            }
        }

        private void ValidateCustodianAccount()
        {
            if (_currentItem?.SelectAccount == "Required" && _requestModel.CustodianAccountId is null)
            {
                _messageStore.Add(() => _requestModel.CustodianAccountId, "Custodian account selection is required.  Please select a custodian account.");
            }
        }

        /// <summary>
        /// Clears the account list first so accounts of a previously chosen client never remain,
        /// then loads accounts only when account selection is not hidden and a client id is set.
        /// </summary>
        private async Task ClientSelected(object currValue)
        {
            _custodianAccountList.Clear();
            if(_currentItem.SelectAccount != "Hidden")
            {
                if (_requestModel.ClientId.HasValue)
                {
                    _custodianAccountList = await ClientZenvevelService.RetrieveWorkflowCustodianAccounts(_requestModel.ClientId.Value);
                }
            }
        }
    }
}
