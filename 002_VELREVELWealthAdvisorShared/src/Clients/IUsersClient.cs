namespace VELREVEL.WealthAdvisor.Shared.Clients
{
    using System = global::System;

    /// <summary>An API client used to access user data within a given organization</summary>
    public interface IUsersClient
    {
        /// <summary>
        /// Root address that every call on this client is sent relative to. Each request reads it
        /// when the call is made, so setting it while calls are in flight can send later calls to a
        /// different host than earlier ones. It is settable here, unlike on IIdentityServerClient,
        /// which has no such member and so cannot be pointed elsewhere through its interface.
        /// </summary>
        string BaseUrl { get; set; }

        /// <summary>
        /// When true, the client reads the whole response body into a string before deserializing
        /// it. This keeps the raw text available to include when a response fails to parse, but
        /// holds the entire body in memory. When false, the body is deserialized straight from the
        /// stream, which uses less memory on large results such as ListAllUsersAsync or the paged
        /// tenant user lists.
        /// </summary>
        bool ReadResponseAsString { get; set; }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.EffectiveAuthorizationDetails> ListEffectivePermissionsForCallerAsync(string tenantId = default, string setId = default, System.Nullable<bool> realPermissionsOnly = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.EffectivePermissionResult>> ListUsersWithEffectivePermissionAsync(VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.PermissionType permissionId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AssignUserToOrganizationRoleOnTenantAsync(string tenantId, string organizationRoleId, string userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UnassignUserFromOrganizationRoleOnTenantAsync(string tenantId, string organizationRoleId, string userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.TenantUserPagedResult> ListUsersForTenantAsync(string tenantId, System.Nullable<bool> excludeOrgRoles = default, System.Nullable<bool> excludeAppRoles = default, System.Nullable<bool> excludePerms = default, System.Nullable<bool> excludeSettings = default, System.Nullable<int> offset = default, System.Nullable<int> limit = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.TenantUser> GetUserForTenantAsync(string tenantId, string userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RemoveUserFromTenantAsync(string tenantId, string userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.FullUser>> ListAllUsersAsync(System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetGlobalSettingsForUserAsync(string userId, System.Collections.Generic.IDictionary<string, object> body = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.IDictionary<string, object>> GetGlobalSettingsForUserAsync(string userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task SetTenantScopedSettingsForUserAsync(string tenantId, string userId, System.Collections.Generic.IDictionary<string, object> body = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.OrganizationRoleStubPagedResult> ListAssignedOrganizationRolesForUserOnTenantAsync(string tenantId, string userId, System.Nullable<int> offset = default, System.Nullable<int> limit = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.OrganizationRoleStubPagedResult> ListEffectiveOrganizationRolesForUserOnTenantAsync(string tenantId, string userId, System.Nullable<int> offset = default, System.Nullable<int> limit = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task GetRolesAndPermissionsPageDataAsync(string tenantId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdatePermissionForRoleAsync(string tenantId, VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.UpdatePermissionInputDto body = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task GetPermissionDetailsPageAsync(string tenantId, System.Nullable<int> roleId = default, System.Nullable<int> permissionId = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ManageUserPermissionExclusionsAsync(string tenantId, VELREVEL.WealthAdvisor.Shared.Clients.UsersApi.UpdatePermissionInputDto body = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task MostRecentChangeAsync(string tenantId, System.Nullable<int> permissionId = default, System.Nullable<int> roleId = default, System.Threading.CancellationToken cancellationToken = default);
    }
}
