namespace VELREVEL.WealthAdvisor.Shared.Fmp;

/// <summary>
/// Lowercase names, as the quote feed writes them.
/// </summary>
public class FmpQuoteFull
{
    public string name { get; set; }
    public double price { get; set; }
    public double change { get; set; }
    public double changesPercentage { get; set; }
}
