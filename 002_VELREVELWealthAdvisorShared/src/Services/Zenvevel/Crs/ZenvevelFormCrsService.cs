/*
 * Sends a Form CRS delivery request for a single sign-on user through the API service and wraps
 * the outcome in a string data result. The email and configuration travel in a two-entry payload
 * under fixed keys. A failed HTTP status is logged with its body and returned as unsuccessful,
 * while a successful response is read through the base class helper.
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Logging;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;

public class ZenvevelFormCrsService : ZenvevelServiceBase, IZenvevelFormCrsService
{
    private IZenvevelApiService _zenvevelApiService;
    private ILogger<ZenvevelFormCrsService> _logger;

    private const string EmailAddress = "email_address";
    
    /// <summary>
    /// Holds the payload key and the two configuration values, which match the list that
    /// ConfigurationValidation accepts.
    /// </summary>
    public static class Configuration
    {
        public const string Key = "configuration";
        public const string BrokersIfs = "BrokersIFS";
        public const string Integrity = "Integrity";
    }

    public ZenvevelFormCrsService(IZenvevelApiService zenvevelApiService, ILogger<ZenvevelFormCrsService> logger, TelemetryClient? telemetryClient = null) : base(logger, telemetryClient)
    {
        _zenvevelApiService = zenvevelApiService;
        _logger = logger;
    }
    
    public async Task<ZenvevelGenericStringDataResult> SendDeliveryRequestAsync(SingleSignOnAccountDto singleSignOnAccountDto, FormCrsDeliveryRequest request)
    {
        // A null Configuration falls back to BrokersIFS; any other value is passed through
        // unchanged.
        var configuration = request.Configuration ?? Configuration.BrokersIfs;
        
        var response = await _zenvevelApiService.SendRequestAsync(
            singleSignOnAccountDto.SingleSignOnUsername,
            "custom/form_crs", 
            "READ",
            new Dictionary<string, object>
            {
                {EmailAddress, request.Email},
                {Configuration.Key, configuration}
            });
                                
        if (!response.IsSuccessStatusCode)
        {
            // The body is read only so it can appear in the warning; the returned Message carries
            // just the reason phrase.
            var responseBody = await response.Content.ReadAsStringAsync();
            _logger.LogWarning("Failed to send Form CRS Delivery request, returned {StatusCode} {ReasonPhrase}: {ResponseBody}", response.StatusCode, response.ReasonPhrase, responseBody);
            return new ZenvevelGenericStringDataResult { Success = false, Message = response.ReasonPhrase};
        }

        var result = await ReadResponseWithCatch<string>(response);
        
        _logger.LogInformation("Form CRS Delivery request sent for {Email}. Message: {Message}", request.Email, result.Data);
        
        return ZenvevelGenericStringDataResult.FromResponse(result);
    }
}
