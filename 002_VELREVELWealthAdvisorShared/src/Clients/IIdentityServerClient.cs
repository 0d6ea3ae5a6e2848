namespace VELREVEL.WealthAdvisor.Shared.Clients
{
    using System = global::System;

    /// <summary>An API client used to access identity server data</summary>
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.14.3.0 (NJsonSchema v10.5.2.0 (Newtonsoft.Json v12.0.0.0))")]
    public interface IIdentityServerClient
    {
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<UserDto>> UsersAllAsync(string contactId = default, string username = default, System.Collections.Generic.IEnumerable<string> id = default, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task UsersPOSTAsync(UserDto body = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<UserDto>> UsersAll2Async(string contactId = default, string username = default, System.Collections.Generic.IEnumerable<string> id = default, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task UsersPOST2Async(UserDto body = default, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AccountConfirmationAsync(string userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AccountConfirmation2Async(string userId, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task AccountConfirmation3Async(string userId, string tenantId, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task AccountConfirmation4Async(string userId, string tenantId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UsersPUTAsync(string userId, UserDto2 body, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<GetUserResult> UsersGETAsync(System.Guid userId, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task UsersPUT2Async(string userId, UserDto2 body, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task<GetUserResult> UsersGET2Async(System.Guid userId, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ClaimsAsync(string userId, UserClaimDto body, System.Threading.CancellationToken cancellationToken = default);

        System.Threading.Tasks.Task Claims2Async(string userId, UserClaimDto body, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<GetUserResult> UsersGET3Async(string userName, System.Threading.CancellationToken cancellationToken = default);

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<GetUserResult> UsersGET4Async(string userName, System.Threading.CancellationToken cancellationToken = default);
    }
}
