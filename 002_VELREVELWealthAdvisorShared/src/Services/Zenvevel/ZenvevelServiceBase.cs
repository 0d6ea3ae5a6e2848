/*
 * Gives service classes one way to read API replies. ReadResponseWithCatch either turns an HTTP
 * response into a ZenvevelApiResponse<T> or throws ZenvevelRequestException. Each failure is
 * logged and, when a telemetry client was supplied, also sent as an error trace. Subclasses share
 * the error text constants for their own messages.
 */
using System.Text.Json;
using System.Net;
using System.Net.Http.Json;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;


public abstract class ZenvevelServiceBase
{
    private readonly ILogger _logger;
    private readonly TelemetryClient? _telemetryClient;
    /// <summary>
    /// Used only in the log for JSON failures; the thrown exception carries
    /// FailedDeserializationErrorDescription instead of the raw body.
    /// </summary>
    private const string DeserializeFailureResponseStringErrorDescription = "Deserialize failure response string:";
    protected const string FailedDeserializationErrorDescription = "Failed to deserialize response.";
    protected const string RequestFailedErrorDescription = "Request failed:";
    protected const string PermissionDeniedErrorReason = "Permission denied.";
    protected const string CommaSeparator = ", ";

    protected ZenvevelServiceBase(ILogger logger, TelemetryClient? telemetryClient = null)
    {
        _logger = logger;
        _telemetryClient = telemetryClient;
    }

    /// <summary>
    /// Any failure throws ZenvevelRequestException, so a returned result always has Success true.
    /// </summary>
    protected async Task<ZenvevelApiResponse<T>> ReadResponseWithCatch<T>(HttpResponseMessage response) where T : class
    {
        try
        {
            // For a non-2xx status with reason Not Found and body x, a 404 gives "Request failed:
            // 404 Not Found: x", and IsInnerFailure is false.
            if (!response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();
                var errorDescription = $"{RequestFailedErrorDescription} {(int)response.StatusCode} {response.ReasonPhrase}";
                if (!string.IsNullOrEmpty(responseContent)) errorDescription += $": {responseContent}";
                TraceError(errorDescription);

                throw new ZenvevelRequestException(errorDescription, response.StatusCode, false);
            }

            var result = await response.Content.ReadFromJsonAsync<ZenvevelApiResponse<T>>();
            // A 2xx body that deserializes to null or has Success false counts as an application
            // error. It is thrown with IsInnerFailure true and the real HTTP status kept.
            if (result is { Success: true })
            {
                return result;
            }

            var errorMessage = result?.Error ?? "Unknown error.";
            var description = $"{RequestFailedErrorDescription} {errorMessage}";
            TraceError(description);

            throw new ZenvevelRequestException(description, response.StatusCode, true);
        }
        catch (JsonException e)
        {
            // The body is read again so its raw text can be logged. The exception reports status
            // 500 whatever the real status was.
            var rawResponseString = await response.Content.ReadAsStringAsync();
            var failureDescription = $"{DeserializeFailureResponseStringErrorDescription} {rawResponseString}";
            TraceError(failureDescription);

            throw new ZenvevelRequestException(FailedDeserializationErrorDescription, e, HttpStatusCode.InternalServerError);
        }
    }

    private void TraceError(string errorDescription, Exception? e = null)
    {
        // Every caller in this class passes only the text, so e stays null.
        _logger.LogError(e, "{ErrorDescription}", errorDescription);
        _telemetryClient?.TrackTrace(errorDescription, SeverityLevel.Error);
    }
}
