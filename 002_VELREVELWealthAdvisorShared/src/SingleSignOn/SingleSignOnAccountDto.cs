namespace VELREVEL.WealthAdvisor.Shared.SingleSignOn;

public class SingleSignOnAccountDto
{
    public Guid SingleSignOnProviderId { get; set; }
    public string SingleSignOnUsername { get; set; } = "";
    //Typically only one rep code as a normalized value, but Pershing is exposing repCodes as a single comma separated field
    public string RepCodesCommaSeparated { get; set; } = "";
    /// <summary>
    /// "A,B" gives [A, B]; an empty string gives one empty element, and parts are not trimmed.
    /// </summary>
    public string[] RepCodes => RepCodesCommaSeparated?.Split(',') ?? Array.Empty<string>();
    public string ClientIpAddress { get; set; } = "";
}
