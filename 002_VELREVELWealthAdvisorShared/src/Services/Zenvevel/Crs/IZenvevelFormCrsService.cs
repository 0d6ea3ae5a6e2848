/*
 * Sends a Form CRS delivery request on behalf of a single sign-on account and returns a string
 * data result.
 */
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs;

public interface IZenvevelFormCrsService
{
    Task<ZenvevelGenericStringDataResult> SendDeliveryRequestAsync(SingleSignOnAccountDto singleSignOnAccountDto, FormCrsDeliveryRequest request);
}
