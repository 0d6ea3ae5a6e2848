/*
 * Posts a Zenvevel request to request/jwt and returns the Jwt field of the reply.
 */
using System.Net.Http.Json;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel;

public class ClientZenvevelJwtService(HttpClient httpClient) : IZenvevelJwtService
{
	public async Task<string> GetSignedToken(ZenvevelRequest request)
	{
		var response = await httpClient.PostAsJsonAsync("request/jwt", request);
		// A non-success status throws HttpRequestException here. A JSON "null" body returns null
		// rather than a token.
		response.EnsureSuccessStatusCode();
		var resultLoad = await response.Content.ReadFromJsonAsync<ZenvevelJwtResponse>();
		return resultLoad?.Jwt;
	}
}
