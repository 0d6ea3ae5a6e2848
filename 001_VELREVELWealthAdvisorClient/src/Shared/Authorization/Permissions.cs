using BIPermissions.Models;

namespace VELREVEL.WealthAdvisor.Client.Shared.Authorization;

/// <summary>
/// Named permissions for the app's screens, as values that BIAuthorizeView.RequiredPermission
/// takes.
/// </summary>
public static class Permissions
{
    public static class UserSettings
    {
        public const PermissionType AddUser = PermissionType.UserSettingsAddUser;
        public const PermissionType UpdateUser = PermissionType.UserSettingsUpdateUser;
        public const PermissionType DeleteUser = PermissionType.UserSettingsDeleteUser;
        public const PermissionType InviteUser = PermissionType.UserSettingsInviteUser;
    }
}
