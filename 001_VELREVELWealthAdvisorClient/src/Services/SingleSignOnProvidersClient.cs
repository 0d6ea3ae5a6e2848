/*
 * Gets every single sign-on provider by requesting the client's base address itself, since the
 * relative path is empty.
 */
using System.Net.Http.Json;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class SingleSignOnProvidersClient (HttpClient httpClient) : ISingleSignOnProvidersClient
{
	public async Task<List<SingleSignOnProvider>> GetAll() =>
		await httpClient.GetFromJsonAsync<List<SingleSignOnProvider>>("");
}
