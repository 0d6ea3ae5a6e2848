// Stand-in for two BIUsers.Authorization namespaces that the client only imports
// (SchwabEnrollmentNotice.razor.cs); nothing in them is used, so each holds one empty internal type.
namespace BIUsers.Authorization.Shared
{
    internal static class NamespaceMarker { }
}

namespace BIUsers.Authorization.Blazor.Shared
{
    internal static class NamespaceMarker { }
}
