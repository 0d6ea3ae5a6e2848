/*
 * Defines five revenue date type strings and a list holding them, and IsValid checks whether a
 * string is a member of that list.
 */
using System.Collections.Generic;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

public static class RevenueDateType
{
    public const string TradeDate = "trade_date";
    public const string SettleDate = "settle_date";
    public const string PaidDate = "paid_date";
    public const string EntryDate = "entry_date";
    public const string ProcessDate = "process_date";

    public static readonly List<string> AllDateTypes =
    [
        TradeDate,
        SettleDate,
        PaidDate,
        EntryDate,
        ProcessDate
    ];
    
    /// <summary>
    /// List.Contains uses ordinal string equality, so "Trade_Date" or null returns false.
    /// </summary>
    public static bool IsValid(string dateType) => AllDateTypes.Contains(dateType);
}
