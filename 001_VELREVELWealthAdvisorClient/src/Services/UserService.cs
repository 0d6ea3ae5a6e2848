/*
 * Sends user management requests to the Users endpoints: create, list, update, reinvite, MFA
 * reset, removal and SSO username lookup. Each call runs through TryOrExceptionDefaultAsync, which
 * turns a missing access token into a fixed default: null, an empty list or false. Calls that
 * check the status code report a failed request as null or false. The two GetFromJsonAsync calls
 * throw on a non-success status instead. SSO usernames are looked up through the lazy cache
 * wrapper, so a repeated lookup for the same user can be served without a request.
 */
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.UserManagement;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using System.Net.Http.Json;
using System.Text.Json;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class UserService : IUserService
{
    private readonly HttpClient _http;
    private readonly ILazyCacheWrapper _lazyCacheWrapper;
    private const string Users = "Users";

    public UserService(HttpClient http, ILazyCacheWrapper lazyCacheWrapper)
    {
        _http = http;
        _lazyCacheWrapper = lazyCacheWrapper;
    }

    /// <summary>
    /// The email is cleaned in place on the caller's DTO, so the caller sees the stripped email
    /// even if the request later fails.
    /// </summary>
    public async Task<UserManagementUserDTO?> CreateNewUserAsync(UserManagementUserDTO userManagementUserDto)
    {
        // there should not be spaces in the email, but there may be
        userManagementUserDto.Email = userManagementUserDto.Email.Replace(" ", string.Empty);
        return await TryOrExceptionDefaultAsync(async () =>
        {
            var response = await _http.PostAsJsonAsync(Users, userManagementUserDto);
            // A non-success status gives null, and the error body is never read.
            return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<UserManagementUserDTO>() : null;
        }, null);
    }

    public async Task<List<UserManagementUserDTO>> GetUsersAsync()
    {
        // A JSON "null" body and a missing token both give an empty list, so callers cannot tell
        // "no users" from "not signed in".
        return await TryOrExceptionDefaultAsync(async () =>
            await _http.GetFromJsonAsync<List<UserManagementUserDTO>>(Users) ?? new List<UserManagementUserDTO>(),
                               new List<UserManagementUserDTO>());
    }

    public async Task<bool> UpdateUserAsync(UserManagementUserDTO userDto)
    {
        return await TryOrExceptionDefaultAsync(async () =>
        {
            var response = await _http.PutAsJsonAsync($"{Users}/{userDto.UserId}", userDto);
            return response.IsSuccessStatusCode;
        }, false);
    }

    public async Task<List<SingleSignOnAccountDto>> GetSSOUsernamesAsync(string userId)
    {
        return await TryOrExceptionDefaultAsync(async () =>
        {
            var url = $"{Users}/{userId}/SSOUsernames";
            // The cache key is the class name plus the user id, so "UserService" and "42" give
            // "UserService42". Lookups for the same user share one entry, and an empty list
            // produced by a null body is stored under it like any other result.
            return await _lazyCacheWrapper.GetOrCreateAsync(
                                GetType().Name + userId,
                                async () => await _http.GetFromJsonAsync<List<SingleSignOnAccountDto>>(url) ?? new List<SingleSignOnAccountDto>());
        }, new List<SingleSignOnAccountDto>());
    }

    public async Task<bool> InviteUserAsync(Guid userId, UserManagementUserDTO userManagementUserDto)
    {
        return await TryOrExceptionDefaultAsync(async () =>
        {
            // The route uses the separate userId argument rather than userDto.UserId, so the two
            // can differ.
            var response = await _http.PostAsJsonAsync($"{Users}/{userId}/Reinvite", userManagementUserDto);
            return response.IsSuccessStatusCode;
        }, false);
    }

    public async Task<bool> ResetUserMfaAsync(string userId)
    {
        return await TryOrExceptionDefaultAsync(async () =>
        {
            var response = await _http.DeleteAsync($"{Users}/{userId}/mfa/reset");
            return response.IsSuccessStatusCode;
        }, false);
    }

    /// <summary>
    /// Only contact users can be removed.
    /// </summary>
    /// <returns><c>true</c> if the operation was successful; otherwise, <c>false</c>.</returns>
    public async Task<bool> RemoveUserAsync(Guid contactOrUserId)
    {
        return await TryOrExceptionDefaultAsync(async () =>
        {
            var response = await _http.DeleteAsync($"{Users}/{contactOrUserId}");
            return response.IsSuccessStatusCode;
        }, false);
    }

    /// <summary>
    /// Only AccessTokenNotAvailableException is caught. Network failures and the errors
    /// GetFromJsonAsync throws on a non-success status still reach the caller.
    /// </summary>
    private static async Task<T> TryOrExceptionDefaultAsync<T>(Func<Task<T>> func, T defaultValue)
    {
        try
        {
            return await func.Invoke();
        }
        catch (AccessTokenNotAvailableException)
        {
            // exception is handled in the main layout, just return a default value
            return defaultValue;
        }
    }
}
