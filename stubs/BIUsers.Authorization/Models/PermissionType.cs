// Stand-in for BIPermissions.Models.PermissionType (BIPermissions.Models package): only the
// members the WealthAdvisor client names. The permissions endpoint lists them by these names.
namespace BIPermissions.Models;

public enum PermissionType
{
    UserManagement,
    WaUsermanagementManageUsers,
    IncludeRILAVULTab,
    AboutRila,
    AccountInformation,
    UserSettingsAddUser,
    UserSettingsUpdateUser,
    UserSettingsDeleteUser,
    UserSettingsInviteUser,
}
