/*
 * Wraps the Zenvevel commissions endpoints for one signed-in user. Each public method builds a
 * parameter dictionary, sends it through IZenvevelApiService.SendRequestAsync under the user's
 * single sign-on username, and parses the reply with the inherited ReadResponseWithCatch. Revenue
 * requests fall back to the previous Sunday-to-Saturday week when dates are missing. Statement
 * download is a three-call chain: list the available statements, take the first one, request a
 * download link from its RepId and PayId, then open that link as a stream.
 */
using System.Net;
using System.Text.Json;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Logging;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Commissions;

public class ZenvevelCommissionsService : ZenvevelServiceBase, IZenvevelCommissionsService
{
    private readonly IZenvevelApiService _zenvevelApiService;
    private readonly ILogger<ZenvevelCommissionsService> _logger;
    /// <summary>
    /// Key under which the revenue parameters are nested; the other calls pass their parameters
    /// flat.
    /// </summary>
    private const string Data = "data";

    public ZenvevelCommissionsService(
        IZenvevelApiService zenvevelApiService,
        ILogger<ZenvevelCommissionsService> logger,
        TelemetryClient? telemetryClient = null)
        : base(logger, telemetryClient)
    {
        _zenvevelApiService = zenvevelApiService;
        _logger = logger;
    }

    public async Task<Revenue> GetRevenueAsync(SingleSignOnAccountDto userInfo, CommissionsRevenueRequest request)
    {
        // A null request becomes one with no dates, IncludeCommissionless false and the paid-date
        // type, so it always takes the fallback below.
        request ??= new CommissionsRevenueRequest();

        string? beginDate = request.BeginDate;
        string? endDate = request.EndDate;

        // Fall back to the previous pay period when no date range is given.
        if (beginDate == null || endDate == null)
        {
            // Only a missing date is replaced, so a caller-supplied begin date is kept even when
            // the end date comes from the fallback week.
            var payPeriod = GetPayPeriodDateRange(-1);
            beginDate ??= payPeriod.BeginDate;
            endDate ??= payPeriod.EndDate;
        }

        // bool.ToString gives "True"/"False", so it is lowered to "true"/"false".
        var apiCall = new Dictionary<string, string>
        {
            { "begin_date", beginDate! },
            { "end_date", endDate! },
            { "include_commissionless", request.IncludeCommissionless.ToString().ToLower() },
            { "date_type", request.DateType }
        };

        var requestParams = new Dictionary<string, object?>
        {
            { Data, apiCall }
        };

        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "commissions/revenue",
            "GET",
            requestParams);

