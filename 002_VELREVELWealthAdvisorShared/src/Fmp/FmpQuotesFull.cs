/*
 * Wraps a nullable list of full quote records under one property.
 */
using System.Collections.Generic;

namespace VELREVEL.WealthAdvisor.Shared.Fmp;

public class FmpQuotesFull
{ 
    public List<FmpQuoteFull>? FmpQuoteFull { get; set; }
}
