/*
 * Four async commission operations, each scoped by the single sign-on account passed in: revenue
 * and pending commissions for a request object, a check that a statement is available, and
 * fetching the last statement.
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

public interface IZenvevelCommissionsService
{
    Task<Revenue> GetRevenueAsync(SingleSignOnAccountDto userInfo, CommissionsRevenueRequest request);
    Task<PendingCommissions> GetPendingCommissionsAsync(SingleSignOnAccountDto userInfo, PendingCommissionsRequest request);
    Task<bool> IsCommissionStatementAvailableAsync(SingleSignOnAccountDto userInfo);
    Task<CommissionStatementResult> GetLastCommissionStatementAsync(SingleSignOnAccountDto userInfo);
}
