/*
 * Pairs one timestamp with a flag saying whether the market is open.
 */
using System;

namespace VELREVEL.WealthAdvisor.Shared.Fmp;

public class FmpMarketCountdown
{
    public DateTime NextMarketEvent { get; set; }
    public bool IsMarketOpen { get; set; }
}
