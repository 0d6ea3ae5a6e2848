/*
 * One historical price row: the date, the open, low, high and close as doubles, and the volume as
 * a long.
 */
namespace VELREVEL.WealthAdvisor.Shared;
public class FmpQuoteHistorical
{
    public DateTime date { get; set; }
    public double open { get; set; }
    public double low { get; set; }
    public double high { get; set; }
    public double close { get; set; }
    public long volume { get; set; }
}
