using VELREVEL.WealthAdvisor.Client.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users;

/// <summary>
/// Modal component for editing an existing user in the Wealth Advisor application.
/// This component provides functionality to update user details and reset MFA.
/// </summary>
public class EditUserModal : UserModalBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<UserModalForm>(0);
        builder.AddComponentParameter(1, "Title", "Edit User");
        builder.AddComponentParameter(2, "UserModelItem", UserModelItem);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<GARVOLINGridRow>(this, UpdateUser));
        builder.AddComponentParameter(4, "SubmitButtonText", IsSubmittingUser ? "Updating" : "Update");
        builder.AddComponentParameter(5, "SubmitEnabled", !IsSubmittingUser);
        builder.AddComponentParameter(6, "ResetMfaEnabled", !IsResettingMfa);
        builder.AddComponentParameter(7, "ResetMfa", EventCallback.Factory.Create(this, ConfirmResetMfa));
        builder.AddComponentParameter(8, "CloseModal", EventCallback.Factory.Create(this, CloseModal));
        builder.AddComponentParameter(9, "SsoAccounts", SsoAccounts);
        builder.AddComponentParameter(10, "SingleSignOnProviders", SingleSignOnProviders);
        builder.AddComponentParameter(11, "ModalVisible", ModalVisible);
        builder.AddComponentParameter(12, "ModalVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ModalVisible = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Updates the user details in the system.
    /// This method converts the user data to its DTO representation, updates it via the UserService,
    /// and handles success or failure cases, showing appropriate notifications and closing the modal on success.
    /// </summary>
    private async Task UpdateUser()
    {
        // Without a user to edit there is nothing to convert or send, so the method stops before
        // setting the submitting flag.
        if (UserModelItem is null)
        {
            ToastService.ShowError("No user to update.");
            return;
        }
        // While this flag is set the submit button reads "Updating" and is disabled, which stops a
        // second submit during the request.
        IsSubmittingUser = true;
        var dtoModel = UserHelper.ConvertToDto(UserModelItem, SsoAccounts);
        var updated = await UserService.UpdateUserAsync(dtoModel!);
        if (updated)
        {
            // The grid is updated from the converted model sent to the server rather than from the
            // form object.
            SubmitUserCallback.Invoke(new GARVOLINGridRow(dtoModel!));
            // The flag is cleared on both branches, so after a failed save the user can submit
            // again.
            IsSubmittingUser = false;
            await CloseModal();
            ToastService.ShowSuccess("User successfully updated.");
        }
        else
        {
            IsSubmittingUser = false;
            ToastService.ShowError("Error updating user.");
        }
    }
}
