/*
 * Declares async user-management calls: create, list, update, invite and remove users, reset MFA,
 * and list SSO usernames. User ids are strings in some methods and Guids in others, so callers
 * must supply the matching form.
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IUserService
{
    Task<UserManagementUserDTO> CreateNewUserAsync(UserManagementUserDTO userManagementUserDto);
    Task<List<SingleSignOnAccountDto>> GetSSOUsernamesAsync(string userId);
    Task<List<UserManagementUserDTO>> GetUsersAsync();
    Task<bool> InviteUserAsync(Guid userId, UserManagementUserDTO userManagementUserDto);
    Task<bool> UpdateUserAsync(UserManagementUserDTO userDto);
    Task<bool> ResetUserMfaAsync(string userId);
    Task<bool> RemoveUserAsync(Guid contactOrUserId);
}
