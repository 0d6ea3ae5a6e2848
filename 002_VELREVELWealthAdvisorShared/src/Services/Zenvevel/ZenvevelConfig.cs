namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public record ZenvevelConfig
{
    //These should be constructed within the client code, but provided so isn't needed on a management account in order
    //to make service calls

    public string LoginUrl { get; init; } 
    public string ApiBaseUrl { get; init; }
    public string ImageUrl { get; init; } 
    public string IntegrityImageUrl { get; init; } 

    public string SsoCertificateName { get; init; }
    public string SsoEndpointUrl { get; init; }
    public string SsoIssuer { get; init; }
    public string ApiCertificateName { get; init; }
    public string ApiIssuer { get; init; }
    public string ApiAudience { get; init; }
    /// <summary>
    /// Both values are in seconds and are used for the token's expiry and not-before window.
    /// </summary>
    public int ApiExpirationSeconds { get; init; }
    public int ApiNotBeforeSeconds { get; init; }
    public string ProxyHost { get; init; }
    public int ProxyPort { get; init; }

    /// <summary>
    /// Used as a prefix to EndpointPath, so it has to end with a slash.
    /// </summary>
    public string FormsApiBaseUrl { get; init; }
    public string FormsApiCertificateName { get; init; }
    public string FormsApiIssuer { get; init; }
    public bool UseFormsProd { get; init; }
    public bool TryWebProxy { get; init; }
    public bool IsClient { get; init; }
}
