namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public partial class InternalNavLink : NavLinkBase
    {
    }
}
