/*
 * Settings holder for three endpoint strings, each null until assigned.
 */
namespace VELREVEL.WealthAdvisor.Shared;

public class ApiEndPoints {
    public string UserApi {get; set;}
    public string BIAdminUIApi {get; set;}
    public string BIEmail {get; set;}
}
