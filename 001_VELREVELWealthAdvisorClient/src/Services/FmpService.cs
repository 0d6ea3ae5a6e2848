/*
 * Fetches market data as JSON from relative paths on an injected HttpClient: the next market
 * event, full quotes for several symbols, and one symbol's chart values. Every symbol is
 * URL-encoded, so characters such as & or spaces cannot split the query string.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using VELREVEL.WealthAdvisor.Shared.Fmp;

namespace VELREVEL.WealthAdvisor.Client.Services;

public class FmpService : IFmpService
{
    private readonly HttpClient _httpClient;

    public FmpService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<FmpMarketCountdown?> RetrieveNextMarketEvent()
    {
        return await _httpClient.GetFromJsonAsync<FmpMarketCountdown>(
            "retrievenextmarketevent");
    }

    public async Task<List<FmpQuoteFull>?> RetrieveQuoteFull(IEnumerable<string> symbol)
    {
        var queryString = ParameterizeSymbols(symbol);
        return await _httpClient.GetFromJsonAsync<List<FmpQuoteFull>>($"retrievequotefull?{queryString}");
    }
    
    public async Task<List<double>?> RetrieveChartData(string symbol)
    {
        return await _httpClient.GetFromJsonAsync<List<double>>(
                $"retrievechartdata?Symbol={WebUtility.UrlEncode(symbol)}");
    }
    
    /// <summary>
    /// Repeats Symbol once per symbol. For example, ["A", "B C"] gives Symbol=A&amp;Symbol=B+C.
    /// Only the trailing &amp; is trimmed, and an empty sequence yields an empty string, so the
    /// request becomes retrievequotefull? with nothing after it.
    /// </summary>
    private static string ParameterizeSymbols(IEnumerable<string> symbols)
    {
        var sb = new StringBuilder();
        foreach (var symbol in symbols)
        {
            sb.Append($"Symbol={WebUtility.UrlEncode(symbol)}").Append('&');
        }

        return sb.ToString().TrimEnd('&');
    }
}
