/*
 * Holds a single sign-on assertion in raw, pretty, signed and encoded forms, along with the relay
 * state, endpoint URL and input parameters; every member is null until set.
 */
namespace VELREVEL.WealthAdvisor.Shared.SingleSignOn;
public class SsoResponseDTO
{
    public string RelayState { get; set; }
    public string EndpointUrl { get; set; }
    public string RawAssertion { get; set; }
    public string PrettyAssertion { get; set; }
    public string SignedRawAssertion { get; set; }
    public string SignedPrettyAssertion { get; set; }
    public string EncodedRawAssertion { get; set; }
    public string EncodedPrettyAssertion { get; set; }
    public IDictionary<string, string> InputParameters { get; set; }
}
