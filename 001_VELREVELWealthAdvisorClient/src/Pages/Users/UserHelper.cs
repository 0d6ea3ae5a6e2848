/*
 * Turns an edited grid row plus its SSO account list into the DTO sent to the user service.
 */
using VELREVEL.WealthAdvisor.Client.Models;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;

namespace VELREVEL.WealthAdvisor.Client.Pages.Users;

public static class UserHelper
{
    public static UserManagementUserDTO ConvertToDto(GARVOLINGridRow user, List<SingleSignOnAccountDto> ssoAccounts)
    {
        // Email and SSO usernames are trimmed, a null Role becomes the enum's default value, and
        // accounts with a null or empty username are dropped, so two providers with only one
        // username filled yield one account.
        return new UserManagementUserDTO
        {
            UserId = user.UserId,
            FirstName = user.FirstName,
            LastName = user.LastName,
            Email = user.Email.Trim(),
            Phone = user.Phone,
            TwoFactorEnabled = user.TwoFactorEnabled,
            TermsAccepted = user.TermsAccepted,
            Role = user.Role ?? default,
            SingleSignOnAccountDtos = ssoAccounts.Where(x => !string.IsNullOrEmpty(x.SingleSignOnUsername)).Select(x => new SingleSignOnAccountDto
            {
                SingleSignOnUsername = x.SingleSignOnUsername.Trim(),
                ClientIpAddress = "",
                SingleSignOnProviderId = x.SingleSignOnProviderId,
                RepCodesCommaSeparated = x.RepCodesCommaSeparated
            }
            ).ToList()
        };
    }
}