        // Only reading the response is guarded; failures from SendRequestAsync propagate
        // unchanged.
        try
        {
            var apiResponse = await ReadResponseWithCatch<RevenueResult>(response);
            // A successful read with no data is raised as an error rather than reported as zero
            // revenue.
            if (apiResponse.Data == null)
                throw new ZenvevelRequestException("Revenue Data returned null.", HttpStatusCode.InternalServerError, false);

            // The resolved dates are passed in so the result carries the range actually queried,
            // including any fallback week.
            return Revenue.FromResult(apiResponse.Data, beginDate, endDate);
        }
        catch (ZenvevelRequestException ex) when (ex.Message == FailedDeserializationErrorDescription)
        {
            // A revenue payload that cannot be deserialized is reported as zero revenue.
            return new Revenue
            {
                Gross = decimal.Zero,
                FirmRetention = decimal.Zero,
                NetPayout = decimal.Zero,
                Fees = decimal.Zero,
                TicketCharges = decimal.Zero,
                BeginDate = beginDate,
                EndDate = endDate
            };
        }
    }

    /// <summary>
    /// Get pending commissions for the user.
    /// </summary>
    /// <param name="userInfo">The user information from SSO.</param>
    /// <param name="request">The request parameters.</param>
    /// <returns>Pending commissions data.</returns>
    public async Task<PendingCommissions> GetPendingCommissionsAsync(SingleSignOnAccountDto userInfo, PendingCommissionsRequest request)
    {
        // A null request is replaced with default options before its flag is read.
        request ??= new PendingCommissionsRequest();

        var queryParams = new Dictionary<string, object?>
        {
            { "include_old_unpaid_items", request.IncludeOldUnpaidItems.ToString().ToLower() }
        };

        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "commissions/pending_commissions",
            "GET",
            queryParams);

        var apiResponse = await ReadResponseWithCatch<PendingCommissions>(response);

        // Null data is not checked here, so callers can receive null despite the non-nullable
        // return type.
        return apiResponse.Data!;
    }

    /// <summary>
    /// Returns true only when the first listed statement has a PayPeriod; any exception is logged
    /// as a warning and reported as false.
    /// </summary>
    public async Task<bool> IsCommissionStatementAvailableAsync(SingleSignOnAccountDto userInfo)
    {
        try
        {
            var availableStatements = await GetAvailableStatementsAsync(userInfo);
            // The first entry is taken as the latest, relying on the order the API returns.
            var latestStatement = availableStatements.FirstOrDefault();
            return latestStatement?.PayPeriod != null;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Commission statement availability check failed.");
            return false;
        }
    }

    public async Task<CommissionStatementResult> GetLastCommissionStatementAsync(SingleSignOnAccountDto userInfo)
    {
        var availableStatements = await GetAvailableStatementsAsync(userInfo);
        var latestStatement = availableStatements.FirstOrDefault();

        // Same test as the availability check, but here a missing statement is an error.
        if (latestStatement?.PayPeriod == null)
        {
            throw new ZenvevelRequestException("Latest available statement PayPeriod is null.", HttpStatusCode.InternalServerError, false);
        }

        // The sanitized period is used both in the file name and as the returned PayPeriod.
        var payPeriod = ZenvevelServices.SanitizeFileName(latestStatement.PayPeriod);
        // int.Parse throws if RepId or PayId is null or not numeric; nothing here catches it.
        var downloadLink = await GetDownloadLinkAsync(
            userInfo,
            int.Parse(latestStatement.RepId!),
            int.Parse(latestStatement.PayId!));

        // The stream is handed to the caller inside the result, so the caller must dispose it.
        var downloadStream = await _zenvevelApiService.GetFileStreamAsync(downloadLink);

        return new CommissionStatementResult
        {
            FileStream = downloadStream,
            FileName = $"CompensationStatement_{payPeriod}.pdf",
            PayPeriod = payPeriod
        };
    }

    /// <summary>
    /// Get downloadable date ranges for commission statements.
    /// </summary>
    /// <param name="userInfo">The user information from SSO.</param>
    /// <returns>List of date ranges.</returns>
    private async Task<List<DateRange>> GetDateRangesAsync(SingleSignOnAccountDto userInfo)
    {
        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "nexus/get_date_ranges",
            "READ");

        var apiResponse = await ReadResponseWithCatch<List<DateRange>>(response);
        // An unsuccessful response becomes a plain Exception carrying the API's error text.
        if (!apiResponse.Success)
            throw new Exception($"Failed to get date ranges: {apiResponse.Error}");

        return apiResponse.Data!;
    }

    /// <summary>
    /// Calculates the begin/end dates for a Sunday-to-Saturday pay week.
    /// </summary>
    /// <param name="offset">Number of weeks to offset (0=current, -1=previous, 1=next).</param>
    /// <param name="datePayPeriodReference">Reference date; defaults to today.</param>
    /// <returns>DateRangeResult with BeginDate and EndDate in yyyy-MM-dd format.</returns>
    private static DateRangeResult GetPayPeriodDateRange(int offset = 0, DateTime? datePayPeriodReference = null)
    {
        // DateTime.Today is local time, so the week depends on the server's time zone.
        var reference = datePayPeriodReference ?? DateTime.Today;
        var dayOfWeek = reference.DayOfWeek;

        // Calculate days to Saturday
        var daysToSaturday = ((int)DayOfWeek.Saturday - (int)dayOfWeek + 7) % 7;
        // Moves forward to the Saturday ending the reference week. Wednesday 2025-11-12: (6 - 3 +
        // 7) % 7 = 3, giving 2025-11-15; a Saturday gives 0 and stays put. With offset -1 the end
        // becomes 2025-11-08 and the begin 2025-11-02.
        var roundedSaturday = reference.AddDays(daysToSaturday);

        // Calculate pay period end date (Saturday)
        var payPeriodEndDate = roundedSaturday.AddDays(offset * 7);

        // Calculate pay period begin date (6 days before end date - Sunday)
        var payPeriodBeginDate = payPeriodEndDate.AddDays(-6);

        // Formatted as yyyy-MM-dd strings, so they can go straight into the request parameters.
        return new DateRangeResult
        {
            BeginDate = payPeriodBeginDate.ToString("yyyy-MM-dd"),
            EndDate = payPeriodEndDate.ToString("yyyy-MM-dd")
        };
    }

    /// <summary>
    /// Holds the two formatted strings; both are always set by GetPayPeriodDateRange.
    /// </summary>
    public record DateRangeResult
    {
        public string? BeginDate { get; init; }
        public string? EndDate { get; init; }
    }

    private async Task<List<AvailableStatement>> GetAvailableStatementsAsync(SingleSignOnAccountDto userInfo)
    {
        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "documents/statements",
            "GET");

        var apiResponse = await ReadResponseWithCatch<List<AvailableStatement>>(response);
        // Missing data becomes an empty list, so FirstOrDefault in the callers yields null rather
        // than throwing.
        return apiResponse.Data ?? new List<AvailableStatement>();
    }

    private async Task<string> GetDownloadLinkAsync(SingleSignOnAccountDto userInfo, int repId, int documentId)
    {
        // The pay id is sent as document_id, together with a fixed document type and the client's
        // IP address.
        var requestParams = new Dictionary<string, object?>
        {
            { "rep_id", repId },
            { "document_id", documentId },
            { "document_type", "Commission Statement" },
            { "ip", userInfo.ClientIpAddress }
        };

        var response = await _zenvevelApiService.SendRequestAsync(
            userInfo.SingleSignOnUsername,
            "nexus/get_download_link",
            "PUT",
            requestParams);

        var apiResponse = await ReadResponseWithCatch<DownloadLinkResponseResult>(response);

        // Both the data and the link are assumed non-null; a reply without them throws
        // NullReferenceException here.
        return apiResponse.Data!.DownloadLink!;
    }
}
