/*
 * Hosts a user-management page that renders only for callers holding the UserManagement permission
 * and shows a fixed refusal message to everyone else. The page owns all shared state (loading
 * flag, dialog visibility, the user being edited and its index, the confirm dialog) and hands each
 * value to its children together with a matching Changed callback, so a child writes back to these
 * fields instead of keeping its own copy. A saved user flows from the add or edit modal through a
 * plain delegate into this page, which forwards it to the captured grid instance.
 */
using VELREVEL.WealthAdvisor.Client.Components;
using VELREVEL.WealthAdvisor.Client.Models;
using BIPermissions.Models;
using BIUsers.Authorization.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users;

[Route("/users/user-management")]
public class GARVOLINUserManagementPage : ComponentBase
{
    private const string PageStyles = """
        <style>

            .addRecordField {
                margin-left: 15px;
                width: 260px;
            }

            .editSpan {
                width: 260px;
                text-align: left;
                margin-left: 20px;
                display: inline-block;
            }

            .validation-errors {
                text-align: left;
                display: inline-block;
            }

            .repcodes {
                display: inline-flex;
            }

            .repcodes .k-textarea {
                resize: none;
            }

            #userModalEditForm, p {
                padding: 0;
            }
        </style>


        """;

    /// <summary>
    /// Starts true so the modal loading window shows on the first render; the only writes are the
    /// window's VisibleChanged callback and the grid's IsGridLoadingChanged callback.
    /// </summary>
    bool _isGridLoading = true;
    private bool _editDialogVisible;
    private bool _addDialogVisible;
    private GARVOLINGridRow? _currentEditUser;
    /// <summary>
    /// Set by the reference capture in BuildAuthorizedContent, which runs after rendering, so the
    /// grid receives null for Confirm on the first render and the dialog instance on later renders.
    /// </summary>
    private ConfirmDialog? _confirm;
    private int _currentEditUserIndex;
    /// <summary>
    /// Marked null! because the reference capture fills it after rendering; the add and edit
    /// callbacks dereference it and depend on the grid having rendered before either modal submits.
    /// </summary>
    private UserGrid _userGrid = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, PageStyles);
        builder.OpenComponent<BIAuthorizeView>(1);
        builder.AddComponentParameter(2, "RequiredPermission", PermissionType.UserManagement);
        // The authentication state passed in is ignored; the lambda returns the same method group
        // for every state.
        builder.AddAttribute(3, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
        builder.AddAttribute(41, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            content.AddMarkupContent(42, "<p>I'm sorry, you are not authorized to view this page.</p>")));
        builder.CloseComponent();
    }

    private void BuildAuthorizedContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelerikWindow>(4);
        builder.AddComponentParameter(5, "Modal", true);
        builder.AddComponentParameter(6, "Width", "200px");
        // Binds the window's visibility to the loading flag, so the window closes once the flag is
        // cleared or the user dismisses it.
        builder.AddComponentParameter(7, "Visible", _isGridLoading);
        builder.AddComponentParameter(8, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => _isGridLoading = value));
        builder.AddAttribute(9, "WindowContent", (RenderFragment)(content =>
            content.AddMarkupContent(10, "\n                Loading...\n            ")));
        builder.CloseComponent();
        builder.AddMarkupContent(11, "\n\n        ");

        builder.OpenComponent<ConfirmDialog>(12);
        builder.AddComponentReferenceCapture(13, value => _confirm = (ConfirmDialog)value);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n        \n        ");

        builder.OpenComponent<AddNewUserModal>(15);
        // Passed as a plain Action rather than an EventCallback, so invoking it does not by itself
        // make this page re-render.
        builder.AddComponentParameter(16, "SubmitUserCallback", (Action<GARVOLINGridRow>)AddNewUserToGrid);
        builder.AddComponentParameter(17, "ModalVisible", _addDialogVisible);
        builder.AddComponentParameter(18, "ModalVisibleChanged", EventCallback.Factory.Create<bool>(this, value => _addDialogVisible = value));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\n\n        ");

        builder.OpenComponent<EditUserModal>(20);
        builder.AddComponentParameter(21, "SubmitUserCallback", (Action<GARVOLINGridRow>)UpdateUserInGrid);
        builder.AddComponentParameter(22, "ModalVisible", _editDialogVisible);
        builder.AddComponentParameter(23, "ModalVisibleChanged", EventCallback.Factory.Create<bool>(this, value => _editDialogVisible = value));
        // The same _currentEditUser field is also bound to the grid, so the row the grid picks for
        // editing is the item this modal edits.
        builder.AddComponentParameter(24, "UserModelItem", _currentEditUser);
        builder.AddComponentParameter(25, "UserModelItemChanged", EventCallback.Factory.Create<GARVOLINGridRow>(this, value => _currentEditUser = value));
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\n        \n        ");

        builder.OpenComponent<UserGrid>(27);
        builder.AddComponentParameter(28, "Confirm", _confirm);
        builder.AddComponentParameter(29, "ConfirmChanged", EventCallback.Factory.Create<ConfirmDialog>(this, value => _confirm = value));
        // Along with CurrentEditUser, this lets the grid record which row is being edited, for its
        // own later use in UpdateUserGrid.
        builder.AddComponentParameter(30, "CurrentEditUserIndex", _currentEditUserIndex);
        builder.AddComponentParameter(31, "CurrentEditUserIndexChanged", EventCallback.Factory.Create<int>(this, value => _currentEditUserIndex = value));
        builder.AddComponentParameter(32, "CurrentEditUser", _currentEditUser);
        builder.AddComponentParameter(33, "CurrentEditUserChanged", EventCallback.Factory.Create<GARVOLINGridRow>(this, value => _currentEditUser = value));
        builder.AddComponentParameter(34, "EditDialogVisible", _editDialogVisible);
        builder.AddComponentParameter(35, "EditDialogVisibleChanged", EventCallback.Factory.Create<bool>(this, value => _editDialogVisible = value));
        builder.AddComponentParameter(36, "AddDialogVisible", _addDialogVisible);
        builder.AddComponentParameter(37, "AddDialogVisibleChanged", EventCallback.Factory.Create<bool>(this, value => _addDialogVisible = value));
        builder.AddComponentParameter(38, "IsGridLoading", _isGridLoading);
        builder.AddComponentParameter(39, "IsGridLoadingChanged", EventCallback.Factory.Create<bool>(this, value => _isGridLoading = value));
        builder.AddComponentReferenceCapture(40, value => _userGrid = (UserGrid)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Called by AddNewUserModal after a successful add; it only forwards the row to the grid.
    /// </summary>
    private void AddNewUserToGrid(GARVOLINGridRow newUser)
    {
        _userGrid.AddUser(newUser); // Add the new user to the grid's data source
    }

    /// <summary>
    /// Called by EditUserModal after UpdateUserAsync reports success, with a row built from the
    /// submitted DTO.
    /// </summary>
    private void UpdateUserInGrid(GARVOLINGridRow user)
    {
        _userGrid.UpdateUserGrid(user);
    }
}
