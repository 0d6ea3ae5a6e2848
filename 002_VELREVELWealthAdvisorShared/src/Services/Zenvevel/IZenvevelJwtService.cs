/*
 * Declares one asynchronous call that turns a ZenvevelRequest into a signed token string.
 */
namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public interface IZenvevelJwtService
{
    Task<string> GetSignedToken(ZenvevelRequest request);
}
