/*
 * Describes one call: the user, a method name, a service name and named parameters.
 */
using System.Diagnostics.CodeAnalysis;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public record ZenvevelRequest([property: DisallowNull] string Username, [property: DisallowNull] string Method,
    [property: DisallowNull] string Service, IDictionary<string, object> Parameters)
{
}
