using VELREVEL.WealthAdvisor.Shared.Services.Schwab;
using System.Net.Http.Json;

namespace VELREVEL.WealthAdvisor.Client.Services.Schwab;

/// <summary>
/// This service is designed to allow a client to orchestrate and manage authorization of a client
/// within the Schwab API (leveraging Open Auth 2.0) via the server
/// </summary>
public class SchwabAuthService(HttpClient client) : ISchwabAuthClientService
{
	private const string GrantedPath = "granted";
	private const string UrlPath = "url";
	private const string CallbackPath = "callback";
	private const string CachePath = "cache";

	/// <summary>
	/// The null-forgiving access throws NullReferenceException if the server returns a JSON null
	/// body.
	/// </summary>
	public async Task<bool> HasUserGrantedAccessAsync()
	{
		var responseContent = await client.GetFromJsonAsync<SchwabAuthGrantedResponse>(GrantedPath);
		return responseContent!.IsAccessGranted;
	}

	/// <summary>
	/// The server builds the authorization URL, including the state that the callback later
	/// returns.
	/// </summary>
	public async Task<string> GetAuthorizationUrlAsync()
	{
		var response = await client.GetFromJsonAsync<SchwabAuthUrlResponse>(UrlPath);
		return response!.AuthorizationUrl;
	}

	/// <summary>
	/// Sends the code and state returned to the redirect. The response status is not checked, so a
	/// rejected callback does not throw here.
	/// </summary>
	public async Task HandleAuthCallbackAsync(string authCode, string state)
	{
		var request = new SchwabAuthorizeAppCallbackRequest { Code = authCode, State = state };
		await client.PostAsJsonAsync(CallbackPath, request);
	}

	public async Task ClearCacheAsync()
	{
		// The status of the delete is ignored, so failures are silent.
		await client.DeleteAsync(CachePath);
	}
}
