/*
 * Immutable set of integer ids naming a service-request group, type and parent.
 */
namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest;

public record ServiceRequestNavigationModel
{
    public int GroupId { get; init; }
    public int TypeId { get; init; }
    public int ParentId { get; init; }
}
