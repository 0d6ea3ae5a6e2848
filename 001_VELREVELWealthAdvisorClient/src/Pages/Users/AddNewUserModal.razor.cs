/*
 * Modal for creating a user: it passes an empty row, the role list and SSO data to the shared
 * UserModalForm, and on a valid submit sends the converted row to the user service. A created user
 * is handed to SubmitUserCallback, and the modal then resets its row and closes.
 */
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users;

public class AddNewUserModal : UserModalBase
{
    /// <summary>
    /// One entry per GARVOLINRole value, mapping it to its display name, built once per component
    /// instance for the role picker.
    /// </summary>
    private IDictionary<GARVOLINRole, string> _roleSettingItems = Enum
                                                              .GetValues(typeof(GARVOLINRole))
                                                              .OfType<GARVOLINRole>()
                                                              .ToDictionary(k => k, v => v.GetDisplayName());

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UserModalForm>(0);
        builder.AddComponentParameter(1, "Title", "Add New User");
        builder.AddComponentParameter(2, "UserModelItem", UserModelItem);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<GARVOLINGridRow>(this, CreateUser));
        // While a create call is awaited, the button reads "Adding" and is disabled, which blocks
        // a second submit.
        builder.AddComponentParameter(4, "SubmitButtonText", IsSubmittingUser ? "Adding" : "Add");
        builder.AddComponentParameter(5, "SubmitEnabled", !IsSubmittingUser);
        builder.AddComponentParameter(6, "CloseModal", EventCallback.Factory.Create(this, CloseModal));
        builder.AddComponentParameter(7, "SsoAccounts", SsoAccounts);
        builder.AddComponentParameter(8, "RoleSettingItems", _roleSettingItems);
        builder.AddComponentParameter(9, "SingleSignOnProviders", SingleSignOnProviders);
        builder.AddComponentParameter(10, "ModalVisible", ModalVisible);
        // The form's visibility changes update this component's ModalVisible directly rather than
        // going through CloseModal.
        builder.AddComponentParameter(11, "ModalVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ModalVisible = value));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // This replaces any row passed in at first initialization, so the form opens blank.
        UserModelItem = new GARVOLINGridRow();
    }

    protected override async Task CloseModal()
    {
        UserModelItem = new GARVOLINGridRow();

        await base.CloseModal();
    }

    private async Task CreateUser()
    {
        if (UserModelItem is null)
        {
            ToastService.ShowError("No user to create.");
        }
        else
        {
            IsSubmittingUser = true;

            var createdUser = await UserService.CreateNewUserAsync(UserHelper.ConvertToDto(UserModelItem, SsoAccounts));
            // A null result from the service skips the callback and the success toast, but the
            // flag is still cleared and the modal still closes.
            if (createdUser is not null)
            {
                SubmitUserCallback(new GARVOLINGridRow(createdUser));
                ToastService.ShowSuccess("User successfully added.");
            }

            IsSubmittingUser = false;

            UserModelItem = new GARVOLINGridRow();
            await CloseModal();
        }
    }
}
