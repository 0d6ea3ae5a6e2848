/*
 * Maps two different Schwab alert shapes onto one flat DTO. Each factory fills the same properties
 * from its own source type, so the two results can be handled alike.
 */
using VELREVEL.WealthAdvisor.Shared.Clients.SchwabAlertsApi;
using VELREVEL.WealthAdvisor.Shared.Schwab;

namespace VELREVEL.WealthAdvisor.Shared.Services.Schwab.Alerts;

public class SchwabAlertDetailDto
{

    public string Priority { get; set; }

    public string Subject { get; set; }

    public string Status { get; set; }

    public string Account { get; set; }

    public DateTime Received { get; set; }

    /// <summary>
    /// Only FromSchwabAlert sets this. An alert built by FromSchwabAlertDetail keeps
    /// default(DateTime), which is DateTime.MinValue.
    /// </summary>
    public DateTime Viewed { get; set; }

    public string MasterAccount { get; set; }

    public long AlertId { get; set; }

    public string AccountDescription { get; set; }

    public string AlertSubscriptionType { get; set; }
    
    /// <summary>
    /// Every nullable string falls back to String.Empty, so callers get no null text. MasterAccount
    /// is taken from ToString() on masterAccountId. Viewed is left unset. The displayName argument
    /// becomes AlertSubscriptionType.
    /// </summary>
    public static SchwabAlertDetailDto FromSchwabAlertDetail(SchwabAlertDetail schwabAlertDetail,string displayName)
    {
        return new SchwabAlertDetailDto
        {
            Priority = schwabAlertDetail.msgPriority ?? String.Empty,
            Subject = schwabAlertDetail.msgSubject ?? String.Empty,
            Status = schwabAlertDetail.status ?? String.Empty,
            Account = schwabAlertDetail.accountId ?? String.Empty,
            Received = schwabAlertDetail.msgCreateDate,
            MasterAccount = schwabAlertDetail.masterAccountId.ToString(),
            AlertId = schwabAlertDetail.alertId,
            AccountDescription = schwabAlertDetail.subAccountName??String.Empty,
            AlertSubscriptionType = displayName ?? string.Empty
        };
    }
    
    /// <summary>
    /// All values are read from a.Attributes, so a null Attributes throws NullReferenceException.
    /// Priority and Status come from ToString(). Subject and the account fields are copied with no
    /// empty-string fallback. AccountDescription stays null.
    /// </summary>
    public static SchwabAlertDetailDto FromSchwabAlert(VELREVEL.WealthAdvisor.Shared.Clients.SchwabAlertsApi.Alerts a)
    {
        return new SchwabAlertDetailDto() 
        {
            Priority = a.Attributes.Priority.ToString(),
            Subject = a.Attributes.Subject,
            Status = a.Attributes.Status.ToString(),
            Account = a.Attributes.FormattedAccount,
            Received = a.Attributes.CreatedDate.DateTime,
            Viewed = a.Attributes.ViewedDate.DateTime,
            MasterAccount = a.Attributes.FormattedMasterAccount,
            AlertId = a.Id,
            AlertSubscriptionType = a.Attributes.Type
        };
    }
}
