/*
 * Declares async market lookups: the next market event, full quotes for several symbols, and chart
 * values for one symbol.
 */
using VELREVEL.WealthAdvisor.Shared.Fmp;

namespace VELREVEL.WealthAdvisor.Client.Services;

public interface IFmpService
{
	Task<FmpMarketCountdown> RetrieveNextMarketEvent();
	Task<List<FmpQuoteFull>> RetrieveQuoteFull(IEnumerable<string> symbol);
	Task<List<double>> RetrieveChartData(string symbol);
}
