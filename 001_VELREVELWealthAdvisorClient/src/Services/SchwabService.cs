/*
 * Fetches the Schwab enrollment page data as JSON from a path relative to the injected client's
 * base address, with no error handling around the call.
 */
using System.Net.Http.Json;
using VELREVEL.WealthAdvisor.Shared.Schwab;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class SchwabService : ISchwabService
{
    private readonly HttpClient _httpClient;

    public SchwabService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<SchwabEnrollmentDTO> RetrieveEnrollmentPage()
    {
        return await _httpClient.GetFromJsonAsync<SchwabEnrollmentDTO>("retrieveenrollmentpage");
    }
}
