/*
 * Holds a custodian account with a numeric id, built from the string-based CustodianAccountItem by
 * converting its id.
 */
using System.Text.Json.Serialization;


namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;

public record CustodianAccountDto
{
    [JsonPropertyName("custodian_account_id")]
    public int CustodianAccountId { get; set; }

    [JsonPropertyName("custodian_name")]
    public string? CustodianName { get; set; }

    [JsonPropertyName("custodian_account_number")]
    public string? CustodianAccountNumber { get; set; }

    /// <summary>
    /// Puts the number first and the name in parentheses, e.g. number 123 and name X give "123
    /// (X)"; a null part becomes empty text.
    /// </summary>
    public string FullName => $"{CustodianAccountNumber} ({CustodianName})";


    public static CustodianAccountDto FromCustodianAccountItem(CustodianAccountItem item)
    {
        return new CustodianAccountDto
        {
            CustodianAccountId = Convert.ToInt32(item.CustodianAccountId),
            CustodianName = item.CustodianName,
            CustodianAccountNumber = item.CustodianAccountNumber,
        };
    }
}
