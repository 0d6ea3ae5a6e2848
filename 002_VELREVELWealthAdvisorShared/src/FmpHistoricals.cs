/*
 * Wraps a list of historical quote rows, and the list is null until set.
 */
namespace VELREVEL.WealthAdvisor.Shared;
public class FmpHistoricals
{
    public List<FmpQuoteHistorical> FmpHistorical { get; set; }
}
