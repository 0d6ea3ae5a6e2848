/*
 * An immutable record with value equality that reports only whether access was granted.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Schwab;

public record SchwabAuthGrantedResponse(bool IsAccessGranted);
