/*
 * Code-behind parameters for a modal user form: the parent controls visibility, supplies the grid
 * row being edited along with SSO data and role choices, and receives submit, close and MFA-reset
 * callbacks. On submit, the current row goes to the parent only when a handler is bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.UserManagement;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Telerik.Blazor.Components;
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users;

public partial class UserModalForm
{
    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public bool ModalVisible { get; set; } = false;

    [Parameter]
    public EventCallback<bool> ModalVisibleChanged { get; set; }

    [Parameter]
    public GARVOLINGridRow? UserModelItem { get; set; }

    [Parameter]
    public string? SubmitButtonText { get; set; }

    [Parameter]
    public bool SubmitEnabled { get; set; }

    [Parameter]
    public EventCallback<GARVOLINGridRow> OnValidSubmit { get; set; }

    [Parameter]
    public EventCallback CloseModal { get; set; }

    [Parameter]
    public bool ResetMfaEnabled { get; set; }

    [Parameter]
    public EventCallback ResetMfa { get; set; }

    private async Task CallParentOnValidSubmitAsync()
    {
        // Skips the call when the parent bound no handler, so an unbound form submits to nothing.
        if (OnValidSubmit.HasDelegate)
        {
            await OnValidSubmit.InvokeAsync(UserModelItem);
        }
    }

    [Parameter]
    public List<SingleSignOnAccountDto> SsoAccounts { get; set; } = new();

    /// <summary>
    /// Empty by default rather than null, so the markup can enumerate it when the parent sets
    /// nothing.
    /// </summary>
    [Parameter]
    public List<SingleSignOnProvider> SingleSignOnProviders { get; set; } = new();

    /// <summary>
    /// Defaults to one entry per GARVOLINRole value: the key is bound as the dropdown's value and the
    /// display name is shown as its text.
    /// </summary>
    [Parameter]
    public IDictionary<GARVOLINRole, string> RoleSettingItems { get; set; } =
        Enum.GetValues(typeof(GARVOLINRole)).OfType<GARVOLINRole>().ToDictionary(k => k, v => v.GetDisplayName());
}
